/*
 * Shows the current player's control parameter and its target as sliders, with optional number
 * labels. Its buttons open simulations of that parameter at its maximum or its minimum.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPersonalControl : UiBasicView {
    public Slider slider;
    public Slider targetSlider;
    public Text systemValue;
    public Text systemValueTarget;

    public override void UpdateMe() {
        // Maps the clamped values to fractions of the maximum, so the sliders are expected to run
        // from 0 to 1: with a maximum of 10, a value of 4 becomes 0.4.
        float divider = 1.0f / GlobalPlayer.MAX_SYSTEM_PARAMETERS;
        int totalVal = CurrentPlayer.Control.ParameterValueClamped;
        int targetVal = CurrentPlayer.Control.TargetValueClamped;
        slider.value = totalVal * divider;
        targetSlider.value = targetVal * divider;

        // The number labels are optional, but both sliders must be assigned.
        if (systemValue != null) {
            systemValue.text = totalVal.ToString();
        }

        if (systemValueTarget != null) {
            systemValueTarget.text = targetVal.ToString();
        }
    }

    public void ShowPersonalControlSimulationsMax() {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowPersonalControlSimulations(GlobalPlayer.MAX_SYSTEM_PARAMETERS);
    }

    public void ShowPersonalControlSimulationsMin() {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowPersonalControlSimulations(GlobalPlayer.MIN_SYSTEM_PARAMETERS);
    }
}
