/*
 * Describes how one effect type is shown. LoadEffect must run before TextToShow is read; it builds
 * that text from the localized key and the effect's value.
 */
using System;
using UnityEngine;

/// <summary>
/// How one kind of province building effect is shown: icon and text (formatted with the effect's value).
/// </summary>
[Serializable]
public class ProvinceBuildingEffectSettings
{
    [SerializeField]
    private ProvinceBuildingEffectType effectType;

    [SerializeField]
    private Sprite effectIcon;

    [SerializeField]
    private Texture effectIconNGUI;

    [SerializeField]
    private string textKey;

    /// <summary>
    /// With the default format, 1.5 shows as "1.5", 2.0 as "2" and 1.236 as "1.24".
    /// </summary>
    [SerializeField]
    private string valueFormat = "{0:0.##}";

    public ProvinceBuildingEffectType EffectType
    {
        get { return effectType; }
        set { effectType = value; }
    }

    public Sprite EffectIcon
    {
        get { return effectIcon; }
        set { effectIcon = value; }
    }

    public Texture EffectIconNGUI
    {
        get { return effectIconNGUI; }
        set { effectIconNGUI = value; }
    }

    public string TextKey
    {
        get { return textKey; }
        set { textKey = value; }
    }

    /// <summary>
    /// Null until LoadEffect has run.
    /// </summary>
    public string TextToShow { get; private set; }

    public void LoadEffect(ProvinceBuildingEffect buildingEffect)
    {
        string text = LanguageManager.Instance.GetValue(textKey);
        string value = string.Empty;

        if (buildingEffect != null && buildingEffect.EffectValue != null)
        {
            value = string.Format(valueFormat, buildingEffect.EffectValue.Value);
        }

        // A text with a {0} placeholder gets the value inserted there; other texts get it appended
        // after a space. For example, "Economy +{0}%" becomes "Economy +1.5%" and "Economy"
        // becomes "Economy 1.5". Without an effect value, the text ends in a trailing space.
        TextToShow = text.Contains("{0}") ? string.Format(text, value) : string.Format("{0} {1}", text, value);
    }
}
