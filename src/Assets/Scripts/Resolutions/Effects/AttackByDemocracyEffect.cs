/*
 * Resolution effect of the ATTACK_TARGET type. Activating it changes nothing. Deactivating it
 * clears whatever target list it receives, if that list is not null.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackByDemocracyEffect : ResolutionEffect
{
    public AttackByDemocracyEffect()
    {
        effectType = EffectType.ATTACK_TARGET;
    }

    public override void ActivateEffect(List<GlobalPlayer> targetPlayers)
    {

    }

    public override void DeactivateEffect(List<GlobalPlayer> targetPlayers)
    {
        if (targetPlayers != null)
        {
            // When this is reached through the base DeactivateEffect(), the list cleared is the
            // effect's stored TargetPlayers.
            targetPlayers.Clear();
        }
    }
}
