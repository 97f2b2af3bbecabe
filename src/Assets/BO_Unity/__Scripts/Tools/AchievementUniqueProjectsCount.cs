/*
 * Works like the active projects count, but counts only projects that are both flagged unique and
 * currently active, scanned afresh on each check.
 */
using System;
using UnityEngine;

/// <summary>
/// Achievement for given number of unique projects active at the same time
/// </summary>
[Serializable]
public class AchievementUniqueProjectsCount : AchievementBase
{
    [SerializeField]
    private int uniqueProjects = 1;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (player == null || player.Programs == null)
        {
            return;
        }

        // With uniqueProjects 2, one unique project and three ordinary active projects give a
        // count of 1, so the achievement stays locked.
        int count = 0;
        foreach (Project project in player.Programs.Projects)
        {
            if (project != null && project.IsUnique && project.IsProjectActive)
            {
                count++;
            }
        }

        if (count >= uniqueProjects)
        {
            Unlock(manager);
        }
    }
}
