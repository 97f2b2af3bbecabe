/*
 * Resolution effect that triggers the event EventId through the global event system. The target
 * list is ignored, and deactivation does nothing. Activation is skipped while AlreadyActive is
 * true. This class reads that flag but never sets it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerEventEffect : ResolutionEffect
{
    [SerializeField]
    private string eventId;

    public TriggerEventEffect()
    {
        effectType = EffectType.TRIGGER_EVENT;
    }

    public string EventId
    {
        get
        {
            return eventId;
        }
        set
        {
            eventId = value;
        }
    }

    public override void ActivateEffect(List<GlobalPlayer> targetPlayers)
    {
        if (AlreadyActive == false)
        {
            // The values null, -1 and false are passed unchanged on every trigger from this
            // effect.
            GlobalManager.Instance.events.TriggerEvent(EventId, null, -1, false);
        }
    }

    public override void DeactivateEffect(List<GlobalPlayer> targetPlayers)
    {
    }
}
