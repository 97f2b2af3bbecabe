/*
 * Tracks a set of mini scenarios across sessions through PlayerPrefs and unlocks once every id in
 * the set carries the won mark.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Achievement for winning every mini scenario of a set. Won mini scenarios are kept in PlayerPrefs.
/// </summary>
[Serializable]
public class AchievementMiniScenarioSet : AchievementBase
{
    private const string MINI_SCENARIO_WON_KEY = "MINI_SCENARIO_WON_{0}";

    [SerializeField]
    private List<string> miniScenarioIds = new List<string>();

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (globalManager == null || globalManager.Scenario == null || !miniScenarioIds.Contains(globalManager.Scenario.id))
        {
            return;
        }

        // Each check made in a scenario of the set writes that scenario's mark, so progress
        // survives restarts.
        PlayerPrefs.SetInt(string.Format(MINI_SCENARIO_WON_KEY, globalManager.Scenario.id), 1);

        // Keys never written read back as 0; with the set {A, B}, a check in A unlocks only if an
        // earlier check in B already wrote its mark.
        foreach (string scenarioId in miniScenarioIds)
        {
            if (PlayerPrefs.GetInt(string.Format(MINI_SCENARIO_WON_KEY, scenarioId)) != 1)
            {
                return;
            }
        }

        Unlock(manager);
    }
}
