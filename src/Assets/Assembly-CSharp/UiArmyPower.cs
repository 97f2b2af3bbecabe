/*
 * Shows army power as "current / limit" and colours the label with excessColor only when power is
 * strictly above the limit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Current army power and its limit
/// </summary>
public class UiArmyPower : UiBasicView
{
    [SerializeField]
    private Color normalColor = Color.white;
    [SerializeField]
    private Color excessColor = Color.red;

    public override void UpdateMe()
    {
        PlayerArmyPower currArmyPower = CurrentPlayer.Army.ArmyPower;

        int currPower = currArmyPower.ParameterValue;
        int maxPower = currArmyPower.TotalPowerLimit;

        Color currColor = currPower <= maxPower ? normalColor : excessColor;
        
        Label.text = string.Format("{0} / {1}", currPower.ToString(), maxPower.ToString());
        // The colour is assigned only when it changes, which avoids a redundant update on every
        // refresh.
        if (Label.color != currColor)
            Label.color = currColor;
    }
}
