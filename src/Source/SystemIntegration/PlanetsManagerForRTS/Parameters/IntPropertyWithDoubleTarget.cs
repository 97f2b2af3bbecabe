/*
 * Extends IntPropertyWithTarget with a SecondaryId string, which Unity serializes alongside the
 * inherited target and integer value; EmptyInstance is a shared default object.
 */
using System;
using UnityEngine;

public class IntPropertyWithDoubleTarget : IntPropertyWithTarget
{
    public static readonly Type Type = typeof(IntPropertyWithDoubleTarget);
    public static readonly IntPropertyWithDoubleTarget EmptyInstance = new IntPropertyWithDoubleTarget();

    [SerializeField]
    private string secondaryId;

    public IntPropertyWithDoubleTarget()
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
