/*
 * Resolution effect that unlocks the project ProjectId for each target player on activation and
 * ends that project tree on deactivation. Both loops walk the list from the last index to the
 * first. Both skip null entries, so a list that still holds destroyed or missing players is
 * tolerated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StartProjectEffect : ResolutionEffect
{
    [SerializeField]
    private string projectId;

    public StartProjectEffect()
    {
        effectType = EffectType.START_PROJECT;
    }

    public string ProjectId
    {
        get
        {
            return projectId;
        }
        set
        {
            projectId = value;
        }
    }

    public override void ActivateEffect(List<GlobalPlayer> targetPlayers)
    {
        for (int i = targetPlayers.Count - 1; i >= 0; i--)
        {
            GlobalPlayer player = targetPlayers[i];
            if(player != null)
            {
                // The second argument to UnlockProjectOnStart is always false for projects started
                // by a resolution.
                player.Programs.UnlockProjectOnStart(ProjectId, false);
            }
        }
    }

    public override void DeactivateEffect(List<GlobalPlayer> targetPlayers)
    {
        // Deactivation ends the project tree for the same players and project id that activation
        // used.
        for (int i = targetPlayers.Count - 1; i >= 0; i--)
        {
            GlobalPlayer player = targetPlayers[i];
            if (player != null)
            {
                player.Programs.EndProjectTree(ProjectId);
            }
        }
    }
}
