/*
 * Window listing lobbying results for each UN member after a resolution proposition. OnSpawn
 * builds one row per member slot, and ShowResults maps member i to row i, hiding rows for the
 * proposer, existing supporters, null entries and any index past the member list. Showing the
 * window pauses the game timer and hiding it unpauses.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiLobbingResultWindow : UiBaseWindow
{
	[SerializeField]
	private UiLobbingCountryResult resultPrefab;
	[SerializeField]
	private GameObject resultList;

	private ResolutionProposition currPropostion = null;
	private List<UiLobbingCountryResult> resultsSlots = new List<UiLobbingCountryResult>();

	// -----------------------------------------
	public override void OnSpawn()
	{
		UnityUiRoot.Instance.LobbingResultWindow = this;

		// The row count is fixed here from MembersAmount; ShowResults never adds rows, so members
		// beyond this count get no row.
		for (int i = 0; i < GlobalManager.Instance.resolutionsManager.MembersAmount; i++)
		{
			AddReslultSlot();
		}
	}

	// -----------------------------------------
	public void ShowResults(ResolutionProposition proposition)
	{
		currPropostion = proposition;
		List<GlobalPlayer> currMembers = currPropostion.CurrentResolutionsManager.CurrentMembers;
		Dictionary<GlobalPlayer, ResolutionRating.LobbySupport> lobbyPoints = proposition.Rating.LobbyPoints;
		for (int i = 0; i < resultsSlots.Count; i++)
		{
			if (i < currMembers.Count)
			{
				GlobalPlayer player = currMembers[i];
				if (player == null || player == currPropostion.Proposer || currPropostion.SupportersList.Contains(player))
				{
					resultsSlots[i].gameObject.SetActive(false);
				}
				else
				{
					ResolutionRating.LobbySupport lobbyUsed = null;
					// A member with no lobby entry keeps null, which the row shows as a failure
					// with 0%.
					lobbyPoints.TryGetValue(currMembers[i], out lobbyUsed);
					resultsSlots[i].Refresh(currMembers[i], lobbyUsed);
					resultsSlots[i].gameObject.SetActive(true);
				}
			}
			else
			{
				resultsSlots[i].gameObject.SetActive(false);
			}
		}

		Show();
		// Paired with the Unpause in OnBeforeHideWindow.
		GlobalManager.Instance.timer.Pause();
	}

	// -----------------------------------------
	protected override void OnBeforeHideWindow()
	{
		GlobalManager.Instance.timer.Unpause();
	}

	// -----------------------------------------
	private void AddReslultSlot()
	{
		UiLobbingCountryResult newSlot = Instantiate(resultPrefab);
		newSlot.transform.SetParent(resultList.transform);
		// Scale is reset to one after reparenting into the list.
		newSlot.transform.localScale = Vector3.one;
		resultsSlots.Add(newSlot);
	}
}
