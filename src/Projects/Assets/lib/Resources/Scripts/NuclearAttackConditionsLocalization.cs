/*
 * Turns a NuclearAttackCondition into a readable sentence. It combines a value name, a comparison
 * phrase and the compared value, each chosen by the condition's enums. The string fields are not
 * display text but keys passed to the LanguageManager captured in Start. The two format fields, by
 * contrast, are used directly as string.Format patterns. Because CurrentLanguage is only assigned
 * in Start, the text methods rely on Start having run before they are called.
 */
using UnityEngine;

public class NuclearAttackConditionsLocalization : MonoBehaviour
{

    /// <summary>
    /// The inspector can override each default key. The lookup then uses whatever value is stored
    /// in the scene or prefab.
    /// </summary>
    [SerializeField]
    private string warLosesKey = "war loses";
    
    [SerializeField]
    private string warScoreKey = "war score";
    
    [SerializeField]
    private string attackedByOther = "attacked in war";
    
    [SerializeField]
    private string nukedByOther = "nuked by other player";
    
    [SerializeField]
    private string boolTrueKey = "must be";
    
    [SerializeField]
    private string boolFalseKey = "must not be";
    
    [SerializeField]
    private string equalToKey = "equal to";
    
    [SerializeField]
    private string notEqualToKey = "not equal to";
    
    [SerializeField]
    private string greaterThanKey = "greater than";

    [SerializeField]
    private string greaterOrEqualTKey = "greater or equal to";
    
    [SerializeField]
    private string lessThanKey = "less than";
    
    [SerializeField]
    private string lessOrEqualKey = "less or equal to";
    
    [SerializeField]
    private string connectionAnd = "and";
    
    [SerializeField]
    private string connecitonOr = "or";

    /// <summary>
    /// The placeholders are filled with the value name, the comparison phrase and the value, in
    /// that order.
    /// </summary>
    [SerializeField]
    private string numberMessageFormat = "{0} {1} {2}";
    
    /// <summary>
    /// The placeholders are filled with the comparison phrase first and then the value name. The
    /// compared value has no slot here.
    /// </summary>
    [SerializeField]
    private string boolMessageFormat = "{0} {1}";

    private LanguageManager CurrentLanguage { get; set; }

    public string WarLosesKey 
    {
        get 
		{
            return warLosesKey;
        }

    }

    public string WarScoreKey 
    {
        get 
		{
            return warScoreKey;
        }

    }

    public string AttackedByOther 
    {
        get 
		{
            return attackedByOther;
        }

    }

    public string NukedByOther 
    {
        get 
		{
            return nukedByOther;
        }

    }

    public string BoolTrueKey 
    {
        get 
		{
            return boolTrueKey;
        }

    }

    public string BoolFalseKey 
    {
        get 
		{
            return boolFalseKey;
        }

    }

    public string EqualToKey 
    {
        get 
		{
            return equalToKey;
        }

    }

    public string NotEqualToKey 
    {
        get 
		{
            return notEqualToKey;
        }

    }

    public string GreaterThanKey 
    {
        get 
		{
            return greaterThanKey;
        }

    }

    public string GreaterOrEqualTKey 
    {
        get 
		{
            return greaterOrEqualTKey;
        }

    }

    public string LessThanKey 
    {
        get 
		{
            return lessThanKey;
        }

    }

    public string LessOrEqualKey 
    {
        get 
		{
            return lessOrEqualKey;
        }

    }

    public string ConnectionAnd 
    {
        get 
		{
            return connectionAnd;
        }

    }

    public string ConnecitonOr 
    {
        get 
		{
            return connecitonOr;
        }

    }

    public string NumberMessageFormat 
    {
        get 
        {
            return numberMessageFormat;
        }
    }

    public string BoolMessageFormat 
    {
        get 
        {
            return boolMessageFormat;
        }
    }

    /// <summary>
    /// All three parts are computed for every condition, but only the number format uses the value.
    /// For example, WAR_SCORE with GREATER_THAN and 50 gives "&lt;war score&gt; &lt;greater
    /// than&gt; 50". WAS_ATTACKED with EQUAL_TO as a bool condition gives "&lt;must be&gt;
    /// &lt;attacked in war&gt;".
    /// </summary>
    public string GetConditionText(NuclearAttackCondition condition)
    {
        string valueName = GetValueName(condition);
        string symbolName = GetSymbolName(condition);
        string value = GetValue(condition);
        string message;
        

        if(!condition.IsBoolValue)
        {
            message = string.Format(NumberMessageFormat, valueName, symbolName, value);
        }
        else
        {
            message = string.Format(BoolMessageFormat, symbolName, valueName);
        }

        return message;
    }

    private string GetValue(NuclearAttackCondition condition)
    {
        string value = string.Empty;

        switch (condition.WhatToCompare)
        {


            // For WAS_ATTACKED the value is a translated yes/no phrase rather than a number. Any
            // comparison other than EQUAL_TO or NOT_EQUAL_TO leaves the value empty.
            case NuclearAttackCondition.ValueType.WAS_ATTACKED:

                NuclearAttackCondition.CompareType type = condition.HowToCompare;
                    
                if(type == NuclearAttackCondition.CompareType.EQUAL_TO)
                {
                    value = CurrentLanguage.GetValue(BoolTrueKey);
                }
                else if(type == NuclearAttackCondition.CompareType.NOT_EQUAL_TO)
                {
                    value = CurrentLanguage.GetValue(BoolFalseKey);
                }

                break;

            // Bracket entries only group conditions, so they contribute no value text.
            case NuclearAttackCondition.ValueType.BEGIN_BRACKET:

            case NuclearAttackCondition.ValueType.END_BRACKET:

                break;
                
            default:
                
                // This uses the default float ToString, so the result follows the current
                // culture's number formatting.
                value = condition.FloatValue.ToString();
                
                break;
        }

        return value;
    }

    private string GetConnectionName(NuclearAttackCondition condition)
    {
        // Any connection type other than AND or OR produces an empty string.
        string name = string.Empty;

        switch (condition.ConnectionWithPrevious)
        {
            case NuclearAttackCondition.ConnectionType.AND:


                name = CurrentLanguage.GetValue(ConnectionAnd);

                break;
            case NuclearAttackCondition.ConnectionType.OR:


                name = CurrentLanguage.GetValue(ConnecitonOr);
                
                break;
           
        }

        return name;
    }

    private string GetSymbolName(NuclearAttackCondition condition)
    {
        string symbol = string.Empty;
        bool isBoolValue = condition.IsBoolValue;
        
        switch (condition.HowToCompare)
        {
            case NuclearAttackCondition.CompareType.EQUAL_TO:
                
                // A bool condition reads as "must be" or "must not be" instead of "equal to" or
                // "not equal to". This is why the bool format puts the symbol before the value
                // name.
                symbol = isBoolValue == false ? CurrentLanguage.GetValue(EqualToKey) : CurrentLanguage.GetValue(BoolTrueKey);

                break;
            
            case NuclearAttackCondition.CompareType.NOT_EQUAL_TO:
                
                 symbol = isBoolValue == false ? CurrentLanguage.GetValue(NotEqualToKey) : CurrentLanguage.GetValue(BoolFalseKey);

                break;
            
            // The ordering comparisons ignore IsBoolValue and always use their numeric phrases.
            case NuclearAttackCondition.CompareType.GREATER_THAN:
                
                symbol = CurrentLanguage.GetValue(GreaterThanKey);

                break;
            
            case NuclearAttackCondition.CompareType.GREATER_OR_EQUAL_TO:
                
                symbol = CurrentLanguage.GetValue(GreaterOrEqualTKey);

                break;
            
            case NuclearAttackCondition.CompareType.LESS_THAN:
                
                symbol = CurrentLanguage.GetValue(LessThanKey);

                break;
            
            case NuclearAttackCondition.CompareType.LESS_OR_EQUAL_TO:
                
                symbol = CurrentLanguage.GetValue(LessOrEqualKey);
                
                break;
            
            default:
                break;
        }

        return symbol;
    }

    private string GetValueName(NuclearAttackCondition condition)
    {
        // Value types without a case here, such as the brackets, give an empty name.
        string value = string.Empty;

        switch (condition.WhatToCompare)
        {
            case NuclearAttackCondition.ValueType.WAR_LOSES:
            
                value = CurrentLanguage.GetValue(WarLosesKey);
            
                break;
            
            case NuclearAttackCondition.ValueType.WAR_SCORE:
                
                value = CurrentLanguage.GetValue(WarScoreKey);
                
                break;
            
            case NuclearAttackCondition.ValueType.LAST_TIME_NUKED:
                
                value = CurrentLanguage.GetValue(NukedByOther);
                
                break;
            
            case NuclearAttackCondition.ValueType.WAS_ATTACKED:
                
                value = CurrentLanguage.GetValue(AttackedByOther);
                
                break;
            
            default:
                break;
        }

        return value;
    }

    private void Start()
    {
        // The singleton is captured once, so later language switches must be handled inside
        // LanguageManager itself.
        CurrentLanguage = LanguageManager.Instance;
    }
}
