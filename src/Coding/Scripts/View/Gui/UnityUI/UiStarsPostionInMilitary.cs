/*
 * Shows as many stars as the current player's military partition index from the war manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiStarsPostionInMilitary : UiStarPositionBase
{
    public override void UpdateMe()
    {
        WarManager war = GlobalManager.Instance.war;
		StarNr = war.GetPlayerMilitaryPartitionIndex(CurrentPlayer);
		SetStarsNr(StarNr);
    }
}
