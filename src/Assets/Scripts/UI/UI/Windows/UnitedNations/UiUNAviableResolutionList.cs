/*
 * List of UN resolutions the player can still propose, with a banner explaining why proposing is
 * blocked. UpdateMe first checks membership, the election deadline and cooldowns to set the
 * banner, then UpdateList fills one slot per available resolution, hiding those already active or
 * proposed. SelectSpecificResolution stores a resolution that is selected the next time its slot
 * is filled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiUNAviableResolutionList : UiUnBasicList
{
	[SerializeField]
	private UiUNCurrentAviableResolution currentResolutionView;
	[SerializeField]
	private GameObject noneMemeberElement;
	[SerializeField]
	private GameObject alreadyVotingElement;
	[SerializeField]
	private Text alreadyVotingText;

	private ResolutionDefinition resToNextSelect = null;

	[SerializeField]
	private string cadenceIsEndingSoonKey = "UNPROPOSITION_CADENCE_IS_ENDING_SOON";
	[SerializeField]
	private string inCooldownKey = "UNPROPOSITION_IN_COOLDOWN";

	private string cadenceIsEndingSoon = string.Empty;
	private string inCooldownText = string.Empty;

	// -------------------------------------------------------
	private void Start()
	{
		// Both localized strings are used as format strings with a single number argument.
		cadenceIsEndingSoon = LanguageManager.Instance.GetValue(cadenceIsEndingSoonKey);
		inCooldownText = LanguageManager.Instance.GetValue(inCooldownKey);
		// The list is filled right after the texts are loaded, since UpdateMe formats them.
		UpdateMe();
	}

	// -------------------------------------------------------
	public override bool SelectCurrentResolutionView(UiUNBasicView resolutionView)
	{
		return currentResolutionView.SelectResolutionView(resolutionView);
	}

	// -----------------------------------------
	public void SelectSpecificResolution(ResolutionDefinition proposition)
	{
		resToNextSelect = proposition;
	}

	// -----------------------------------------
	private void CheckForSelect(UiUNAviableResolutionView currRes)
	{
		// Matches by ResolutionId and clears the request after selecting, so it applies once.
		if (resToNextSelect != null && currRes.CurrentResolution.ResolutionId == resToNextSelect.ResolutionId)
		{
			SelectResolutionView(currRes);
			resToNextSelect = null;
		}
	}

	// -------------------------------------------------------
	public override void UpdateMe()
	{
		ResolutionsManager resolutionsManager = GlobalManager.Instance.resolutionsManager;
		bool playerIsMember = resolutionsManager.IsMember(CurrentPlayer);

		if (playerIsMember)
		{
			int propositionTimer = resolutionsManager.GetVotingTime();
			// Proposing counts as ending soon once the voting time is at least the time left to
			// the next election.
			bool endingSoon = propositionTimer >= resolutionsManager.NextElectionTime;
			bool wasProposed = resolutionsManager.AlreadyProposed(CurrentPlayer);
			int votingTime = resolutionsManager.GetProposerCooldown(CurrentPlayer);
			bool inCooldown = votingTime > 0;
			// Any of the three reasons blocks proposing and shows the banner; non-members see the
			// non-member element instead.
			bool cantPropose = wasProposed || endingSoon || inCooldown;
			alreadyVotingElement.gameObject.SetActive(cantPropose);
			noneMemeberElement.SetActive(false);
			// Ending soon takes precedence in the banner text and shows the time to the next
			// election.
			if (endingSoon)
			{
				int nextElectionTime = resolutionsManager.NextElectionTime;
				alreadyVotingText.text = string.Format(cadenceIsEndingSoon, nextElectionTime.ToString());
			}
			else if (wasProposed || inCooldown)
			{
				// The wait shown adds the player's cooldown, the voting time of their running
				// proposition if any, and the post-proposition cooldown if they already proposed.
				// Example: cooldown 0, voting time 5 and post-proposition cooldown 10 give 15.
				int lastPropositiomEnd = votingTime;
				ResolutionProposition currView = resolutionsManager.GetPropositionFromPlayer(CurrentPlayer);
				if (currView != null)
				{
					lastPropositiomEnd += currView.VotingTime;
				}
				if (wasProposed)
				{
					lastPropositiomEnd += resolutionsManager.CooldownTimeAfterProposition;
				}
				alreadyVotingText.text = string.Format(inCooldownText, lastPropositiomEnd.ToString());
			}
		}
		else
		{
			alreadyVotingElement.gameObject.SetActive(false);
			noneMemeberElement.SetActive(true);
		}

		UpdateList(resolutionsManager);
	}

	private void UpdateList(ResolutionsManager resolutionsManager)
	{
		List<ResolutionDefinition> currentResolutions = GlobalManager.Instance.resolutionsManager.GetAvailableResolutions();
		int slotsToAdd = currentResolutions.Count - resolutionsSlots.Count;
		AddResolutionsViews(slotsToAdd);

		for (int i = 0; i < resolutionsSlots.Count; i++)
		{
			UiUNAviableResolutionView currView = (UiUNAviableResolutionView)resolutionsSlots[i];
			if (i < currentResolutions.Count)
			{
				ResolutionDefinition resolution = currentResolutions[i];
				// Active or already proposed resolutions keep their slot index but are hidden, so
				// slot i still matches available resolution i.
				if (resolutionsManager.ResoutionIsActive(resolution) || resolutionsManager.CheckIfResolutionProposed(resolution))
				{
					currView.gameObject.SetActive(false);
					continue;
				}
				currView.UpdateResolution(resolution);
				currView.gameObject.SetActive(true);
				CheckForSelect(currView);
			}
			else
			{
				currView.gameObject.SetActive(false);
			}
		}
	}
}
