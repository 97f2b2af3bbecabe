/*
 * One entry in a flat, serializable list of rules for a nuclear attack: either an opening or
 * closing bracket, or a comparison of a player value against the stored floatValue or boolValue
 * using howToCompare. GetResult picks the value by WhatToCompare and forwards to the matching
 * Compare method, which reads the player, the current war or the global timer. Brackets evaluate
 * to true. NuclearAttackConditionContainer reads connectionWithPrevious when it folds a bracket's
 * children, and conditionInfo holds the runtime result and child list.
 */
using UnityEngine;
using System;

[Serializable]
public class NuclearAttackCondition
{
    public enum ValueType
    {
        BEGIN_BRACKET = 0,
        END_BRACKET,
        WAS_ATTACKED,
        LAST_TIME_NUKED,
        WAR_LOSES,
        WAR_SCORE,

    }
    public enum CompareType
    {
        EQUAL_TO = 0,
        NOT_EQUAL_TO,
        GREATER_THAN,
        GREATER_OR_EQUAL_TO,
        LESS_THAN,
        LESS_OR_EQUAL_TO,
    }
    
    public enum ConnectionType
    {
        AND = 0,
        OR,
    }

    [SerializeField]
    ValueType whatToCompare;
    [SerializeField]
    CompareType howToCompare;
    [SerializeField]
    float floatValue;
    [SerializeField]
    bool boolValue;
    [SerializeField]
    ConnectionType connectionWithPrevious;
    /// <summary>
    /// Not marked for serialization; both constructors create a fresh instance, so a copy never
    /// shares results or children with its source.
    /// </summary>
    NuclearAttackConditionInfo conditionInfo;

    /// <summary>
    /// Copies the five serialized settings but not the runtime info.
    /// </summary>
    public NuclearAttackCondition(NuclearAttackCondition condition)
    {
        ConditionInfo = new NuclearAttackConditionInfo();
        FloatValue = condition.FloatValue;
        BoolValue = condition.BoolValue;
        WhatToCompare = condition.WhatToCompare;
        HowToCompare = condition.HowToCompare;
        ConnectionWithPrevious = condition.ConnectionWithPrevious;
    }

    public NuclearAttackCondition()
    {
        ConditionInfo = new NuclearAttackConditionInfo();
    }

    public float FloatValue
    {
        get { return floatValue; }
        set { floatValue = value; }
    }
    
    public bool BoolValue
    {
        get { return boolValue; }
        set { boolValue = value; }
    }
    
    public ValueType WhatToCompare
    {
        get { return whatToCompare; }
        set { whatToCompare = value; }
    }
    
    public CompareType HowToCompare
    {
        get { return howToCompare; }
        set { howToCompare = value; }
    }
    
    public ConnectionType ConnectionWithPrevious
    {
        get { return connectionWithPrevious; }
        set { connectionWithPrevious = value; }
    }

    /// <summary>
    /// Only WAS_ATTACKED is compared against boolValue; LAST_TIME_NUKED, WAR_LOSES and WAR_SCORE
    /// use floatValue.
    /// </summary>
    public bool IsBoolValue
    {
        get { return WhatToCompare == ValueType.WAS_ATTACKED; }
    }

    public bool IsBracket
    {
        get
        {
            bool result = true;
            // == binds tighter than ||, so this is true for either bracket type.
            return IsBeginBracket || IsEndBracket == result;
        }
    }

    public bool IsBeginBracket
    {
        get { return WhatToCompare == ValueType.BEGIN_BRACKET; }
    }

    public bool IsEndBracket
    {
        get { return WhatToCompare == ValueType.END_BRACKET; }
    }

    public NuclearAttackConditionInfo ConditionInfo
    {
        get
        {
            return conditionInfo;
        }

        private set
        {
            conditionInfo = value;
        }
    }

    /// <summary>
    /// A WhatToCompare value without a case falls through to false.
    /// </summary>
    public bool GetResult(GlobalPlayer playerToCheck, War currentWar)
    {
        bool result = false;
        switch (WhatToCompare)
        {
            case ValueType.BEGIN_BRACKET:
            case ValueType.END_BRACKET:
                result = true;
                break;
            case ValueType.WAS_ATTACKED:
                result = CompareWasAttacked(playerToCheck, currentWar);
                break;
            case ValueType.LAST_TIME_NUKED:
                result = CompareWasNuked(playerToCheck);
                break;
            case ValueType.WAR_LOSES:
                result = CompareWarLoses(playerToCheck);
                break;
            case ValueType.WAR_SCORE:
                result = CompareWarScore(playerToCheck, currentWar);
                break;
        }
        return result;
    }

    /// <summary>
    /// A negative LastTimeWhenAttacked yields false before any comparison. Otherwise the elapsed
    /// turns are compared: current time 30 and last attack 25 give 5, which passes GREATER_THAN
    /// with FloatValue 3.
    /// </summary>
    protected bool CompareWasNuked(GlobalPlayer player)
    {
        int lastAttakedTurn = player.NuclearPotential.LastTimeWhenAttacked;
        if(lastAttakedTurn < 0)
        {
            return false;
        }

        Timer t = GlobalManager.Instance.timer;
        int turn = t.GetCurentTime();
        int turns = turn - lastAttakedTurn;
        return CompareValues((float)turns, this.FloatValue);
    }

    /// <summary>
    /// A null war gives false. Otherwise the player's membership in the defending leader's block is
    /// compared with BoolValue. With EQUAL_TO and BoolValue true, the result is true only for
    /// members of that block.
    /// </summary>
    protected bool CompareWasAttacked(GlobalPlayer player, War war)
    {
        bool result = false;
        if (war != null)
        {
            bool isMember = war.DefendersLider.PlayersInBlock.Contains(player);
            result = CompareValues(isMember, BoolValue);
        }

        return result;
    }

    protected bool CompareWarLoses(GlobalPlayer player)
    {
        float warExhaustion = player.WarExhaustion.ParameterValue;
        return CompareValues(warExhaustion, this.FloatValue);
    }

    /// <summary>
    /// Returns false when the war has no theatre or the player does not take part in it; otherwise
    /// compares the participator's progress with FloatValue.
    /// </summary>
    protected bool CompareWarScore(GlobalPlayer player, War war)
    {
        TheatreOfWar theatre = war.Theatre;
        if(theatre != null)
        {
            TheatreParticipator participator = theatre.GetParticipator(player);
            if(participator != null)
            {
                float targetWarScore = theatre.GetProgressForParticipator(participator);
                return CompareValues(targetWarScore, this.FloatValue);
            }

            return false;
        }

        return false;
    }

    protected bool CompareValues(int firstValue, int secondValue)
    {
        return CompareValues((float)firstValue, (float)secondValue);
    }

    /// <summary>
    /// EQUAL_TO and NOT_EQUAL_TO use exact float equality.
    /// </summary>
    protected bool CompareValues(float firstValue, float secondValue)
    {
        bool result = false;
        switch (HowToCompare)
        {
            case CompareType.EQUAL_TO:
                result = firstValue == secondValue;
                break;
            case CompareType.NOT_EQUAL_TO:
                result = firstValue != secondValue;
                break;
            case CompareType.GREATER_THAN:
                result = firstValue > secondValue;
                break;
            case CompareType.GREATER_OR_EQUAL_TO:
                result = firstValue >= secondValue;
                break;
            case CompareType.LESS_THAN:
                result = firstValue < secondValue;
                break;
            case CompareType.LESS_OR_EQUAL_TO:
                result = firstValue <= secondValue;
                break;
        }
        return result;
    }

    /// <summary>
    /// Only EQUAL_TO and NOT_EQUAL_TO apply to booleans; ordering comparisons return false.
    /// </summary>
    protected bool CompareValues(bool firstValue, bool secondValue)
    {
        bool result = false;
        switch (HowToCompare)
        {
            case CompareType.EQUAL_TO:
                result = firstValue == secondValue;
                break;
            case CompareType.NOT_EQUAL_TO:
                result = firstValue != secondValue;
                break;
        }
        return result;
    }
}
