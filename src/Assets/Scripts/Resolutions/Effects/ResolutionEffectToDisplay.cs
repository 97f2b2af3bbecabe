/*
 * Serializable data holder for how an effect is shown: an icon, a localization key for its name,
 * and a plain name text. Every property simply reads or writes its backing field, with no checks
 * or conversion.
 */
using System;
using UnityEngine;

[Serializable]
public class ResolutionEffectToDisplay
{
    [SerializeField]
    private Sprite icon;
    [SerializeField]
    private string effectNameKey;

    [SerializeField]
    private string effectNameText;

    public Sprite Icon
    {
        get
        {
            return icon;
        }
        set
        {
            icon = value;
        }
    }

    public string EffectNameKey
    {
        get
        {
            return effectNameKey;
        }
        set
        {
            effectNameKey = value;
        }
    }

    public string EffectNameText
    {
        get
        {
            return effectNameText;
        }
        set
        {
            effectNameText = value;
        }
    }
}
