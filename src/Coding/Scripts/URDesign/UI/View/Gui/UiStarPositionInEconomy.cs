/*
 * Shows as many stars as the current player's economy partition index, read from the global world
 * economy.
 */
using UnityEngine;
using UnityEngine.UI;


public class UiStarPositionInEconomy : UiStarPositionBase
{
    public override void UpdateMe()
    {
        WorldEconomy economy = GlobalManager.Instance.economy;
        StarNr = economy.GetPlayerEconomyPartitionIndex(CurrentPlayer);
        SetStarsNr(StarNr);
    }
}
