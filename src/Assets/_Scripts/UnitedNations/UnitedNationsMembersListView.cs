/*
 * Shows the member list as one child row per player, built from the resolutions manager's
 * CurrentMembers. Rows are rebuilt whenever a different list object is returned and are otherwise
 * left untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitedNationsMembersListView : UnitedNationsListView {

	private List<GlobalPlayer> previousMembers;
	
	public override void UpdateView()
	{
		List<GlobalPlayer> currentMembers = CurrentResolutionManager.CurrentMembers;
		
		// This is a reference comparison: rows are rebuilt only when the manager returns a new
		// list, not when the same list changes in place.
		if(currentMembers == previousMembers)
		{
			return;
		}
		
		previousMembers = currentMembers;
		ClearView();

        foreach (GlobalPlayer member in currentMembers)
        {
            GameObject memberObject = NGUITools.AddChild(gameObject, listItemPrefab);
            UnitedNationsMemberView currentMemberView = memberObject.GetComponent<UnitedNationsMemberView>();
            
            if (currentMemberView != null)
            {
                currentMemberView.UpdateMember(member);
            }
        }
	}
	
	/// <summary>
	/// Finds rows by component anywhere below this object, not only those in a grid, and destroys
	/// them from last to first.
	/// </summary>
	protected void ClearView()
	{
		UnitedNationsMemberView[] memberViews = transform.GetComponentsInChildren<UnitedNationsMemberView>();
		
		for (int i = memberViews.Length - 1; i >= 0; i--)
		{
			Destroy(memberViews[i].gameObject);
		}
	}
}
