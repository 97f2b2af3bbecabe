/*
 * Shows one industry level as a card with its name, icon, description, required resources and HDI,
 * costs, time, and GDP and action point bonuses. LoadIndustryLevel binds a level and looks up the
 * matching program. UpdateMe then compares that level with the human player's current one and
 * routes to one of four state routines (active, implementing, available, disabled), each filling
 * the icons through the shared SetValue helpers. Clicking an available level that is not the
 * current one asks for a yes/no confirmation that starts the program, or reports missing slots.
 * Fullscreen views also refresh on enable and attach effect tooltips to their icons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class UiIndustryProfileView : UiBasicView
{
	#region Fields
	[SerializeField] private Image profileIcon;

	[SerializeField] private Text profileNameLabel;
	[SerializeField] private Image backgroundImage;
	[Space(10)][SerializeField] private GameObject costsRoot;
	[SerializeField] private GameObject requiresRoot;
	/// <summary>
	/// Each group pairs a label with an icon object that the setters hide when there is nothing to
	/// show.
	/// </summary>
	[Space(10)][SerializeField] private IconSettings bonusGdpIcon;
	[SerializeField] private IconSettings bonusActionPointsIcon;
	[SerializeField] private IconSettings requiredResourcesIcon;
	[SerializeField] private IconSettings requiredHDIIcon;
	[SerializeField] private IconSettings implementationMoneyIcon;
	[SerializeField] private IconSettings implementationActionPointsIcon;
	[SerializeField] private IconSettings timeIcon;
	[SerializeField] private Color normalTextColor;
	[SerializeField] private Color missingRequirementsTextColor;

	/// <summary>
	/// Label formats: requirements read as current/required, and bonuses as sign, value and percent
	/// sign.
	/// </summary>
	[Space(10)][SerializeField] private string requiredValueFormat = "{0}/{1}";
	[SerializeField] private string valueFormat = "{0}";
	[SerializeField] private string percentFormat = "{0}{1}%";
	[SerializeField] private string positiveSign = "+";
	[SerializeField] private string percentFloatingPoint = "F0";
	/// <summary>
	/// Bonuses are multiplied by this before display, so a bonus of 0.05 shows as 5.
	/// </summary>
	[SerializeField] private float percentageMultiplier = 100f;

	[Header ("Industry profile settings")][SerializeField] private IndustryLevel.Type industryLevelType;
	[SerializeField] private bool isOnFullscreen = false;

	[SerializeField] private GameObject descriptionObject;
	[SerializeField] private Text descriptionLabel;

	[SerializeField] private string actionPointBonusKey;
	[SerializeField] private string gdpGrowthBonusKey;
	#endregion

	#region States enum
	/// <summary>
	/// Records which routine last set up the view; LoadIndustryLevel resets it to AVAILABLE, and
	/// OnButtonClick acts only in that state.
	/// </summary>
	protected enum States
	{
		AVAILABLE,
		IMPLEMENTING,
		ACTIVE,
		DISABLED
	}
	#endregion

	#region IconSetting class
	[System.Serializable]
	private class IconSettings
	{
		[SerializeField] private Text label;
		[SerializeField] private GameObject iconObject;
		public Text Label
		{
			get { return this.label; }
		}

		public GameObject IconObject
		{
			get { return this.iconObject; }
		}
		/// <summary>
		/// Created by GetEffectIcon on first use and reused after that.
		/// </summary>
		public UiIndustryProfileEffect EffectTooltip
		{
			get;
			set;
		}
	}

	#endregion

	#region Properties

	public virtual event Action<IndustryLevel> OnIndustryProfileViewClick;

	public RectTransform MainPanel
	{
		get;
		set;
	}

	public IndustryLevel.Type IndustryLevelType
	{
		get { return this.industryLevelType; }
		set { this.industryLevelType  = value; }
	}

	public IndustryLevel CurrentIndustryLevel
	{
		get;
		protected set;
	}

	protected Program CurrentProgram
	{
		get;
		set;
	}

	private GlobalPlayer HumanPlayer
	{
		get { return PlayerInfo.HumanPlayer; }
	}

	protected States CurrentState
	{
		get;
		set;
	}

	public bool IsOnFullscreen
	{
		get { return this.isOnFullscreen; }
		set { this.isOnFullscreen= value; }
	}

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Fullscreen views refresh each time they are enabled, and skip it while the global manager or
	/// the human player is not yet available.
	/// </summary>
	protected virtual void OnEnable()
	{
		if (IsOnFullscreen)
		{
			if (GlobalManager.Instance  == null || HumanPlayer == null)
			{
				return;
			}

			UpdateMe();
		}
	}

	#endregion

	#region Main methods

	/// <summary>
	/// Binds a level, resolves its program and fills the static parts; values and state come from a
	/// later UpdateMe. A null level leaves the view unchanged.
	/// </summary>
	public virtual void LoadIndustryLevel(IndustryLevel currentLevel)
	{
		if (currentLevel == null)
		{
			return;
		}

		CurrentIndustryLevel = currentLevel;
		SetProgram();
		CurrentState = States.AVAILABLE;

		profileNameLabel.text = CurrentIndustryLevel.interialName;

		if (CurrentProgram != null)
		{
			profileIcon.sprite = CurrentProgram.IconSprite;
		}

		LoadDescription(CurrentIndustryLevel);
	}

	/// <summary>
	/// Hides the description object when the localized text is empty, and shows it with the text
	/// otherwise.
	/// </summary>
	private void LoadDescription(IndustryLevel level)
	{
		if (CurrentIndustryLevel == null || descriptionObject == null || descriptionLabel == null)
		{
			return;
		}

		string descriptionText = LanguageManager.Instance.GetValue(level.descriptionKey);

		if (string.IsNullOrEmpty(descriptionText))
		{	
			descriptionObject.SetActive(false);
		}
		else
		{
			descriptionObject.SetActive(true);
			descriptionLabel.text = descriptionText;	
		}
	}

	/// <summary>
	/// Acts only for an available level that is not already the player's current one. With free
	/// slots and a program, the confirmation appears only if the program can be implemented and its
	/// resources are held; otherwise nothing is shown. With no free slot, or no program, an OK
	/// popup reports the slot count. The click event fires only when slots were free, whether or
	/// not a popup appeared.
	/// </summary>
	public virtual void OnButtonClick()
	{
		bool confirmationRequired = false;

		if (CurrentState == States.AVAILABLE && CurrentIndustryLevel != null &&
			CurrentIndustryLevel != HumanPlayer.Economy.CurrentIndustryLevel)
		{
			Program thisProgram = GetProgram();
			confirmationRequired = CurrentPlayer.Programs.AvailableSlots > 0;

			if (confirmationRequired && thisProgram != null)
			{
				if (CurrentPlayer.Programs.CanImplementProgram(null, thisProgram) &&
					thisProgram.HaveResources(CurrentPlayer, null))
				{
					// Closes any visible popup before opening the confirmation.
					if (UnityUiRoot.Instance.PopupWindow.IsWindowVisible)
					{
						UnityUiRoot.Instance.PopupWindow.HideWindow();
					}

					UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(StartProject, null,
						LanguageManager.Instance.GetValue("PROJECT_IMPLEMNT_CONFIRM"),
						CurrentIndustryLevel.interialName);
				}
			}
			else
			{
				LanguageManager     langMng       = LanguageManager.Instance;
				NationalProjectsList popupElements = GlobalManager.Instance.Scenario.projectsAsset.NationalProjects;
				string title = langMng.GetValue(popupElements.MissingSlotsTilteKey);
				string text = langMng.GetValue(popupElements.MissingSlotsPopupText);
				// Available slots are clamped at zero, so a negative count never reaches the text.
				text = string.Format(text,
				                     Mathf.Max(HumanPlayer.Programs.AvailableSlots, 0),
				                     HumanPlayer.Programs.TotalProjectImplementationSlots);

				UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, title, text, UiPopupSetupManager.PopupType.projectNoSlot,
				                                             true, popupElements.SlotIconOnPopup);
			}
		}

		if (OnIndustryProfileViewClick != null && confirmationRequired)
		{
			OnIndustryProfileViewClick(CurrentIndustryLevel);
		}
	}

	/// <summary>
	/// Runs from the yes button of the confirmation popup.
	/// </summary>
	private void StartProject()
	{
		Program thisProgram = GetProgram();
		if (thisProgram != null)
		{
			PlayerInfo.HumanPlayer.Programs.ImplementProgram(thisProgram);
		}
	}

	
	/// <summary>
	/// Mining_Production and HT_Services map to their own programs; any other type, Agriculture
	/// included, gets the agriculture program.
	/// </summary>
	private Program GetProgram()
	{
		Program.ProgramType type;
		
		switch (CurrentIndustryLevel.type)
		{
		case IndustryLevel.Type.Mining_Production:
			type = Program.ProgramType.industryToProduction;
			break;
			
		case IndustryLevel.Type.HT_Services:
			type = Program.ProgramType.industryToServices;
			break;
			
		default:
			type = Program.ProgramType.industryToAgricultre;
			break;
		}
		
		Program project = GlobalManager.Instance.programs.GetProgram(type);
		return project;
	}

	/// <summary>
	/// Ignores the program argument and refreshes the whole view.
	/// </summary>
	public void ProgramStateChange(Program program)
	{
		UpdateMe();
	}


	/// <summary>
	/// A required value of zero hides both cost icons; the costs root and time icon are hidden too,
	/// so only the bonuses remain.
	/// </summary>
	protected virtual void SetAsActive()
	{
		CurrentState = States.ACTIVE;
		
		SetValue(implementationMoneyIcon, 0, 0);
		SetValue(implementationActionPointsIcon, 0, 0);
		
		if (this.costsRoot != null)
		{
			this.costsRoot.SetActive(false);
		}
		
		if (this.timeIcon != null && this.timeIcon.IconObject != null)
		{
			this.timeIcon.IconObject.SetActive(false);
		}
		
		// false lets an HDI shortfall lower the bonuses shown for the current level.
		UpdateBonusesFromProfile(false);
	}

	/// <summary>
	/// Shows each bonus plus its loss when the player falls short: a resource shortfall always
	/// counts, an HDI shortfall only when dontShowLoeses is false. For example, a GDP bonus of 0.05
	/// with a loss of -0.03 gives 0.02, shown as +2% in the missing-requirements color because it
	/// is below 0.05.
	/// </summary>
	private void UpdateBonusesFromProfile(bool dontShowLoeses)
	{
		float bonusGDP = CurrentIndustryLevel.bonusToGdpGrow;
		float bonusAP  = CurrentIndustryLevel.bonusToActionPoint;

		float loseGDP = 0f;
		float loseAP  = 0f;

		GlobalPlayerEconomy economy = HumanPlayer.Economy;

		if (this.profileNameLabel.text != CurrentIndustryLevel.interialName)
		{
			this.profileNameLabel.text = CurrentIndustryLevel.interialName;
		}

		if (((!dontShowLoeses) && economy.HDI.HdiLevel < CurrentIndustryLevel.minimumHDILevel)
		 || (!economy.NaturalResources.CheckIndustryLevelResources(CurrentIndustryLevel)))
		{
			loseGDP = CurrentIndustryLevel.loseToGdpGrow;
			loseAP  = CurrentIndustryLevel.loseToActionPoints;
		}
		else
		{
			loseGDP = 0f;
			loseAP  = 0f;
		}

		SetBonusValue(bonusGdpIcon, bonusGDP + loseGDP, bonusGDP, gdpGrowthBonusKey);
		SetBonusValue(bonusActionPointsIcon, bonusAP + loseAP, bonusAP, actionPointBonusKey);
	}

	/// <summary>
	/// The label color compares the adjusted value with the plain bonus, so any loss that was
	/// applied is highlighted.
	/// </summary>
	private void SetBonusValue(IconSettings icon, float currentValue, float defaultValue, string effectNameKey)
	{
		if (icon == null)
		{
			return;
		}

		SetValue(icon, currentValue * percentageMultiplier, effectNameKey);

		if (currentValue < defaultValue)
		{
			icon.Label.color = this.missingRequirementsTextColor;
		}
		else
		{
			icon.Label.color = this.normalTextColor;
		}
	}

	/// <summary>
	/// Hides the costs but leaves the time icon for HandleAvailable to fill with the days left.
	/// Nothing changes when no program was resolved.
	/// </summary>
	protected virtual void SetAsImplementing()
	{
		CurrentState = States.IMPLEMENTING;
		
		if (CurrentProgram != null)
		{
			PlayerPrograms programs = HumanPlayer.Programs;

			SetValue(implementationMoneyIcon, 0, 0);
			SetValue(implementationActionPointsIcon, 0, 0);

			if (this.costsRoot != null)
			{
				this.costsRoot.SetActive(false);
			}

			UpdateBonusesFromProfile(true);
		}
	}

	/// <summary>
	/// Shows money and action points as held/cost pairs plus the implementation time; the costs
	/// root is hidden when both costs are zero.
	/// </summary>
	protected virtual void SetAsAvailable()
	{
		CurrentState = States.AVAILABLE;
		
		if (CurrentProgram != null)
		{
			GlobalPlayer player = GlobalManager.Instance.Player;
			PlayerPrograms programs = HumanPlayer.Programs;

			int moneyCost = CurrentProgram.GetOperationCostMoney(player, player);
			int apCost    = CurrentProgram.GetOperationCostAp(player, player);		
			
			SetValue(implementationMoneyIcon, HumanPlayer.Economy.Money.ParameterValue, moneyCost);
			SetValue(implementationActionPointsIcon, HumanPlayer.ActionPoints.ParameterValue, CurrentProgram.GetOperationCostAp(player, player));
			SetTime(CurrentProgram.InplementationTime);

			if (this.costsRoot != null)
			{
				if (moneyCost == 0 && apCost == 0)
				{
					this.costsRoot.SetActive(false);
				}
				else
				{
					this.costsRoot.SetActive(true);
				}
			}			

			UpdateBonusesFromProfile(true);
		}
	}

	/// <summary>
	/// Non-industry programs always show their time and costs; industry programs hide the time and
	/// hide the costs root only when both costs are zero.
	/// </summary>
	protected virtual void SetAsDisabled()
	{
		CurrentState = States.DISABLED;
		
		if (CurrentProgram != null)
		{
			GlobalPlayer player = GlobalManager.Instance.Player;
			PlayerPrograms programs = HumanPlayer.Programs;

			int moneyCost = CurrentProgram.GetOperationCostMoney(player, player);
			int apCost    = CurrentProgram.GetOperationCostAp(player, player);

			SetValue(implementationMoneyIcon, HumanPlayer.Economy.Money.ParameterValue, moneyCost);
			SetValue(implementationActionPointsIcon, HumanPlayer.ActionPoints.ParameterValue, apCost);
			
			if (!CurrentProgram.IsIndustryProgram)
			{
				SetTime(CurrentProgram.InplementationTime);
				if (this.costsRoot != null)
				{
					this.costsRoot.SetActive(true);
				}
			}
			else
			{
				SetTime(0);
				if (this.costsRoot != null)
				{
					if (moneyCost == 0 && apCost == 0)
					{
						this.costsRoot.SetActive(false);
					}
					else
					{
						this.costsRoot.SetActive(true);
					}
				}
			}
			
			UpdateBonusesFromProfile(true);
		}
	}

	/// <summary>
	/// Any type other than the three listed leaves CurrentProgram as it was.
	/// </summary>
	private void SetProgram()
	{
		ProgramManager programs = GlobalManager.Instance.programs;
		
		switch(CurrentIndustryLevel.type)
		{
		case IndustryLevel.Type.Agriculture:
			CurrentProgram = programs.GetProgram(Program.ProgramType.industryToAgricultre);
			break;
		case IndustryLevel.Type.Mining_Production:
			CurrentProgram = programs.GetProgram(Program.ProgramType.industryToProduction);
			break;
		case IndustryLevel.Type.HT_Services:
			CurrentProgram = programs.GetProgram(Program.ProgramType.industryToServices);
			break;
		}
	}
	
	/// <summary>
	/// Fills the requirement icons, then picks a state: the player's current level is active, a
	/// level whose type value differs from the current one by exactly one goes through
	/// HandleAvailable, and any other level is disabled. For example, type values 1 and 2 differ by
	/// 1, while 0 and 2 differ by 2 and end disabled.
	/// </summary>
	public override void UpdateMe()
	{
		if (CurrentIndustryLevel == null)
		{
			return;
		}

		IndustryLevel currentLevel = HumanPlayer.Economy.CurrentIndustryLevel;
		int requiredResources = SetResources(requiredResourcesIcon);
		int requiredHDI = (int)CurrentIndustryLevel.minimumHDILevel;

		SetValue(requiredHDIIcon, HumanPlayer.Economy.HDI.HdiLevel, requiredHDI);

		// The requires row shows when either requirement is nonzero; a null resources icon counts
		// as zero resources.
		if (requiresRoot != null)
		{
			requiresRoot.SetActive(requiredResources != 0 || requiredHDI != 0);
		}

		if (currentLevel == CurrentIndustryLevel)
		{
			SetAsActive();
		}
		else
		{
			// These unadjusted bonuses are overwritten by UpdateBonusesFromProfile in the state
			// routine that follows, whenever a program is set.
			SetValue(bonusGdpIcon, CurrentIndustryLevel.bonusToGdpGrow * this.percentageMultiplier, null);
			SetValue(bonusActionPointsIcon, CurrentIndustryLevel.bonusToActionPoint * this.percentageMultiplier, null);

			int currentLevelType = (int)currentLevel.type;
			int buttonLevelType = (int)CurrentIndustryLevel.type;
			int levelsDifference = Mathf.Abs(currentLevelType - buttonLevelType);
			
			if (levelsDifference == 1)
			{
				HandleAvailable();
			}
			else
			{
				SetAsDisabled();
			}
		}
	}
		
	/// <summary>
	/// Expects CurrentProgram to be set, because its Pid is read. A running implementation of this
	/// program shows as implementing with its days left. Otherwise, any industry program in
	/// progress disables this level, and only a level that passes CanImplement becomes available.
	/// </summary>
	private void HandleAvailable()
	{
		ProgramInProcess runningProgram = CurrentPlayer.Programs.GetRunningProgram(CurrentProgram.Pid);

		if (runningProgram != null && runningProgram.State == Program.ProgramState.Inplementing)
		{
			SetAsImplementing();
			// Must come after SetAsImplementing, which does not set the time.
			SetTime(runningProgram.GetDaysToBeReady());
		}
		else
		{ // Check if some industry is being implemented
			bool isSomeIndustryBeingImplemented =
				(CurrentPlayer.Programs.RunningPrograms.Find(rProg => rProg.CurrentProgram.IsIndustryProgram) != null);

			if (isSomeIndustryBeingImplemented)
			{
				SetAsDisabled();
			}
			else if (CanImplement())
			{
				SetAsAvailable();
			}
			else
			{
				SetAsDisabled();
			}
		}
	}

	/// <summary>
	/// Needs enough action points, the level's resources and its HDI; hdiHaveBeenChanged is always
	/// true, so the comparison passes only when the HDI check passes.
	/// </summary>
	private bool CanImplement()
	{
		bool hdiHaveBeenChanged = true;
		if (CurrentProgram != null && CanImplementByAP())
		{
			bool canImplementByResources = HumanPlayer.Economy.NaturalResources.CheckIndustryLevelResources(CurrentIndustryLevel);
			bool canImplementByHDI = HumanPlayer.Economy.HDI.CheckIndustryLevelHDI(CurrentIndustryLevel);

			return canImplementByResources && (canImplementByHDI == hdiHaveBeenChanged);
		}

		return false;
	}

	private bool CanImplementByAP()
	{
		if (CurrentProgram != null)
		{
			GlobalPlayer player = GlobalManager.Instance.Player;
			return HumanPlayer.ActionPoints.ParameterValue >= CurrentProgram.GetOperationCostAp(player, player);
		}

		return false;
	}

	/// <summary>
	/// A time of zero hides the time icon and leaves its label text unchanged.
	/// </summary>
	private void SetTime(int time)
	{
		if (this.timeIcon == null)
		{
			return;
		}
		
		// No time will be showed when there is no time to set
		bool showOp = time != 0;
	
		if (this.timeIcon.IconObject != null)
		{
			this.timeIcon.IconObject.SetActive(showOp);
		}
		
		if (showOp && this.timeIcon.Label != null)
		{
			this.timeIcon.Label.text = time.ToString();
		}
	}

	/// <summary>
	/// Shows current/required, with current clamped to 0..required and colored by whether it falls
	/// short. For example, 7 held against 5 required reads 5/5 in the normal color, and 3 against 5
	/// reads 3/5 in the missing color; a required value of zero hides the icon.
	/// </summary>
	private void SetValue(IconSettings currentObject, int currentValueInt, int requiredValueInt)
	{
		if (currentObject == null)
		{
			return;
		}

		// No values will be showed when there is no value to requires
		bool showOp = requiredValueInt != 0;
	
		if (currentObject.IconObject != null)
		{
			currentObject.IconObject.SetActive(showOp);
		}
		
		if (showOp && currentObject.Label != null)
		{
			int currentFixedValue = Mathf.Clamp(currentValueInt, 0, requiredValueInt);
			Color typeTextColor = GetTextColor(currentValueInt, requiredValueInt);


			currentObject.Label.color = typeTextColor;
			currentObject.Label.text = string.Format(requiredValueFormat, 
			                                         currentFixedValue.ToString(),
				                                     requiredValueInt.ToString());
		}
	}

	/// <summary>
	/// Returns the required amount, which UpdateMe uses for the requires row, even when the icon
	/// stays hidden because the level's base resources are zero. A null icon returns 0.
	/// </summary>
	private int SetResources(IconSettings currentObject)
	{
		if (currentObject == null)
		{
			return 0;
		}

		int currentPlayerResources = HumanPlayer.Economy.NaturalResources.AvailableResources;
		int requiredResources      = (int)CurrentIndustryLevel.GetRequiredResources(HumanPlayer);
		bool showOp                = (int)CurrentIndustryLevel.GetRequiredResources(HumanPlayer) != 0;
		bool haveResources         = HumanPlayer.Economy.NaturalResources.CheckIndustryLevelResources(CurrentIndustryLevel);
		

		if (CurrentIndustryLevel.baseResources != 0 && showOp)
		{				
			int currentFixedResources = Mathf.Clamp(currentPlayerResources, 0, requiredResources);
			Color typeTextColor = haveResources ? this.normalTextColor : this.missingRequirementsTextColor;

			if (currentObject.Label != null)
			{
				currentObject.Label.color   = typeTextColor;
				currentObject.Label.text    = string.Format(requiredValueFormat,
				                                            currentFixedResources.ToString(),
				                                            requiredResources.ToString());
			}

			if (currentObject.IconObject != null)
			{
				currentObject.IconObject.SetActive(true);
			}
		}
		else if (currentObject.IconObject != null)
		{
			currentObject.IconObject.SetActive(false);
		}

		return requiredResources;
	}

	/// <summary>
	/// Takes a value that was already multiplied. It is floored for the sign and visibility test,
	/// so anything from 0 up to just below 1 hides the icon. With the default formats, 5 becomes
	/// +5% and -3 becomes -3%.
	/// </summary>
	private void SetValue(IconSettings currentObject, float currentValue, string effectNameValue)
	{
		if (currentObject == null)
		{
			return;
		}

		int currentValueInt = Mathf.FloorToInt(currentValue);
		bool showOp = currentValueInt != 0;
	
		if (currentObject.IconObject != null)
		{
			currentObject.IconObject.SetActive(showOp);
		}

		string valueStr = currentValueInt < 0 ? string.Empty : positiveSign;
		string percentValue = string.Format(this.percentFormat, valueStr, currentValue.ToString(this.percentFloatingPoint));

		if (showOp && currentObject.Label != null)
		{
			currentObject.Label.text = percentValue;
			currentObject.Label.color = normalTextColor;
		}
		
		// Set effect text
		if (IsOnFullscreen)
		{
			UiIndustryProfileEffect effect = GetEffectIcon(currentObject);
			if (effect != null)
			{
				if (showOp && (!string.IsNullOrEmpty(effectNameValue)))
				{
					string effectName = LanguageManager.Instance.GetValue(effectNameValue);
					effect.TextToShow = string.Format("{0} {1}", effectName, percentValue);
				}
				else
				{
					effect.TextToShow = string.Empty;
				}
			}
		}
	}

	/// <summary>
	/// Adds the effect component to the icon object on first use and caches it in the settings, so
	/// later calls reuse the same component.
	/// </summary>
	private UiIndustryProfileEffect GetEffectIcon(IconSettings settings)
	{
		if (settings == null)
		{
			return null;
		}

		// Adding component if needed:
		if (settings.EffectTooltip != null)
		{
			return settings.EffectTooltip;
		}
		else
		{
			return settings.EffectTooltip = settings.IconObject.AddComponent<UiIndustryProfileEffect>();
		}
	}
	
	private Color GetTextColor(int currentValue, int requiredValue)
	{
		return currentValue < requiredValue ? this.missingRequirementsTextColor : this.normalTextColor;
	}
	#endregion

	#region ISViewInterface implementation

	/// <summary>
	/// MainPanel is set after the base Awake has run.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		MainPanel = transform.GetComponent<RectTransform>();
	}

	#endregion
}
