/*
 * Shows values as text in its label, converting numbers with ToString; these methods never touch
 * the icon.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;

public class TextIconWidget : BasicWidget
{
    public Text label;
    public RawImage icon;


    public override void SetValue(string value)
    {
        label.text = value;
    }
    public override void SetValue(float value)
    {
        label.text = value.ToString();
    }

    public override void SetValue(int value)
    {
        label.text = value.ToString();
    }
}
