/*
 * Keeps one entry per proposition in the resolutions manager's CurrentPropositions, which the base
 * class refreshes every fixed step. New entries are created only for propositions whose voting is
 * in progress, and existing entries are refreshed. An entry is destroyed at once when voting ends,
 * or when it is a cancel vote whose proposition is not approved. RemoveDeadViews also sweeps
 * finished entries when the list is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitedNationsPropositionsListView : UnitedNationsListView {

    private Dictionary<ResolutionProposition, UnitedNationsPropositionView> currentViews = new Dictionary<ResolutionProposition, UnitedNationsPropositionView>();

	/// <summary>
	/// Debug helper: proposes the first available resolution definition with the human player as
	/// proposer, then refreshes. When no definition is available, only the refresh runs.
	/// </summary>
	public void AddPropositionDebug(string value)
	{
		foreach(ResolutionDefinition definition in CurrentResolutionManager.GetAvailableResolutions())
		{
			ResolutionProposition proposition = definition.GetResolutionProposition();
			proposition.Proposer = HumanPlayer;
			
			CurrentResolutionManager.AddResolutionProposition(proposition);
			break;
		}

		UpdateView();
	}

	public override void HideView()
	{
		base.HideView();
	}
	
	public override void UpdateView()
	{
		Dictionary<GlobalPlayer, ResolutionProposition> propositions = CurrentResolutionManager.CurrentPropositions;

        foreach (ResolutionProposition proposition in propositions.Values)
        {
            UnitedNationsPropositionView propositionView = null;

            // A proposition with no entry that is not in voting gets no entry, and
            // HandleProposition then receives null.
            if (currentViews.ContainsKey(proposition))
            {
                propositionView = currentViews[proposition];
            }
            else if (proposition.VotingInProgress)
            {
                GameObject memberObject = NGUITools.AddChild(gameObject, listItemPrefab);
                propositionView = memberObject.GetComponent<UnitedNationsPropositionView>();
                propositionView.MainWindow = MainWindow;
                currentViews.Add(proposition, propositionView);
            }

            HandleProposition(proposition, propositionView);
        }
	}

	private void OnEnable()
	{
		RemoveDeadViews();
	}

	public void RemoveDeadViews()
	{
		UnitedNationsPropositionView[] propositionViewsArray = transform.GetComponentsInChildren<UnitedNationsPropositionView>();
		
		for (int i = propositionViewsArray.Length - 1; i >= 0; i--)
		{
			UnitedNationsPropositionView view = propositionViewsArray[i];
			ResolutionProposition proposition = view.CurrentProposition;
            // A finished proposition is removed from the map and destroyed at once, so later
            // updates can neither reuse nor find it.
            if (!proposition.VotingInProgress)
            {
                currentViews.Remove((proposition));
                DestroyImmediate(view.gameObject);
            }
		}
	}

	/// <summary>
	/// Destroys the entry when voting is over, or when it is a cancel vote whose proposition is not
	/// among the approved resolutions; otherwise it passes the proposition to the entry. With a
	/// null view the key is only dropped from the map.
	/// </summary>
	private void HandleProposition(ResolutionProposition proposition, UnitedNationsPropositionView propositionView)
	{
		if(propositionView != null)
		{	
            if (!proposition.VotingInProgress || (proposition.VoteForCancel && !CurrentResolutionManager.ApprovedResolutions.Contains(proposition)))
			{
				currentViews.Remove(proposition);
				// Immediate destruction removes the object within this call, so a
				// GetComponentsInChildren sweep later in the same frame no longer finds it.
				DestroyImmediate(propositionView.gameObject);
			}
			else
			{
				propositionView.SetProposition(proposition);
			}
		}
		else
		{
			currentViews.Remove(proposition);
		}
	}
}
