/*
 * Unlocks while the player still exists, the loaded scenario matches the inherited scenarioId, and
 * the game date has reached the set year, month and day.
 */
using System;
using UnityEngine;

/// <summary>
/// Achievement for playing given scenario until given date
/// </summary>
[Serializable]
public class AchievementPlayScenarioToDate : AchievementScenarioBase
{
    [SerializeField]
    private int year = 2000;
    [SerializeField]
    private int month = 1;
    [SerializeField]
    private int day = 1;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        // The date is built last, so it is only constructed after the scenario and timer checks
        // pass.
        if (player != null && !player.NoneExist && IsCurrentScenario(globalManager) && globalManager.timer != null
            && globalManager.timer.CurrDate >= new DateTime(year, month, day))
        {
            Unlock(manager);
        }
    }
}
