using UnityEngine;

/// <summary>
/// Show balance income for player - money
/// </summary>
public class UiMoneyBalance : UiBasicView
{
    public override void UpdateMe()
    {
        // Shows the balance unformatted, with a minus sign when it is negative.
        Label.text = CurrentPlayer.Economy.Money.GetMoneyBillanse().ToString();
    }
}
