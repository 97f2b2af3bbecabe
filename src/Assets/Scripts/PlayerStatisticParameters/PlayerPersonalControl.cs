/*
 * Models a player's control parameter as an integer with a current value and a separate target
 * value. CalculateValue rebuilds the target from the project bonus plus rule-driven modifiers for
 * economic development level, core-province claims and war, and records each part in its own
 * ParameterModifier. Setting the current value refreshes only the unhappiness modifier. At each
 * election the current value moves toward the target by no more than the voting rules' maximum
 * change. OnAfterModifiersCreated must run before the modifier properties are read, since it binds
 * them to StaticModificator slots.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

[Serializable]
public class PlayerPersonalControl : IntParameter, IVotingParameter
{
    /// <summary>
    /// The ordinal of each member is used as an index into StaticModificator in
    /// OnAfterModifiersCreated, so reordering or inserting members changes which modifier each
    /// property gets.
    /// </summary>
    public enum ModifierTypesEnum
    {
        Unhappy,
        FromProjects,
        EDLevel,
        HaveCoreProvinces,
        OtherHaveCoreToOwnProvinces,
        War
    }

    #region serialization
    private const string TARGET_VALUE = "TARGET_VALUE";
    private const string TARGET_PROGRAM_MODIFIER = "TARGET_PROGRAM_MODIFIER";

    /// <summary>
    /// The program modifier is assigned through its property, which runs CalculateValue. When Owner
    /// is set, that overwrites the TargetValue just read.
    /// </summary>
    public PlayerPersonalControl(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        TargetValue = (int)info.GetValue(TARGET_VALUE, typeof(int));
        PersonalControlTargetProgramModifier = (int)info.GetValue(TARGET_PROGRAM_MODIFIER, typeof(int));
    }
    /// <summary>
    /// na podstawie: http://msdn.microsoft.com/en-us/library/ty01x675(v=vs.80).aspx
    /// </summary>

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // The base data goes into the same info first, and these keys must match the ones the
        // deserialization constructor reads.
        base.GetObjectData(info, context);
        info.AddValue(TARGET_VALUE, TargetValue);
        info.AddValue(TARGET_PROGRAM_MODIFIER, PersonalControlTargetProgramModifier);
    }

    #endregion

	public PlayerPersonalControl(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) 
        :base(mappingType, owner)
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
            // This setter does not clamp the value, which is why the Clamped properties exist.
            currentValue = value;
            CalculateModificators();
        }
    }

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);
        // Values are copied from the definition's Control. Assigning the program modifier
        // recomputes TargetValue whenever Owner is set, so the copied target may not survive. The
        // explicit calls after it repeat that recomputation.
        PlayerPersonalControl personalControl = playerSource.Control;
        ParameterValue = personalControl.ParameterValue;
        TargetValue = personalControl.TargetValue;
        PersonalControlTargetProgramModifier = personalControl.PersonalControlTargetProgramModifier;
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

    public ParameterModifier UnhappyModifier
    {
        get;
        set;
    }

    public ParameterModifier FromProjectsModifier
    {
        get;
        set;
    }

    public ParameterModifier EDLevelModifier
    {
        get;
        set;
    }

    public ParameterModifier HaveCoreProvincesModifier
    {
        get;
        set;
    }

    public ParameterModifier OtherHaveCoreToOwnProvincesModifier
    {
        get;
        set;
    }

    public ParameterModifier WarModifier
    {
        get;
        set;
    }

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
    private int personalControlTargetProgramModifier;
    public int PersonalControlTargetProgramModifier
    {
        get
        {
            return personalControlTargetProgramModifier;
        }
        set
        {
            personalControlTargetProgramModifier = value;
            CalculateValue();
        }
    }

    public IntPropertyWithTarget AssimilationCountryToOwn
    {
        // The getter always returns the empty instance. The setter pulls the control of the
        // country with TargetId toward this player's value by at most the absolute Value. For
        // example, own 60, theirs 40, Value -5: the gap of 20 is clamped to 5, giving 45. Own 60,
        // theirs 70: the gap of -10 becomes -5, giving 65. Nothing happens if no player has that
        // country id.
        private get
        {
            return IntPropertyWithTarget.EmptyInstance;
        }
        set
        {
            GlobalManager globalManager = GlobalManager.Instance;
            GlobalPlayer targetPlayer = globalManager.Countries.GetPlayerFromCountryId(value.TargetId);
            if (targetPlayer != null)
            {
                int absoluteValue = Mathf.Abs(value.Value);
                targetPlayer.Control.ParameterValue += Mathf.Clamp(
                    ParameterValue-targetPlayer.Control.ParameterValue, 
                    -absoluteValue, absoluteValue);
            }
        }
    }

    public int DifferenceToTarget
    {
        get
        {
            // A positive result means the target is above the current value. Both sides are
            // clamped to the system range first.
            return TargetValueClamped - ParameterValueClamped;
        }
    }

	public override void CalculateValue()
    {
        if(Owner==null)
        {
            return;
        }
        VotingRules votingRules = GlobalManager.Instance.voting;
        // The target starts from the project bonus, and each following modifier is both added to
        // it and recorded separately.
        int calcualtedValue = PersonalControlTargetProgramModifier;
        SetModifierValue(calcualtedValue, FromProjectsModifier);
        int edModifier = 0;
        // Any level other than Low or Med falls through to the high modifier.
        if(Owner.Economy.EconomicDevelopment.EDLevel.type == EDlevel.Type.Low)
        {
            edModifier = votingRules.ED_LowControlMod;
        }
        else if(Owner.Economy.EconomicDevelopment.EDLevel.type == EDlevel.Type.Med)
        {
            edModifier = votingRules.ED_MedControlMod;
        }
        else
        {
            edModifier = votingRules.ED_HightControlMod;
        }
        calcualtedValue += edModifier;
        SetModifierValue(edModifier, EDLevelModifier);
        int coreModifier = 0;
        if(Owner.HaveCoreProvinceInOtherCountry)
        {
            coreModifier = votingRules.coreInOtherCntControlMod;
        }
        calcualtedValue += coreModifier;
        SetModifierValue(coreModifier, HaveCoreProvincesModifier);
        int otherCountryCoreModifier = 0;
        if(Owner.OtherCountryHaveCoreProvineInIt)
        {
            otherCountryCoreModifier = votingRules.otherCntHaveCoreControlMod;
        }
        calcualtedValue += otherCountryCoreModifier;
        SetModifierValue(otherCountryCoreModifier, OtherHaveCoreToOwnProvincesModifier);
        int warModifier = 0;
        if(Owner.InWar)
        {
            warModifier = votingRules.warControlMod;
        }
        calcualtedValue += warModifier;
        SetModifierValue(warModifier, WarModifier);

        // The sum is stored unclamped, and TargetValueClamped applies the range.
        TargetValue = calcualtedValue;
    }

    public int GetParameterChangeInNextElection()
    {
        VotingRules votingRules = GlobalManager.Instance.voting;
        // For example, a clamped target of 80, a current value of 50 and a maximum of 10 give a
        // difference of 30, which is limited to 10.
        int validMaxChange = Mathf.Clamp(DifferenceToTarget, -votingRules.maxParemetersChange, votingRules.maxParemetersChange);
        return validMaxChange;
    }

    public int GetParameterValueAfterNextElection()
    {
        // This previews the result without changing any state. The target is not recalculated
        // here.
        return ParameterValue + GetParameterChangeInNextElection();
    }

    public void ApplyVotingResult()
    {
        // Going through the setter also refreshes the unhappiness modifier for the new value.
        ParameterValue += GetParameterChangeInNextElection();
    }

    public override void CalculateModificators()
	{
		if (Owner == null)
        {
            return;
        }
        // Unhappiness depends on the current value, not on the target.
        SetModifierValue(PoliticRules.GetUnheappyMod(ParameterValue), UnhappyModifier);
	}
    public override Type ModifierTypes
    {
        get
        {
            return typeof(ModifierTypesEnum);
        }
    }
    protected override void OnAfterModifiersCreated() 
    {
        // Each property is bound to the slot whose index is its enum member's ordinal.
        UnhappyModifier = StaticModificator[(int)ModifierTypesEnum.Unhappy];
        FromProjectsModifier = StaticModificator[(int)ModifierTypesEnum.FromProjects];
        EDLevelModifier = StaticModificator[(int)ModifierTypesEnum.EDLevel];
        HaveCoreProvincesModifier = StaticModificator[(int)ModifierTypesEnum.HaveCoreProvinces];
        OtherHaveCoreToOwnProvincesModifier = StaticModificator[(int)ModifierTypesEnum.OtherHaveCoreToOwnProvinces];
        WarModifier = StaticModificator[(int)ModifierTypesEnum.War];
    }

    
}
