/*
 * Runs a spy operation against another player. OnActivation checks that the operation can start,
 * then rolls against a fail chance built from the program's base chance, the owner's per-program
 * modifier and, for core-province operations, a culture bonus. On failure it applies the owner's
 * penalties and shows a fail popup. On success it applies each effect, and any
 * stock-exchange-disable effect needs a second roll against a curve. It then shows a success popup
 * only when the local human player is involved. OnEnd later reverses every effect through
 * ApplyEnd.
 */
using System;
using UnityEngine;

[Serializable]
public class SpyOperation : Program
{
	[SerializeField]
	protected float loseRelationAfterFail;

	[SerializeField]
	protected int badBoyAfterFail;

	[SerializeField]
	protected float extraValue;

	[SerializeField]
	private bool editorVisSpy;

	private NotificationCenter GameNotifications
	{
		get
		{
			return GlobalManager.Instance.notificationCenter;
		}
	}

	public float LoseRelationAfterFail
	{
		get
		{
			return loseRelationAfterFail;
		}
		set
		{
			loseRelationAfterFail = value;
		}
	}

	public int BadBoyAfterFail
	{
		get
		{
			return badBoyAfterFail;
		}
		set
		{
			badBoyAfterFail = value;
		}
	}

	public float ExtraValue
	{
		get
		{
			return extraValue;
		}
		set
		{
			extraValue = value;
		}
	}

	public bool EditorVisSpy
	{
		get
		{
			return editorVisSpy;
		}
		set
		{
			editorVisSpy = value;
		}
	}

	/// <summary>
	/// Takes the program's base chanceToFail, adds the first modifier on the player whose
	/// operationName equals ProgramId, and clamps the sum to 0..100. For example, a base of 85 with
	/// a +30 modifier gives 115, clamped to 100. With no matching modifier the base is clamped on
	/// its own.
	/// </summary>
	public int GetChanceToFailUseByPlayer(GlobalPlayer player)
	{
		GlobalPlayer.OperationSuccesModificator operationSuccesModificator = player.OperationSucessMods.Find((GlobalPlayer.OperationSuccesModificator opr) => opr.operationName == ProgramId);
		int num = chanceToFail;
		if (operationSuccesModificator != null)
		{
			num += operationSuccesModificator.succesMod;
		}
		return Mathf.Clamp(num, 0, 100);
	}

	private void SpyOperationFail(GlobalPlayer player, GlobalPlayer other)
	{
		player.BadBoy.ParameterValue += badBoyAfterFail;
		// Program 5 is shared, so its first effect's value is overwritten before
		// ImplememntHiddenProgram reads it.
		Program program = GlobalManager.Instance.programs.GetProgram(5);
		program.Effects[0].CurrentValue = loseRelationAfterFail;
		GlobalManager.Instance.programs.ImplememntHiddenProgram(player, other, ProgramType.afterSpyFailRelation);
		ShowFailPopup(player, other);
	}

	private void ShowFailPopup(GlobalPlayer player, GlobalPlayer other)
	{
		// The popup appears only when the local player is the initiator or the target. The button
		// text and the message wording depend on which side they are on.
		GlobalPlayer player2 = GlobalManager.Instance.Player;
		bool flag = player == player2;
		bool flag2 = other == player2;
		if (flag || flag2)
		{
			ProgramManager programs = GlobalManager.Instance.programs;
			LanguageManager instance = LanguageManager.Instance;
			string value = instance.GetValue(programs.SpyOperationFailedTitleKey);
			string text = string.Empty;
			Sprite iconSprite = IconSprite;
			string name = Name;
			string buttonText = null;
			if (flag)
			{
				text = instance.GetValue(programs.PlayerSpyOperationFailMessageKey);
				text = string.Format(text, other.Country.interialName, name);
			}
			else
			{
				text = instance.GetValue(programs.SpyOperationFailAgainstPlayerMessageKey);
				text = string.Format(text, player.Country.interialName, name);
				buttonText = LanguageManager.Instance.GetValue("FOCUS");
			}
			UnityUiRoot.Instance.PopupWindow.SetupOpenSound(GlobalManager.Instance.SoundManager.SpyFailSound);
			UiWindowsManager.PopupDescription popupDescription = UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, value, text, UiPopupSetupManager.PopupType.empty, true, IconSprite, buttonText);
			// The extra button scrolls the camera to the initiator's capital, so a targeted human
			// can find who spied on them.
			popupDescription.ActionAtPopupNo = delegate
			{
				ScrollToPlayer(player);
			};
		}
	}

	/// <summary>
	/// Only spyMakeCoreProvince adjusts the chance. If the selected province's current culture
	/// matches the owner's culture, it subtracts additionalPercentageForCulture after clamping. For
	/// example, a clamped 50 minus 20 gives 30. A result below zero is not clamped again and simply
	/// never fails.
	/// </summary>
	private bool SpyOperationEndWithSuccess(ProgramInProcess programToStart)
	{
		GlobalPlayer owner = programToStart.Owner;
		if (programToStart.CurrentProgram.Type == ProgramType.spyMakeCoreProvince)
		{
			int failChance = GetChanceToFailUseByPlayer(owner);
			PlayerProvince selectedProvince = programToStart.SelectedProvince;
			if (selectedProvince != null)
			{
				Culture currentCulture = selectedProvince.Prov.CurrentCulture;
				if (currentCulture == owner.GetCulture())
				{
					failChance -= GlobalManager.Instance.programs.additionalPercentageForCulture;
				}
			}
			return SpyOperationEndWithSuccess(owner, failChance);
		}
		return SpyOperationEndWithSuccess(owner);
	}

	private bool SpyOperationEndWithSuccess(GlobalPlayer owner)
	{
		return SpyOperationEndWithSuccess(owner, GetChanceToFailUseByPlayer(owner));
	}

	private bool SpyOperationEndWithSuccess(GlobalPlayer owner, int failChance)
	{
		// Range(0, 100) yields integers 0..99, so a failChance of 30 fails on 30 of the 100
		// values. A chance of 0 or below never fails, and 100 or above always fails.
		if (global::UnityEngine.Random.Range(0, 100) < failChance)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Types other than the two listed are always allowed.
	/// </summary>
	public override bool CanBeImplement(GlobalPlayer pA, GlobalPlayer pB, int pid)
	{
		switch ((ProgramType)pid)
		{
		case ProgramType.spyBlockRelation:
			if (pB.MemberOfBlock == null)
			{
				return false;
			}
			break;
		case ProgramType.spyMakeCoreProvince:
			// Reads the camera's currently selected province rather than a parameter, and rejects
			// the operation if that province is already a core of the initiator's country.
			if (pA.Country.ProvinceInCountryCore(GlobalManager.Instance.camSelector.SelectedProvince.Id))
			{
				return false;
			}
			break;
		}
		return true;
	}

	public override bool OnActivation(ProgramInProcess process, bool ignoreProbability = false, bool isLoadGame = false)
	{
		if (!CanBeActivate(process))
		{
			return false;
		}
		// The roll always happens, and ignoreProbability only overrides its result afterwards.
		bool flag = SpyOperationEndWithSuccess(process);
		if (ignoreProbability)
		{
			flag = true;
		}
		bool flag2 = false;
		bool resultWasSuccessful = false;
		if (!flag)
		{
			process.WasFail = true;
			SpyOperationFail(process.Owner, process.OtherPlayer);
		}
		else
		{
			string additionalText = string.Empty;
			process.WasFail = false;
			foreach (EffectValue effect in process.Effects)
			{
				// While loading a game, effects that ForbiddenEffectsOnLoad marks are re-applied
				// with the last ApplyStart argument set to false.
				bool flag3 = isLoadGame && ForbiddenEffectsOnLoad.IsDoubleEffectForbidden(effect);
				flag2 = HackIsEffectSpyDisableStock(effect);
				// A stock-disable effect gets its own probability roll and applies only if that
				// roll succeeds. During a load it skips the roll and is treated like any other
				// effect.
				if (flag2 && !isLoadGame)
				{
					// ToOtherPlayer decides whose stock exchange the roll is made against.
					GlobalPlayer effectPlayer = (effect.ToOtherPlayer ? process.OtherPlayer : process.Owner);
					// If several stock-disable effects exist, additionalText and
					// resultWasSuccessful keep the last one's outcome.
					additionalText = HackGetSpyDisableStockText(effect, effectPlayer, process.Owner, out resultWasSuccessful);
					if (resultWasSuccessful)
					{
						effect.ApplyStart(process.Owner, process.OtherPlayer, null, true);
					}
				}
				else
				{
					effect.ApplyStart(process.Owner, process.OtherPlayer, null, !flag3);
				}
			}
			if (process.Owner != null && process.Owner.IsHumanPlayer && AchievementsManager.Instance != null)
			{
				AchievementsManager instance = AchievementsManager.Instance;
				instance.CheckAchievement(instance.SuccessfulSpyOperation);
				if (resultWasSuccessful)
				{
					instance.CheckAchievement(instance.SuccessfulStockSpyOperation);
				}
			}
			ShowSuccessPopup(process, additionalText);
		}
		return flag;
	}

	/// <summary>
	/// Draws a float in 0..1 and succeeds when it is at or below the curve value at the target's
	/// GlobalStockExchangeValuePercentage. A human target uses the VsPlayer curve. On success, a
	/// human target gets a popup and an AI-versus-AI case pushes a hint notification. A human
	/// attacking an AI gets only the returned text, which is appended to the success popup.
	/// </summary>
	private string HackGetSpyDisableStockText(EffectValue effectValue, GlobalPlayer targetPlayer, GlobalPlayer initiatorPlayer, out bool result)
	{
		float value = global::UnityEngine.Random.Range(0f, 1f);
		PlayerStockExchange stockExchange = targetPlayer.Economy.StockExchange;
		StockExchangeManager stockManager = stockExchange.StockManager;
		float globalStockExchangeValuePercentage = stockExchange.GlobalStockExchangeValuePercentage;
		AnimationCurve spyDisableStockExchangeProbabilityVsPlayer = (targetPlayer.IsHumanPlayer ? stockManager.SpyDisableStockExchangeProbabilityVsPlayer : stockManager.SpyDisableStockExchangeProbability);
		float num = spyDisableStockExchangeProbabilityVsPlayer.Evaluate(globalStockExchangeValuePercentage);
		result = value <= num;
		ProgramManager programs = GlobalManager.Instance.programs;
		LanguageManager instance = LanguageManager.Instance;
		if (result)
		{
			if (targetPlayer.IsHumanPlayer)
			{
				HackShowPopupVsPlayer(stockManager, targetPlayer);
			}
			else if (!initiatorPlayer.IsHumanPlayer)
			{
				HackShowPopupVsAi(stockManager, targetPlayer);
			}
			return instance.GetValue(programs.SpyDisableStockSuccessKey);
		}
		return instance.GetValue(programs.SpyDisableStockFailKey);
	}

	private void HackShowPopupVsPlayer(StockExchangeManager stockManager, GlobalPlayer targetPlayer)
	{
		LanguageManager instance = LanguageManager.Instance;
		string value = instance.GetValue(stockManager.PlayerStockExchangeClosedBySpyTitle);
		string value2 = instance.GetValue(stockManager.PlayerStockExchangeClosedBySpyText);
		string interialName = targetPlayer.Country.interialName;
		value = string.Format(value, interialName);
		value2 = string.Format(value2, interialName);
		UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, value, value2, UiPopupSetupManager.PopupType.empty, true, IconSprite, null);
	}

	private void HackShowPopupVsAi(StockExchangeManager stockManager, GlobalPlayer targetPlayer)
	{
		LanguageManager instance = LanguageManager.Instance;
		string text = instance.GetValue(stockManager.AiStockExchangeClosedBySpyTitle);
		string text2 = targetPlayer.Country.interialName;
		// The country name is passed as already-final text, which is why localization is switched
		// off for this hint.
		HintNotification item = new HintNotification(text, text2, string.Empty);
		item.DontNeedLocalization = true;
		GlobalManager.Instance.notificationCenter.PushNotification(item);
	}

	private bool HackIsEffectSpyDisableStock(EffectValue effectValue)
	{
		return effectValue != null && effectValue.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_STOCK_EXCHANGE && effectValue.ParameterToModify == "SpyDisableStock";
	}

	private void ShowSuccessPopup(ProgramInProcess process, string additionalText)
	{
		LanguageManager instance = LanguageManager.Instance;
		bool flag = process.Owner == GlobalManager.Instance.Player;
		bool flag2 = process.OtherPlayer == GlobalManager.Instance.Player;
		// Bails out when there is no UI or popup window, or when the local player is neither side.
		if (!(UnityUiRoot.Instance != null) || !(UnityUiRoot.Instance.PopupWindow != null) || (!flag2 && !flag))
		{
			return;
		}
		string successWithSpyOperation = GameNotifications.HintsLocalizationKeys.SuccessWithSpyOperation;
		string name = Name;
		string arg = string.Empty;
		string key = string.Empty;
		string format = "{0} {1}";
		if (flag2)
		{
			key = GameNotifications.HintsLocalizationKeys.SuccessWithSpyOperationAgainstHuman;
			arg = string.Format(instance.GetValue(key), name);
		}
		else
		{
			key = GameNotifications.HintsLocalizationKeys.SuccessWithHumanSpyOperation;
			arg = string.Format(instance.GetValue(key), name, process.OtherPlayer.Country.interialName);
		}
		// When the human is the target of spyStockExchangeIncome, no popup is shown at all, even
		// though the message text was already built.
		if (flag2 && process.CurrentProgram.Type == ProgramType.spyStockExchangeIncome)
		{
			return;
		}
		UnityUiRoot.Instance.PopupWindow.SetupOpenSound(GlobalManager.Instance.SoundManager.SpySuccessSound);
		// Joins the side-specific message and the stock result text with a space. When there was
		// no stock effect, the second part is empty.
		arg = string.Format(format, arg, additionalText);
		UnityUiRoot.Instance.PopupWindow.SetupEffects(Effects, process.OtherPlayer, null);
		UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, instance.GetValue(successWithSpyOperation), arg, UiPopupSetupManager.PopupType.spySuccesOther, true, IconSprite, null);
	}

	private void ScrollToPlayer(GlobalPlayer player)
	{
		// Does nothing without a player or capital province, or without a camera controller.
		if (!(player == null) && !(player.CapialProvince == null))
		{
			CameraController camSelector = GlobalManager.Instance.camSelector;
			if (camSelector != null)
			{
				camSelector.SetTarget(player.CapialProvince.Pos);
			}
		}
	}

	/// <summary>
	/// Calls ApplyEnd on every effect whether the operation failed or succeeded.
	/// </summary>
	public override void OnEnd(ProgramInProcess process)
	{
		foreach (EffectValue effect in process.Effects)
		{
			effect.ApplyEnd(process.Owner, process.OtherPlayer);
		}
	}
}
