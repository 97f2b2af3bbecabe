/*
 * Shows militarism the same way: a current slider, a target slider, and a label with both values
 * scaled by MAX_SYSTEM_PARAMETERS. The Max and Min handlers open the militarism simulation at the
 * highest and lowest parameter values.
 */
using UnityEngine;

public class SystemMilitarismView : MenuItemView
{
    #region Constructors
    #endregion

    #region Fields
    public UILabel politicParameterValue;
    public UISlider politicParameterSlider;
    public UISlider politicParameterTargetSlider;
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        float politicParameter = playerInfo.GetMilitarism(checkForHumanPlayer);
        float politicParameterTarget = playerInfo.GetMilitarismTarget(checkForHumanPlayer);

        politicParameterSlider.value = politicParameter;
        // A current value of 0.25 and a target of 0.5 with a scale of 10 give "2.5->5"; the values
        // are not rounded.
        politicParameterValue.text = (politicParameter * GlobalPlayer.MAX_SYSTEM_PARAMETERS).ToString() + "->"
            + (politicParameterTarget * GlobalPlayer.MAX_SYSTEM_PARAMETERS).ToString();
        politicParameterTargetSlider.value = politicParameterTarget;
    }

    public void ShowMilitarismMax()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowMilitarism(GlobalPlayer.MAX_SYSTEM_PARAMETERS, null);
    }

    public void ShowMilitarismMin()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowMilitarism(GlobalPlayer.MIN_SYSTEM_PARAMETERS, null);
    }
    #endregion
}
