using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Pointt to weather (according to ingame definition) type that can be asigned to a single province.
/// Wether type affect AD during combat
/// </summary>
[Serializable]
public class Weather : ElementForEditor
{
    public Texture icon;
    public Sprite sprite;
    public string interialName = string.Empty;
    public string localzationKey = string.Empty;

    // attacker modifiers
    public List<Terrain.UnitBattleModifier> attackerBattleModyfier = new List<Terrain.UnitBattleModifier>();

    // defender modifiers
    public List<Terrain.UnitBattleModifier> defenderBattleModyfier = new List<Terrain.UnitBattleModifier>();

    public void LoadLocalization()
    {
        LanguageManager lm = LanguageManager.Instance;
        string locVal = lm.GetValue(localzationKey);
        if (locVal != string.Empty)
        {
            interialName = locVal;
        }
    }
};
