/*
 * Shows either a not-member label or a localized member or leader title plus the block name. The
 * choice depends on the block name returned for the selected player.
 */
using UnityEngine;

public class CountryBlock : MenuItemView
{
	public UILabel notMemberOfBlock;
	public UILabel memberOfBlock;
	public UILabel blockName;
	public string memberBlockKey = "MEMBER";
	public string leaderBlockKey = "LEADER";

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		string bname = playerInfo.GetBlockName(checkForHumanPlayer);
		// An empty name means no membership, so only the not-member label stays visible.
		if (bname == string.Empty)
		{
			notMemberOfBlock.gameObject.SetActive(true);
			memberOfBlock.gameObject.SetActive(false);
			blockName.gameObject.SetActive(false);
		}
		else
		{
			notMemberOfBlock.gameObject.SetActive(false);
			
			GlobalPlayer p = playerInfo.GetPlayer(checkForHumanPlayer);
			if (p.MemberOfBlock != null) 
			{
				// The leader title is chosen when the block reports this player as its leader.
				bool isPlayerLeader = p.MemberOfBlock.IsPlayerLeader(p);
				if (isPlayerLeader)
				{
					memberOfBlock.text =  LanguageManager.Instance.GetValue(leaderBlockKey);
				}
				else
				{
					memberOfBlock.text = LanguageManager.Instance.GetValue(memberBlockKey);
				}
			}
			else 
			{
				memberOfBlock.text = LanguageManager.Instance.GetValue(memberBlockKey);
			}

			memberOfBlock.gameObject.SetActive(true);
			blockName.gameObject.SetActive(true);
			blockName.text = bname;
		}
	}
	#endregion


}
