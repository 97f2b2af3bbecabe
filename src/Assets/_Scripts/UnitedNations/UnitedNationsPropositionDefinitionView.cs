/*
 * Entry for a resolution definition the player may propose, holding the propose button, cost
 * labels, shortage colour and localization keys. When ResolutionToCancel is set, the entry stands
 * for cancelling that approved proposition, and IsApprovedResolution reports this.
 */
using UnityEngine;

public class UnitedNationsPropositionDefinitionView : UnitedNationsBaseView {

	[SerializeField]
	protected GameObject proposeButton;

	[SerializeField]
	protected UILabel costsHeaderLabel;

	[SerializeField]
	protected UILabel costLabel;
	
	[SerializeField]
	protected string noResourcesLabelColor = "ff0000";
	
	[SerializeField]
	protected string moneyLocalizationKey = "MONEY";

    [SerializeField]
    protected string actionPointsLocalizationKey = "ACTION_POINTS";

	private string detailsText = string.Empty;

	public ResolutionProposition ResolutionToCancel
	{
		get;
		set;
	}

	public bool IsApprovedResolution
	{
		get
		{	
			return ResolutionToCancel != null;
		}
	}


	public ResolutionDefinition CurrentDefinition
	{
		get;
		protected set;
	}
}
