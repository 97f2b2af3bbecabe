/*
 * Extends FloatPropertyWithTarget with a second identifier string, SecondaryId, which Unity
 * serializes next to the inherited target and float value; EmptyInstance is a shared default
 * object.
 */
using System;
using UnityEngine;

public class FloatPropertyWithDoubleTarget : FloatPropertyWithTarget
{
    public static readonly Type Type = typeof(FloatPropertyWithDoubleTarget);
    public static readonly FloatPropertyWithDoubleTarget EmptyInstance = new FloatPropertyWithDoubleTarget();

    [SerializeField]
    private string secondaryId;

    public FloatPropertyWithDoubleTarget()
    {
    }

    public string SecondaryId
    {
        get
        {
            return secondaryId;
        }
        set
        {
            secondaryId = value;
        }
    }
}
