using System;
using UnityEngine;

/// <summary>
/// Single achievement set in the inspector. A plain achievement is earned by the event itself:
/// the game checks it at the moment the event happens. Derived achievements decide from the game state.
/// </summary>
[Serializable]
public class AchievementBase
{
    [SerializeField]
    private string achievementId = string.Empty;
    [SerializeField]
    private string id_ForMobile = string.Empty;
    [SerializeField]
    private string debugName = string.Empty;

    [NonSerialized]
    private bool isUnlocked = false;

    /// <summary>
    /// Id of achievement in Steam and Game Center
    /// </summary>
    public string AchievementId
    {
        get { return achievementId; }
    }
    /// <summary>
    /// Id of achievement in Google Play
    /// </summary>
    public string Id_ForMobile
    {
        get { return id_ForMobile; }
    }
    /// <summary>
    /// Readable name for logs
    /// </summary>
    public string DebugName
    {
        get { return debugName; }
    }

    public bool IsUnlocked
    {
        get { return isUnlocked; }
    }

    /// <summary>
    /// Check achievement for human player and unlock it when it is earned
    /// </summary>
    public virtual void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        Unlock(manager);
    }
    /// <summary>
    /// Set state loaded from platform
    /// </summary>
    public void LoadSetState(bool setTo)
    {
        isUnlocked = setTo;
    }

    protected void Unlock(AchievementsManager manager)
    {
        if (manager != null)
        {
            manager.UnlockAchievement(this);
        }
        isUnlocked = true;
    }
}
