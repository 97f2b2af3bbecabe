/*
 * Militarism of a player: an int parameter bounded to the system parameter range that moves toward
 * a target at each election. CalculateValue builds the target from program, population growth,
 * core province and war terms, and writes each term into its own static modifier.
 * CalculateModificators turns the current value into army cost and army limit modifiers. Setting
 * the value recalculates those modifiers and, on a real change, updates relations. The attack
 * modifier and the ids of unlocked units are kept and saved with the base parameter data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class PlayerMilitarism : IntParameter, IVotingParameter
{
    /// <summary>
    /// OnAfterModifiersCreated reads StaticModificator by each member's integer value, so
    /// reordering or inserting members changes which modifier each property receives.
    /// </summary>
    public enum ModifierTypesEnum
    {
        ArmyCost,
        ArmyLimit,
        FromProjects,
        PopulationGrow,
        HaveCoreProvinces,
        OtherHaveCoreToOwnProvinces,
        War
    }

    #region serialization
    private const string TARGET_VALUE = "TARGET_VALUE";
    private const string TARGET_PROGRAM_MODIFIER = "TARGET_PROGRAM_MODIFIER";
    private const string ATTACK_MOD = "ATTACK_MOD";
    private const string UNLOCKED_UNITS_COUNT = "UNLOCKED_UNITS_COUNT";
    /// <summary>
    /// Key for each unlocked unit id, indexed from 0 up to the saved count.
    /// </summary>
    private const string UNLOCKED_UNIT = "UNLOCKED_UNIT_{0}";

    /// <summary>
    /// Reads the keys written by GetObjectData; the count is read first and sets how many indexed
    /// unit keys follow.
    /// </summary>
    public PlayerMilitarism(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        TargetValue = (int)info.GetValue(TARGET_VALUE, typeof(int));
        MilitarismTargetProgramModifier = (int)info.GetValue(TARGET_PROGRAM_MODIFIER, typeof(int));
        AttackMod = info.GetInt32(ATTACK_MOD);

        int unlockedCount = info.GetInt32(UNLOCKED_UNITS_COUNT);
        for (int i = 0; i < unlockedCount; i++)
        {
            unlockedUnits.Add(info.GetString(string.Format(UNLOCKED_UNIT, i)));
        }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(TARGET_VALUE, TargetValue);
        info.AddValue(TARGET_PROGRAM_MODIFIER, MilitarismTargetProgramModifier);
        info.AddValue(ATTACK_MOD, AttackMod);

        info.AddValue(UNLOCKED_UNITS_COUNT, unlockedUnits.Count);
        for (int i = 0; i < unlockedUnits.Count; i++)
        {
            info.AddValue(string.Format(UNLOCKED_UNIT, i), unlockedUnits[i]);
        }
    }

    #endregion

    public PlayerMilitarism(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner)
        : base(mappingType, owner)
    {
        UseMinValue = true;
        MinValue = GlobalPlayer.MIN_SYSTEM_PARAMETERS;

        UseMaxValue = true;
        MaxValue = GlobalPlayer.MAX_SYSTEM_PARAMETERS;
    }

    public override int ParameterValue
    {
        get
        {
            return currentValue;
        }
        set
        {
            // Compared before assigning, so relations update only on a real change, while the army
            // modifiers are recalculated on every set.
            bool valueChanged = currentValue != value;
            currentValue = value;
            CalculateModificators();

            if (valueChanged && Owner != null)
            {
                GlobalManager.Instance.relations.UpdateRelationsAfterChangeMilitarism(Owner);
            }
        }
    }

    /// <summary>
    /// The property setters run here: ParameterValue refreshes modifiers and may update relations.
    /// When an owner is set, the final CalculateValue replaces the copied TargetValue with a
    /// freshly computed one.
    /// </summary>
    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);
        PlayerMilitarism militarism = playerSource.Militarism;
        ParameterValue = militarism.ParameterValue;
        TargetValue = militarism.TargetValue;
        MilitarismTargetProgramModifier = militarism.MilitarismTargetProgramModifier;
        AttackMod = militarism.AttackMod;
        unlockedUnits.Clear();
        unlockedUnits.AddRange(militarism.unlockedUnits);
        CalculateModificators();
        CalculateValue();
    }

    public int ParameterValueClamped
    {
        get
        {
            return Mathf.Clamp(ParameterValue, GlobalPlayer.MIN_SYSTEM_PARAMETERS, GlobalPlayer.MAX_SYSTEM_PARAMETERS);
        }
    }

    public ParameterModifier ArmyCostModifier { get; set; }

    public ParameterModifier ArmyLimitModifier { get; set; }

    public ParameterModifier FromProjectsModifier { get; set; }

    public ParameterModifier PopulationGrowModifier { get; set; }

    public ParameterModifier HaveCoreProvincesModifier { get; set; }

    public ParameterModifier OtherHaveCoreToOwnProvincesModifier { get; set; }

    public ParameterModifier WarModifier { get; set; }

    protected VotingRules PoliticRules
    {
        get
        {
            return GlobalManager.Instance.voting;
        }
    }

    protected int targetValue;
    public int TargetValue
    {
        get
        {
            return targetValue;
        }
        set
        {
            targetValue = value;
        }
    }

    public int TargetValueClamped
    {
        get
        {
            return Mathf.Clamp(TargetValue, GlobalPlayer.MIN_SYSTEM_PARAMETERS, GlobalPlayer.MAX_SYSTEM_PARAMETERS);
        }
    }

    [SerializeField]
    private int militarismTargetProgramModifier;
    public int MilitarismTargetProgramModifier
    {
        get
        {
            return militarismTargetProgramModifier;
        }
        set
        {
            militarismTargetProgramModifier = value;
            CalculateValue();
        }
    }

    /// <summary>
    /// Attack modifier of all the country's units.
    /// </summary>
    [SerializeField]
    private int attackMod;
    public int AttackMod
    {
        get
        {
            return attackMod;
        }
        set
        {
            attackMod = value;
        }
    }

    /// <summary>
    /// Ids of the locked units this country has unlocked.
    /// </summary>
    [SerializeField]
    private List<string> unlockedUnits = new List<string>();

    /// <summary>
    /// Effect: unlocks the unit with the given id.
    /// </summary>
    public string UnlockArmyUnit
    {
        private get
        {
            return string.Empty;
        }
        set
        {
            // Null, empty or already listed ids are skipped, so each id is held at most once.
            if (!string.IsNullOrEmpty(value) && !unlockedUnits.Contains(value))
            {
                unlockedUnits.Add(value);
            }
        }
    }

    /// <summary>
    /// Both sides are clamped, so an out-of-range value or target counts as its bound. Example:
    /// target 7 and value 3 give 4.
    /// </summary>
    public int DifferenceToTarget
    {
        get
        {
            return TargetValueClamped - ParameterValueClamped;
        }
    }

    public bool IsUnitUnlocked(MilitaryUnit unit)
    {
        // Units that are not locked are always available; locked ones need their id in the
        // unlocked list.
        return !unit.isLocked || unlockedUnits.Contains(unit.id);
    }

    /// <summary>
    /// Does nothing while there is no owner. Otherwise the target is the program modifier plus the
    /// population, core, foreign core and war terms; a term whose condition fails adds 0. Example:
    /// program 2, population term 1, war term 3 and no core terms give a target of 6.
    /// </summary>
    public override void CalculateValue()
    {
        if (Owner == null)
        {
            return;
        }
        VotingRules votingRules = GlobalManager.Instance.voting;
        int calculatedValue = MilitarismTargetProgramModifier;
        SetModifierValue(calculatedValue, FromProjectsModifier);

        int populationModifier = votingRules.PopulationGrowMod(Owner.Population.TotalPopulationGrow);
        calculatedValue += populationModifier;
        SetModifierValue(populationModifier, PopulationGrowModifier);

        int coreModifier = 0;
        if (Owner.HaveCoreProvinceInOtherCountry)
        {
            coreModifier = votingRules.coreInOtherCntMilitaryMod;
        }
        calculatedValue += coreModifier;
        SetModifierValue(coreModifier, HaveCoreProvincesModifier);

        int otherCountryCoreModifier = 0;
        if (Owner.OtherCountryHaveCoreProvineInIt)
        {
            otherCountryCoreModifier = votingRules.otherCntHaveCoreMilitaryMod;
        }
        calculatedValue += otherCountryCoreModifier;
        SetModifierValue(otherCountryCoreModifier, OtherHaveCoreToOwnProvincesModifier);

        int warModifier = 0;
        if (Owner.InWar)
        {
            warModifier = votingRules.warMilitaryMod;
        }
        calculatedValue += warModifier;
        SetModifierValue(warModifier, WarModifier);

        // Stored unclamped; DifferenceToTarget clamps it when read.
        TargetValue = calculatedValue;
    }

    /// <summary>
    /// Example: a difference of 5 with a maximum change of 2 gives 2; a difference of -1 gives -1.
    /// </summary>
    public int GetParameterChangeInNextElection()
    {
        VotingRules votingRules = GlobalManager.Instance.voting;
        return Mathf.Clamp(DifferenceToTarget, -votingRules.maxParemetersChange, votingRules.maxParemetersChange);
    }

    public int GetParameterValueAfterNextElection()
    {
        return ParameterValue + GetParameterChangeInNextElection();
    }

    /// <summary>
    /// Goes through the ParameterValue setter, so modifiers are recalculated and relations are
    /// updated whenever the step is non-zero.
    /// </summary>
    public void ApplyVotingResult()
    {
        ParameterValue += GetParameterChangeInNextElection();
    }

    /// <summary>
    /// Uses the clamped value, so a stored value outside the range gets the modifiers of its bound.
    /// </summary>
    public override void CalculateModificators()
    {
        if (Owner == null)
        {
            return;
        }
        SetModifierValue(PoliticRules.GetArmyCostMod(ParameterValueClamped), ArmyCostModifier);
        SetModifierValue(PoliticRules.GetArmyLimitMod(ParameterValueClamped), ArmyLimitModifier);
    }

    public override Type ModifierTypes
    {
        get
        {
            return typeof(ModifierTypesEnum);
        }
    }

    /// <summary>
    /// Needs StaticModificator to hold one entry per ModifierTypesEnum member, in declaration
    /// order.
    /// </summary>
    protected override void OnAfterModifiersCreated()
    {
        ArmyCostModifier = StaticModificator[(int)ModifierTypesEnum.ArmyCost];
        ArmyLimitModifier = StaticModificator[(int)ModifierTypesEnum.ArmyLimit];
        FromProjectsModifier = StaticModificator[(int)ModifierTypesEnum.FromProjects];
        PopulationGrowModifier = StaticModificator[(int)ModifierTypesEnum.PopulationGrow];
        HaveCoreProvincesModifier = StaticModificator[(int)ModifierTypesEnum.HaveCoreProvinces];
        OtherHaveCoreToOwnProvincesModifier = StaticModificator[(int)ModifierTypesEnum.OtherHaveCoreToOwnProvinces];
        WarModifier = StaticModificator[(int)ModifierTypesEnum.War];
    }
}
