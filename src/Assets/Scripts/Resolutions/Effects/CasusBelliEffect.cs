/*
 * Resolution effect of the CASUS_BELLI type. Activating it does nothing. Deactivating it empties
 * the passed target list when that list is not null.
 */
using System.Collections.Generic;
using UnityEngine;

public class CasusBelliEffect : ResolutionEffect
{
    public CasusBelliEffect()
    {
        effectType = EffectType.CASUS_BELLI;
    }

    public override void ActivateEffect(List<GlobalPlayer> targetPlayers)
    {

    }

    public override void DeactivateEffect(List<GlobalPlayer> targetPlayers)
    {
        if (targetPlayers != null)
        {
            targetPlayers.Clear();
        }
    }
}
