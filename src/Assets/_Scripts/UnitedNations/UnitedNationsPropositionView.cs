/*
 * Entry for a proposition under vote. It extends the resolution entry with an approval toggle, a
 * cancel button, approved and not-approved colours, and a grid of voting flags kept per player in
 * disapprovalFlags.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitedNationsPropositionView : UnitedNationsResolutionView {

	[SerializeField]
	private UIToggle approvalToggle;

	[SerializeField]
	private GameObject cancelButton;
	
	[SerializeField]
	private UIGrid disapproveGrid;

	[SerializeField]
	private GameObject approvalFlagPrefab;
	
	[SerializeField]
	private Color notApprovedColor;

	[SerializeField]
	private Color approvedColor;

	private Dictionary<GlobalPlayer, VotingFlag> disapprovalFlags = new Dictionary<GlobalPlayer, VotingFlag>();
}
