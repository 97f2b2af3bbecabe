/*
 * Resolution effect that applies ArmyLimitModifier to each target's army on activation and reverts
 * it with the same modifier on deactivation. The two calls are a matched pair. If the modifier
 * changes between them, the revert uses a different value from the one that was added.
 */
using System.Collections.Generic;
using UnityEngine;

public class DemilitarizationEffect : ResolutionEffect
{
    [SerializeField]
    private float armyLimitModifier = 0.2f;

    public DemilitarizationEffect()
    {
        effectType = EffectType.DEMILITARIZATION;
    }

    public float ArmyLimitModifier
    {
        get
        {
            return armyLimitModifier;
        }
        set
        {
            armyLimitModifier = value;
        }
    }

    public override void ActivateEffect(List<GlobalPlayer> targetPlayers)
    {
        foreach(GlobalPlayer player in targetPlayers)
        {
            // The flag passed to DemilitarisationArmyAdd is always false here.
            player.Army.DemilitarisationArmyAdd(ArmyLimitModifier, false);
        }
    }

    public override void DeactivateEffect(List<GlobalPlayer> targetPlayers)
    {
        foreach (GlobalPlayer player in targetPlayers)
        {
            player.Army.DemilitarisationArmyRevert(ArmyLimitModifier);
        }
    }
}
