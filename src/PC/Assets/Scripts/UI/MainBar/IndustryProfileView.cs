/*
 * Drives the industry level panel. Each refresh places the slider and the active icon for the
 * current level, and shows current resources and HDI against the level's needs, colored by whether
 * each need is met. It also shows the level's GDP and action point shares and sets the advance and
 * downgrade buttons. Advance is shown when the economy allows the next level, but it is enabled
 * only when the next level's program costs in money and action points can be paid. Otherwise a
 * tooltip lists each shortfall. The two Move methods switch the level by +1 or -1.
 */
using UnityEngine;

public class IndustryProfileView : MenuItemView
{
	[SerializeField]
	private UILabel currentResourcesValue;
	[SerializeField]
	private UILabel currentHDIValue;
	[SerializeField]
	private UILabel currentGrowValue;
	[SerializeField]
	private UILabel currentAPValue;
	
	[SerializeField]
	private UISlider industryProfileSlider;
	/// <summary>
	/// Slider positions indexed by the numeric value of the level type. A type past the end of the
	/// array leaves the slider unchanged.
	/// </summary>
	[SerializeField]
	private float[] industrySliderLevels;
	
	[SerializeField]
	private UIButton advanceLevel;
	[SerializeField]
	private TooltipsDescription advanceTips;
	[SerializeField]
	private UIButton downgradeLevel;
	[SerializeField]
	private TooltipsDescription downgradeTips;
	
	[SerializeField]
	private GameObject[] levelsIconsActive;
	
	[SerializeField]
	private Color defaultColor = Color.white;
	[SerializeField]
	private Color secondaryColor = Color.red;
	
	[SerializeField]
	private string moneyRequiredKey= "MONEY_REQUIRED";
	[SerializeField]
	private string apRequiredKey = "AP_REQUIRED";
	
	/// <summary>
	/// These steps are passed to SwitchToIndustryLevel by the advance and downgrade handlers.
	/// </summary>
	private int nextIndustryLevelDirection = 1;
	private int previousIndustryLevelDirection = -1;

    #region ------------------------[ Proprrties ]------------------------------
    /// <summary>
    /// The player is looked up again on each access, so each use reflects the current
    /// checkForHumanPlayer selection.
    /// </summary>
    private GlobalPlayerEconomy PlayerEconomy {
		get { return playerInfo.GetPlayer(checkForHumanPlayer).Economy; }
	}

    #endregion

    #region ------------------------[ Methods ]------------------------------   
    public override void UpdateMe()
	{
		SetSliderValue(industryProfileSlider);
		SetCurrentResources(currentResourcesValue, PlayerEconomy);
		SetCurrentHDI(currentHDIValue, PlayerEconomy);
		SetCurrentGrow(currentGrowValue, PlayerEconomy);
		SetCurrentAP(currentAPValue, playerInfo.GetPlayer(checkForHumanPlayer));
		
		bool isActive = PlayerEconomy.CheckIfCanAdvanceToNextIndustrialLevel();
		advanceLevel.gameObject.SetActive(isActive);
		if (isActive)
		{
			advanceTips.gameObject.SetActive(true);
			// Once advancing is allowed, affordability decides whether the button is enabled.
			isActive = UpdateTooltips();
		}
		else
		{
			advanceTips.gameObject.SetActive(false);
		}

		// The button can be visible yet disabled when program costs are not met.
		advanceLevel.isEnabled = isActive;
		
		bool downIsActive = PlayerEconomy.CheckIfCanDowngradeIndustrialLevel();
		downgradeLevel.isEnabled = downIsActive;
	}
	
	/// <summary>
	/// Returns true when no next-level program exists or when both costs are covered. Otherwise it
	/// fills advanceTips with one line per missing resource and shows it.
	/// </summary>
	private bool UpdateTooltips()
	{
		bool isActive = true;
		Program program = PlayerEconomy.GetNextIndustryLevelProgram();
		
		advanceTips.Clear();
		// Clearing and hiding first keeps an old shortfall from lingering once costs become
		// affordable.
		advanceTips.gameObject.SetActive(false);
		
		if (program == null)
		{
			return isActive;
		}
		
		int currMoney = PlayerEconomy.Money.ParameterValue;
		int setMoney = program.InplementationMoney;
		
		// Action points are read with true passed to the query, while money comes from
		// PlayerEconomy.
		int currAP = playerInfo.GetPlayerActionPoints(true);
		int setAP = program.InplementationAP;

		bool isMoney = currMoney >= setMoney;
		bool isAP = currAP >= setAP;
		
		isActive = isMoney && isAP;
		
		advanceTips.gameObject.SetActive(!isActive);
		if (!isActive)
		{
			LanguageManager lang = LanguageManager.Instance;
			
			if (!isMoney)
			{
				string description = lang.GetValue(moneyRequiredKey);
				// The localized text receives the current value as {0} and the required value as
				// {1}, for example 50 and 120 when 120 money is needed and 50 is held.
				description = string.Format(description, currMoney, setMoney);
				advanceTips.AddText(description, false);
			}

			if (!isAP)
			{
				string description = lang.GetValue(apRequiredKey);
				description = string.Format(description, currAP, setAP);
				advanceTips.AddText(description, false);
			}
		}
		return isActive;
	}
	
	public void MoveToNextIndustryLevel()
	{
		PlayerEconomy.SwitchToIndustryLevel(nextIndustryLevelDirection);
	}
	
	public void MoveToPreviousIndustryLevel()
	{
		PlayerEconomy.SwitchToIndustryLevel(previousIndustryLevelDirection);
	}
	
	private void SetCurrentResources(UILabel label, GlobalPlayerEconomy playerEconomy)
	{
		float resourceNumber = playerEconomy.NaturalResources.AvailableResources;
		// With 80 available against 100 required, the label reads "80/100".
		label.text = resourceNumber.ToString() + "/" + playerEconomy.CurrentIndustryLevel.GetRequiredResources(playerEconomy.HDI.Owner).ToString();
		SetLabelColor(label, playerEconomy.IndustryLevelResourcesMeets);
	}
	
	private void SetCurrentHDI(UILabel label, GlobalPlayerEconomy playerEconomy)
	{
		label.text = playerEconomy.HDI.HdiLevel.ToString() + " / " + playerEconomy.CurrentIndustryLevel.minimumHDILevel.ToString();
		SetLabelColor(label, playerEconomy.IndustryLevelHDIMeets);
	}

	private void SetCurrentGrow(UILabel label, GlobalPlayerEconomy playerEconomy)
	{
		label.text = (playerEconomy.CurIndustryLevelToGDP * 100f).ToString() + "%";
	}

	private void SetCurrentAP(UILabel label, GlobalPlayer player)
	{
		label.text = (player.CurIndustryLevelToAP * 100f).ToString() + "%";
	}

	private void SetSliderValue(UISlider slider)
	{
		// The level type's enum value indexes both arrays. Only the icon at that index stays
		// active, and none is active when the index is past the array.
		int index = (int)PlayerEconomy.CurrentIndustryLevel.type;
		if (index < industrySliderLevels.Length)
		{
			slider.value = industrySliderLevels[index];
		}
		
		for (int i = 0; i < levelsIconsActive.Length; i++)
		{
			if (i == index)
			{
				levelsIconsActive[i].SetActive(true);
			}
			else
			{
				levelsIconsActive[i].SetActive(false);
			}
		}
	}
	
	private void SetLabelColor(UILabel label, bool setDefault)
	{
		// Callers pass whether the requirement is met, so met values use defaultColor and unmet
		// values use secondaryColor.
		if (setDefault)
		{
			label.color = defaultColor;
		}
		else
		{
			label.color = secondaryColor;
		}
	}
	#endregion
}
