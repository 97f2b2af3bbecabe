/*
 * Holds a player's base army cost as a float parameter, plus per-unit recruitment cost adjustments
 * in UnitCostModifiersDictionary. The UnitRecruitmentModifier setter adds to those adjustments and
 * GetUnitCost applies them. GetArmyUpkeepCost combines the base value, war theatre upkeep,
 * ArmyUpkeepMod and a militarism-based voting modifier. The dictionary is saved as a count plus
 * indexed unit id/value pairs and is rebuilt on load through world-data lookups.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using UnityEngine;

/// <summary>
/// Parameter for global player army costs.
/// </summary>
 [Serializable]
public class PlayerArmyCosts : FloatParameter
{
	public const string UNIT_RECRUITMENT_MODIFIER = "UnitRecruitmentModifier";
	private const string UPKEEP_COST_MOD = "UPKEEP_COST_MOD";

	private const string MODIFIERS_COUNT = "MODIFIERS_COUNT";
	/// <summary>
	/// Format patterns for the indexed keys; entry 0 is stored as UNIT_ID_0 and UNIT_MOD_0.
	/// </summary>
	private const string UNIT_ID = "UNIT_ID_{0}";
	private const string UNIT_MOD = "UNIT_MOD_{0}";

	[UnityEngine.SerializeField]
	private float armyUpkeepMod = 1;

	/// <summary>
	/// Parameter for global player army costs.
	/// </summary>
	public PlayerArmyCosts(ParameterProvider.ParameterMappingType mapping, GlobalPlayer owner) :
		base(mapping, owner)
	{
		UnitCostModifiersDictionary = new Dictionary<MilitaryUnit, int>();

		// Every known unit is seeded with a zero adjustment, but only when GlobalManager.Instance
		// exists.
		if (GlobalManager.Instance != null)
		{
			List<MilitaryUnit> globalUnits = GlobalManager.Instance.data.units;

			foreach (var item in globalUnits)
			{
				UnitCostModifiersDictionary.Add(item, 0);
			}
		}
	}

	public PlayerArmyCosts(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		UnitCostModifiersDictionary = new Dictionary<MilitaryUnit, int>();
		ArmyUpkeepMod = info.GetSingle(UPKEEP_COST_MOD);

		int modifiersCount = info.GetInt32(MODIFIERS_COUNT);
		WorldDataProvider worldData = GlobalManager.Instance.WorldData;

		// For each modifier in this parameter
		for (int i = 0; i < modifiersCount; i++)
		{
			string iterator = i.ToString();

			string unitMapping = info.GetString(string.Format(UNIT_ID, iterator));
			int unitModValue = info.GetInt32(string.Format(UNIT_MOD, iterator));

			// Ids that no longer resolve to a unit are skipped, so the loaded dictionary can hold
			// fewer entries than modifiersCount.
			MilitaryUnit unit = worldData.GetUnit(unitMapping);

			if (unit != null)
			{
				UnitCostModifiersDictionary.Add(unit, unitModValue);
			}
		}
	}

	public enum ModifierTypesEnum
	{
		/// <summary>
		/// Value 0 is the index OnAfterModifiersCreated reads from StaticModificator.
		/// </summary>
		ArmyUpkeepCost = 0,
	}

	public float ArmyUpkeepMod
	{
		get
		{
			return armyUpkeepMod;
		}
		set
		{
			// Negative multipliers are clamped to 0, which makes GetArmyUpkeepCost return 0.
			armyUpkeepMod = Mathf.Max(value, 0);
		}
	}

	public FloatPropertyWithTarget UnitRecruitmentModifier
	{
		private get
		{
			// Ignores assigned values and returns the shared empty instance.
			return FloatPropertyWithTarget.EmptyInstance;
		}
		set
		{
			// Adds RoundToInt(recruitmentMoney * Value) to the unit's entry; money 200 with Value
			// 0.1 adds 20, and a second identical assignment makes 40. Unknown target ids are
			// ignored.
			MilitaryUnit unit = GlobalManager.Instance.WorldData.GetUnit(value.TargetId);

			if (unit != null)
			{
				int modifiedCost = Mathf.RoundToInt(unit.recruitmentMoney * value.Value);
				int valueFromTable = 0;

				if (UnitCostModifiersDictionary.TryGetValue(unit, out valueFromTable))
				{
					valueFromTable += modifiedCost;
					UnitCostModifiersDictionary[unit] = valueFromTable;
				}
				else
				{
					UnitCostModifiersDictionary.Add(unit, modifiedCost);
				}
			}
		}
	}

	public Dictionary<MilitaryUnit, int> UnitCostModifiersDictionary
	{
		get; private set;
	}

	private VotingRules Voting
	{
		get
		{
			return GlobalManager.Instance.voting;
		}
	}

	private ParameterModifier ArmyCostsModifier
	{
		get;
		set;
	}

	public override Type ModifierTypes
	{
		get
		{
			return typeof(ModifierTypesEnum);
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue(UPKEEP_COST_MOD, ArmyUpkeepMod);

		int modifierCount = UnitCostModifiersDictionary.Count;
		info.AddValue(MODIFIERS_COUNT, modifierCount);

		// For each modifier in this parameter
		int arrayIterator = 0;
		// Indices run from 0 to count-1 in dictionary enumeration order, matching the
		// constructor's reading loop; key.id is what WorldData.GetUnit resolves on load.
		foreach (var key in UnitCostModifiersDictionary.Keys)
		{
			int modifierValue = UnitCostModifiersDictionary[key];

			string stringIterator = arrayIterator.ToString();

			info.AddValue(string.Format(UNIT_ID, stringIterator), key.id);
			info.AddValue(string.Format(UNIT_MOD, stringIterator), modifierValue);

			arrayIterator++;
		}
	}

	public void LoadValues(GlobalPlayerDefinition playerSource, Army army)
	{
		PlayerArmyCosts armyCosts = playerSource.ArmyCosts;
		// The setter already recalculates modificators, but that happens before the dictionary
		// below is copied.
		ParameterValue = armyCosts.ParameterValue;

		if (UnitCostModifiersDictionary != null)
		{
			UnitCostModifiersDictionary.Clear();
		}
		else
		{
			UnitCostModifiersDictionary = new Dictionary<MilitaryUnit, int>();
		}

		Dictionary<MilitaryUnit, int> unitCostModifiers = armyCosts.UnitCostModifiersDictionary;
		foreach (var key in unitCostModifiers.Keys)
		{
			UnitCostModifiersDictionary.Add(key, unitCostModifiers[key]);
		}

		// Recomputes after the copy, then registers this parameter as the army's cost source.
		CalculateModificators();

		army.ArmyCosts = this;
	}

	public int GetArmyUpkeepCost()
	{
		float playerArmyCost = ParameterValue;
		foreach (var war in Owner.RunningWars)
		{
			if (war.Theatre != null)
			{
				TheatreParticipator participator = war.Theatre.GetParticipator(Owner);

				if (participator != null)
				{
					playerArmyCost += participator.GetUnkeepCostForPlayer(Owner);
				}
			}
		}

		// Base 100 plus theatre upkeep 20, with ArmyUpkeepMod 1 and a voting modifier of 0.5,
		// gives FloorToInt(60) = 60.
		return Mathf.FloorToInt(playerArmyCost * ArmyUpkeepMod * GetCostModifier());
	}
	
	public int GetUnitCost(MilitaryUnit militaryUnit)
	{
		int unitCostModifier = 0;
		UnitCostModifiersDictionary.TryGetValue(militaryUnit, out unitCostModifier);

		// Adjustments can be negative; money 200 with an adjustment of -250 yields 0 because of
		// the clamp, and a unit without an entry uses 0.
		int forInstallValue = Mathf.Clamp(militaryUnit.recruitmentMoney + unitCostModifier, 0, int.MaxValue);
		return forInstallValue;
	}

	public override void CalculateModificators()
	{
		base.CalculateModificators();

		// ArmyCostsModifier is assigned in OnAfterModifiersCreated, so it is null before that hook
		// runs.
		SetModifierValue(GetCostModifier(), ArmyCostsModifier);
	}

	protected override void OnAfterModifiersCreated()
	{
		ArmyCostsModifier = StaticModificator[(int)ModifierTypesEnum.ArmyUpkeepCost];
	}

	private float GetCostModifier()
	{
		if (Owner == null)
		{
			// Without an owner the modifier is 0; otherwise Voting maps the owner's clamped
			// militarism to a multiplier.
			return 0.0f;
		}

		return Voting.GetArmyCostMod(Owner.Militarism.ParameterValueClamped);
	}
}
