/*
 * Shows the current United Nations members as a pooled list of member views, with a localized line
 * giving the date of the next election and a voting description filled with the member count. Each
 * UpdateMe call creates views only when there are more members than views. It then binds views to
 * members by index and hides the surplus views, so views are reused and never destroyed here.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiUNMemberList : UiBasicView {
	[SerializeField]
	private GameObject membersRoot;

	[SerializeField]
	private UiUNMemberView memberPrefab;

	[SerializeField]
	private Text nextCadenceText;

	[SerializeField]
	private Text votingDescText;

	[SerializeField]
	private string nextCadenceKey = "UN_NEXT_CADENCE";

	[SerializeField]
	private string unVotingDescriptionKey = "UN_VOTING_DESCRIPTION";

	private string nextCadenceTxt;

	private string unVotingDescriptionTxt;

	private List<UiUNMemberView> membersSlots = new List<UiUNMemberView>();

	public override void UpdateMe()  {
		// Localized strings are looked up once and cached; a null field means the lookup hasn't
		// happened yet.
		if(nextCadenceTxt == null) {
			nextCadenceTxt = LanguageManager.Instance.GetValue(nextCadenceKey);
		}

		if(unVotingDescriptionTxt == null) {
			unVotingDescriptionTxt = LanguageManager.Instance.GetValue(unVotingDescriptionKey);
		}

		ResolutionsManager manager = GlobalManager.Instance.resolutionsManager;
		List<GlobalPlayer> members = manager.CurrentMembers;

		string nextCadence = GlobalManager.Instance.timer.GetDateInSpecificDay(manager.DayWhenBeNextElection);
		nextCadenceText.text = string.Format("{0} {1}", nextCadenceTxt, nextCadence);
		// The localized description is used as a format string, with the member count put into its
		// first placeholder.
		votingDescText.text = string.Format(unVotingDescriptionTxt, manager.MembersAmount);

		// The pool only grows, so after the member count shrinks the extra views stay in the list
		// and are hidden by the loop below.
		int members2Create = members.Count - membersSlots.Count;

		if(members2Create > 0) {
			for(int i = 0; i < members2Create; i++) {
				UiUNMemberView memberView = (UiUNMemberView)Instantiate(memberPrefab);
				memberView.transform.SetParent(membersRoot.transform);
				memberView.transform.localScale = Vector3.one;
				membersSlots.Add(memberView);
			}
		}

		for(int i = 0; i < membersSlots.Count; i++) {
			UiUNMemberView currMemberView = membersSlots[i];

			if(i < members.Count) {
				currMemberView.UpdateMember(members[i]);
				currMemberView.gameObject.SetActive(true);
			}
			else {
				currMemberView.gameObject.SetActive(false);
			}
		}
	}
}
