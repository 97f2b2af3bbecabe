/*
 * Holds a player's political-system value as an integer parameter kept within GlobalPlayer's
 * system bounds. Each change recalculates the modifiers tied to that value and refreshes its text
 * form. OnAfterModifiersCreated must run before CalculateModificators, because it binds the
 * modifier properties that CalculateModificators uses. The class also offers a condition that
 * compares another country's political value with a threshold.
 */
using UnityEngine;
using System;

using System.Runtime.Serialization;

[Serializable]
public class PlayerPoliticSystem : IntParameter
{
    /// <summary>
    /// TargetValue reads and writes this field, but nothing in this class uses it in calculations.
    /// </summary>
    private int targetValue = 0;

    public PlayerPoliticSystem(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) : base(mappingType, owner)
    {
        // These bounds are handed to the base parameter; the ParameterValue setter also clamps to
        // the same constants.
        UseMinValue = true;
        MinValue = GlobalPlayer.MIN_SYSTEM_VALUE;

        UseMaxValue = true;
        MaxValue = GlobalPlayer.MAX_SYSTEM_VALUE;
    }

    public PlayerPoliticSystem(SerializationInfo info, StreamingContext context) : base(info, context) {}

    public override int ParameterValue
    {
        get { return currentValue; }
        set
        {
            // The check compares the raw, unclamped value. For example, if the value already sits
            // at the maximum and max+5 is assigned, the check passes, the value clamps back to the
            // maximum, and the modifiers are still recalculated.
            if (currentValue != value)
            {
                currentValue = value;
                currentValue = Mathf.Clamp(currentValue, GlobalPlayer.MIN_SYSTEM_VALUE, GlobalPlayer.MAX_SYSTEM_VALUE);
                CalculateModificators();
                SetStringValue();
            }
        }
    }

    public int TargetValue
    {
        get { return targetValue; }
        set { targetValue = value; }
    }

    private ParameterModifier DeficitModifier {get; set;}
    private ParameterModifier RelationModifier {get; set;}
    private ParameterModifier UnhappyModifier {get; set;}
    public ParameterModifier WarRequieresModifierBase {get; set;}
    private ParameterModifierWarRequieres WarRequieresModifier {get; set;}
    private ParameterModifier ProvinceAnexionModifierBase {get; set;}
    private ParameterModifierProvinceAnexion ProvinceAnexionModifier {get; set;}

    public override Type ModifierTypes 
    { 
        get { return typeof(ModifierTypesEnum); }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
    }

    // Load Values
    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);

        PlayerPoliticSystem loadPolitics = playerSource.PoliticSystemValue;
        // Assigning through the property rather than the field applies clamping and modifier
        // recalculation to the loaded value.
        ParameterValue = loadPolitics.ParameterValue;
    }

    // Modyfikatory
    public override void CalculateModificators()
    {
        // With no owner, the modifiers keep whatever values they last had.
        if (Owner == null)
            return;

        SetModifierValue(Owner.PoliticSystem.possibleDeficitModifier, DeficitModifier);
        SetModifierValue(Owner.PoliticSystem.democraciesRelationModifier, RelationModifier);
        SetModifierValue(Owner.PoliticSystem.populationDissent, UnhappyModifier);

        // The base entry supplies the format data, and CalculateValue then fills in the number
        // from the owner's political system.
        WarRequieresModifier.CopyFormatData(WarRequieresModifierBase);
        WarRequieresModifier.CalculateValue(Owner.PoliticSystem);

        ProvinceAnexionModifier.CopyFormatData(ProvinceAnexionModifierBase);
        ProvinceAnexionModifier.CalculateValue(Owner.PoliticSystem);
    }

    [ConditionDescription(false, true, true, true)]
    public bool IsPlayerPoiliticSystemGreater(string playerToCheck, float systemParameterGreater, bool greaterOrEqual)
    {
        // An unknown country id gives false rather than an error.
        GlobalPlayer tempPlayer = GlobalManager.Instance.Countries.GetPlayerFromCountryId(playerToCheck);
        if (tempPlayer == null)
            return false;

        int politicValue = tempPlayer.PoliticSystemValue.ParameterValue;
        // For a value of 3 and a threshold of 3.0, greaterOrEqual true returns true and false
        // returns false.
        bool isGraeter = greaterOrEqual ? politicValue >= systemParameterGreater : politicValue > systemParameterGreater;
        return isGraeter;
    }

    protected override void OnAfterModifiersCreated()
    {
        // These indices depend on ModifierTypesEnum order matching the order of StaticModificator.
        // The two computed modifiers are added to the end, so the base entries at those indices
        // stay in place.
        DeficitModifier = StaticModificator[(int)ModifierTypesEnum.Deficit];
        RelationModifier = StaticModificator[(int)ModifierTypesEnum.Relation];
        UnhappyModifier = StaticModificator[(int)ModifierTypesEnum.Unhappy];
        WarRequieresModifierBase = StaticModificator[(int)ModifierTypesEnum.WarRequiers];
        WarRequieresModifier = new ParameterModifierWarRequieres((int)ModifierTypesEnum.WarRequiers, this);
        StaticModificator.Add(WarRequieresModifier);
        ProvinceAnexionModifierBase = StaticModificator[(int)ModifierTypesEnum.ProvinceAnexion];
        ProvinceAnexionModifier = new ParameterModifierProvinceAnexion((int)ModifierTypesEnum.ProvinceAnexion, this);
        StaticModificator.Add(ProvinceAnexionModifier);
    }

    /// <summary>
    /// The member order serves as the indices into StaticModificator, so reordering it changes
    /// which modifier each property receives.
    /// </summary>
    public enum ModifierTypesEnum {Deficit, Relation, Unhappy, WarRequiers, ProvinceAnexion }
}
