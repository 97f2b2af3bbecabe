/*
 * Resolution effect that changes each target's unhappiness coming from a different civilization.
 * Activation passes UnhappyFromCivilization and deactivation passes its negation, for example 0.1
 * and then -0.1. Both go through HandlePlayers, which updates the value and then recomputes static
 * unhappiness.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnhappyFromCivilizationEffect : ResolutionEffect
{
    [SerializeField]
    private float unhappyFromCivilization = 0.1f;

    public UnhappyFromCivilizationEffect()
    {
        effectType = EffectType.UNHAPPY_CIVILIZATION;
    }

    public float UnhappyFromCivilization
    {
        get
        {
            return unhappyFromCivilization;
        }
        set
        {
            unhappyFromCivilization = value;
        }
    }

    public override void ActivateEffect(List<GlobalPlayer> targetPlayers)
    {
        HandlePlayers(targetPlayers, UnhappyFromCivilization);
    }

    public override void DeactivateEffect(List<GlobalPlayer> targetPlayers)
    {
        HandlePlayers(targetPlayers, -UnhappyFromCivilization);
    }

    /// <summary>
    /// The loop runs from the last index down and skips null players. After setting the
    /// civilization-based value, it recalculates the player's static unhappiness so the change
    /// takes effect.
    /// </summary>
    private void HandlePlayers(List<GlobalPlayer> targetPlayers, float value)
    {
        for (int i = targetPlayers.Count - 1; i >= 0; i--)
        {
            GlobalPlayer player = targetPlayers[i];
            if (player != null)
            {
                player.TotalUnhappy.SetDifferentCivilizationUnhappyValue(value);
                player.CalculateStaticUnhappy();
            }
        }
    }
}
