using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows current gdp growth of current player
/// </summary>
public class UiGdpGrowth : UiBasicView
{
    public override void UpdateMe()
    {
        // Growth is a fraction, so 0.03 shows as "3.00%".
        Label.text = GetPercentFormat(CurrentPlayer.Economy.GDP.TotalGdpGrow);
    }
}
