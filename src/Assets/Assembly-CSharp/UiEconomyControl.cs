/*
 * Mirrors the player's current and target economy control values on two sliders and optional
 * texts. The min and max buttons open the system modifiers window to simulate economy control at
 * those limits.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View component for economy system, sliders, expenditure, income
/// </summary>
public class UiEconomyControl : UiBasicView
{
    public Slider slider;
    public Slider targetSlider;
    public Text systemValue;
    public Text systemValueTarget;

    public override void UpdateMe()
    {
        // Scales values into the slider range: with a maximum of 10, a value of 4 gives 0.4.
        float denominator = 1f / GlobalPlayer.MAX_SYSTEM_PARAMETERS;
        int playerEconomyControl = CurrentPlayer.EconomyControl.ParameterValueClamped;
        int targetEconomyControl = CurrentPlayer.EconomyControl.TargetValueClamped;

        slider.value = (float)playerEconomyControl * denominator;
        targetSlider.value = (float)targetEconomyControl * denominator;

        // Only the texts are null-checked here; both sliders are used without a check.
        if (systemValue != null) {
            systemValue.text = playerEconomyControl.ToString();
        }
        if (systemValueTarget != null) {
            systemValueTarget.text = targetEconomyControl.ToString();
        }
    }

    public void ShowEconomyControlSimulationsMax()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowEconomyControlSimulations(GlobalPlayer.MAX_SYSTEM_PARAMETERS);
    }

    public void ShowEconomyControlSimulationsMin()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowEconomyControlSimulations(GlobalPlayer.MIN_SYSTEM_PARAMETERS);
    }
}
