/*
 * Runtime state attached to a nuclear attack condition: its display text, its last evaluated
 * result and, for brackets, its child conditions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NuclearAttackConditionInfo
{
    private bool conditionFullfilled;

    public event Action<bool> OnConditionFullfilledChanged;

    public NuclearAttackConditionInfo()
    {
        ConditionText = string.Empty;
        ConditionFullfilled = false;
        IsConnection = false;
        ConditionsList = new List<NuclearAttackCondition>();
    }

    public string ConditionText
    {
        get;
        set;
    }

    public bool ConditionFullfilled
    {
        get { return conditionFullfilled; }
        // Raises OnConditionFullfilledChanged on every assignment, including when the value does
        // not change.
        set
        {
            conditionFullfilled = value;

            if(this.OnConditionFullfilledChanged != null) 
            {
                this.OnConditionFullfilledChanged(this.conditionFullfilled);
            }
        }
    }

    public bool IsConnection
    {
        get;
        set;
    }

    public List<NuclearAttackCondition> ConditionsList
    {
        get;
        set;
    }

    /// <summary>
    /// A bracket with no children reports false here.
    /// </summary>
    public bool IsContainer
    {
        get
        {
            return ConditionsList.Count > 0;
        }
    }
}
