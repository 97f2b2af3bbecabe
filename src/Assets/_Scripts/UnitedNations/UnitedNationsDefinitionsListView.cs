/*
 * List view for resolution definitions that keeps a message label and a map from each definition
 * to its entry view, with no behaviour beyond UnitedNationsListView.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitedNationsDefinitionsListView : UnitedNationsListView {

	[SerializeField]
	private UILabel messageLabel;
	
	private Dictionary<ResolutionDefinition, UnitedNationsPropositionDefinitionView> 
		currentPropositionViewsList = new Dictionary<ResolutionDefinition, UnitedNationsPropositionDefinitionView>();
}
