/*
 * Resolution effect that shifts each target's unhappiness coming from a different culture.
 * Activation sends +UnhappyFromCulture and deactivation sends the negated amount, for example 0.1
 * and then -0.1. Both use HandlePlayers, which sets the value and then recalculates the player's
 * static unhappiness.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnhappyFromCultureEffect : ResolutionEffect
{
    [SerializeField]
    private float unhappyFromCulture = 0.1f;

    public UnhappyFromCultureEffect()
    {
        effectType = EffectType.UNHAPPY_CULTURE;
    }

    public float UnhappyFromCulture
    {
        get
        {
            return unhappyFromCulture;
        }
        set
        {
            unhappyFromCulture = value;
        }
    }

    public override void ActivateEffect(List<GlobalPlayer> targetPlayers)
    {
        HandlePlayers(targetPlayers, UnhappyFromCulture);
    }

    public override void DeactivateEffect(List<GlobalPlayer> targetPlayers)
    {
        HandlePlayers(targetPlayers, -UnhappyFromCulture);
    }

    /// <summary>
    /// Entries are handled from the last to the first, and null entries are skipped.
    /// CalculateStaticUnhappy runs after every change so the new culture value is included.
    /// </summary>
    private void HandlePlayers(List<GlobalPlayer> targetPlayers, float value)
    {
        for(int i = targetPlayers.Count - 1; i >= 0; i--)
        {
            GlobalPlayer player = targetPlayers[i];
            if (player != null)
            {
                player.TotalUnhappy.SetDifferentCultureUnhappyValue(value);
                player.CalculateStaticUnhappy();
            }
        }
    }
}
