/*
 * Unlocks once the player's BadBoy parameter value reaches warmongerLevel; a missing player or
 * parameter leaves it locked.
 */
using System;
using UnityEngine;

/// <summary>
/// Achievement for reaching given warmonger level
/// </summary>
[Serializable]
public class AchievementWarmongerLevel : AchievementBase
{
    [SerializeField]
    private int warmongerLevel = 0;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (player != null && player.BadBoy != null && player.BadBoy.ParameterValue >= warmongerLevel)
        {
            Unlock(manager);
        }
    }
}
