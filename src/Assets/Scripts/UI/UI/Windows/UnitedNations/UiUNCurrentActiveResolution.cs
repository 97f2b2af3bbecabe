/*
 * Fills the detail panel for an approved resolution picked from a list and lets the current player
 * propose cancelling it. SelectResolutionView copies the picked view's proposition and refreshes
 * the panel. UpdateMe writes the texts, duration, target names and effect icons, and sets whether
 * the cancel button is shown and whether it can be clicked. A cancel click opens the confirmation
 * popup; only on confirmation does Cancel set the proposer, pass the resolution to
 * AddResolutionProposition with true, and select it in the voting list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Detail panel of the resolution selected in the list of active resolutions: its text, time left,
// targets and effects, and the button that proposes to cancel it.
public class UiUNCurrentActiveResolution : UiUNBasicView
{
	[SerializeField]
	private Text resolutionName;
	[SerializeField]
	private Text resolutionText;
	[SerializeField]
	private GameObject durationObject;
	[SerializeField]
	private Text durationTime;
	[SerializeField]
	private Text targetsText;
	[SerializeField]
	private Button cancelResolutionButton;
	[SerializeField]
	private Transform effectListRoot;
	[SerializeField]
	private UiEffectIcon effectPrafab;

	[SerializeField]
	private string durationKey = "DURATION";

	private List<UiEffectIcon> effects = new List<UiEffectIcon>();

	// ------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		cancelResolutionButton.onClick.AddListener(ProposeCancel);
	}

	// ------------------------------------------------
	public bool SelectResolutionView(UiUNBasicView resolutionView)
	{
		// A null view clears the shown resolution and returns false without calling UpdateMe, so
		// the panel texts keep their previous values.
		CurrentActiveResolution = resolutionView != null ? resolutionView.CurrentActiveResolution : null;
		if (CurrentActiveResolution == null)
		{
			return false;
		}

		UpdateMe();
		return true;
	}

	// ------------------------------------------------
	public override void UpdateMe()
	{
		ResolutionProposition resolution = CurrentActiveResolution;
		if (resolution == null)
		{
			return;
		}

		resolutionName.text = resolution.ResolutionName;
		resolutionText.text = resolution.ResolutionText;

		// The duration line is hidden when the resolution has no duration, and its text is
		// rewritten only while it is shown.
		durationObject.SetActive(resolution.HasDuration);
		if (resolution.HasDuration)
		{
			durationTime.text = string.Format("{0} {1}", LanguageManager.Instance.GetValue(durationKey), resolution.TimeDuration.ToString());
		}

		List<string> targets = new List<string>();
		// Null entries and players flagged NoneExist are skipped. For example, three targets with
		// one gone list two names joined by ", ", and no valid targets give an empty text.
		foreach (GlobalPlayer target in resolution.TargetPlayers)
		{
			if (target != null && !target.NoneExist)
			{
				targets.Add(target.Country.interialName);
			}
		}
		targetsText.text = string.Join(", ", targets);

		UpdateEffectsIcons(resolution.EffectsToDisplay, effects, effectPrafab, effectListRoot);

		ResolutionsManager resolutionsManager = GlobalManager.Instance.resolutionsManager;
		// Visibility depends only on whether a cancel can be proposed. Interactability also needs
		// the resolution to be approved and the player able to propose and pay, so the button can
		// be visible but disabled.
		cancelResolutionButton.gameObject.SetActive(resolutionsManager.CheckIfCancelCanBeProposed(resolution));
		cancelResolutionButton.interactable = CanProposeCancel();
	}

	// ------------------------------------------------
	public void ProposeCancel()
	{
		// Checked again on click, because the button state is set only in UpdateMe and may be out
		// of date.
		if (!CanProposeCancel())
		{
			return;
		}

		ResolutionProposition resolution = CurrentActiveResolution;
		// The resolution is captured in a local, so the confirm callback acts on the one shown at
		// click time even if the selection changes before confirmation.
		UnityUiRoot.Instance.ResolutionConfirmPopup.ShowConfirmPopup(resolution, () => Cancel(resolution));
	}

	// ------------------------------------------------
	private void Cancel(ResolutionProposition resolution)
	{
		// CancelProposer is set before the resolution is handed to the manager, so the manager
		// receives it with the cancelling player already recorded.
		resolution.CancelProposer = CurrentPlayer;
		GlobalManager.Instance.resolutionsManager.AddResolutionProposition(resolution, true);
		UnityUiRoot.Instance.UnityNationsWindow.VotingList.SelectSpecificResolution(resolution);
	}

	// ------------------------------------------------
	private bool CanProposeCancel()
	{
		ResolutionProposition resolution = CurrentActiveResolution;
		ResolutionsManager resolutionsManager = GlobalManager.Instance.resolutionsManager;
		GlobalPlayer player = CurrentPlayer;
		return resolution != null && resolutionsManager.ApprovedResolutions.Contains(resolution)
			&& resolutionsManager.CheckIfCancelCanBeProposed(resolution)
			&& resolutionsManager.CheckIfCanPropose(player) && resolution.CanAffordToPropose(player);
	}
}
