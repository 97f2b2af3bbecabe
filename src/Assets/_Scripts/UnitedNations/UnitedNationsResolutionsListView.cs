/*
 * Shows the resolutions manager's ApprovedResolutions, creating one entry per proposition the
 * first time it appears and refreshing it afterwards. Entries whose resolution has expired, or
 * that set RemoveMe, are dropped from the map and destroyed. A sweep on enable and after each
 * update also destroys any child entry that has no proposition or an expired one.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitedNationsResolutionsListView : UnitedNationsListView {
	
	private Dictionary<ResolutionProposition, UnitedNationsResolutionView> currentViews = new Dictionary<ResolutionProposition, UnitedNationsResolutionView>();

	public override void UpdateView()
	{
		List<ResolutionProposition> approvedPropositions = CurrentResolutionManager.ApprovedResolutions;
		
		foreach(ResolutionProposition proposition in approvedPropositions)
		{
			UnitedNationsResolutionView propositionView;

			// A known proposition reuses its entry, so SetProposition runs on the same object
			// every fixed step.
			if(currentViews.ContainsKey(proposition))
			{
				propositionView = currentViews[proposition];
			}
			else
			{
				GameObject memberObject = NGUITools.AddChild(gameObject, listItemPrefab);
				propositionView = memberObject.GetComponent<UnitedNationsResolutionView>();
                propositionView.MainWindow = MainWindow;
				currentViews.Add(proposition, propositionView);
			}

			HandlePropositionView(proposition, propositionView);
		}

		RemoveDeadViews();
	}

	/// <summary>
	/// Finds entries by component rather than through the map, so it also reaches children created
	/// elsewhere.
	/// </summary>
	public void RemoveDeadViews()
	{
		UnitedNationsResolutionView[] propositionViewsArray = transform.GetComponentsInChildren<UnitedNationsResolutionView>();
		
		for (int i = propositionViewsArray.Length - 1; i >= 0; i--)
		{
			UnitedNationsResolutionView view = propositionViewsArray[i];
			ResolutionProposition proposition = view.CurrentProposition;
			if(proposition == null || proposition.ResolutionExpired)
			{
				DestroyImmediate(view.gameObject);
			}
		}
	}

	private void OnEnable()
	{
		RemoveDeadViews();
	}
	
	private void HandlePropositionView(ResolutionProposition proposition, UnitedNationsResolutionView propositionView)
	{
		if(propositionView != null)
		{
			// RemoveMe is set by the entry's own UpdateState.
			if(proposition.ResolutionExpired || propositionView.RemoveMe)
			{
				currentViews.Remove(proposition);
				// Destroy is deferred to the end of the frame, so the object is still in the
				// hierarchy during the RemoveDeadViews sweep that follows.
				Destroy(propositionView.gameObject);
			}
			else 
			{
				propositionView.SetProposition(proposition);
			}
		}
	}
}
