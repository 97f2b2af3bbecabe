using UnityEngine;

/// <summary>
/// Show current player gdp
/// </summary>
public class UiGdpSize : UiBasicView
{
    public override void UpdateMe()
    {
        // Shows the raw GDP value of the viewed player, without formatting.
        Label.text = CurrentPlayer.Economy.GDP.ParameterValue.ToString();
    }
}
