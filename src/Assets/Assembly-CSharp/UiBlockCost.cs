using UnityEngine;

/// <summary>
/// Show total block maintence for current player
/// </summary>
public class UiBlockCost : UiBasicView
{
    public override void UpdateMe()
    {
        // Maintenance is negated to read as an expense, so 40 shows "-40".
        Label.text = (-PlayerInfo.GetPlayerBlockMaintence(checkForHumanPlayer)).ToString();
    }
}
