/*
 * Feeds a settable text into the base view's tooltip: it clears the tooltip, sets an empty first
 * line and adds the text, returning false when the text is null or empty.
 */
using UnityEngine;

public class UiIndustryProfileEffect : UiBasicView
{
    private string textToShow = string.Empty;

    public string TextToShow
    {
        get { return textToShow; }
        set { textToShow = value; }
    }

    protected override bool SetupTooltip()
    {
        if (string.IsNullOrEmpty(this.TextToShow))
        {
            return false;
        }

        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty, null);
        CurrTooltip.AddLine(this.TextToShow, null, false);

        return true;
    }
}
