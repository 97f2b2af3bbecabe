/*
 * Holds one serializable condition: a check type, a comparator, values of several types, and an
 * AND/OR link. Evaluation is handed to ConditionTypes.Check. Callers chain conditions by passing
 * in the previous result, and each condition folds its own result into it.
 */
using UnityEngine;

[System.Serializable]
public class Condition {
    public ConditionTypes.Type type;          // condition type 
    public Comperator comp;                   // sign for comparation
    public ValueType valueType;               // value type from inspector
    public float floatValue;                  // float value
    public string stringValue;                // string value
    public int intValue;                      // int value
    public bool boolValue;                    // bool value
    public string targetObjectId;
    public string customTargetId;  
    public Boolean boolean;
    public bool takeRelativeValue = false;
    public float relativeValue;
    /// <summary>
    /// Unity does not serialize this field, so it is not saved with the inspector data.
    /// </summary>
    [System.NonSerialized]
    public float relativeCompareValue;
    [System.NonSerialized]
    private GlobalPlayer neigborCountry;

    public GlobalPlayer NeigborCountry
    {
        get { return neigborCountry; }
        set { neigborCountry = value; }
    }

    public bool SetRelativeValue(GlobalPlayer player)
    {
       // This calls Check with the third argument set to true, while the other entry points pass
       // false or leave it at its default.
       return ConditionTypes.Check(this, player, true);
    }

    public bool CheckCondition(GlobalPlayer eventReceiverPlayer, GlobalPlayer currentTargetPlayer, bool previousResult)
    {
        bool result = CheckCondition(currentTargetPlayer);
        // Starts at true, but AND or OR always replaces it. For example, a previous result of
        // true, a current result of false and OR gives true.
        bool finalResult = true;
        if (boolean == Boolean.AND)
        {
            finalResult = previousResult && result;
        }
        else if (boolean == Boolean.OR)
        {
            finalResult = previousResult || result;
        }
        return finalResult;
    }

    public bool CheckConditionWithTarget(GlobalPlayer eventReceiverPlayer, GlobalPlayer currentTargetPlayer, bool previousResult)
    {
        bool result = ConditionTypes.Check(this, eventReceiverPlayer, false, currentTargetPlayer);
        // Any value other than OR is treated as AND. For example, a previous result of false and a
        // current result of true gives false.
        return boolean == Boolean.OR ? (previousResult || result) : (previousResult && result);
    }

    public bool CheckCondition(GlobalPlayer player)
    {
        return ConditionTypes.Check(this, player);
    }

    public enum Comperator
    {
        EQUAL,
        NOT_EQUAL,
        GREATER,
        LESS
    }

    public enum ValueType
    {
        VALUE_FLOAT,
        VALUE_STRING,
        VALUE_INT,
        VALUE_BOOL,
        VALUE_NONE
    }
    public enum Boolean
    {
        AND,
        OR
    }
}
