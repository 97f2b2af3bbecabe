using UnityEngine;

public class AchievementImplementationSteam : IAchievementImplementationBase
{
    AchievementsManager achiveManager;

    public AchievementImplementationSteam()
    {
        achiveManager = AchievementsManager.Instance;
    }
    /// <summary>
    /// Load achievement state
    /// </summary>
    /// <param name="achive"></param>
    public void LoadAchievement(AchievementBase achive)
    {
        if (SteamStarter.IsSteamStarted)
        {
            //get achievement state, and load it to our settings
            bool setTo = false;

            Steamworks.SteamUserStats.GetAchievement(achive.AchievementId, out setTo);
            achive.LoadSetState(setTo);
        }
    }
    /// <summary>
    /// Set achievementa as unlocked in Steam
    /// </summary>
    /// <param name="achive"></param>
    public void UnlockAchievement(AchievementBase achive)
    {
        if (SteamStarter.IsSteamStarted)
        {
            Steamworks.SteamUserStats.SetAchievement(achive.AchievementId);

            Steamworks.SteamUserStats.StoreStats();
        }
    }
    /// <summary>
    /// Reset all achievements
    /// </summary>
    public void ResetAllAchievements()
    {
        if (SteamStarter.IsSteamStarted)
        {
            Steamworks.SteamUserStats.ResetAllStats(true);
        }
    }
    /// <summary>
    /// Show all achievements. On steam unsupported
    /// </summary>
    public void ShowAchievemntsStatus()
    {

    }
}
