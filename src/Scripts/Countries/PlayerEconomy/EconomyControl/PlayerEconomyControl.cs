/*
 * Models a player's economy control as an integer parameter that moves toward a computed target
 * value when election results are applied. Every assignment to ParameterValue recomputes five
 * modifiers from the voting rules and re-limits the owner's tax rate. CalculateValue builds the
 * target from the economy program modifier plus bonuses for world economy, development level,
 * unemployment and war, and records each part in its own modifier. At each election the value
 * moves toward the target by at most the rules' maximum change. The target and program modifier
 * are serialized along with the base data. A player can also pull another country's value toward
 * its own through AssimilationCountryToOwn.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class PlayerEconomyControl : IntParameter, IVotingParameter
{
    public enum ModifierTypesEnum
    {
        GDP,
        MinTaxes,
        MaxTaxes,
        Debt,
        ProjectCost,
        FromProjects,
        WorldEconomyCondition,
        EDLevel,
        Unemployment,
        War
    }

    public const string INDUSTRY_PROFILE_ID = "IndustryProfileId";
    private const string TARGET_VALUE = "TARGET_VALUE";
    private const string ECONOMY_PROGRAM_MODIFIER = "ECONOMY_PROGRAM_MODIFIER";

    protected int targetValue = 0;
    [SerializeField]
    private int economyControlTargetProgramModifier = 0;

    #region Properties

    public PlayerEconomyControl(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner)
        : base(mappingType,owner)
    {
        // Sets the system range on the base parameter. ParameterValueClamped and
        // TargetValueClamped clamp to the same constants.
        UseMinValue = true;
        MinValue = GlobalPlayer.MIN_SYSTEM_PARAMETERS;

        UseMaxValue = true;
        MaxValue = GlobalPlayer.MAX_SYSTEM_PARAMETERS;
    }

    public PlayerEconomyControl(SerializationInfo info, StreamingContext context)
        :base(info,context)
    {
        // Reads the keys GetObjectData writes. Assigning through the property also runs
        // CalculateValue, which does nothing while Owner is null.
        TargetValue = (int)info.GetValue(TARGET_VALUE, typeof(int));
        EconomyControlTargetProgramModifier = (int)info.GetValue(ECONOMY_PROGRAM_MODIFIER,typeof(int));
    }

    public override int ParameterValue
    {
        get
        {
            return currentValue;
        }
        set
        {
            // Stores the raw value. Readers that need the system range use ParameterValueClamped.
            currentValue = value;

            // Runs on every assignment, including the += in ApplyVotingResult and in assimilation.
            CalculateModificators();

            if (Owner != null)
            {
                // MinTaxes and MaxTaxes depend on this value, so the current tax rate is
                // re-limited. This step is skipped when there is no owner.
                Owner.Economy.TaxRate.LimitTaxesRate();
            }
        }
    }

    public int ParameterValueClamped
    {
        get { return Mathf.Clamp(ParameterValue, GlobalPlayer.MIN_SYSTEM_PARAMETERS, GlobalPlayer.MAX_SYSTEM_PARAMETERS); }
    }

    protected VotingRules PoliticRules
    {
        get
        {
            return GlobalManager.Instance.voting;
        }
    }

    private ParameterModifier GdpModifier { get; set; }

    private ParameterModifier MinTaxesModifier { get; set; }

    private ParameterModifier MaxTaxesModifier { get; set; }

    private ParameterModifier DebtModifier { get; set; }

    private ParameterModifier ProjectCostModifier { get; set; }

    private ParameterModifier FromProjectsModifier { get; set; }

    private ParameterModifier WorldEconomyContitionModifier { get; set; }

    private ParameterModifier EDLevelModifier { get; set; }

    private ParameterModifier UnemplymentModifier { get; set; }

    private ParameterModifier WarModifier { get; set; }

    public float MinTaxes
    {
        // Uses the raw ParameterValue, not the clamped one.
        get { return PoliticRules.GetMinTaxes(ParameterValue); }
    }

    public float MaxTaxes
    {
        get { return PoliticRules.GetMaxTaxes(ParameterValue); }
    }

    #endregion Properties

    #region Initialization

    public override Type ModifierTypes
    {
        get { return typeof(ModifierTypesEnum); }
    }

    public string IndustryProfileId
    {
        get { return Owner.Economy.CurrentIndustryLevel.id; }
        private set { }
    }

    public int TargetValue
    {
        get { return targetValue; }
        set { targetValue = value; }
    }

    public int TargetValueClamped
    {
        get { return Mathf.Clamp(TargetValue, GlobalPlayer.MIN_SYSTEM_PARAMETERS, GlobalPlayer.MAX_SYSTEM_PARAMETERS); }
    }

    public int EconomyControlTargetProgramModifier
    {
        get { return economyControlTargetProgramModifier; }
        set
        {
            // Changing the program modifier recomputes the target at once.
            economyControlTargetProgramModifier = value;

            CalculateValue();
        }
    }

    public IntPropertyWithTarget AssimilationCountryToOwn
    {
        // Reading always returns the shared empty instance. Assignment acts as a command on the
        // target country.
        private get
        {
            return IntPropertyWithTarget.EmptyInstance;
        }
        set
        {
            GlobalManager instance = GlobalManager.Instance;
            // If no player is found for the country id, nothing happens.
            GlobalPlayer targetPlayer = instance.Countries.GetPlayerFromCountryId(value.TargetId);

            if (targetPlayer != null)
            {
                // Moves the target player's value toward this player's clamped value by at most
                // the absolute amount, never past it. Example: own 70, target 40, value 10 (or
                // -10) gives a difference of 30, clamped to 10, so the target rises to 50. With
                // own 30 and target 40, the difference of -10 lowers the target to 30.
                int absValue = Mathf.Abs(value.Value);
                targetPlayer.EconomyControl.ParameterValue += Mathf.Clamp(ParameterValueClamped - targetPlayer.EconomyControl.ParameterValueClamped, -absValue, absValue);
            }
        }
    }

    public int DifferenceToTarget 
    {
        // Positive when the target lies above the current value. Both sides are clamped to the
        // system range.
        get { return TargetValueClamped - ParameterValueClamped; }
    }

    #endregion Initialization

    #region Saving

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);

        info.AddValue(TARGET_VALUE, TargetValue);
        info.AddValue(ECONOMY_PROGRAM_MODIFIER, EconomyControlTargetProgramModifier);
    }

    #endregion Saving

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);

        PlayerEconomyControl econControl = playerSource.EconomyControl;

        // CalculateValue reassigns TargetValue at its end, so the target copied here remains only
        // when Owner is null.
        this.ParameterValue = econControl.ParameterValue;
        this.TargetValue = econControl.TargetValue;
        this.EconomyControlTargetProgramModifier = econControl.EconomyControlTargetProgramModifier;
        CalculateModificators();
        CalculateValue();
    }

    /// <summary>
    /// Target = program modifier + world bonus + ED bonus + unemployment modifier + war modifier.
    /// For example, 5 + 0 + 3 - 2 + 0 = 6. Each part is also written to its own modifier so it can
    /// be shown separately. Does nothing without an owner.
    /// </summary>
    public override void CalculateValue()
    {
        if (Owner == null)
        {
            return;
        }

        VotingRules rules = GlobalManager.Instance.voting;
        float worldGrown = GlobalManager.Instance.economy.WorldGrow;

        int target = EconomyControlTargetProgramModifier;
        SetModifierValue(target, FromProjectsModifier);

        int worldEconomyBonus = 0;
        // Above worldEconomyHossa gives one bonus and below worldEconomyBessa gives another.
        // Values in between, or equal to either limit, give 0.
        if (worldGrown > rules.worldEconomyHossa)
        {
            worldEconomyBonus = rules.worldHossaEconomyControlMod;
        }
        else if (worldGrown < rules.worldEconomyBessa)
        {
            worldEconomyBonus = rules.worldBessaEconomyControlMod;
        }
        target += worldEconomyBonus;
        SetModifierValue(worldEconomyBonus, WorldEconomyContitionModifier);

        int edBonus = 0;
        // Only Low and Med are tested explicitly, so any other type receives the high bonus.
        if (Owner.Economy.EconomicDevelopment.EDLevel.type == EDlevel.Type.Low)
        {
            edBonus = rules.ED_LowEconomyControlMod;
        }
        else if (Owner.Economy.EconomicDevelopment.EDLevel.type == EDlevel.Type.Med)
        {
            edBonus = rules.ED_MedEconomyControlMod;
        }
        else
        {
            edBonus = rules.ED_HightEconomyControlMod;
        }
        target += edBonus;
        SetModifierValue(edBonus, EDLevelModifier);

        int unempl = 0;
        unempl = rules.UnemployedMod(Owner.Economy.Unemployment.ParameterValue);
        target += unempl;
        SetModifierValue(unempl, UnemplymentModifier);

        int warMod = 0;
        if (Owner.InWar)
        {
            warMod = rules.warEconomyControlMod;
        }
        target += warMod;
        SetModifierValue(warMod, WarModifier);

        // Stored unclamped. TargetValueClamped applies the system range where it is used.
        this.TargetValue = target;
    }

    public int GetParameterChangeInNextElection()
    {
        VotingRules rules = GlobalManager.Instance.voting;
        // Limits the per-election step: with a maximum of 5, target 80 and current 70, the
        // difference of 10 becomes 5.
        return Mathf.Clamp(DifferenceToTarget, -rules.maxParemetersChange, rules.maxParemetersChange);
    }

    public int GetParameterValueAfterNextElection()
    {
        // A preview that changes nothing. ApplyVotingResult adds the same amount.
        return ParameterValue + GetParameterChangeInNextElection();
    }

    public void ApplyVotingResult()
    {
        // Goes through the setter, so modifiers and tax limits update after the election.
        this.ParameterValue += GetParameterChangeInNextElection();
    }

    public override void CalculateModificators()
    {
        if (Owner == null)
        {
            return;
        }

        // These five follow the current value. The other five modifiers are set in CalculateValue.
        SetModifierValue(PoliticRules.GetGdpGrowBonus(ParameterValue), GdpModifier);
        SetModifierValue(PoliticRules.GetMinTaxes(ParameterValue), MinTaxesModifier);
        SetModifierValue(PoliticRules.GetMaxTaxes(ParameterValue), MaxTaxesModifier);
        SetModifierValue(PoliticRules.GetDebtBonus(ParameterValue), DebtModifier);
        SetModifierValue(PoliticRules.GetProjectCostBonus(ParameterValue), ProjectCostModifier);
    }

    protected override void OnAfterModifiersCreated()
    {
        // Slots are indexed by ModifierTypesEnum value, so the enum order must match the modifier
        // list.
        GdpModifier = StaticModificator[(int)ModifierTypesEnum.GDP];
        MinTaxesModifier = StaticModificator[(int)ModifierTypesEnum.MinTaxes];
        MaxTaxesModifier = StaticModificator[(int)ModifierTypesEnum.MaxTaxes];
        DebtModifier = StaticModificator[(int)ModifierTypesEnum.Debt];
        ProjectCostModifier = StaticModificator[(int)ModifierTypesEnum.ProjectCost];
        FromProjectsModifier = StaticModificator[(int)ModifierTypesEnum.FromProjects];
        WorldEconomyContitionModifier = StaticModificator[(int)ModifierTypesEnum.WorldEconomyCondition];
        EDLevelModifier = StaticModificator[(int)ModifierTypesEnum.EDLevel];
        UnemplymentModifier = StaticModificator[(int)ModifierTypesEnum.Unemployment];
        WarModifier = StaticModificator[(int)ModifierTypesEnum.War];
    }
}
