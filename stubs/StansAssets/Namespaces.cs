// Stand-in for Stan's Assets: the Game Center and Google Play namespaces the game's leaderboard files
// import (LeaderboardsManager, LeaderboardsImplementIOS/Android). They call nothing in them; the calls
// go through UM_GameServiceManager, so each namespace holds only its client class, never signed in.
namespace SA.iOS.GameKit
{
    public static class ISN_GKLocalPlayer
    {
    }
}

namespace SA.Android.GMS.Connect
{
    public static class AN_GoogleSignIn
    {
    }
}

namespace SA.Android.GMS.Leaderboards
{
    public static class AN_LeaderboardsClient
    {
    }
}
