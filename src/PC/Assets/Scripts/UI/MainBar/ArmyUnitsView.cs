/*
 * Shows one icon per military unit type available to the player in a grid, with icons kept in
 * unitsMap keyed by unit. The first refresh that finds the map empty builds the icons with a count
 * of 0. Later refreshes walk the player's units list and write each unit's army amount, followed
 * by the block amount in parentheses when the player belongs to a block.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmyUnitsView : MenuItemView
{
	public GameObject unitIconPrefab;
	private UIGrid unitGrid;

	private Dictionary<MilitaryUnit, MilitaryUnitIcon> unitsMap = new Dictionary<MilitaryUnit, MilitaryUnitIcon>();

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		// An empty map means no icons exist yet. If the player is not initialized, PopulateGrid
		// returns early and the next refresh tries again.
		if (unitsMap.Count == 0)
		{
			PopulateGrid();
		}
		else
		{
			foreach (var item in playerInfo.GetUnitsList(checkForHumanPlayer).Values)
			{
				UpdateUnitIcon(item.UnitDeff, item.AviableNumber, item.Number);
			}
		} 
	}
	#endregion

	#region ------------------------[ Event Function ]--------------------------
	protected override void Awake()
	{
		base.Awake();
		unitGrid = GetComponent<UIGrid>();
	}
	#endregion

	private void PopulateGrid()
	{
		if (!playerInfo.IsInitialized()) 
		{
			return;
		}
		
		List<MilitaryUnit> mul = playerInfo.GetAvailableMilitaryUnits();
		foreach (var item in mul)
		{
			MilitaryUnitIcon mi = AddUnitIcon(item);
			mi.numberLb.text = "0";
		}
	}

	private MilitaryUnitIcon AddUnitIcon(MilitaryUnit militaryUnit)
	{
		var go = NGUITools.AddChild(unitGrid.gameObject, unitIconPrefab);
		var mi = go.GetComponent<MilitaryUnitIcon>();
		mi.LoadUnit(militaryUnit);

		unitGrid.Reposition();
		// Adding the same unit twice throws, so this runs only from PopulateGrid while the map is
		// empty.
		unitsMap.Add(militaryUnit, mi);
		return mi;
	}

	private void UpdateUnitIcon(MilitaryUnit militaryUnit, int aviable, int total)
	{
		// The indexer needs the unit to have been added by AddUnitIcon.
		MilitaryUnitIcon icon = unitsMap[militaryUnit];
		if (icon != null)
		{
			icon.infoBtn.enabled = checkForHumanPlayer;
			
			int amount = playerInfo.GetUnitAvailableAmountInArmy(checkForHumanPlayer, militaryUnit);
			string value = amount.ToString();
			GlobalPlayer player = playerInfo.GetPlayer(checkForHumanPlayer);
			if (player != null && player.MemberOfBlock != null)
			{
				int blockAmount = playerInfo.GetUnitAmountInBlock(checkForHumanPlayer, militaryUnit, true, false);
				// For example, 4 units in the army and 10 in the block read "4 (10)".
				value += " (" + blockAmount + ")";
			}
			icon.numberLb.text = value;
		}
	}
}
