/*
 * Unlocks the achievement once the player has at least activeProjects projects running at the same
 * time, counted afresh on each check.
 */
using System;
using UnityEngine;

/// <summary>
/// Achievement for given number of projects active at the same time
/// </summary>
[Serializable]
public class AchievementActiveProjects : AchievementBase
{
    [SerializeField]
    private int activeProjects = 1;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (player == null || player.Programs == null)
        {
            return;
        }

        // Null entries and inactive projects are skipped; with activeProjects 3 and two projects
        // running, nothing unlocks until a third one starts.
        int count = 0;
        foreach (Project project in player.Programs.Projects)
        {
            if (project != null && project.IsProjectActive)
            {
                count++;
            }
        }

        if (count >= activeProjects)
        {
            Unlock(manager);
        }
    }
}
