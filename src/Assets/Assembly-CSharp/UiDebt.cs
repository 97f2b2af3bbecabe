using UnityEngine;

/// <summary>
/// Show current player debt and label
/// </summary>
public class UiDebt : UiBasicView
{
    public override void UpdateMe()
    {
        // Shows the raw debt value of the viewed player, without formatting.
        Label.text = CurrentPlayer.Economy.Debt.ParameterValue.ToString();
    }
}
