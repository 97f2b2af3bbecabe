using UnityEngine;

/// <summary>
/// Shows current player money
/// </summary>
public class UiMoney : UiBasicView
{
    public override void UpdateMe()
    {
        // Shows the raw money value of the viewed player, without formatting.
        Label.text = CurrentPlayer.Economy.Money.ParameterValue.ToString();
    }
}
