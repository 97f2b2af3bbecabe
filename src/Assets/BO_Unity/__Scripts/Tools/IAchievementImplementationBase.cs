/// <summary>
/// Achievement backend of a platform (Steam, iOS, Android)
/// </summary>
public interface IAchievementImplementationBase
{
    /// <summary>
    /// Load achievement state from the platform
    /// </summary>
    void LoadAchievement(AchievementBase achive);
    /// <summary>
    /// Set achievement as unlocked on the platform
    /// </summary>
    void UnlockAchievement(AchievementBase achive);
    /// <summary>
    /// Reset all achievements on the platform
    /// </summary>
    void ResetAllAchievements();
    /// <summary>
    /// Show all achievements in the platform's own window
    /// </summary>
    void ShowAchievemntsStatus();
}
