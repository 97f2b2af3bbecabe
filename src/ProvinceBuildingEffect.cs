using System;
using UnityEngine;

/// <summary>
/// One effect of a province building: its kind (for the view) and the effect it starts when the building is completed.
/// </summary>
[Serializable]
public class ProvinceBuildingEffect
{
    [SerializeField]
    private ProvinceBuildingEffectType effect;

    [SerializeField]
    private EffectValue effectValue = new EffectValue();

    public ProvinceBuildingEffect()
    {
    }

    public ProvinceBuildingEffect(ProvinceBuildingEffect source)
    {
        effect = source.effect;
        effectValue = source.effectValue != null ? source.effectValue.GetCopy() : new EffectValue();
    }

    public ProvinceBuildingEffectType Effect
    {
        get { return effect; }
        set { effect = value; }
    }

    public EffectValue EffectValue
    {
        get { return effectValue; }
        set { effectValue = value; }
    }
}
