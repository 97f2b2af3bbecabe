using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class UnitHandlerBase : ActionHandler
{
	public List<FloatValue> unitSettings;
	public List<IntValue> unitsPriority;
	public List<IntValue> basicUnitsNumber;
	public int maxArmyLimit = 100;
	public int calculatedArmyLimit = 0;
	protected List<NeededUnit> neededUnits = new List<NeededUnit>();

	/// <summary>
	/// Structure used to show units amount needed to military
	/// </summary>
	public struct NeededUnit
	{
		/// <summary>
		/// The unit id.
		/// </summary>
		public string unitId;

		/// <summary>
		/// Value means amount.
		/// </summary>
		public int amount;
		
		/// <summary>
		/// Priority, lower value means more important.
		/// </summary>
		public int priority;

		public int desiredAmount;

		/// <summary>
		/// Initializes a new instance of the <see cref="NeededUnit"/> struct.
		/// </summary>
		/// <param name="id">Unit id.</param>
		/// <param name="value">Unit amount.</param>
		/// <param name="priority">Unit priority.</param>
		public NeededUnit(string id, int value, int priority, int desiredAmount)
		{
			this.unitId = id;
			this.amount = value;
			this.priority = priority;
			this.desiredAmount = desiredAmount;
		}
	}

	public override void InitializeSettings(List<string> values)
	{
		if(unitSettings == null)
		{
			string unitNameTitle = "Unit";
			string unitValueTitle = "percentage";
			unitSettings = new List<FloatValue>();
			foreach (string unitId in values)
			{
				FloatValue unit = new FloatValue(unitId, 0.0f);
				unit.NameTitle = unitNameTitle;
				unit.ValueTitle = unitValueTitle;
				unitSettings.Add(unit);
			}
		}
		
		if(unitsPriority == null)
		{
			string unitNameTitle = "Unit";
			string unitValueTitle = "priority";
			unitsPriority = new List<IntValue>();
			foreach(string unitId in values)
			{
				IntValue unit = new IntValue(unitId, 0);
				unit.NameTitle = unitNameTitle;
				unit.ValueTitle = unitValueTitle;
				unitsPriority.Add(unit);
			}
		}
		
		// Unlike the two lists above, this one is also rebuilt when it is empty, not only when
		// null; an empty unitSettings or unitsPriority list is kept as it is.
		if(basicUnitsNumber == null || basicUnitsNumber.Count == 0)
		{
			string unitNameTitle = "Unit";
			string unitValueTitle = "base number";
			basicUnitsNumber = new List<IntValue>();
			foreach(string unitId in values)
			{
				IntValue unit = new IntValue(unitId, 0);
				unit.NameTitle = unitNameTitle;
				unit.ValueTitle = unitValueTitle;
				basicUnitsNumber.Add(unit);
			}
		}
	}

	/// <summary>
	/// Removes the unit excess.
	/// </summary>
	/// <param name="neededUnitsParam">Needed units parameter.</param>
	protected void RemoveUnitExcess(List<NeededUnit> neededUnitsParam)
	{
		List<NeededUnit> neededUnits = CalculateDesiredUnitsAmount(neededUnitsParam);
		foreach (NeededUnit neededUnit in neededUnits)
		{
			MilitaryUnit unitDeff = GlobalManager.Instance.WorldData.GetUnit(neededUnit.unitId);
			int currentArmyAmount = AiPlayer.Player.Army.GetUnitNumber(unitDeff);

			// Only surplus is dismissed here; units below their target are left alone.
			if(currentArmyAmount > neededUnit.desiredAmount)
			{
				int unitsAmountToTransfer = Mathf.Max(0, currentArmyAmount - neededUnit.desiredAmount);
				AiPlayer.Player.Army.DismistUnit(unitDeff, unitsAmountToTransfer);
			}
		}
	}

	/// <summary>
	/// Calculates the desired units amount.
	/// </summary>
	/// <returns>The desired units amount.</returns>
	/// <param name="neededUnits">List of needed units.</param>
	protected List<NeededUnit> CalculateDesiredUnitsAmount(List<NeededUnit> neededUnits)
	{
		// The caller's list is cleared in place and the same instance is returned, so any entries
		// passed in are lost.
		neededUnits.Clear();
		Dictionary<MilitaryUnit, ArmyUnit> units = AiPlayer.Player.Army.Units;
		Dictionary<string, int> unitsBeingBuilt = AiPlayer.Player.Army.GetUnitsBeingBuilt();
		foreach (var unit in units.Values)
		{
			// Each unit held in the army needs a setting with its id, because AddNeededUnitsAmount
			// reads that setting's value.
			FloatValue unitSetting = unitSettings.Find( unit1 => unit1.name == unit.UnitDeff.id );
			int beingBuilt = 0;
			if(unitsBeingBuilt.ContainsKey(unit.UnitDeff.id))
			{
				beingBuilt = unitsBeingBuilt[unit.UnitDeff.id];
			}
			
			int priorityIndex = unitsPriority.FindIndex( unit1 => unit1.name == unit.UnitDeff.id );
			// A unit with no priority entry gets 0, which ranks it first under the
			// lower-is-more-important order.
			int priority = priorityIndex >= 0 ? unitsPriority[priorityIndex].value : 0;
			AddNeededUnitsAmount(unit, beingBuilt, unitSetting, priority, neededUnits);
		}

		// Sorts ascending by priority, so HandleUnitShopping spends action points and money on the
		// lowest values first. List.Sort is not stable, so units with equal priority may come back
		// in any order.
		neededUnits.Sort( delegate (NeededUnit firstUnit, NeededUnit secondUnit) {
			if(firstUnit.priority > secondUnit.priority)
				return 1;
			else if(firstUnit.priority < secondUnit.priority)
				return -1;
			else
				return 0;
		});
		
		return neededUnits;
	}

	/// <summary>
	/// Adds the needed units amount.
	/// </summary>
	/// <param name="armyUnit">Army unit.</param>
	/// <param name="beingBuilt">Number of units being built.</param>
	/// <param name="floatValue">Float value.</param>
	/// <param name="priority">Priority.</param>
	/// <param name="unitsContainer">Units container.</param>
	protected void AddNeededUnitsAmount(ArmyUnit armyUnit, int beingBuilt, FloatValue floatValue, int priority, List<NeededUnit> unitsContainer)
	{
		// Value from 0.0f to 1.0f
		int unitsNumberShouldBe = Mathf.FloorToInt(calculatedArmyLimit * floatValue.value);
		// Units already in production count toward the target, so orders placed earlier are not
		// repeated.
		int numberOfOneUnit = armyUnit.Number + beingBuilt;
		// A unit exactly at its target gets no entry. amount is negative when the unit is over
		// target. Example: limit 100 × 0.25 = 25 wanted, 20 held + 3 building = 23, so amount = 2.
		if(numberOfOneUnit != unitsNumberShouldBe)
		{
			int amount = unitsNumberShouldBe - numberOfOneUnit;
			unitsContainer.Add(new NeededUnit(armyUnit.UnitDeff.id, amount, priority, unitsNumberShouldBe));
		}
	}
}
