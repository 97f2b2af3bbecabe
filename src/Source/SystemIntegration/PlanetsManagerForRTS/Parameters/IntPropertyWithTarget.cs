/*
 * Pairs a Unity-serialized integer with the target inherited from PropertyWithTarget; the setter
 * stores any value unchanged, and EmptyInstance is a shared default object.
 */
using System;
using UnityEngine;

[Serializable]
public class IntPropertyWithTarget : PropertyWithTarget
{
    public static readonly Type Type = typeof(IntPropertyWithTarget);
    public static readonly IntPropertyWithTarget EmptyInstance = new IntPropertyWithTarget();
    
    [SerializeField]
    private int currentValue;

    public IntPropertyWithTarget()
    {
    }

    public int Value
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
