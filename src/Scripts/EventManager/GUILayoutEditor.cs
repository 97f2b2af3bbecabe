/*
 * Serves icon bars and per-property descriptions configured in the inspector. Awake copies
 * effectsDescription into an array indexed by the numeric value of each entry's effectType, so
 * lookups must come after Awake. GetModifierTypes returns the icons of the bar for a property
 * type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUILayoutEditor : MonoBehaviour
{
    [Serializable]
    public class ContexIconDesc
    {
        public Texture icon;
        public Sprite spriteIcon;
        public string text;
        public string textLocalizationKey;
        public Modifiers.Type type;
    }

    [Serializable]
    public class ContexIconBars
    {
        public string id;
        public Property.Type paremeterType;
        public ContexIconDesc[] icons;
    }

    public ContexIconBars[] bars;
    private PropertyDescription[] effectsDescriptionArray;
    public List<PropertyDescription> effectsDescription = new List<PropertyDescription>();

    private void Awake()
    {
        // One slot per Property.Type name. A later description with the same effectType overwrites
        // an earlier one, and types without a description stay null.
        this.effectsDescriptionArray = new PropertyDescription[Enum.GetNames(typeof(Property.Type)).Length];
        foreach (PropertyDescription pd in effectsDescription)
        {
            this.effectsDescriptionArray[(int)pd.effectType] = pd;
        }
    }

    public PropertyDescription GetPropertyDesctiption(Property.Type type)
    {
        int index = (int)type;
        if (index >= 0 && index < effectsDescriptionArray.Length)
        {
            return effectsDescriptionArray[index];
        }
        return null;
    }

    public void LoadBar(IconsBar bar)
    {
    }

    /// <summary>
    /// Array.Find returns the first matching bar or null; with null, an empty list comes back. The
    /// result is always a new list.
    /// </summary>
    public List<ContexIconDesc> GetModifierTypes(Property.Type parameterType)
    {
        ContexIconBars bar = Array.Find<ContexIconBars>(bars, currentBar => currentBar.paremeterType == parameterType);

        List<ContexIconDesc> typesList = new List<ContexIconDesc>();
        if (bar != null)
        {
            typesList.AddRange(bar.icons);
        }
        return typesList;
    }
}
