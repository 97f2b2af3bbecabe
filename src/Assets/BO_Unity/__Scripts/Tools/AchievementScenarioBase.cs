/*
 * Unlocks whenever it is checked while the loaded scenario's id equals scenarioId; derived
 * achievements reuse this test through IsCurrentScenario and add their own conditions.
 */
using System;
using UnityEngine;

/// <summary>
/// Achievement for winning given scenario
/// </summary>
[Serializable]
public class AchievementScenarioBase : AchievementBase
{
    [SerializeField]
    private string scenarioId = string.Empty;

    public string ScenarioId
    {
        get { return scenarioId; }
    }

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (IsCurrentScenario(globalManager))
        {
            Unlock(manager);
        }
    }

    /// <summary>
    /// Returns false when there is no manager or no scenario loaded, so callers need no null checks
    /// of their own.
    /// </summary>
    protected bool IsCurrentScenario(GlobalManager globalManager)
    {
        return globalManager != null && globalManager.Scenario != null && globalManager.Scenario.id == scenarioId;
    }
}
