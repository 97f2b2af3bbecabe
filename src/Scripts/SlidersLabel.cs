/*
 * Turns a slider fraction into an integer out of MaxValue, rounding up, and shows it on the label.
 * For example, 0.421 with a MaxValue of 100 gives 43.
 */
using UnityEngine;

public class SliderToLabelValue : MonoBehaviour
{
    #region Constructors
    #endregion

    #region Fields
    public UILabel label;
    public int CurrentValue;
    public int MaxValue = 100;
    #endregion

    #region Methods
    public void UpdateValue(float value)
    {
        float f = (float)MaxValue * value;
        CurrentValue = Mathf.CeilToInt(f);
        label.text = CurrentValue.ToString();
    }
    #endregion
}
