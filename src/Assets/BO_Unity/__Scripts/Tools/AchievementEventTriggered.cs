using System;
using UnityEngine;

/// <summary>
/// Achievement for special event that was triggered in game
/// </summary>
[Serializable]
public class AchievementEventTriggered : AchievementBase
{
    [SerializeField]
    private string eventId = string.Empty;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (globalManager != null && globalManager.events != null && globalManager.events.WasEventAlreadyTriggered(eventId))
        {
            Unlock(manager);
        }
    }
}
