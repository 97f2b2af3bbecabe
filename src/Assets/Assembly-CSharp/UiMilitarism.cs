/*
 * Mirrors the player's current and target militarism on two sliders and optional value texts.
 * ShowMilitarismMax and ShowMilitarismMin open the system modifiers window at the maximum and
 * minimum parameter values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View component for militarism system, sliders, expenditure, income
/// </summary>
public class UiMilitarism : UiBasicView
{
    public Slider slider;
    public Slider targetSlider;
    public Text systemValue;
    public Text systemValueTarget;

    public override void UpdateMe()
    {
        // Multiplying by the reciprocal maps values into the slider range, so 7 with a maximum of
        // 10 gives 0.7.
        float denominator = 1f / GlobalPlayer.MAX_SYSTEM_PARAMETERS;
        int playerMilitarism = CurrentPlayer.Militarism.ParameterValueClamped;
        int targetMilitarism = CurrentPlayer.Militarism.TargetValueClamped;

        slider.value = (float)playerMilitarism * denominator;
        targetSlider.value = (float)targetMilitarism * denominator;

        // Only the value texts are null-checked.
        if (systemValue != null) {
            systemValue.text = playerMilitarism.ToString();
        }
        if (systemValueTarget != null) {
            systemValueTarget.text = targetMilitarism.ToString();
        }
    }

    public void ShowMilitarismMax()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowMilitarism(GlobalPlayer.MAX_SYSTEM_PARAMETERS);
    }

    public void ShowMilitarismMin()
    {
        UnityUiRoot.Instance.SystemModificatorsWindow.ShowMilitarism(GlobalPlayer.MIN_SYSTEM_PARAMETERS);
    }
}
