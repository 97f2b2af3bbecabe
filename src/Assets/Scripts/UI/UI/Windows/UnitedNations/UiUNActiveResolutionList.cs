/*
 * List of approved UN resolutions. UpdateMe grows the slot pool to the number of approved
 * resolutions, fills and shows one slot per resolution and hides the rest. A resolution requested
 * through SelectSpecificResolution is selected the next time UpdateMe reaches its slot, and
 * SelectInActiveList passes the selected one on to the voting list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiUNActiveResolutionList : UiUnBasicList
{
	[SerializeField]
	private UiUNCurrentActiveResolution currentResolutionView;

	private ResolutionProposition resToNextSelect = null;

	// ------------------------------------------------
	public override bool SelectCurrentResolutionView(UiUNBasicView resolutionView)
	{
		return currentResolutionView.SelectResolutionView(resolutionView);
	}

	// ------------------------------------------------
	public override void UpdateMe()
	{
		List<ResolutionProposition> currentResolutions = GlobalManager.Instance.resolutionsManager.ApprovedResolutions;
		// Surplus slots are hidden by the loop below rather than removed.
		int slotsToAdd = currentResolutions.Count - resolutionsSlots.Count;
		AddResolutionsViews(slotsToAdd);

		for (int i = 0; i < resolutionsSlots.Count; i++)
		{
			UiUNActiveResolutionView currView = (UiUNActiveResolutionView)resolutionsSlots[i];
			if (i < currentResolutions.Count)
			{
				currView.UpdateResolution(currentResolutions[i]);
				currView.gameObject.SetActive(true);
				CheckForSelect(currView);
			}
			else
			{
				currView.gameObject.SetActive(false);
			}
		}
	}

	public void SelectSpecificResolution(ResolutionProposition proposition)
	{
		// Nothing is selected yet; the request waits for the next UpdateMe.
		resToNextSelect = proposition;
	}

	private void CheckForSelect(UiUNActiveResolutionView currRes)
	{
		// Matches by ResolutionId and clears the request once used, so it selects only once.
		if (resToNextSelect != null && currRes.CurrentActiveResolution.ResolutionId == resToNextSelect.ResolutionId)
		{
			SelectResolutionView(currRes);
			resToNextSelect = null;
		}
	}

	// ------------------------------------------------
	public void SelectInActiveList(UiUNBasicView slot)
	{
		UiUnitedNationWindow unWindow = UnityUiRoot.Instance.UnityNationsWindow;
		// pokazanie zaznaczonej w liście rezolucji aktywnych w liście rezolucji dostępnych
		if (slot.gameObject.activeSelf && slot.CurrentActiveResolution != null && slot == unWindow.SelectedResolutionView)
		{
			unWindow.VotingList.SelectSpecificResolution(slot.CurrentActiveResolution);
		}
	}
}
