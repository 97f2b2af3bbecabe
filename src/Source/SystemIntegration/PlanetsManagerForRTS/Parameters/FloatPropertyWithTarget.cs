/*
 * Pairs a Unity-serialized float with the target inherited from PropertyWithTarget;
 * PlayerArmyCosts reads its TargetId and Value to change one unit's recruitment cost.
 */
using System;
using UnityEngine;

[Serializable]
public class FloatPropertyWithTarget : PropertyWithTarget
{
    public static readonly Type Type = typeof(FloatPropertyWithTarget);
    public static readonly FloatPropertyWithTarget EmptyInstance = new FloatPropertyWithTarget();

    [SerializeField]
    private float currentValue;

    public FloatPropertyWithTarget()
    {
    }

    public float Value
    {
        get
        {
            return currentValue;
        }
        set
        {
            currentValue = value;
        }
    }
}
