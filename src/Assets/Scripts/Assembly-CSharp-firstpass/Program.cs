/*
 * Describes a serializable game program: its localized name and text, costs, timings, failure
 * chance and a list of effects, plus virtual hooks that take a ProgramInProcess at each stage of
 * its life. The cost methods turn the configured flat values or a GDP fraction into money and
 * action-point prices, and HaveResources and CanBeImplement decide whether a program may start.
 * OnStart, OnActivation, OnNeutralize and OnEnd walk the effects held by the process, not the
 * effects list here, and pass the process owner and other player to each one. OnActivation also
 * rolls against chanceToFail, switches industry level for the industry types and shows the result
 * popup to a human owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Program : IElementWithEffects
{
	/// <summary>
	/// Selects which branch GetOperationCostMoney and GetOperationCostAp take: the flat configured
	/// cost, or a fraction of the initiator's or the target's GDP.
	/// </summary>
	public enum CostScaleType
	{
		DO_NOT_SCALE,
		SCALE_TO_PLAYER,
		SCALE_TO_TARGET_PLAYER
	}

	public enum ProgramState
	{
		Ready,
		Inplementing,
		Active,
		Cooldown,
		Disable
	}

	public enum ProgramType
	{
		none_is_project,
		diplRelationAdd,
		diplRelationDecr,
		afterWarRelations,
		afterAlianceRelations,
		afterSpyFailRelation,
		afterLeaveBlock,
		tradePromote,
		embargoInposition,
		countryHelp,
		industryToAgricultre,
		industryToProduction,
		industryToServices,
		spyMakeCoreProvince,
		spyCreateDissent,
		spyLoseArmyMorale,
		spyOtherCntRelation,
		spyBlockRelation,
		spyInfluencePolitic,
		internalWarWin,
		internalWarLose,
		issueEmbargoProgram,
		stockExchangeMemberProgram,
		nuclearAttackHQ,
		spyNuclearPotential,
		spyStockExchangeIncome,
		spySupportRiot,
		newProgramToIncreaseRelation,
		spyStockExchangeSpecialForHumanPlayer,
		refuseOwnedCoreProvince
	}

	/// <summary>
	/// Only read by OnActivation, where false suppresses the generic success or failure popup.
	/// </summary>
	[SerializeField]
	protected bool showPopupWhenActivate = true;

	[SerializeField]
	protected string name;

	[SerializeField]
	private string programId;

	[SerializeField]
	protected string nameKey;

	[SerializeField]
	protected string description;

	[SerializeField]
	protected string descriptionKey;

	[SerializeField]
	protected int pid;

	[SerializeField]
	protected ProgramType type;

	[SerializeField]
	protected Texture icon;

	[SerializeField]
	protected Sprite iconSprite;

	[SerializeField]
	protected bool invertIcon;

	[SerializeField]
	protected bool isHiden;

	[SerializeField]
	protected bool stayForever;

	[SerializeField]
	protected bool canBeStartedMultipleTimes;

	[SerializeField]
	protected int durationTime;

	[SerializeField]
	protected int inplementationTime;

	[SerializeField]
	protected int coldownTime;

	[SerializeField]
	protected int cooldownWhenFailed;

	[SerializeField]
	protected CostScaleType moneyScaleToGDP;

	[SerializeField]
	protected CostScaleType apScaleToGDP;

	/// <summary>
	/// Fraction of GDP used as the money cost under a scaling CostScaleType; the default 0.01
	/// charges 1% of GDP.
	/// </summary>
	[SerializeField]
	protected float moneyCostGDPModifier = 0.01f;

	[SerializeField]
	protected int inplementationMoney;

	[SerializeField]
	protected float apCostGDPModifier = 0.01f;

	[SerializeField]
	protected int inplementationAP;

	[SerializeField]
	protected int maintenceMoney;

	[SerializeField]
	protected int maintenceAP;

	/// <summary>
	/// Percent chance of failure, expected in 0 to 100; GetProbability and CheckOperationSuccess
	/// both subtract it from 100.
	/// </summary>
	[SerializeField]
	protected int chanceToFail;

	[SerializeField]
	protected bool showOnlyForBlockMembers;

	/// <summary>
	/// Effects configured for this program. The lifecycle hooks use process.Effects instead; this
	/// list is what SetupAsProject rewrites and what the success popup displays.
	/// </summary>
	[SerializeField]
	protected List<EffectValue> effects = new List<EffectValue>();

	[SerializeField]
	private bool editorVisProgram;

	private const string elementTypeName = "Program";

	public string ProgramId
	{
		get
		{
			return programId;
		}
		protected set
		{
			programId = value;
		}
	}

	public virtual string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public virtual string NameKey
	{
		get
		{
			return nameKey;
		}
		set
		{
			nameKey = value;
		}
	}

	public virtual string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}

	public virtual string DescriptionKey
	{
		get
		{
			return descriptionKey;
		}
		set
		{
			descriptionKey = value;
		}
	}

	public virtual int Pid
	{
		get
		{
			return pid;
		}
		set
		{
			pid = value;
		}
	}

	public ProgramType Type
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	/// <summary>
	/// True for the three types whose activation changes the owner's industry level and which
	/// CanBeActivate accepts without another player.
	/// </summary>
	public bool IsIndustryProgram
	{
		get
		{
			return Type == ProgramType.industryToAgricultre || Type == ProgramType.industryToProduction || Type == ProgramType.industryToServices;
		}
	}

	public virtual Texture Icon
	{
		get
		{
			return icon;
		}
		set
		{
			icon = value;
		}
	}

	public virtual Sprite IconSprite
	{
		get
		{
			return iconSprite;
		}
		set
		{
			iconSprite = value;
		}
	}

	public bool InvertIcon
	{
		get
		{
			return invertIcon;
		}
		set
		{
			invertIcon = value;
		}
	}

	public virtual bool IsHiden
	{
		get
		{
			return isHiden;
		}
		set
		{
			isHiden = value;
		}
	}

	public bool ShowPopupWhenActivate
	{
		get
		{
			return showPopupWhenActivate;
		}
		set
		{
			showPopupWhenActivate = value;
		}
	}

	public virtual bool StayForever
	{
		get
		{
			return stayForever;
		}
		set
		{
			stayForever = value;
		}
	}

	public virtual bool CanBeStartedMultipleTimes
	{
		get
		{
			return canBeStartedMultipleTimes;
		}
		set
		{
			canBeStartedMultipleTimes = value;
		}
	}

	public int DurationTime
	{
		get
		{
			return durationTime;
		}
		set
		{
			durationTime = value;
		}
	}

	public virtual int InplementationTime
	{
		get
		{
			return inplementationTime;
		}
		set
		{
			inplementationTime = value;
		}
	}

	public virtual int ColdownTime
	{
		get
		{
			return coldownTime;
		}
		set
		{
			coldownTime = value;
		}
	}

	public int CooldownWhenFailed
	{
		get
		{
			return cooldownWhenFailed;
		}
		set
		{
			cooldownWhenFailed = value;
		}
	}

	public CostScaleType MoneyScaleToGDPType
	{
		get
		{
			return moneyScaleToGDP;
		}
		set
		{
			moneyScaleToGDP = value;
		}
	}

	public CostScaleType ApScaleToGDPType
	{
		get
		{
			return apScaleToGDP;
		}
		set
		{
			apScaleToGDP = value;
		}
	}

	public float MoneyCostGDPModifier
	{
		get
		{
			return moneyCostGDPModifier;
		}
		set
		{
			moneyCostGDPModifier = value;
		}
	}

	public virtual int InplementationMoney
	{
		get
		{
			return inplementationMoney;
		}
		set
		{
			inplementationMoney = value;
		}
	}

	public float ApCostGDPModifier
	{
		get
		{
			return apCostGDPModifier;
		}
		set
		{
			apCostGDPModifier = value;
		}
	}

	public virtual int InplementationAP
	{
		get
		{
			return inplementationAP;
		}
		set
		{
			inplementationAP = value;
		}
	}

	public virtual int MaintenceMoney
	{
		get
		{
			return maintenceMoney;
		}
		set
		{
			maintenceMoney = value;
		}
	}

	public virtual int MaintenceAP
	{
		get
		{
			return maintenceAP;
		}
		set
		{
			maintenceAP = value;
		}
	}

	public int ChanceToFail
	{
		get
		{
			return chanceToFail;
		}
		set
		{
			chanceToFail = value;
		}
	}

	public virtual List<EffectValue> Effects
	{
		get
		{
			return effects;
		}
	}

	public bool ShowOnlyForBlockMembers
	{
		get
		{
			return showOnlyForBlockMembers;
		}
		set
		{
			showOnlyForBlockMembers = value;
		}
	}

	public bool EditorVisProgram
	{
		get
		{
			return editorVisProgram;
		}
		set
		{
			editorVisProgram = value;
		}
	}

	/// <summary>
	/// Subclasses may return true; the base program never does.
	/// </summary>
	public virtual bool IsProject
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Checks only action points: the owner's current value must reach GetOperationCostAp, while
	/// the money cost is not compared here.
	/// </summary>
	public virtual bool HaveResources(GlobalPlayer gp, GlobalPlayer otherPlayer)
	{
		int operationCostAp = GetOperationCostAp(gp, otherPlayer);
		if (gp.ActionPoints.ParameterValue >= operationCostAp)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Must run before Name is localized, because ProgramId takes the current Name as the id. A
	/// second call would copy the already localized Name into ProgramId. A lookup that returns an
	/// empty string leaves the field unchanged.
	/// </summary>
	public void LoadLocalization()
	{
		LanguageManager language = LanguageManager.Instance;
		ProgramId = Name;
		string value = language.GetValue(NameKey);
		if (value != string.Empty)
		{
			Name = value;
		}
		value = language.GetValue(DescriptionKey);
		if (value != string.Empty)
		{
			Description = value;
		}
	}

	public virtual string ElementTypeName
	{
		get
		{
			return "Program";
		}
	}

	public virtual string ElementName
	{
		get
		{
			return Name;
		}
	}

	public virtual List<EffectValue> ElementEffects
	{
		get
		{
			return Effects;
		}
	}

	/// <summary>
	/// Turns the program into a permanent one whose effects all reset when it ends and are applied
	/// to the owner instead of the other player.
	/// </summary>
	public void SetupAsProject()
	{
		stayForever = true;
		foreach (EffectValue effect in Effects)
		{
			effect.Behaviour = EffectValue.EffBehaviour.resetOnEnd;
			effect.ToOtherPlayer = false;
		}
	}

	public int GetProbability()
	{
		return 100 - chanceToFail;
	}

	/// <summary>
	/// Only tradePromote and embargoInposition have extra rules; every other type can be
	/// implemented.
	/// </summary>
	public virtual bool CanBeImplement(GlobalPlayer playerWhoWantStart, GlobalPlayer otherPlayer, int pid)
	{
		switch (type)
		{
		case ProgramType.tradePromote:
			// A trade promotion is refused when the starter already has a trade embargo against
			// the other player.
			if (playerWhoWantStart.Economy.ExportEffiency.HaveTradeEmbargo(otherPlayer))
			{
				return false;
			}
			if (GlobalManager.Instance.programs.IsProgramRuning(playerWhoWantStart, otherPlayer, 7))
			{
				return false;
			}
			break;
		case ProgramType.embargoInposition:
			// An embargo cannot target a member of the starter's own block.
			if (playerWhoWantStart.MemberOfBlock != null && playerWhoWantStart.MemberOfBlock.IsPlayerInBlock(otherPlayer))
			{
				return false;
			}
			if (GlobalManager.Instance.programs.IsProgramRuning(playerWhoWantStart, otherPlayer, 7))
			{
				return false;
			}
			break;
		}
		return true;
	}

	public virtual void OnStart(ProgramInProcess process, bool isLoading = false)
	{
		ActivateEffects(process, isLoading);
	}

	/// <summary>
	/// Creates each process effect for the owner and other player, with the program's duration,
	/// without running the start logic. For visible programs owned by the local player, it also
	/// records which country or province each effect points at.
	/// </summary>
	public void ActivateEffects(ProgramInProcess process, bool isLoading = false)
	{
		// A null process only logs a warning, so the caller gets no error and no effect is
		// created.
		if (process == null)
		{
			Debug.LogWarningFormat("Program {0} could not activate effects, process is null", Name);
			return;
		}
		foreach (EffectValue effect in process.Effects)
		{
			effect.AppyCreate(process.Owner, process.OtherPlayer, process.CurrentProgram.durationTime, process.CurrentProgram, process, null, null, null, null, this, string.Empty, 0);
			if (!process.CurrentProgram.IsHiden && process.Owner == GlobalManager.Instance.Player)
			{
				effect.TargetId = effect.GetTargetId(process.Owner, process.OtherPlayer);
				// When restoring a save, the selected country or province stored in the process
				// wins over the computed target id, so the restored effect keeps its original
				// target.
				if (isLoading)
				{
					if (effect.TargetIdFieldSource == EffectValue.TargetIdSource.SelectedCountry && process.OtherPlayer != null)
					{
						effect.TargetId = process.OtherPlayer.Country.id;
					}
					else if (effect.TargetIdFieldSource == EffectValue.TargetIdSource.SelectedProvince && process.SelectedProvince != null)
					{
						effect.TargetId = process.SelectedProvince.Prov.id;
					}
				}
				// Copies the target into the running instance too, so both objects report the same
				// id.
				if (effect.RunningEffectValue != null)
				{
					effect.RunningEffectValue.TargetId = effect.TargetId;
				}
			}
		}
	}

	public virtual void OnInplementStep(ProgramInProcess process)
	{
	}

	/// <summary>
	/// Industry programs affect only their owner, so a missing or non-existent other player is
	/// allowed for them; all other programs need both players present and existing.
	/// </summary>
	protected bool CanBeActivate(ProgramInProcess process)
	{
		if (process.Owner != null && process.CurrentProgram.IsIndustryProgram)
		{
			return true;
		}
		if (process.Owner == null || process.OtherPlayer == null || process.Owner.NoneExist || process.OtherPlayer.NoneExist)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns whether activation succeeded. It is false when CanBeActivate rejects the process, in
	/// which case nothing else happens, or when the roll fails, in which case WasFail is set and no
	/// effect starts. Success runs ApplyStart on every effect, then applies any industry switch and
	/// shows its popup.
	/// </summary>
	public virtual bool OnActivation(ProgramInProcess process, bool ignoreProbability = false, bool isLoadGame = false)
	{
		if (!CanBeActivate(process))
		{
			return false;
		}
		bool isSuccess = true;
		bool isCompleted = false;
		// Passing ignoreProbability skips the roll, so activation always succeeds once
		// CanBeActivate passes.
		if (!ignoreProbability)
		{
			isSuccess = CheckOperationSuccess();
			if (!isSuccess)
			{
				process.WasFail = true;
			}
		}
		if (isSuccess)
		{
			foreach (EffectValue effect in process.Effects)
			{
				// While loading a game, effects listed in ForbiddenEffectsOnLoad get false as
				// ApplyStart's last argument; all others get true.
				bool flag = isLoadGame && ForbiddenEffectsOnLoad.IsDoubleEffectForbidden(effect);
				effect.ApplyStart(process.Owner, process.OtherPlayer, null, !flag);
			}
			// The level is captured before the switch, so the industry popup appears only when the
			// level actually changed.
			IndustryLevel prevIndustryLevel = process.Owner.Economy.CurrentIndustryLevel;
			switch (process.CurrentProgram.type)
			{
			case ProgramType.industryToAgricultre:
				process.Owner.Economy.SetIndustryLevel(IndustryLevel.Type.Agriculture);
				isCompleted = true;
				break;
			case ProgramType.industryToProduction:
				process.Owner.Economy.SetIndustryLevel(IndustryLevel.Type.Mining_Production);
				isCompleted = true;
				break;
			case ProgramType.industryToServices:
				process.Owner.Economy.SetIndustryLevel(IndustryLevel.Type.HT_Services);
				isCompleted = true;
				break;
			}
			// isCompleted is set only by the industry types, and it also keeps the generic popup
			// below from showing for them.
			if (!isHiden && isCompleted && process.Owner.IsHumanPlayer && prevIndustryLevel != process.Owner.Economy.CurrentIndustryLevel)
			{
				IndustryLevel currentIndustryLevel = process.Owner.Economy.CurrentIndustryLevel;
				string valueForSection = LanguageManager.Instance.GetValue("PROJECT_IMPLEMENTED_INFO");
				string value = LanguageManager.Instance.GetValue(currentIndustryLevel.interialName);
				UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, valueForSection, value, UiPopupSetupManager.PopupType.empty, true, currentIndustryLevel.icon, null);
			}
		}
		// Spy operations never get this generic popup.
		if (!(process.CurrentProgram is SpyOperation) && ShowPopupWhenActivate && !isCompleted && process.Owner.IsHumanPlayer)
		{
			LanguageManager language = LanguageManager.Instance;
			string value2 = string.Empty;
			string description = string.Empty;
			if (isSuccess)
			{
				value2 = language.GetValue("PROGRAM_SUCCESS");
				description = language.GetValue("PROGRAM_SUCCESS_DESC");
			}
			else
			{
				value2 = language.GetValue("PROGRAM_FAILURE");
				description = language.GetValue("PROGRAM_FAILURE_DESC");
			}
			// A successful countryHelp returns here before any popup is shown.
			if (type == ProgramType.countryHelp && isSuccess)
			{
				return isSuccess;
			}
			// The description template receives the program name and the other player's country
			// name, or an empty string when there is none.
			description = string.Format(description, Name, (process.OtherPlayer != null) ? process.OtherPlayer.Country.interialName : string.Empty);
			string value3 = LanguageManager.Instance.GetValue("FOCUS");
			// The nuclearAttackHQ type never shows this popup.
			if (UnityUiRoot.Instance != null && UnityUiRoot.Instance.PopupWindow != null && Type != ProgramType.nuclearAttackHQ)
			{
				if (isSuccess)
				{
					UnityUiRoot.Instance.PopupWindow.SetupEffects(Effects, process.OtherPlayer, null);
					SoundsManager soundManager = GlobalManager.Instance.SoundManager;
					if (soundManager != null)
					{
						soundManager.PlaySound(soundManager.GenericSuccessSound);
					}
				}
				UiWindowsManager.PopupDescription popupDescription2 = UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, value2, description, UiPopupSetupManager.PopupType.empty, true, iconSprite, value3);
				// The popup's no action moves the camera to the other player's capital through
				// ScrollToCountry.
				popupDescription2.ActionAtPopupNo = delegate
				{
					ScrollToCountry(process.OtherPlayer);
				};
			}
		}
		return isSuccess;
	}

	/// <summary>
	/// Does nothing when the player, their capital or the camera controller is missing.
	/// </summary>
	private void ScrollToCountry(GlobalPlayer player)
	{
		if (player != null && player.CapialProvince != null)
		{
			CameraController camSelector = GlobalManager.Instance.camSelector;
			if (camSelector != null)
			{
				camSelector.SetTarget(player.CapialProvince.Pos);
			}
		}
	}

	/// <summary>
	/// Only effects whose behaviour is neutralize react; others are left running.
	/// </summary>
	public void OnNeutralize(ProgramInProcess process)
	{
		foreach (EffectValue effect in process.Effects)
		{
			if (effect.Behaviour == EffectValue.EffBehaviour.neutralize)
			{
				effect.ApplyNeutralize(process.Owner, process.OtherPlayer);
			}
		}
	}

	/// <summary>
	/// Ends every effect of the process, whatever its behaviour.
	/// </summary>
	public virtual void OnEnd(ProgramInProcess process)
	{
		foreach (EffectValue effect in process.Effects)
		{
			effect.ApplyEnd(process.Owner, process.OtherPlayer);
		}
	}

	public virtual void OnCooldownStep(ProgramInProcess process)
	{
	}

	public virtual void OnCooldownEnd(ProgramInProcess process)
	{
	}

	/// <summary>
	/// Flat cost comes from InplementationMoney; scaled cost truncates GDP to an int first, then
	/// rounds. Example: GDP 12345.6 with modifier 0.01 gives 12345 × 0.01 = 123.45, rounded to 123.
	/// A target-scaled cost with no target returns 0.
	/// </summary>
	public virtual int GetOperationCostMoney(GlobalPlayer initiator, GlobalPlayer targetCountry)
	{
		switch (MoneyScaleToGDPType)
		{
		case CostScaleType.DO_NOT_SCALE:
			return InplementationMoney;
		case CostScaleType.SCALE_TO_PLAYER:
			return Mathf.RoundToInt((int)initiator.Economy.GDP * MoneyCostGDPModifier);
		case CostScaleType.SCALE_TO_TARGET_PLAYER:
			if (targetCountry != null)
			{
				return Mathf.RoundToInt((int)targetCountry.Economy.GDP * MoneyCostGDPModifier);
			}
			break;
		}
		return 0;
	}

	/// <summary>
	/// Same scheme as the money cost, using InplementationAP and ApCostGDPModifier; a target-scaled
	/// cost with a null target also yields 0.
	/// </summary>
	public virtual int GetOperationCostAp(GlobalPlayer initiator, GlobalPlayer targetCountry)
	{
		switch (ApScaleToGDPType)
		{
		case CostScaleType.DO_NOT_SCALE:
			return InplementationAP;
		case CostScaleType.SCALE_TO_PLAYER:
			return Mathf.RoundToInt((int)initiator.Economy.GDP * ApCostGDPModifier);
		case CostScaleType.SCALE_TO_TARGET_PLAYER:
			if (targetCountry != null)
			{
				return Mathf.RoundToInt((int)targetCountry.Economy.GDP * ApCostGDPModifier);
			}
			break;
		}
		return 0;
	}

	/// <summary>
	/// The roll is an integer from 0 to 100 inclusive, and success means roll ≤ 100 − chanceToFail.
	/// Example: chanceToFail 30 makes rolls 0 to 70 succeed, 71 of the 101 possible values;
	/// chanceToFail 0 always succeeds.
	/// </summary>
	private bool CheckOperationSuccess()
	{
		int num = UnityEngine.Random.Range(0, 101);
		int num2 = 100 - chanceToFail;
		return num <= num2;
	}
}
