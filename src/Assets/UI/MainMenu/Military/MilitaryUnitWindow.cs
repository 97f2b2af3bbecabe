/*
 * Shows the details of one army unit in a popup and refreshes them every physics tick from the
 * assigned CurrUnit. OnSpawn registers the window with the main menu and loads the localized
 * requirement text, which HandleLockedUnit later formats. FixedUpdate fills the cost and
 * description labels, toggles the confirm button for locked units, and refreshes a pool of
 * attack-modifier icons that grows on demand and hides entries it does not need.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using System;

public class MilitaryUnitWindow : PopupWidget {

	public UITexture icon;
	public UILabel unitNumber;

	public UILabel moneyCost;
	public UILabel apCost;
	public UILabel timeToImpl;
	public UILabel moneyMaintence;
	public UILabel resourcesCost;

	public UILabel unitDescription;
	public UILabel unitType;
	
	public UIGrid atackModsGrid;
	public MilitaryUnitAtackMod unitModPrefab;
	/// <summary>
	/// Icon widgets reused across refreshes; surplus entries are deactivated rather than destroyed.
	/// </summary>
	private List<MilitaryUnitAtackMod> unitsMods = new List<MilitaryUnitAtackMod>();

	[SerializeField]
	private UILabel projectRequirementLabel;

	[SerializeField]
	private string projectRequirementKey = "UNIT_PROJECT_REQUIREMENT";

	/// <summary>
	/// Format string whose {0} is filled with the localized unlock project name; empty until
	/// OnSpawn runs.
	/// </summary>
	private string projectText = string.Empty;

	public ParamterIconBar iconsBar;

	private LanguageManager Localizer{get;set;}
	private ArmyUnit currUnit;
	public ArmyUnit CurrUnit {
		get { return currUnit; }
		set { currUnit = value; }
	}
	
	public override void OnSpawn(MainMenu mainMenu)
	{
		mainMenu.MilitaryUnitWindow = this;

		Localizer = LanguageManager.Instance;

		projectText = Localizer.GetValue(projectRequirementKey);
	}
	
	void Start()
	{
		OnStart();	
	}

	void FixedUpdate()
	{
		if (CurrUnit == null) {
			return;
		}
		MilitaryUnit u = CurrUnit.UnitDeff;
		title.text = CurrUnit.UnitDeff.interialName;
		icon.mainTexture = u.icon;	
		unitNumber.text = CurrUnit.Number.ToString();
		moneyCost.text = u.GetRecruitmentCost(GlobalManager.Instance.Player).ToString();
		resourcesCost.text = u.resourcesCost.ToString();
		apCost.text = u.recruitmentAPPrice.ToString();
		timeToImpl.text = CurrUnit.Army.GetUnitRecruitmentTime(u).ToString();
		moneyMaintence.text = u.maintainPrice.ToString();
		unitDescription.text = u.description;	
		unitType.text = u.UnitTypeName;

		HandleLockedUnit(u);

		int counter = 0; //we could not use indexes, because Military.defindedUnits contais units which are not aviable at this moment
		foreach (MilitaryUnit unit in GlobalManager.Instance.Data.units)
		{
			// Grows the pool by one when the next slot is missing, so unitsMods[counter] below is
			// always valid.
			if (unitsMods.Count < counter+1)
			{
				AddUnitModIcon();
			}
			
			ArmyUnit.UnitVsUnitAtackModificator mod = CurrUnit.AttackModificators.Find(unit1 => unit1.against == unit);
			int armyBonus = 0; //armyBonusOnly
			if (mod != null)
			{
				armyBonus = (int)mod.modificator;
			}
			int playerMilitBonus = currUnit.Army.PlayerOwner.Militarism.AttackMod;
			int unitBonus = currUnit.AttackMod;
			
			// For example, an army bonus of 2, militarism of 1 and a unit modifier of -3 sum to 0,
			// so no icon is shown for that opponent.
			int modificatorToShow = armyBonus + playerMilitBonus + unitBonus;
						
			if (modificatorToShow != 0)
			{
				unitsMods[counter].gameObject.SetActive(true);
				unitsMods[counter].icon.mainTexture = unit.icon;
				unitsMods[counter].attackBonus.text = modificatorToShow.ToString();
				counter++;
			}
			
		}
		// Hides icons left over from an earlier refresh that had more nonzero modifiers.
		for (int i = counter; i < unitsMods.Count; i++)
		{
			unitsMods[i].gameObject.SetActive(false);
		}
		iconsBar.TargetId = CurrUnit.UnitDeff.id;
		// Requests a new grid layout, since icons may have been shown or hidden.
		atackModsGrid.repositionNow = true;
	}

	private void HandleLockedUnit(MilitaryUnit unitDefinition)
	{
		if (unitDefinition == null)
		{
			return;
		}
		
		bool isLocked = !GlobalManager.Instance.Player.Militarism.IsUnitUnlocked(unitDefinition);
		
		// A locked unit cannot be confirmed, and the label names the project that unlocks it.
		YesButton.enabled = !isLocked;
		projectRequirementLabel.gameObject.SetActive(isLocked);
		if (isLocked)
		{
			projectRequirementLabel.text = string.Format(projectText, Localizer.GetValue(unitDefinition.unlockProjectId));
		}
	}
	
	/// <summary>
	/// Formats a signed bonus: 3 gives "+3", 0 gives an empty string, and -2 gives "-2".
	/// </summary>
	private string AttackToString(int attack)
	{
		if (attack > 0)
		{
			return string.Format("+{0}", attack);
		}
		else if (attack == 0)
		{
			return string.Empty;
		}
		else
		{
			return attack.ToString();
		}
	}

	#region unit_bonus
	private void AddUnitModIcon()
	{
		// Adds the copy as a child of the grid so the grid positions it.
		GameObject newElement = NGUITools.AddChild(atackModsGrid.gameObject, unitModPrefab.gameObject);	
		MilitaryUnitAtackMod unitMod = newElement.GetComponent<MilitaryUnitAtackMod>();
		unitsMods.Add(unitMod);
	}
	#endregion
}
