/*
 * Holds tooltip lines for a small icon view and turns them into a tooltip when it is shown.
 * SetLine starts a fresh list, AddLine appends to it, and SetupTooltip writes the lines out with a
 * separator under the first one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UiOperationModificator : UiBasicView
{
    [SerializeField]
    private Image icon;

    private List<TooltipsLine> textToTooltips = new List<TooltipsLine>(10);
    private List<TooltipsLine> projectModifiers = new List<UiOperationModificator.TooltipsLine>();

    public Sprite Icon
    {
        get
        {
            return icon.sprite;
        }
        set
        {
            icon.sprite = value;
        }
    }

    /// <summary>
    /// The list itself is returned, so callers fill and clear it in place.
    /// </summary>
    public List<TooltipsLine> ProjectModifiers
    {
        get
        {
            return projectModifiers;
        }
    }

    #region logic
    protected override bool SetupTooltip()
    {
        // The tooltip's own first line is set empty, so the stored lines follow it as added lines.
        CurrTooltip.SetLine(string.Empty, null);
        for (int cour = 0; cour < textToTooltips.Count; cour++)
        {
            TooltipsLine line = textToTooltips[cour];
            UiTooltipLine tooltipLine = CurrTooltip.AddLine(line.text, line.icon);
            if (cour == 0)
            {
                CurrTooltip.AddSeparator(tooltipLine);
            }
        }
        return true;
    }

    public void Clear()
    {
        textToTooltips.Clear();
    }

    /// <summary>
    /// Replaces any stored lines, so the given text becomes the first entry and gets the separator.
    /// </summary>
    public void SetLine(string text, Sprite icon = null)
    {
        if (textToTooltips.Count > 0)
        {
            Clear();
        }
        textToTooltips.Add(new TooltipsLine(text, icon));
    }

    public void AddLine(string text, Sprite icon = null)
    {
        textToTooltips.Add(new TooltipsLine(text, icon));
    }
    #endregion

    public struct TooltipsLine
    {
        public string text;
        public Sprite icon;

        public TooltipsLine(string _text, Sprite _icon)
        {
            text = _text;
            icon = _icon;
        }
    }
}
