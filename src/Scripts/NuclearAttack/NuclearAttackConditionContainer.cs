/*
 * Evaluates one list of nuclear attack conditions, tied to a political system, as a bracketed
 * boolean expression. The copy constructor deep-copies each condition and fills its text from the
 * localization object. GetResult makes one left-to-right pass with a stack of open brackets. Each
 * comparison is evaluated and attached to the innermost open bracket. Each closing bracket folds
 * its children with their connection types and stores the outcome in the bracket's runtime info,
 * where the enclosing bracket then reads it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NuclearAttackConditionContainer
{
    [SerializeField]
    private PoliticSystem.Type politicalSystem;

    [SerializeField]
    private List<NuclearAttackCondition> conditionsList = new List<NuclearAttackCondition>();

    public NuclearAttackConditionContainer(NuclearAttackConditionContainer container, NuclearAttackConditionsLocalization conditionLocalization)
    {
        PoliticalSystem = container.PoliticalSystem;
        foreach(NuclearAttackCondition condition in container.ConditionsList)
        {
            NuclearAttackCondition conditionCopy = new NuclearAttackCondition(condition);
            conditionCopy.ConditionInfo.ConditionText = conditionLocalization.GetConditionText(conditionCopy);
            this.ConditionsList.Add(conditionCopy);
        }
    }

    public NuclearAttackConditionContainer()
    {}

    public List<NuclearAttackCondition> ConditionsList
    {
        get { return conditionsList; }
        set { conditionsList = value; }
    }

    public PoliticSystem.Type PoliticalSystem
    {
        get { return this.politicalSystem; }
        set { this.politicalSystem = value; }
    }

    /// <summary>
    /// An empty list, or one whose first entry is not an opening bracket, is treated as satisfied
    /// without evaluating anything.
    /// </summary>
    public bool GetResult(GlobalPlayer playerToCheck, War currentWar)
    {
        bool result = true;

        if (ConditionsList.Count > 0)
        {
            if (ConditionsList[0].WhatToCompare == NuclearAttackCondition.ValueType.BEGIN_BRACKET)
            {
                result = GetCurrentResult(playerToCheck, currentWar);
            }
        }

        return result;
    }

    /// <summary>
    /// Entries outside any open bracket are ignored. The result is that of the last bracket closed,
    /// which is the outermost one for a balanced list; if no bracket closes, false is returned.
    /// </summary>
    bool GetCurrentResult(GlobalPlayer player, War war)
    {
        Stack<NuclearAttackCondition> listStack = new Stack<NuclearAttackCondition>();
        NuclearAttackCondition mainCondition = null;
        for (int index = 0; index < ConditionsList.Count; ++index)
        {
            NuclearAttackCondition currentCondition = ConditionsList[index];
            NuclearAttackCondition parentCondition = null;
            if (listStack.Count > 0)
            {
                parentCondition = listStack.Peek();
            }

            if (currentCondition.IsBeginBracket)
            {
                // Clearing drops children attached by an earlier evaluation, so repeated calls do
                // not grow the bracket lists.
                currentCondition.ConditionInfo.ConditionsList.Clear();
                if (parentCondition != null)
                {
                    // A nested bracket joins its parent's children before its own value exists.
                    // The value is filled in when its closing bracket is reached, which comes
                    // before the parent closes.
                    parentCondition.ConditionInfo.ConditionsList.Add(currentCondition);
                }

                listStack.Push(currentCondition);
            }
            else
            {
                if (parentCondition != null)
                {
                    if (!currentCondition.IsBracket)
                    {
                        bool conditionResult = currentCondition.GetResult(player, war);
                        currentCondition.ConditionInfo.ConditionFullfilled = conditionResult;
                        parentCondition.ConditionInfo.ConditionsList.Add(currentCondition);
                    }
                    else if (currentCondition.IsEndBracket && listStack.Count > 0)
                    {
                        HandleBracketEnding(parentCondition);
                        mainCondition = parentCondition;
                        listStack.Pop();
                    }
                }
            }
        }

        if(mainCondition == null)
        {
            return false;
        }

        return mainCondition.ConditionInfo.ConditionFullfilled;
    }

    /// <summary>
    /// Folds children strictly left to right with no precedence: A OR B AND C becomes (A || B)
    /// &amp;&amp; C. For the first child the previous value is true, so AND yields that child's
    /// result and OR yields true. A bracket with no children evaluates to true.
    /// </summary>
    private void HandleBracketEnding(NuclearAttackCondition bracket)
    {
        List<NuclearAttackCondition> list = bracket.ConditionInfo.ConditionsList;
        bool value = true;
        for (int index = 0; index < list.Count; ++index)
        {
            NuclearAttackCondition condition = list[index];
            bool previousValue = true;
            if (index > 0)
            {
                previousValue = value;
            }

            value = GetConnectionResult(condition.ConnectionWithPrevious, previousValue, condition.ConditionInfo.ConditionFullfilled);
        }

        bracket.ConditionInfo.ConditionFullfilled = value;
    }

    /// <summary>
    /// Connection types without a case give false.
    /// </summary>
    private bool GetConnectionResult(NuclearAttackCondition.ConnectionType connectionType, bool previousValue, bool currentValue)
    {
        switch (connectionType)
        {
            case NuclearAttackCondition.ConnectionType.AND:
                return previousValue && currentValue;
            case NuclearAttackCondition.ConnectionType.OR:
                return previousValue || currentValue;
        }

        return false;
    }
}
