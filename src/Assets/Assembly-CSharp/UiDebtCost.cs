using UnityEngine;

/// <summary>
/// Shows current player debt maintence
/// </summary>
public class UiDebtCost : UiBasicView
{
    public override void UpdateMe()
    {
        // Debt maintenance is negated to read as an expense.
        Label.text = (-PlayerInfo.GetPlayerDebtMaintence(checkForHumanPlayer)).ToString();
    }
}
