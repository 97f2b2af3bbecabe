using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View for parameter controller value in the event window.
/// </summary>
public class UiEventWindowSystemParameter : MonoBehaviour
{
    [SerializeField]
    private Text valueLabel;

    [SerializeField]
    private string valueFormat = "{0} -> {1}";

    /// <summary>
    /// Loads parameter value into scene.
    /// </summary>
    /// <param name="currentValue">Current value.</param>
    /// <param name="targetValue">Target value.</param>
    public void LoadValue(int currentValue, int targetValue)
    {
        valueLabel.text = string.Format(valueFormat, currentValue.ToString(), targetValue.ToString());
    }
}
