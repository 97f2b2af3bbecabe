/*
 * Base class for the upper-menu counters. Start localizes the category name into tooltip header
 * lines and each entry's label, and removes click-sound components from children. Subclasses call
 * base.SetupTooltip for the header, record values through AddTooltipLine or AddTooltipLineFloat
 * into the matching iconsKeys entries, then call RefreshTooltips, which adds one value line per
 * entry and hides zero values. Entries keep their last recorded value between tooltip builds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpperMenuElement : UiBasicView
{
    public string categoryNameKey;
    protected string categoryName;

    /// <summary>
    /// Zero-decimal format shared by every integer line.
    /// </summary>
    static string string_format = "F0";

    /// <summary>
    /// One configurable tooltip row. Its type is matched against a subclass IconTypes ordinal, and
    /// the hidden fields hold the last recorded value and display options.
    /// </summary>
    [System.Serializable]
    public class TooltipLineIconKey
    {
        public int type;
        public string placeholderName;
        public Sprite icon;
        public string locKey;
        [HideInInspector]
        public float value;
        [HideInInspector]
        public bool minus;
        [HideInInspector]
        public bool multiply = false;
        [HideInInspector]
        public bool percent = false;
        [HideInInspector]
        public string format = "F0";
    }

    private string[] tooldtipLines;
    public List<TooltipLineIconKey> iconsKeys = new List<TooltipLineIconKey>();

    public virtual string[] GetEnum()
    {
        return null;
    }

    void Start()
    {
        categoryName = LanguageManager.Instance.GetValue(categoryNameKey);
        tooldtipLines = SplitLines(categoryName);

        // Destroys only the sound components, not their GameObjects, so children lose click sounds
        // but stay in place.
        var childs = GetComponentsInChildren<SoundOnClickableElemment>();
        if (childs != null)
        {
            for(int i = 0; i < childs.Length; i++)
            {
                Destroy(childs[i]);
            }
        }
        foreach(var key in iconsKeys)
        {
            // An entry with an empty locKey keeps its Inspector placeholderName.
            if(key.locKey != string.Empty)
            {
                key.placeholderName = LanguageManager.Instance.GetValue(key.locKey);
            }
        }
    }

    protected override bool SetupTooltip()
    {
        lineIndex = 0;
        if (tooldtipLines != null)
        {
            UiTooltipLine lastLine = null;
            // The first header line is set and the rest are added; with a single line lastLine
            // stays null when the separator is added.
            CurrTooltip.SetLine(tooldtipLines[0]);
            for (int i = 1; i < tooldtipLines.Length; i++)
            {
                lastLine = CurrTooltip.AddLine(tooldtipLines[i]);
                lineIndex++;
            }
            CurrTooltip.AddSeparator(lastLine);
        }
        return true;
    }

    public void AddTooltipLine(int modifierType, int value, bool minus = false)
    {
        // Negation makes consumption read as negative: AddTooltipLine(t, 4, true) stores -4 with
        // minus set. Only the first entry of the matching type is updated, and an unknown type is
        // ignored.
        if (minus)
        {
            value *= -1;
        }
        foreach(var key in iconsKeys)
        {
            if(key.type == modifierType)
            {
                key.value = value;
                key.minus = minus;
                key.multiply = false;
                key.percent = false;
                key.format = string_format;
                break;
            }
        }
        
    }

    /// <summary>
    /// Float variant; it never negates and carries its own multiply, percent and format options
    /// into the entry.
    /// </summary>
    public void AddTooltipLineFloat(int modifierType, float value, bool multiply = false, bool percent = false, string format = "F0")
    {
        foreach (var key in iconsKeys)
        {
            if (key.type == modifierType)
            {
                key.value = value;
                key.minus = false;
                key.multiply = multiply;
                key.percent = percent;
                key.format = format;
                break;
            }
        }

    }

    protected void RefreshTooltips()
    {
        // Adds a line for every entry in list order, including entries not updated in this build;
        // a value of exactly zero hides its line.
        foreach(var key in iconsKeys)
        {
            var line = CurrTooltip.AddLineValueTextFloat(key.value, key.placeholderName, key.icon, key.multiply, key.percent, key.format);
            if(key.value == 0)
            {
                line.gameObject.SetActive(false);
            }
        }
    }
    
    
}
