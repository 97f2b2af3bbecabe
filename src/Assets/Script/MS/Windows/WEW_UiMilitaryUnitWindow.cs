/*
 * Displays a unit's name, costs, description, attack values against other units and unlock state,
 * and runs callbacks supplied by the caller when the player buys or discards. ShowWindow stores
 * the two callbacks and shows the window. OnGuiUpdate reads CurrUnit and returns early while it is
 * null. The buy button's availability comes from the army power limit and from the player's
 * unlocked units. Attack rows are pooled objects reused by index across updates, and the unit id
 * is passed to the parameter icon bar as its modifier filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//=================================================
// Screen that shows description and stats of a unit
//=================================================
public class UiMilitaryUnitWindow : UiBaseWindow
{
	/// <summary>
	/// Localization key for the buy button tooltip, resolved once in OnSpawn.
	/// </summary>
	public string buyButtonTooltipKey = "Army Limit";


	// labels that has to be updated
	public Text unitName;
	public Image icon;
	public Text unitNumber;
	public Text moneyCost;
	public Text apCost;
	public Text timeToImpl;
	public Text moneyMaintence;
	public Text resourcesCost;
	public Text unitDescription;
    public Text unitType;

	[Space]
	public GameObject atackModsRoot;
    public GameObject transportUnitDescription;
	public UiMilitaryUnitAttackMod unitModPrefab;
	/// <summary>
	/// Pool of attack rows, indexed in the same order as the unit definitions in Data.units.
	/// </summary>
	private List<UiMilitaryUnitAttackMod> unitsMods = new List<UiMilitaryUnitAttackMod>();

    [Space]
    public GameObject requiredProjectRoot;
    public UiProjectSelector requiredProject;
	private string projectText = string.Empty;

	[Space]
	public Button buyButton;
	public UiEffectIcon buyButtonTooltip;

	public Button discardButton;

	//parameter modificator icon bar
	[Space]
	public UiParameterIconBar modifierIconBar;


	//=================================================
	// Registers the window in the UI root
	//=================================================
	public override void OnSpawn()
	{
		// save the reference in Ui_Root object
		UnityUiRoot.Instance.MilitaryUnitWindow = this;
		buyButtonTooltip.NameText =  LanguageManager.Instance.GetValue(buyButtonTooltipKey);
	}

	//=================================================
	// User acknowledgment of recruitment
	//=================================================
	private Action actionOnBuy;
	/// <summary>
	/// Invokes the stored buy callback if one was given, then hides the window in every case;
	/// ClickDiscard does the same with the discard callback.
	/// </summary>
	public void ClickBuy()
	{
		if(this.actionOnBuy != null)
			this.actionOnBuy.Invoke();

		HideWindow();
	}

	//=================================================
	// Click on close
	//=================================================
	private Action actionOnDiscard;
	public void ClickDiscard()
	{
		if(this.actionOnDiscard != null)
			this.actionOnDiscard.Invoke();

		HideWindow();
	}


	/// <summary>
	/// Callbacks replace those from any earlier call; a null callback makes the matching click only
	/// close the window.
	/// </summary>
	public void ShowWindow(Action onPressBuyAction, Action onPressDiscardAction)
	{
		this.actionOnBuy = onPressBuyAction;
		this.actionOnDiscard = onPressDiscardAction;
		Show();
	}

	private ArmyUnit currUnit;

	public ArmyUnit CurrUnit
	{
		get
		{
			return this.currUnit;
		}
		set
		{
			this.currUnit = value;
		}
	}

	
    protected override void OnGuiUpdate()
	{
		if(CurrUnit == null)
        {
			return;
		}

		MilitaryUnit unitDefinition = CurrUnit.UnitDeff;

		this.unitName.text = CurrUnit.UnitDeff.interialName;
		this.icon.sprite = unitDefinition.UnitSprite;
		this.unitNumber.text = CurrUnit.Number.ToString();

		CheckAndSetLabel(this.moneyCost, unitDefinition.GetRecruitmentCost(GlobalManager.Instance.Player));
		CheckAndSetLabel(this.resourcesCost, unitDefinition.resourcesCost);
		CheckAndSetLabel(this.apCost,unitDefinition.recruitmentAPPrice);
		CheckAndSetLabel(this.timeToImpl, CurrUnit.Army.GetUnitRecruitmentTime(unitDefinition));
		CheckAndSetLabel(this.moneyMaintence, Mathf.RoundToInt(unitDefinition.maintainPrice));
		this.unitDescription.text = unitDefinition.description;
        this.unitType.text = unitDefinition.UnitTypeName;

		HandleLimitUnit();
		HandleLockedUnit(unitDefinition);


		
		
		int currentModIndex = 0;

		// Transport units show only the transport description. The attack rows and icon bar are
		// hidden, the icon bar filter is set to the unit id, and the method returns before the
		// attack loop.
		SetObjectActive(this.transportUnitDescription, CurrUnit.UnitDeff.isTransportUnit);
		if (CurrUnit.UnitDeff.isTransportUnit)
        {
			this.modifierIconBar.ShowOnlyModifierInThisType = CurrUnit.UnitDeff.id;
            SetObjectActive(this.atackModsRoot, false);
            SetObjectActive(this.modifierIconBar.gameObject, false);
            return;
        }

        SetObjectActive(this.atackModsRoot, true);
        SetObjectActive(this.modifierIconBar.gameObject, true);

		// One row per unit definition, matched by position. Rows are created on demand, so the
		// pool grows to the number of definitions and is never shrunk.
		foreach (MilitaryUnit currUnit in GlobalManager.Instance.Data.units)
		{
			UiMilitaryUnitAttackMod UnitIcon = null;
			if(this.unitsMods.Count < currentModIndex + 1)
			{
				UnitIcon = AddUnitModIcon();
			}
			else
			{
				UnitIcon = this.unitsMods[currentModIndex];
			}

			int attackMod = 0;
			// Inside this loop, plain currUnit is the loop's MilitaryUnit, while this.currUnit is
			// the window's ArmyUnit. attack is max(0, TotalAttackMod + modifier against that
			// unit), so a total of 3 and a modifier of -5 give 0, and a total of 3 and a modifier
			// of 2 give 5.
			ArmyUnit.UnitVsUnitAtackModificator unitMod = CurrUnit.AttackModificators.Find(unit => unit.against == currUnit);
			if (unitMod != null)
			{
				attackMod = (int) unitMod.modificator;
			}
			int attack = Mathf.Max(0, this.currUnit.TotalAttackMod + attackMod);

			// A row is shown only when the unit has a modifier against a definition that is not a
			// transport unit; otherwise the row at that index is hidden.
			if (unitMod != null && unitMod.against != null && !unitMod.against.isTransportUnit)
			{
				UnitIcon.gameObject.SetActive(true);
			
				UnitIcon.icon.sprite = currUnit.UnitSprite;
				UnitIcon.attackBonus.text = attack.ToString();
			}
			else
			{
				UnitIcon.gameObject.SetActive(false);
			}

			currentModIndex++;
		}
		modifierIconBar.ShowOnlyModifierInThisType = CurrUnit.UnitDeff.id;
	}

	private void SetObjectActive(GameObject currentObject, bool isActive)
    {
		if(currentObject.activeSelf != isActive)
        {
			currentObject.SetActive(isActive);
        }
    }

	/// <summary>
	/// Buying is blocked when current army power plus units already in build reaches the total
	/// limit. For example, 18 + 2 against a limit of 20 disables the button, greys its graphic and
	/// turns on the limit tooltip.
	/// </summary>
	private void HandleLimitUnit()
	{
		PlayerArmyPower armypower = CurrUnit.Army.ArmyPower;
		int number = CurrUnit.Army.GetUnitNumberInBuild();
		
		if(armypower.ParameterValue + number >= armypower.TotalPowerLimit)
		{
			this.buyButton.enabled = false;
			this.buyButton.targetGraphic.color = Color.gray;

			this.buyButtonTooltip.showTooltip = true;
		}
		else
		{
			this.buyButton.enabled = true;		
			this.buyButton.targetGraphic.color = Color.white;


			this.buyButtonTooltip.showTooltip = false;
		}
	}
	
	/// <summary>
	/// A locked unit hides the buy button and shows the project that unlocks it. A project name
	/// that is not found leaves the project selector as it was.
	/// </summary>
	private void HandleLockedUnit(MilitaryUnit unitDefinition)
	{
		LanguageManager langManger = LanguageManager.Instance;


		if(unitDefinition == null)
        {
			return;
        }


		bool isUnlocked = GlobalManager.Instance.Player.Militarism.IsUnitUnlocked(unitDefinition);
		this.buyButton.gameObject.SetActive(isUnlocked);
		this.requiredProjectRoot.SetActive(!isUnlocked);

		if(!isUnlocked)
		{
			Project project = GlobalManager.Instance.programs.GetProjectFromName(unitDefinition.unlockProjectId);
			if(project != null)
			{
				this.requiredProject.LoadProject(project, null, true);
			}
		}
	}

	private string AttackToString(int attack)
    {
		if (attack > 0)
			return $"+{attack}";
		if (attack < 0)
			return $"{attack}";
		return string.Empty;
	}

	/// <summary>
	/// Parents the row through transform.parent, which keeps the world transform, then resets local
	/// scale to 1 before adding the row to the pool.
	/// </summary>
	private UiMilitaryUnitAttackMod AddUnitModIcon()
    {
		UiMilitaryUnitAttackMod unit = Instantiate<UiMilitaryUnitAttackMod>(unitModPrefab);
	
		unit.transform.parent = atackModsRoot.transform;
		unit.transform.localScale = Vector3.one;
		
		unitsMods.Add(unit);
		return unit;	
	}

}
