/// <summary>
/// Starts the Steam client API on the desktop builds. Steam is a platform service this build does
/// not run, so the API is never started and Steam calls are skipped.
/// </summary>
public static class SteamStarter
{
    public static bool IsSteamStarted
    {
        get { return false; }
    }
}
