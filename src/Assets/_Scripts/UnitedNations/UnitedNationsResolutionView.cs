/*
 * Entry for one approved resolution. SetProposition stores the proposition, fills the proposer
 * flag, proposer name and resolution name, and then refreshes the duration label. That label is
 * shown only when the proposition has a duration. UpdateState marks the entry for removal once the
 * proposition is no longer approved.
 */
using System.Linq;
using UnityEngine;

public class UnitedNationsResolutionView : UnitedNationsBaseView {

	public ResolutionProposition CurrentProposition
	{
		get;
		protected set;
	}

	public virtual void UpdateView()
	{
		UpdateDurationLabel();
	}

	public virtual void SetProposition(ResolutionProposition resolutionProposition)
	{
		CurrentProposition = resolutionProposition;
        Country propositionCountry = CurrentProposition.Proposer.Country;

		ProposerNameLabel.text = propositionCountry.interialName;
        proposerTexture.mainTexture = propositionCountry.flagTex;

		PropositionNameLabel.text = CurrentProposition.ResolutionName;

		UpdateView();
	}

	public void UpdateState()
	{
		// This is also true before any proposition has been set.
		RemoveMe = CurrentProposition == null || !CurrentResolutionsManager.ApprovedResolutions.Contains(CurrentProposition);
	}

	public void ShowResolutionDetails()
	{
		ShowDetails(CurrentProposition.ResolutionName, CurrentProposition.ResolutionText);
	}

	protected virtual void UpdateDurationLabel()
	{
		bool displayDuration = CurrentProposition.HasDuration;
		PropositionDurationLabel.gameObject.SetActive(displayDuration);
		
		if(displayDuration)
		{
            // For example, a TimeDuration of 12 with the key resolving to "days left" shows "12
            // days left".
            PropositionDurationLabel.text = CurrentProposition.TimeDuration.ToString() + " " + Localizer.GetValue(DurationLocalizationKey);
		}
	}
}
