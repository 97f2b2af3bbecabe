/*
 * A single popup window used for OK and yes/no prompts. Callers stage optional extras with
 * SetupProject, SetupEffects and SetupOpenSound, then call ShowOkPopup or ShowYesNoPopup. That
 * call packs the title, text, actions and staged extras into a PopupDescription and queues it with
 * the windows manager. SetupWindow takes a description, fills the widgets, stores the callbacks
 * and opens the window. ClickOk and ClickNo hide it, run the matching callback once and drop the
 * description.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiPopup : UiBaseWindow
{
	[SerializeField]
	private Button yesButton;

	[SerializeField]
	private Button noButton;

	[SerializeField]
	private Text popupTitle;

	[SerializeField]
	private Text popupText;

	[SerializeField]
	private Transform popupTextRoot;

	[SerializeField]
	private Image popupIcon;

	[SerializeField]
	private Transform popupIconRoot;

	[SerializeField]
	private UiProjectSelector projectSelector;

	[SerializeField]
	private Button otherButton;

	[SerializeField]
	private GridLayoutGroup buttonsRoot;

	[SerializeField]
	private Text otherButtonLabel;

	[SerializeField]
	private GameObject effectsRoot;

	[SerializeField]
	private UiEffectIcon effectPrefab;

	/// <summary>
	/// Callbacks taken from the current description; each one is cleared after it runs once.
	/// </summary>
	protected System.Action actionOnYes;

	protected System.Action actionOnNo;

	/// <summary>
	/// Values staged for the next ShowOkPopup or ShowYesNoPopup call and copied into its
	/// description.
	/// </summary>
	private Project nextShowProjectID;

	private List<EffectValue> nextShowEffectList;

	private GlobalPlayer nextShowTargetPlayer;

	private string nextShowSound;

	private string nextEffectNoEffect;

	/// <summary>
	/// Pooled effect icons: LoadEffects grows this list as needed and never removes entries, hiding
	/// the surplus instead.
	/// </summary>
	private List<UiEffectIcon> effectsIcons = new List<UiEffectIcon>();

	public UiWindowsManager.PopupDescription CurrDescription { get; protected set; }

	public bool IsYesNoType { get; private set; }

	public override void OnSpawn()
	{
		UnityUiRoot.Instance.PopupWindow = this;
		displayPriority = 1000;
		// On mobile the button cells are made 1.5 times taller while keeping their width, e.g. a
		// height of 40 becomes 60.
		if (GlobalManager.Instance.IsRunningOnMobile())
		{
			buttonsRoot.cellSize = new Vector2(buttonsRoot.cellSize.x, buttonsRoot.cellSize.y * 1.5f);
		}
	}

	/// <summary>
	/// Overridden as no-ops; any popup sound comes from the description's SoundName in SetupWindow.
	/// </summary>
	protected override void ShowWindowSound()
	{
	}

	protected override void HideWindowSound()
	{
	}

	public UiWindowsManager.PopupDescription ShowOkPopup(System.Action onPressAction, string title, string text = null, UiPopupSetupManager.PopupType type = UiPopupSetupManager.PopupType.empty, bool pauseGame = false, Sprite icon = null, string otherText = null)
	{
		// Effects and the target player are passed here, while the yes/no variant passes null for
		// both and for the other-button text.
		UiWindowsManager.PopupDescription popupDescription = new UiWindowsManager.PopupDescription(title, text, onPressAction, null, yesNoType: false, pauseGame, icon, type, nextShowProjectID, otherText, nextShowEffectList, nextShowTargetPlayer, nextShowSound);
		popupDescription.EffectNoEffect = nextEffectNoEffect;
		UnityUiRoot.Instance.WindowsManager.AddPopupToShow(popupDescription);
		// Project, effects, target player and sound are cleared so they do not carry over to a
		// later popup.
		nextShowProjectID = null;
		nextShowEffectList = null;
		nextShowTargetPlayer = null;
		nextShowSound = null;
		return popupDescription;
	}

	public UiWindowsManager.PopupDescription ShowYesNoPopup(System.Action onYesAction, System.Action onNoAction, string title, string text = null, UiPopupSetupManager.PopupType type = UiPopupSetupManager.PopupType.empty, bool pauseGame = false, Sprite icon = null)
	{
		UiWindowsManager.PopupDescription popupDescription = new UiWindowsManager.PopupDescription(title, text, onYesAction, onNoAction, yesNoType: true, pauseGame, icon, type, nextShowProjectID, null, null, null, nextShowSound);
		popupDescription.EffectNoEffect = nextEffectNoEffect;
		UnityUiRoot.Instance.WindowsManager.AddPopupToShow(popupDescription);
		nextShowProjectID = null;
		nextShowEffectList = null;
		nextShowTargetPlayer = null;
		nextShowSound = null;
		return popupDescription;
	}

	public void SetupProject(Project id)
	{
		nextShowProjectID = id;
	}

	public void SetupEffects(List<EffectValue> effectsList, GlobalPlayer targetPlayer, string noEffect = null)
	{
		nextShowEffectList = effectsList;
		nextShowTargetPlayer = targetPlayer;
		nextEffectNoEffect = noEffect;
	}

	public void SetupOpenSound(string soundId)
	{
		nextShowSound = soundId;
	}

	public override void Show()
	{
	}

	public void ClickOk()
	{
		// Hides before running the callback, then clears it so a second click finds nothing to
		// run.
		HideWindow();
		if (actionOnYes != null)
		{
			actionOnYes();
			actionOnYes = null;
		}
		CurrDescription = null;
	}

	public void ClickNo()
	{
		HideWindow();
		if (actionOnNo != null)
		{
			actionOnNo();
			actionOnNo = null;
		}
		CurrDescription = null;
	}

	public void SetupWindow(UiWindowsManager.PopupDescription description, System.Action onWindowClose)
	{
		CurrDescription = description;
		// The pause flag, callbacks and yes/no mode come from the description, and the no button
		// is shown only for yes/no popups.
		isPauseGame = description.ShouldPause;
		actionOnYes = description.ActionAtPopupOk;
		IsYesNoType = description.IsYesNoPopupType;
		noButton.gameObject.SetActive(description.IsYesNoPopupType);
		actionOnNo = description.ActionAtPopupNo;
		popupTitle.text = description.Title;
		// Each optional section appears only when its value is present, e.g. empty text hides the
		// whole text root rather than showing a blank line.
		if (description.Text != null && description.Text != string.Empty)
		{
			popupTextRoot.gameObject.SetActive(value: true);
			popupText.text = description.Text;
		}
		else
		{
			popupTextRoot.gameObject.SetActive(value: false);
		}
		if (description.Icon != null)
		{
			popupIconRoot.gameObject.SetActive(value: true);
			popupIcon.sprite = description.Icon;
		}
		else
		{
			popupIconRoot.gameObject.SetActive(value: false);
		}
		if (description.ProjectID != null)
		{
			projectSelector.gameObject.SetActive(value: true);
			projectSelector.LoadProject(description.ProjectID, this, buttonEnable: true);
		}
		else
		{
			projectSelector.gameObject.SetActive(value: false);
		}
		if (!IsYesNoType && description.OtherButtonText != null)
		{
			otherButton.gameObject.SetActive(value: true);
			otherButtonLabel.text = description.OtherButtonText;
		}
		else
		{
			otherButton.gameObject.SetActive(value: false);
		}
		if (description.Effects != null && description.Effects.Count > 0)
		{
			effectsRoot.gameObject.SetActive(value: true);
			LoadEffects(description.Effects, description.TargetPlayer, description.EffectNoEffect);
		}
		else
		{
			effectsRoot.gameObject.SetActive(value: false);
		}
		if (description.SoundName != null)
		{
			SoundsManager soundManager = GlobalManager.Instance.SoundManager;
			if (soundManager != null)
			{
				soundManager.PlaySound(description.SoundName);
			}
		}
		ShowWindow(onWindowClose);
	}

	private void LoadEffects(List<EffectValue> effects, GlobalPlayer targetPlayer, string noEffects)
	{
		// Adds icons only when there are more effects than pooled icons. For example, 5 effects
		// and 3 icons create 2 more, while 2 effects and 3 icons hide the third.
		int num = effects.Count - effectsIcons.Count;
		if (num > 0)
		{
			for (int i = 0; i < num; i++)
			{
				AddEffect();
			}
		}
		for (int j = 0; j < effectsIcons.Count; j++)
		{
			if (j < effects.Count)
			{
				EffectValue effect = effects[j];
				effectsIcons[j].gameObject.SetActive(value: true);
				// Effects aimed at another player, player-relation effects and the
				// AssimilationCountryToOwn parameter load with the target player; all others get
				// the noEffects text instead.
				if (effect.ToOtherPlayer || effect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_RELATION || effect.ParameterToModify == "AssimilationCountryToOwn")
				{
					effectsIcons[j].LoadEffect(effect, revert: false, targetPlayer);
				}
				else
				{
					effectsIcons[j].LoadEffect(effect, revert: false, null, null, noEffects);
				}
			}
			else
			{
				effectsIcons[j].gameObject.SetActive(value: false);
			}
		}
	}

	private void AddEffect()
	{
		// Scale is reset to one after parenting, since SetParent keeps world scale by default.
		UiEffectIcon uiEffectIcon = Object.Instantiate(effectPrefab);
		uiEffectIcon.transform.SetParent(effectsRoot.transform);
		uiEffectIcon.transform.localScale = Vector3.one;
		effectsIcons.Add(uiEffectIcon);
	}
}
