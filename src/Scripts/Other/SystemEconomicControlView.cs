/*
 * Shows the economy-control parameter on two sliders, one for its current value and one for its
 * target. Both take the normalized values directly. The label scales both values by
 * MAX_SYSTEM_PARAMETERS and joins them with "->". The Max and Min handlers open the simulations
 * window at the parameter's extremes.
 */
using UnityEngine;

public class SystemEconomicControlView : MenuItemView
{
    #region Fields
    public UILabel politicParameterValue;
    public UISlider politicParameterSlider;
    public UISlider politicParameterTargetSlider;
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        float politicParameter = playerInfo.GetEconomyControl(checkForHumanPlayer);
        float politicParameterTarget = playerInfo.GetEconomyControlTarget(checkForHumanPlayer);

        politicParameterSlider.value = politicParameter;
        // With a current value of 0.4, a target of 0.6 and a MAX_SYSTEM_PARAMETERS of 10, the
        // label reads "4->6".
        politicParameterValue.text = (politicParameter * GlobalPlayer.MAX_SYSTEM_PARAMETERS).ToString() + "->" +
            (politicParameterTarget * GlobalPlayer.MAX_SYSTEM_PARAMETERS).ToString(); ;

        politicParameterTargetSlider.value = politicParameterTarget;
    }

    public void ShowEconomyControlSimulationsMax()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowEconomyControlSimulations(GlobalPlayer.MAX_SYSTEM_PARAMETERS, null);
    }

    public void ShowEconomyControlSimulationsMin()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowEconomyControlSimulations(GlobalPlayer.MIN_SYSTEM_PARAMETERS, null);
    }
    #endregion
}
