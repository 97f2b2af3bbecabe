/*
 * Holds the live state of an applied effect: its current value, an optional calculated value
 * scaled for display, a dynamic parameter modifier, and a per-step amount for neutralizing a value
 * over a set duration.
 */
using UnityEngine;


public class EffectValueRunning
{
    EffectValue currEffect;
    float neutralizeStep;
    bool showCalculatedValue;
    float calculatedValue;
    float currentValue;
    private ParameterModifierDynamic parameterMod;
    private float valueToShowMultiplier = 1;

    public EffectValue CurrEffect { get => currEffect; set => currEffect = value; }
    public float NeutralizeStep => neutralizeStep;
    public bool ShowCalculatedValue { get => showCalculatedValue; set => showCalculatedValue = value; }
    public float CalculatedValue { get => calculatedValue; set => calculatedValue = value; }
    public float CurrentValue { get => currentValue; set => currentValue = value; }
    public float ValueToShowMultiplier { get => valueToShowMultiplier; set => valueToShowMultiplier = value; }
    public ParameterModifierDynamic ParameterMod { get => parameterMod; set => parameterMod = value; }

    /// <summary>
    /// Returns CalculatedValue scaled by ValueToShowMultiplier when ShowCalculatedValue is set,
    /// otherwise CurrentValue unscaled; for example, 4 with a multiplier of 25 shows 100.
    /// </summary>
    public float ValueToShow
    {
        get
        {
            if (ShowCalculatedValue)
            {
                return CalculatedValue * ValueToShowMultiplier;
            }
            else
            {
                return CurrentValue;
            }
        }
    }

    /// <summary>
    /// The negative step cancels value when added duration - 1 times: value 10 with duration 6
    /// gives -2. A duration of 1 makes the divisor zero, so the float step becomes infinite or NaN.
    /// </summary>
    public void SetNeutralizeTime(float value, int duration)
    {
        neutralizeStep = -1 * (value / (duration - 1));
    }
}
