/*
 * Shows the monthly added money minus the total project cost, so 100 added with 30 spent on
 * projects shows 70.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProjectsCost : UiBasicView
{
    public override void UpdateMe()
    {
        int allProjectsCost = CurrentPlayer.Economy.Money.IterativeAddedMoneyPerMonth - CurrentPlayer.Economy.ProjectMoneyTotalCost;
        Label.text = allProjectsCost.ToString();
    }
}
