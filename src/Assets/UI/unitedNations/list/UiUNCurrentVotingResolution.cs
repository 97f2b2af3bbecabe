/*
 * Shows the proposition stored in the inherited CurrentActiveResolution and lets the player lobby
 * for it. SelectResolutionView takes the proposition from another view and turns away those whose
 * voting has ended. UpdateMe then rewrites every label, the effect icons and the lobby button from
 * that proposition and the resolutions manager. Lobby is wired to the button in Awake. It checks
 * the same conditions as UpdateMe again before it calls TryLobby, then refreshes the panel so the
 * costs and support show the new state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// Detail panel of the proposition selected in the voting list: proposer, text, support, time left,
// effects, and the lobbying of the members for the human player's own proposition.
public class UiUNCurrentVotingResolution : UiUNBasicView {
	[SerializeField]
	private Text resolutionName;

	[SerializeField]
	private Text resolutionText;

	[SerializeField]
	private Image proposerFlag;

	[SerializeField]
	private Text proposerName;

	[SerializeField]
	private Text votingTimeText;

	[SerializeField]
	private Text supportText;

	[SerializeField]
	private Button lobbyButton;

	[SerializeField]
	private Text lobbyCostText;

	[SerializeField]
	private Transform effectListRoot;

	[SerializeField]
	private UiEffectIcon effectPrafab;

	[SerializeField]
	private string durationLocalizationKey = "DAYS_LEFT";

	[SerializeField]
	private string cancelResolutionLocalizationKey = "CANCEL";

	private List<UiEffectIcon> effects = new List<UiEffectIcon>();

	protected override void Awake() {
		base.Awake();
		// The listener is added once, in Awake. Lobby checks its conditions itself, so a click on
		// a button that has not been refreshed yet still goes through those checks.
		lobbyButton.onClick.AddListener(Lobby);
	}

	public bool SelectResolutionView(UiUNBasicView resolutionView) {
		// A null view clears the selection. When false is returned, CurrentActiveResolution has
		// still been overwritten, but the labels keep the text of the previous proposition because
		// UpdateMe is not called.
		CurrentActiveResolution = resolutionView != null ? resolutionView.CurrentActiveResolution : null;
		if(CurrentActiveResolution == null || !CurrentActiveResolution.VotingInProgress) {
			return false;
		}

		UpdateMe();
		return true;
	}

	public override void UpdateMe() {
		ResolutionProposition proposition = CurrentActiveResolution;
		if(proposition == null) {
			return;
		}

		LanguageManager language = LanguageManager.Instance;
		// For a vote to cancel, the name gets the localized cancel word in front, and the proposer
		// shown below is CancelProposer instead of Proposer.
		if(!proposition.VoteForCancel) {
			resolutionName.text = proposition.ResolutionName;
		}
		else {
			resolutionName.text = string.Format("{0} {1}", language.GetValue(cancelResolutionLocalizationKey), proposition.ResolutionName);
		}
		resolutionText.text = proposition.ResolutionText;

		GlobalPlayer proposer = proposition.VoteForCancel ? proposition.CancelProposer : proposition.Proposer;
		// With no proposer, the flag and name keep whatever the previous proposition left there.
		if(proposer != null) {
			proposerFlag.sprite = proposer.Country.flagSprite;
			proposerName.text = proposer.Country.interialName;
		}

		votingTimeText.text = string.Format("{0} {1}", proposition.VotingTime.ToString(), language.GetValue(durationLocalizationKey));

		float currSupport = GlobalManager.Instance.resolutionsManager.GetSupportPercentage(proposition);
		// Both figures are rounded by "F0", but the colour compares the unrounded values. For
		// example, support 49.6 against 50 shows "50% / 50%" in red.
		supportText.text = string.Format("{0}% / {1}%", currSupport.ToString("F0"), proposition.RequiredSupport.ToString("F0"));
		supportText.color = currSupport >= proposition.RequiredSupport ? Color.green : Color.red;

		// The effects list is kept between refreshes and passed, with the prefab and the root, to
		// the inherited UpdateEffectsIcons.
		UpdateEffectsIcons(proposition.EffectsToDisplay, effects, effectPrafab, effectListRoot);

		bool lobbyAvailable = proposition.VotingInProgress && proposition.IsLobbyAvailable;
		lobbyButton.gameObject.SetActive(lobbyAvailable);
		if(lobbyAvailable) {
			lobbyCostText.text = string.Format("{0} / {1}", proposition.MoneyCostToLobby.ToString(), proposition.ApCostToLobby.ToString());
			// CanLobby tests only the cooldown and the action points. The money cost appears in
			// the label but is not compared with the player's money here.
			lobbyButton.interactable = CanLobby(proposition);
		}
	}

	public void Lobby() {
		ResolutionProposition proposition = CurrentActiveResolution;
		if(proposition != null && proposition.VotingInProgress && proposition.IsLobbyAvailable && CanLobby(proposition)) {
			proposition.TryLobby();
			UpdateMe();
		}
	}

	private bool CanLobby(ResolutionProposition proposition) {
		ResolutionsManager manager = GlobalManager.Instance.resolutionsManager;
		GlobalPlayer player = GlobalManager.Instance.Player;
		// The cooldown must be exactly zero, and an action point total equal to the cost is
		// enough.
		return manager.CurrentLobbyCooldown == 0 && player.ActionPoints.ParameterValue >= proposition.ApCostToLobby;
	}
}
