/*
 * Grid of unit icons for the player selected by checkForHumanPlayer. The first UpdateMe, from
 * Awake or later, creates one icon per available unit once PlayerInfo is initialized. Later calls
 * refresh each unit in the player's list with its army count and, if the player is in a block, its
 * block count. They also set the army whose bonuses the tooltip shows. The map from unit
 * definition to icon links the build pass to the refresh pass.
 */
using System.Collections.Generic;

using UnityEngine;

public class UiMilitaryUnitsView : UiBasicView
{
    public GameObject unitIconPrefab;
    [SerializeField]
    private string tutorialButtonId = string.Empty;
    private string tutorialButtonIdFormat = "{0}{1}";

    private Dictionary<MilitaryUnit, UiMilitaryUnitIcon> unitsMap = new Dictionary<MilitaryUnit, UiMilitaryUnitIcon>();

	protected override void Awake()
	{
		base.Awake();
		UpdateMe();
	}

	public override void UpdateMe()
	{
		// An empty map means the grid has not been built yet, for example when PlayerInfo was not
		// ready at Awake; that call builds the icons but refreshes nothing.
		if (unitsMap.Count == 0)
			PopulateGrid();
		else
		{
			Dictionary<MilitaryUnit, ArmyUnit> PlayerUnitsList = PlayerInfo.GetUnitsList(checkForHumanPlayer);

			foreach (ArmyUnit armyUnit in PlayerUnitsList.Values)
			{
				UpdateUnitIcon(armyUnit.UnitDeff, armyUnit.AviableNumber, armyUnit.Number);
			}
		}

	}

    private void PopulateGrid()
    {

		if(!PlayerInfo.IsInitialized())
		{
			return;
		}

        List<MilitaryUnit> availableMilitaryUnits = PlayerInfo.GetAvailableMilitaryUnits();

        foreach (MilitaryUnit militaryUnit in availableMilitaryUnits)
        {
            UiMilitaryUnitIcon unitIconObject = AddUnitIcon(militaryUnit);
        }
    }

    private UiMilitaryUnitIcon AddUnitIcon(MilitaryUnit militaryUnit)
    {
        // SetParent keeps the world transform by default, so the local scale is reset to one to
        // undo any scaling introduced by the new parent.
        GameObject unitIconObject = Instantiate(unitIconPrefab);
        unitIconObject.transform.SetParent(transform);
        unitIconObject.transform.localScale = Vector3.one;

        UiMilitaryUnitIcon unitIcon = unitIconObject.GetComponent<UiMilitaryUnitIcon>();
        if (unitIcon != null)
        {
            unitIcon.LoadUnit(militaryUnit);
            // Dictionary.Add throws on a duplicate key, so each available unit must appear only
            // once in the list.
            unitsMap.Add(militaryUnit, unitIcon);
            // With a tutorial id set, each icon also gets a tutorial button whose id is that id
            // followed by the unit id, so "army" and 7 give "army7".
            if (!string.IsNullOrEmpty(tutorialButtonId))
            {
                UiTutorialButton tutorialButton = unitIcon.gameObject.AddComponent<UiTutorialButton>();
                tutorialButton.TutorialButtonId = string.Format(tutorialButtonIdFormat, tutorialButtonId, militaryUnit.id);
                tutorialButton.LoadReferences();
            }
        }

        return unitIcon;
    }

    private void UpdateUnitIcon(MilitaryUnit militaryUnit, int aviable, int total)
    {
        // The indexer throws for a unit without an icon, so every unit in the player's list must
        // have been among the available units when the grid was built.
        UiMilitaryUnitIcon icon = unitsMap[militaryUnit];
        if (icon != null)
        {
            // Only the human player's icons get an active, clickable button.
            icon.EnableButton(checkForHumanPlayer);
            int amount = PlayerInfo.GetUnitAvailableAmountInArmy(checkForHumanPlayer, militaryUnit);
            GlobalPlayer player = PlayerInfo.GetPlayer(checkForHumanPlayer);
            int BlockUnits;
            bool playerInBlock = player != null && player.MemberOfBlock != null;
            if (playerInBlock)
            {
                BlockUnits = PlayerInfo.GetUnitAmountInBlock(checkForHumanPlayer, militaryUnit, true, false);
            }
            else
            {
                BlockUnits = 0;
            }

            // For example, 4 in the army and 10 in the block shows "4(10)", while a player outside
            // a block sees just "4".
            icon.SetNumber(amount, BlockUnits, playerInBlock);
            GlobalPlayer player2 = player;
            // In a block the tooltip uses the block leader's army; otherwise it uses the player's
            // own army.
            if (player.MemberOfBlock != null)
            {
                player2 = player.MemberOfBlock.Leader;

            }
            icon.RefreshUnit(player2.Army);
        }
    }
}
