/*
 * Base for the resolution lists. It keeps a grow-only pool of resolution views, instantiated from
 * a prefab under a root, and forwards a selection to the parent window so the window can switch
 * detail panels and highlights. Subclasses override SelectCurrentResolutionView to show a view in
 * their detail panel; the base returns false.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiUnBasicList : UiBasicView {
	[SerializeField]
	private GameObject detailPanelObject;

	[SerializeField]
	protected GameObject resolutionRoot;

	[SerializeField]
	private UiUNBasicView resolutionPrefab;

	protected List<UiUNBasicView> resolutionsSlots = new List<UiUNBasicView>();

	public UiUNBasicView SelectedResolution {
		get;
		protected set;
	}

	public UiUnitedNationWindow ParentWindow {
		get;
		set;
	}

	public GameObject DetailPanelObject {
		get {
			return detailPanelObject;
		}
	}

	public List<UiUNBasicView> ResolutionsSlots {
		get {
			return resolutionsSlots;
		}
	}

	public void SelectResolutionView(UiUNBasicView resolutionView) {
		SelectedResolution = resolutionView;
		if(ParentWindow != null) {
			ParentWindow.SelectResolutionView(this, resolutionView);
		}
	}

	public virtual bool SelectCurrentResolutionView(UiUNBasicView resolutionView) {
		return false;
	}

	/// <summary>
	/// Non-positive counts add nothing, so callers can pass the raw difference between item count
	/// and slot count.
	/// </summary>
	protected void AddResolutionsViews(int nrToAdd) {
		if(nrToAdd > 0) {
			for(int i = 0; i < nrToAdd; i++) {
				UiUNBasicView resView = (UiUNBasicView)Instantiate(resolutionPrefab);
				resView.transform.SetParent(resolutionRoot.transform);
				resView.transform.localScale = Vector3.one;
				resView.ParentList = this;
				resolutionsSlots.Add(resView);
			}
		}
	}
}
