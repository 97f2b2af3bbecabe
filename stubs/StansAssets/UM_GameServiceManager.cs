// Stand-in for Stan's Assets Ultimate Mobile: the game services manager (Game Center / Google Play).
// A platform service, not rebuilt: it never connects, unlocks or submits anything; each call is logged.
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public enum UM_ConnectionState
{
    UNDEFINED,
    CONNECTING,
    CONNECTED,
    DISCONNECTED
}

public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    // The leaderboards of Ultimate Mobile's settings.
    public List<UM_Leaderboard> Leaderboards = new List<UM_Leaderboard>();

    UM_ConnectionState _ConnectionState = UM_ConnectionState.UNDEFINED;

    public UM_ConnectionState ConnectionSate
    {
        get { return _ConnectionState; }
    }

    public bool IsConnected
    {
        get { return _ConnectionState == UM_ConnectionState.CONNECTED; }
    }

    public void Connect()
    {
        Debug.Log("[UM_GameServiceManager] Connect: game services are not available, not connected");
        // Connect never passes through CONNECTING or reaches CONNECTED here. It sets DISCONNECTED
        // at once, so IsConnected stays false, unlike the real manager, which connects to the
        // platform service.
        _ConnectionState = UM_ConnectionState.DISCONNECTED;
    }

    public void IncrementAchievement(string id, float percentages)
    {
        Debug.Log("[UM_GameServiceManager] IncrementAchievement " + id + " " + percentages + ": not connected, nothing sent");
    }

    public void ResetAchievements()
    {
        Debug.Log("[UM_GameServiceManager] ResetAchievements: not connected, nothing sent");
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("[UM_GameServiceManager] ShowAchievementsUI: not connected, nothing shown");
    }

    public void ShowLeaderBoardsUI()
    {
        Debug.Log("[UM_GameServiceManager] ShowLeaderBoardsUI: not connected, nothing shown");
    }

    public UM_Leaderboard GetLeaderboard(string leaderboardId)
    {
        return Leaderboards.Find(l => l.Id == leaderboardId);
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        Debug.Log("[UM_GameServiceManager] SubmitScore " + leaderboardId + " " + score + ": not connected, nothing sent");
    }

    public void SubmitScore(UM_Leaderboard leaderboard, long score)
    {
        SubmitScore(leaderboard.Id, score);
    }
}
