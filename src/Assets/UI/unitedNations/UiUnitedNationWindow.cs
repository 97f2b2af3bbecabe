/*
 * Top-level United Nations window that owns the available, voting and active resolution lists and
 * tracks which list and which resolution view are selected across them. On spawn it registers with
 * the UI root and becomes each list's parent, so a list's selection is routed back here through
 * SelectResolutionView. Before showing, all three lists refresh. The first visible available
 * resolution is picked when nothing is selected or the selected resolution's voting has ended, and
 * every GUI update re-applies the selection to its list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiUnitedNationWindow : UiBaseWindow {
	[SerializeField]
	private Scrollbar scrollbar;

	[SerializeField]
	private UiUNAviableResolutionList aviableList;

	[SerializeField]
	private UiUNActiveResolutionList activeList;

	[SerializeField]
	private UiUNVotingResolutionList votingList;

	private UiUnBasicList selectedList;

	private UiUNBasicView selectedView;

	public UiUNAviableResolutionList AviableList {
		get {
			return aviableList;
		}
	}

	public UiUNVotingResolutionList VotingList {
		get {
			return votingList;
		}
	}

	public UiUNActiveResolutionList ActiveList {
		get {
			return activeList;
		}
	}

	public UiUNBasicView SelectedResolutionView {
		get {
			return selectedView;
		}
	}

	public override void OnSpawn() {
		UnityUiRoot.Instance.UnityNationsWindow = this;
		this.aviableList.ParentWindow = this;
		this.activeList.ParentWindow = this;
		this.votingList.ParentWindow = this;
		this.selectedList = null;
		this.selectedView = null;
	}

	protected override void OnGuiUpdate() {
		if(selectedList != null && selectedView != null) {
			selectedList.SelectCurrentResolutionView(selectedView);
		}
	}

	protected override void OnBeforeShowWindow() {
        aviableList.UpdateMe();
		votingList.UpdateMe();
		activeList.UpdateMe();

		if(selectedList == null || selectedView == null) {
			SelectFirstResolution();
		}

		if(selectedView != null && selectedView.CurrentActiveResolution != null && !selectedView.CurrentActiveResolution.VotingInProgress) {
			SelectFirstResolution();
		}
	}

	private void SelectFirstResolution() {
		foreach(UiUNBasicView currSlot in aviableList.ResolutionsSlots) {
			if(currSlot.gameObject.activeSelf) {
				aviableList.SelectResolutionView(currSlot);
				break;
			}
		}
	}

	protected override void OnBeforeHideWindow() {
		base.OnBeforeHideWindow();

		UiResolutionConfirmPopup popUpWindow = UnityUiRoot.Instance.ResolutionConfirmPopup;
		if(popUpWindow != null && popUpWindow.IsWindowVisible) {
			popUpWindow.OnCancelClick();
		}
	}

	public void ShowWindowWithMemebers() {
		Show();
		StartCoroutine(ScrollWindowToBottom());
	}

	/// <summary>
	/// Assigns 0 to the scrollbar at the end of each of the next three frames instead of once, so a
	/// value change made while the newly shown content lays out is overwritten.
	/// </summary>
	private IEnumerator ScrollWindowToBottom() {
		for(int i = 0; i < 3; i++) {
			yield return new WaitForEndOfFrame();

			scrollbar.value = 0;
		}
	}

	/// <summary>
	/// Switching to a different list hides the previous list's detail panel and shows the new one.
	/// The old view loses its highlight, the new view gets it, and the list is asked to display the
	/// new view. A null list or view leaves the selection unchanged.
	/// </summary>
	public void SelectResolutionView(UiUnBasicList resList, UiUNBasicView resolutionView) {
		if(resList != selectedList && resList != null && resolutionView != null) {
			if(selectedList != null) {
				selectedList.DetailPanelObject.SetActive(false);
			}
			selectedList = resList;
			this.selectedList.DetailPanelObject.SetActive(true);
		}

		if(selectedList != null && resolutionView != null) {
			if(selectedView != null) {
				selectedView.DeactiveColor();
			}

			selectedView = resolutionView;
			selectedView.ActiveColor();
			selectedList.SelectCurrentResolutionView(selectedView);
		}
	}
}
