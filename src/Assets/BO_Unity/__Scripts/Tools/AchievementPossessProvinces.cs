/*
 * Unlocks once the player holds at least provincesCount provinces; a missing player or province
 * list leaves it locked.
 */
using System;
using UnityEngine;

/// <summary>
/// Achievement for possessing given number of provinces
/// </summary>
[Serializable]
public class AchievementPossessProvinces : AchievementBase
{
    [SerializeField]
    private int provincesCount = 1;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        // With the default of 1, owning any province is enough.
        if (player != null && player.Provinces != null && player.Provinces.Count >= provincesCount)
        {
            Unlock(manager);
        }
    }
}
