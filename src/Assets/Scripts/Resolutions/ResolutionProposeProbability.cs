using System;
using UnityEngine;

/// <summary>
/// Chance that an AI member of the United Nations proposes a resolution (or its cancellation) on its turn.
/// </summary>
[Serializable]
public class ResolutionProposeProbability
{
    [Range(0f, 1f)]
    public float proposeProbability = 0.1f;

    [Range(0f, 1f)]
    public float cancelProbability = 0.05f;

    public bool CheckIfShouldPropose(GlobalPlayer member, ResolutionsManager manager, bool forCancel)
    {
        if (member == null || member.IsHumanPlayer || manager == null || !manager.CheckIfCanPropose(member))
        {
            return false;
        }

        float probability = forCancel ? cancelProbability : proposeProbability;
        return UnityEngine.Random.Range(0f, 1f) < probability;
    }
}
