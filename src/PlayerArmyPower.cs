/*
 * Tracks a player's army size against an army limit and keeps the limit's breakdown modifiers up
 * to date. CalculateValue rebuilds the base limit from the war settings, population and
 * militarism. TotalPowerLimit then adds the block-leader bonus, scales by ArmyLimitMod, adds
 * demilitarisation losses and clamps at zero. OnAfterModifiersCreated must bind the modifier
 * properties before CalculateModificators writes the breakdown into them. Block members feed the
 * leader's bonus, and the state round-trips through ISerializable under the private key constants.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class PlayerArmyPower : IntParameter
{
    public const string BLOCK_INTEGRATOR = "ArmyLimitFromBlockMembersModifier";
    public const string GET_UNITS_NUMBER = "GetUnitsNumber";
    public const string ARMY_SIZE_PER_ARMY_LIMIT = "ArmySizePerArmyLimit";
    public const string ARMY_SIZE_LIMIT_MOD = "ArmyLimitMod";
	private const string IGNORE_LIMITS = "IGNORE_LIMITS";
	private const string POWER_LIMIT = "POWER_LIMIT";
	private const string ARMY_LIMIT_MOD = "ARMY_LIMIT_MOD";
	private const string ARMY_DEMILITARISATION_LOSE = "ARMY_DEMILITARISATION_LOSE";
	private const string ARMY_LIMIT_BLOCK_MOD = "ARMY_LIMIT_BLOCK_MOD";
	private const string ARMY_LIMIT_BLOCK_BONUS = "ARMY_LIMIT_BLOCK_BONUS";
	private const string ARMY_DEMILITARISATION_LOSE_TMP = "ARMY_DEMILITARISATION_LOSE_TMP";
	private const string DEMILITARISATION_END_DAY = "DEMILITARISATION_END_DAY";
	
	/// <summary>
	/// Each value is cast to int and used as an index into StaticModificator in
	/// OnAfterModifiersCreated, so the member order must match the order of the created modifiers.
	/// </summary>
	public enum ModifierTypesEnum
	{
		Base,
		PopulationLimit,
		Militarism,
		ArmyAttackModifier,
        AdditionalLimitBlockMembers,
		Demilitarization
	}

    [SerializeField]
    private bool ignoreLimits;
    [SerializeField]
	private int armyLimit;

    [SerializeField]
    private int armyDemilitarisationLose;
    [SerializeField]
	private float armyLimitFromBlockMembersModifier;
    /// <summary>
    /// Holds the leader's summed bonus from block members; ArmyLimitBlockIntegrationBonus hides it
    /// whenever the block modifier is zero.
    /// </summary>
    private int armyLimitBlockIntegrationBonus;
	
	[SerializeField]
	private int armyDemilitarisationLoseTemporary;
	
	[SerializeField]
	private int demilitarisationEndDay;
	
	[SerializeField]
	private int transportUnitNr;
	
	private string temporaryText;

	[SerializeField]
	private float armyLimitMod = 1;
	
	// modifier part


	private ParameterModifier BaseLimitModifier { get; set; }
	
	private ParameterModifier PopulationLimitModifier {get; set;}

	private ParameterModifier MilitarismModifier {get; set;}

	private ParameterModifier ArmyAttackModifier { get; set; }
	
	private ParameterModifier ArmyLimitBlockModifier { get; set; }
	
	private ParameterModifier DemobilizationModifier { get; set; }

    public PlayerArmyPower(ParameterProvider.ParameterMappingType mapping, GlobalPlayer owner) : base(mapping, owner)
	{
		
	}

    public PlayerArmyPower(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        IgnoreLimits = info.GetBoolean(IGNORE_LIMITS);
        PowerLimit =(int) info.GetValue(POWER_LIMIT,typeof(int));
        ArmyLimitMod =info.GetSingle(ARMY_LIMIT_MOD);
        ArmyDemilitarisationLose = (int)info.GetValue(ARMY_DEMILITARISATION_LOSE, typeof(int));
        // Assigns the field directly, so the recalculation in the property setter does not run
        // during deserialization.
        armyLimitFromBlockMembersModifier = info.GetSingle(ARMY_LIMIT_BLOCK_MOD);
        armyLimitBlockIntegrationBonus =(int) info.GetValue(ARMY_LIMIT_BLOCK_BONUS, typeof(int));
        ArmyDemilitarisationLoseTemporary = (int)info.GetValue(ARMY_DEMILITARISATION_LOSE_TMP, typeof(int));
        DemilitarisationEndDay = (int)info.GetValue(DEMILITARISATION_END_DAY, typeof(int));
    }

    public bool IgnoreLimits
    {
        get { return ignoreLimits; }
        private set { ignoreLimits = value; }
    }

    public int PowerLimit
    {
        get { return armyLimit; }
        private set { armyLimit = value; }
    }

    public float ArmyLimitMod
    {
        get { return armyLimitMod; }
        set { armyLimitMod = value; }
    }

    public int ArmyDemilitarisationLose
    {
        get { return armyDemilitarisationLose; }
        set { armyDemilitarisationLose = value; }
    }

    public float ArmyLimitFromBlockMembersModifier
    {
        get { return armyLimitFromBlockMembersModifier; }
        // Storing a new modifier immediately recomputes the stored block bonus through
        // RecalculateBlock.
        set
        {
            armyLimitFromBlockMembersModifier = value;
            RecalculateArmyLimitFromBlock();
        }
    }

    public int ArmyLimitBlockIntegrationBonus
    {
        get
        {
            // A zero modifier reports no bonus even if an older bonus value is still stored in the
            // field.
            if (armyLimitFromBlockMembersModifier == 0)
                return 0;
            return armyLimitBlockIntegrationBonus;
        }
    }

    public int ArmyDemilitarisationLoseTemporary
    {
        get { return armyDemilitarisationLoseTemporary; }
        set { armyDemilitarisationLoseTemporary = value; }
    }

    public int DemilitarisationEndDay
    {
        get { return demilitarisationEndDay; }
        set { demilitarisationEndDay = value; }
    }
    public int TransportUnitNr
    {
        get { return transportUnitNr; }
        set { transportUnitNr = value; }
    }


	public float ArmySizePerArmyLimit
	{
		get 
        {
            return (float)ParameterValue / (float)TotalPowerLimit; 
        }
        private set 
        {
		}
	}

	public bool ClampArmySizeToLimit
	{
		private get
		{
			return false;
		}
        // The assigned value is neither checked nor stored; any assignment just clamps the owner's
        // army to its limit.
        set 
        {
            this.Owner.Army.ClampArmyToLimit();
        }
	}

    /// <summary>
    /// BasePowerLimit + ArmyLimitBlockIntegrationBonus
    /// </summary>
    public int TotalPowerLimitWithoutDemilitaryzation
    {
        get
        {
            return BasePowerLimit + ArmyLimitBlockIntegrationBonus;
        }
    }
	
	/// <summary>
	/// calculate the total negative power value from demilitarisation
	/// </summary>
	/// <value></value>
	public int TotalPowerDemilitarization
	{
		get
		{
			return ArmyDemilitarisationLose + ArmyDemilitarisationLoseTemporary;
		}
	}
	
    /// <summary>
    /// [(PowerLimit* ArmyLimitMod) + ArmyDemilitarisationLose + ArmyDemilitarisationLoseTemporary]
    /// </summary>
    public int TotalPowerLimit
    {
        get
        {
            // Example: base 100 plus bonus 20 times mod 1.5 rounds to 180, and a demilitarisation
            // total of -30 gives 150; a larger loss bottoms out at 0.
            return Mathf.Max(0, Mathf.RoundToInt(TotalPowerLimitWithoutDemilitaryzation * ArmyLimitMod) + TotalPowerDemilitarization);
        }
    }

    public int BasePowerLimit
    {
        get { return PowerLimit; }
    }

	private WarManager War
	{
		get { return GlobalManager.Instance.war; }
	}

	private Timer GameTimer
	{
		get { return GlobalManager.Instance.timer; }
	}

	private VotingRules Voting
	{
        get { return GlobalManager.Instance.voting; }
	}

    public override Type ModifierTypes
    {
        get { return typeof(PlayerArmyPower.ModifierTypesEnum); }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(IGNORE_LIMITS, IgnoreLimits);
        info.AddValue(POWER_LIMIT, PowerLimit);
        info.AddValue(ARMY_LIMIT_MOD, ArmyLimitMod);
        info.AddValue(ARMY_DEMILITARISATION_LOSE, ArmyDemilitarisationLose);
        info.AddValue(ARMY_LIMIT_BLOCK_MOD, ArmyLimitFromBlockMembersModifier);
        // Writes the property rather than the field, so a zero block modifier saves a bonus of 0.
        info.AddValue(ARMY_LIMIT_BLOCK_BONUS, ArmyLimitBlockIntegrationBonus);
        info.AddValue(ARMY_DEMILITARISATION_LOSE_TMP, ArmyDemilitarisationLoseTemporary);
        info.AddValue(DEMILITARISATION_END_DAY, DemilitarisationEndDay);
    }

	
	/// <summary>
	/// Copies the base values from the player definition, rebuilds the limit, and then registers
	/// this instance as the army's power object.
	/// </summary>
	public void LoadValues(GlobalPlayerDefinition playerSource, Army army)
	{
		PlayerArmyPower source = playerSource.ArmyPower;
		this.ParameterValue = source.ParameterValue;
		IgnoreLimits = source.IgnoreLimits;
		PowerLimit = source.PowerLimit;
		ArmyDemilitarisationLose = source.ArmyDemilitarisationLose;
		ArmyDemilitarisationLoseTemporary = source.ArmyDemilitarisationLoseTemporary;
		DemilitarisationEndDay = source.DemilitarisationEndDay;
		CalculateValue();
        army.ArmyPower = this;
	}

    public override bool CanShowModificatorIcons(ParameterModifierDynamic dynamicMod, GlobalPlayer selectedPlayer, PlayerProvince selectedProvince)
    {
        // Effects aimed at the block integrator parameter get no modifier icons.
        if (dynamicMod.CurrEffect.ParameterToModify == BLOCK_INTEGRATOR)
            return false;
        return true;
    }

    public override float GetBlockIntegratorValue(float modifierValue, string effectName)
    {
        if (effectName == BLOCK_INTEGRATOR)
        {
            // Computes the bonus for the given modifier without storing it, unlike
            // RecalculateArmyLimitFromBlock.
            return RecalculateBlock(modifierValue);
        }
        return base.GetBlockIntegratorValue(modifierValue, effectName);
    }

    public override void CalculateValue()
	{
		// A temporary loss is negative; once the current game time reaches its end day it is reset
		// to 0.
		if (ArmyDemilitarisationLoseTemporary < 0)
		{
			if (DemilitarisationEndDay <= GameTimer.GetCurentTime())
			{
				ArmyDemilitarisationLoseTemporary = 0;
			}
		}
        // Example: 10 basic units plus a population limit of 4.2 rounded up to 5 gives 15; a
        // militarism multiplier of 1.5 gives ceil(22.5) = 23.
        PowerLimit = this.War.militaryBasicUnitNumber + Mathf.CeilToInt(GetPopulationLimitModifier());
        int preMilitariurmPowerLimit = PowerLimit;
        PowerLimit = Mathf.CeilToInt(PowerLimit * GetMilitarismModifierValue());
        // Records the part added by militarism, 8 in the example above, as that modifier's value.
        SetModifierValue(PowerLimit - preMilitariurmPowerLimit, MilitarismModifier);
	}	

    public void DebugRecalculateUnitsNumber()
	{
        List<ArmyUnit> unitsList = Owner.Army.UnitsList;
		for (int i = 0; i < unitsList.Count; ++i)
		{
			ArmyUnit armyUnit = unitsList[i];
			// Resets each unit's available count to its full number.
			armyUnit.AviableNumber = armyUnit.Number;
		}
    }

    public override void CalculateModificators()
    {
        base.CalculateModificators();
        SetModifierValue(this.War.militaryBasicUnitNumber, BaseLimitModifier);
        SetModifierValue(Mathf.CeilToInt(GetPopulationLimitModifier()), PopulationLimitModifier);
        if (Owner != null)
        {
            SetModifierValue(Owner.Militarism.AttackMod, ArmyAttackModifier);
        }
        SetModifierValue(ArmyLimitBlockIntegrationBonus, ArmyLimitBlockModifier);
        if (ArmyDemilitarisationLoseTemporary != 0)
        {
            // Remaining days are clamped at 0, so an expired temporary loss shows 0 days rather
            // than a negative count.
            int days = Mathf.Max(0, DemilitarisationEndDay - GlobalManager.Instance.timer.CurrTime);
            // The localised temporary text is used as a format string whose {0} receives the day
            // count.
            DemobilizationModifier.AdditionalText = string.Format(", {0} ({1})", ArmyDemilitarisationLoseTemporary.ToString(), string.Format(this.temporaryText, days));
            DemobilizationModifier.SetStringValue(DemobilizationModifier.AdditionalText);
        }
        else if (DemobilizationModifier != null)
        {
            DemobilizationModifier.AdditionalText = string.Empty;
        }
        // The combined permanent and temporary loss is written after the text, whatever branch ran
        // above.
        SetModifierValue(this.TotalPowerDemilitarization, DemobilizationModifier);
    }

	public void ReloadArmyPowerLimit(int newLimit)
	{
		PowerLimit = newLimit;
	}

	public void SetIgnoreLimits(bool shouldIgnoreLimits)
	{
		IgnoreLimits = shouldIgnoreLimits;
	}

    public string GetArmyPowerModifier(EffectValue effect, bool revert)
    {
        // Only the army limit mod effect gets a preview; any other parameter returns null.
        if (effect.ParameterToModify == ARMY_SIZE_LIMIT_MOD)
        {
            int currentArmyLimitMod =TotalPowerLimitWithoutDemilitaryzation;

            // Example: a limit of 200 and an effect value of 0.1 give 220, shown as "+20", or
            // "-20" when reverting.
            int newLimit = Mathf.RoundToInt(currentArmyLimitMod * (1 + effect.CurrentValue));
            int difference = newLimit - currentArmyLimitMod;
            if (revert)
                difference = difference * -1;
            return difference > 0 ? "+" + difference.ToString() : difference.ToString();
        }
        return null;
    }

    [ConditionDescription(false, true, true, false)]
    public int GetUnitsNumber(string unitId, float unitsNumber, bool doNotUse)
	{
        int result = 0;
		// An unknown unit id leaves the result at 0.
		MilitaryUnit unit = GlobalManager.Instance.WorldData.GetUnit(unitId);
		if (unit != null)
		{
            result = this.Owner.Army.GetUnitNumber(unit);
		}
		return result;
	}

    protected override void OnAfterModifiersCreated()
    {
        // These bindings must happen before CalculateModificators, which writes into each of these
        // modifiers.
        BaseLimitModifier = StaticModificator[(int)ModifierTypesEnum.Base];
        PopulationLimitModifier = StaticModificator[(int)ModifierTypesEnum.PopulationLimit];
        MilitarismModifier = StaticModificator[(int)ModifierTypesEnum.Militarism];
        ArmyAttackModifier = StaticModificator[(int)ModifierTypesEnum.ArmyAttackModifier];
        ArmyLimitBlockModifier = StaticModificator[(int)ModifierTypesEnum.AdditionalLimitBlockMembers];
        DemobilizationModifier = StaticModificator[(int)ModifierTypesEnum.Demilitarization];
        DemobilizationModifier.HaveAdditionalText = true;
        EventManager eventManager = GlobalManager.Instance.events;
        // Loads the localised format text once for the demilitarisation countdown.
        this.temporaryText = LanguageManager.Instance.GetValue(eventManager.temporaryTextKey);
    }

	private float GetPopulationLimitModifier()
	{
		// Without an owner the population contributes nothing.
		if (Owner == null) return 0;
        // Population is divided by the people needed per unit, with the divisor at least 1. For
        // example, 5000 people at 1000 per unit gives 5, which is then capped at the war's
        // population maximum.
        float value = ((float)Owner.Population.ParameterValue / (float)Mathf.Max(1, this.War.militaryUnitNumberPerPopulation));
		value = Mathf.Clamp(value, 0, this.War.maxUnitLimitFromPopulaiton);
		return value;
	}

	private float GetMilitarismModifierValue()
	{
        return Voting.GetArmyLimitMod((int)Owner.Militarism);
	}

    public void RecalculateArmyLimitFromBlock()
    {
        armyLimitBlockIntegrationBonus = RecalculateBlock(armyLimitFromBlockMembersModifier);
    }

    public int RecalculateBlock(float modifier)
    {
        // Only a block leader collects a bonus; everyone else gets 0.
        Block block = Owner.MemberOfBlock;
        int addedArmyLimit = 0;
        // only for block leader
        if (block != null && block.Leader == Owner)
        {
            List<GlobalPlayer> players = block.PlayersInBlock;
            for (int i = 0; i < players.Count; ++i )
            {
                GlobalPlayer player = players[i];
                // Skips empty slots and the leader itself so the bonus counts only other members.
                if (player == null || player == this.Owner)
                    continue;

                // Refreshes each member's own limit first so the bonus uses its current
                // TotalPowerLimit.
                player.Army.ArmyPower.CalculateValue();
                float armyLimit = player.Army.ArmyPower.TotalPowerLimit * modifier;
                // Rounding is per member. For example, members with limits 100 and 50 at modifier
                // 0.1 add 10 + 5 = 15.
                addedArmyLimit += Mathf.RoundToInt(armyLimit);
            }
        }
        return addedArmyLimit;
    }

	public void RefreshTransportUnitNr()
	{
		// Resets before summing so repeated calls do not accumulate.
		TransportUnitNr = 0;
		foreach (ArmyUnit unit in Owner.Army.UnitsList)
		{
			// Only units whose definition is flagged as transport are counted, by their full
			// number.
			if (unit.UnitDeff.isTransportUnit)
			{
				TransportUnitNr += unit.Number;
			}
		}
	}

	public int GetTransportUnitNrInBlock()
	{
		int result = 0;
		for (int i = 0; i < Owner.PlayersInBlock.Count; i++)
		{
			GlobalPlayer member = Owner.PlayersInBlock[i];
			// As a side effect, refreshes each member's own TransportUnitNr before adding its
			// transport units to the block total.
			member.Army.ArmyPower.RefreshTransportUnitNr();
			foreach (ArmyUnit unit in member.Army.UnitsList)
			{
				if (unit.UnitDeff.isTransportUnit)
				{
					result += unit.Number;
				}
			}
		}

		return result;
	}
}
