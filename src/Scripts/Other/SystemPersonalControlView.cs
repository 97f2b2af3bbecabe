/*
 * Shows personal control as a current slider and a target slider, with a "current->target" label
 * scaled by MAX_SYSTEM_PARAMETERS. The two handlers open the personal-control simulation at the
 * maximum or minimum value.
 */
using UnityEngine;

public class SystemPersonalControlView : MenuItemView
{
    #region Fields
    public UILabel politicParameterValue;
    public UISlider politicParameterSlider;
    public UISlider politicParameterTargetSlider;
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        float politicParameter = playerInfo.GetPersonalControl(checkForHumanPlayer);
        float politicParameterTarget = playerInfo.GetPersonalControlTarget(checkForHumanPlayer);

        politicParameterSlider.value = politicParameter;
        // Both numbers use plain float ToString, so fractional results keep their decimals, for
        // example "3.5->7".
        politicParameterValue.text = (politicParameter * GlobalPlayer.MAX_SYSTEM_PARAMETERS).ToString() + "->" +
            (politicParameterTarget * GlobalPlayer.MAX_SYSTEM_PARAMETERS).ToString();
        politicParameterTargetSlider.value = politicParameterTarget;
    }

    public void ShowPersonalControlSimulationsMax()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowPersonalControlSimulations(GlobalPlayer.MAX_SYSTEM_PARAMETERS, null);
    }

    public void ShowPersonalControlSimulationsMin()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowPersonalControlSimulations(GlobalPlayer.MIN_SYSTEM_PARAMETERS, null);
    }
    #endregion
}
