using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows HDI level of current player
/// </summary>
public class UiHdi : UiBasicView
{


    public override void UpdateMe()
    {
        // Shows the HDI level as a plain integer.
        Label.text = CurrentPlayer.Economy.HDI.HdiLevel.ToString();
    }
}
