/*
 * Renders one resolution under vote: its name, prefixed with a cancel label for a cancel vote, the
 * days left, effect icons, and current versus required support. The support text is green when the
 * requirement is met and red otherwise. The local player votes through a toggle shown only to a
 * United Nations member who didn't propose the vote, while a separate marker shows when the local
 * player is the proposer. The owning list sets CurrResolution and the fixing flag, then calls
 * UpdateResolution.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiUNVotingResolutionView : UiUNBasicView {
	[SerializeField]
	private Text resolutionName;

	[SerializeField]
	private Text votingTimeName;

	[SerializeField]
	private Text propositionProgressBarText;

	[SerializeField]
	private Toggle aproveVoting;

	[SerializeField]
	private GameObject ownVoting;

	[SerializeField]
	private Transform effectListRoot;

	[SerializeField]
	private UiEffectIcon effectPrafab;

	[SerializeField]
	private string durationLocalizationKey = "DAYS_LEFT";

	[SerializeField]
	private string cancelResolutionLocalizationKey = "CANCEL";

	private List<UiEffectIcon> effects = new List<UiEffectIcon>();

	private ResolutionProposition currResolution;

	private ResolutionProposition prevResolution;

	/// <summary>
	/// Set by the owning list while binding in UpdateMe and cleared at the end of that pass.
	/// </summary>
	private bool listElementFixingFlag = false;

	private string durationText;

	private string cancelResolutionText;

	protected override void Awake() {
		base.Awake();
		durationText = LanguageManager.Instance.GetValue(durationLocalizationKey);
		cancelResolutionText = LanguageManager.Instance.GetValue(cancelResolutionLocalizationKey);
	}

	public void UpdateResolution(bool resetButtons) {
		const bool isHumanPlayer = true;

		// A slot that was never bound has nothing to render.
		if(currResolution == null) {
			return;
		}

		ResolutionsManager manager = CurrResolutionsManager;

		if(!currResolution.VoteForCancel) {
			resolutionName.text = currResolution.ResolutionName;
		}
		else {
			resolutionName.text = string.Format("{0} {1}", cancelResolutionText, currResolution.ResolutionName);
		}
		votingTimeName.text = string.Format("{0} {1}", currResolution.VotingTime.ToString(), durationText);


		float currSupport = manager.GetSupportPercentage(currResolution);
		// Both values are rounded to whole percents, e.g. support 66.7 with 50 required reads "67%
		// / 50%" and is colored green.
		propositionProgressBarText.text = string.Format("{0}% / {1}%", currSupport.ToString("F0"), currResolution.RequiredSupport.ToString("F0"));
		if(currSupport >= currResolution.RequiredSupport) {
			propositionProgressBarText.color = Color.green;
		}
		else {
			propositionProgressBarText.color = Color.red;
		}

		ResetApprove(currResolution);

		UpdateEffectsIcons(currResolution.EffectsToDisplay, effects, effectPrafab, effectListRoot);

		ResolutionsManager resolutionManager = GlobalManager.Instance.resolutionsManager;
		//Is voting has been proposed by human player
		bool humanPlayerProposed = false;
		// For a cancel vote the relevant proposer is the cancel proposer, not the resolution's
		// original proposer.
		if(!currResolution.VoteForCancel) {
			humanPlayerProposed = currResolution.Proposer.IsHumanPlayer;
		}
		else {
			humanPlayerProposed = currResolution.CancelProposer.IsHumanPlayer;
		}
		//Is human player member of United Nations
		bool hpUnMember = resolutionManager.IsMember(GlobalManager.Instance.Player) == isHumanPlayer;

		aproveVoting.gameObject.SetActive(!humanPlayerProposed && hpUnMember);
		ownVoting.gameObject.SetActive(humanPlayerProposed == isHumanPlayer);
	}

	/// <summary>
	/// The toggle is on only when the local player is already in the proposition's supporter list;
	/// a null proposition turns it off.
	/// </summary>
	public void ResetApprove(ResolutionProposition proposition) {
		GlobalPlayer currPlayer = GlobalManager.Instance.Player;
		aproveVoting.isOn = proposition != null && proposition.SupportersList.Contains(currPlayer);
	}

	/// <summary>
	/// Toggle handler. The proposer of the current vote, original or cancel, can't change support.
	/// Otherwise a member who turns the toggle on is added as a supporter, and turning it off
	/// removes them, passing whether this is a cancel vote.
	/// </summary>
	public void ApproveWidgetHandle(bool state) {
		GlobalPlayer currPlayer = GlobalManager.Instance.Player;

		ResolutionsManager manager = GlobalManager.Instance.resolutionsManager;

		bool voteForCancel = currResolution.VoteForCancel;

		if(!voteForCancel && currResolution.Proposer == currPlayer) {
			return;
		}

		if(voteForCancel && currResolution.CancelProposer == currPlayer) {
			return;
		}

		if(currResolution != null && manager.IsMember(currPlayer)) {
			if(state) {
				currResolution.AddSupporter(currPlayer);
			}
			else {
				currResolution.RemoveSupporter(currPlayer, voteForCancel);
			}
		}
	}

	/// <summary>
	/// The setter also records CurrentActiveResolution for the base view and keeps the previously
	/// bound proposition in prevResolution.
	/// </summary>
	public ResolutionProposition CurrResolution {
		set {
			if(prevResolution != currResolution) {
				ResetApprove(value);
			}
			CurrentActiveResolution = value;
			prevResolution = currResolution;
			currResolution = value;
		}
		get {
			return currResolution;
		}
	}

	public bool ListElementFixingFlag {
		set {
			listElementFixingFlag = value;
		}
		get {
			return listElementFixingFlag;
		}
	}

	private ResolutionsManager CurrResolutionsManager {
		get {
			return GlobalManager.Instance.resolutionsManager;
		}
	}
}
