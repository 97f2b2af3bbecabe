/*
 * Lists resolutions currently being voted on, one pooled view per proposition from the resolutions
 * manager. UpdateMe binds propositions to slots in dictionary order and marks the bound slots. It
 * then shows only marked slots whose voting is still in progress and hides the rest. When a hidden
 * slot was the selected one, selection is handed to the active or available list depending on the
 * vote.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiUNVotingResolutionList : UiUnBasicList {
	[SerializeField]
	private UiUNCurrentVotingResolution currentResolutionView;

	private ResolutionDefinition resToNextSelect;

	/// <summary>
	/// Subscribes so that every slot refreshes on each new cadence; OnDestroy removes the same
	/// handler.
	/// </summary>
	protected override void Awake() {
		base.Awake();

		ResolutionsManager manager = GlobalManager.Instance.resolutionsManager;
		manager.OnUnitedNationNewCadence += OnNewCadenceVoting;
	}

	private void OnDestroy() {
		ResolutionsManager manager = GlobalManager.Instance.resolutionsManager;
		manager.OnUnitedNationNewCadence -= OnNewCadenceVoting;
	}

	private void OnNewCadenceVoting() {
		foreach(UiUNVotingResolutionView currSlot in resolutionsSlots) {
			currSlot.UpdateResolution(true);
		}
	}

	public override bool SelectCurrentResolutionView(UiUNBasicView resolutionView) {
		return currentResolutionView.SelectResolutionView(resolutionView);
	}

	/// <summary>
	/// Only stores the request; it takes effect in the next UpdateMe when a shown slot has the same
	/// resolution id, and is then cleared.
	/// </summary>
	public void SelectSpecificResolution(ResolutionDefinition proposition) {
		resToNextSelect = proposition;
	}

	private void CheckForSelect(UiUNVotingResolutionView currRes) {
		if(resToNextSelect != null && currRes.CurrResolution.ResolutionId == resToNextSelect.ResolutionId) {
			SelectResolutionView(currRes);
			resToNextSelect = null;
		}
	}

	public override void UpdateMe() {
		Dictionary<GlobalPlayer, ResolutionProposition> currProposition = GlobalManager.Instance.resolutionsManager.CurrentPropositions;

		int nrOfProposition = currProposition.Values.Count - resolutionsSlots.Count;
		AddResolutionsViews(nrOfProposition);

		int iter = 0;
		foreach(ResolutionProposition currProp in currProposition.Values) {
			if(iter >= resolutionsSlots.Count) {
				break;
			}

			UiUNVotingResolutionView resSlot = (UiUNVotingResolutionView)resolutionsSlots[iter];
			resSlot.CurrResolution = currProp;
			// The flag marks slots bound in this pass; slots beyond the proposition count keep
			// their old resolution but stay unmarked and are hidden below.
			resSlot.ListElementFixingFlag = true;

			iter++;
		}

		foreach(UiUNVotingResolutionView currSlot in resolutionsSlots) {
			if(currSlot.ListElementFixingFlag && currSlot.CurrResolution.VotingInProgress) {
				currSlot.gameObject.SetActive(true);
				currSlot.UpdateResolution(false);
				CheckForSelect(currSlot);
			}
			else {
				SelectInActiveList(currSlot);
				currSlot.gameObject.SetActive(false);
			}
			currSlot.ListElementFixingFlag = false;
		}
	}

	/// <summary>
	/// Acts only on the selected slot that is about to be hidden. A passing vote on a new
	/// resolution or a failing cancel vote leads to the active list; the other two outcomes lead to
	/// the available list.
	/// </summary>
	private void SelectInActiveList(UiUNVotingResolutionView slot) {
		UiUnitedNationWindow window = UnityUiRoot.Instance.UnityNationsWindow;
		if(slot.gameObject.activeSelf && slot.CurrResolution != null && slot == window.SelectedResolutionView) {
			ResolutionProposition prop = slot.CurrResolution;
			if(prop.IsVotingIsPositive()) {
				if(!prop.VoteForCancel) {
					window.ActiveList.SelectSpecificResolution(prop);
				}
				else {
					window.AviableList.SelectSpecificResolution(prop);
				}
			}
			else {
				if(!prop.VoteForCancel) {
					window.AviableList.SelectSpecificResolution(prop);
				}
				else {
					window.ActiveList.SelectSpecificResolution(prop);
				}
			}
		}
	}
}
