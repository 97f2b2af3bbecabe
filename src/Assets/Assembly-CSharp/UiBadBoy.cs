using UnityEngine;

/// <summary>
/// Show current bad boy value, label
/// </summary>
public class UiBadBoy : UiBasicView
{
    public override void UpdateMe()
    {
        // Shows the raw parameter value of the viewed player, without formatting.
        Label.text = CurrentPlayer.BadBoy.ParameterValue.ToString();
    }
}
