/*
 * Sends achievement requests to the shared UM_GameServiceManager singleton, naming each
 * achievement by its AchievementId. Creating the object begins a connection attempt. Unlocking and
 * resetting happen only while the manager reports a connection, and otherwise do nothing. Showing
 * the list tries to connect instead when offline.
 */
using SA.Common.Pattern;
using UnityEngine;

/// <summary>
/// Interface to functions controlling achievments for platform
/// </summary>
public class AchievementImplementationIOS : IAchievementImplementationBase
{
    /// <summary>
    /// Manager for other access to achievements data
    /// </summary>
    private AchievementsManager achiveManager;
    /// <summary>
    /// Initialize platform
    /// </summary>
    public AchievementImplementationIOS()
    {
        achiveManager = AchievementsManager.Instance;

        // Connects immediately, so that the guarded calls below have a chance to pass their
        // connection check.
        RequestAuthentication();
    }

    public bool IsAuthenticated
    {
        get
        {
            // Reports false rather than failing when the singleton does not exist.
            return Singleton<UM_GameServiceManager>.Instance != null ? Singleton<UM_GameServiceManager>.Instance.IsConnected : false;
        }
    }

    public void LoadAchievement(AchievementBase achive)
    {

    }

    public void UnlockAchievement(AchievementBase achive)
    {
        // When not connected, the unlock is silently skipped and is not retried later.
        if (IsAuthenticated)
        {
            Debug.Log("MESSAGE: DODAWANIE ACHIEVEMENTA: " + achive.AchievementId);
            // Uses AchievementId, whereas the Android class passes Id_ForMobile for the same call.
            Singleton<UM_GameServiceManager>.Instance.IncrementAchievement(achive.AchievementId, 100f);
        }
    }

    public void ResetAllAchievements()
    {
        if (IsAuthenticated)
        {
            Debug.Log("MESSAGE: RESETOWANIE ACHIEVEMENTÓW");
            Singleton<UM_GameServiceManager>.Instance.ResetAchievements();
        }
    }

    public void ShowAchievemntsStatus()
    {
        Debug.Log("[GameCenterSocialDataManager] Trying to show achievements, state: " + Singleton<UM_GameServiceManager>.Instance.ConnectionSate);

        if (IsAuthenticated)
        {
            Singleton<UM_GameServiceManager>.Instance.ShowAchievementsUI();
        }
        else
        {
            // Starts a connection instead of opening the list, so the caller must ask again once
            // connected.
            RequestAuthentication();
        }
    }

    void AchievementCallback(bool succeded)
    {

    }
    void RequestAuthentication()
    {
        Debug.Log("[GameCenterSocialDataManager] Trying to log in, state: " + Singleton<UM_GameServiceManager>.Instance.ConnectionSate);

        // Connect runs only when not already connected, so repeated calls do not reconnect.
        if (!IsAuthenticated)
        {
            Singleton<UM_GameServiceManager>.Instance.Connect();
        }
    }
}
