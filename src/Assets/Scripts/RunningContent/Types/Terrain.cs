using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Represent the terrain that can be asigned to a single province
/// Terrain affects AD and DE during combat.
/// </summary>
[Serializable]
public class Terrain : ElementForEditor
{
    public string interialName; // interial name in the game
    public string localzationKey; //only for xml - key to localization table (will override iterialName is localization key exist) - asigned by user
    public Texture icon;
    public Sprite sprite;
    public Color colorOnMap; // this is colour tint for the province in which this terrain is asigned

    // attacker modifiers
    public List<UnitBattleModifier> attackerBattleModyfier = new List<UnitBattleModifier>();

    // defender modifiers
    public List<UnitBattleModifier> defenderBattleModyfier = new List<UnitBattleModifier>();

    public override void CheckIfIsSetupCorect()
    {
        base.CheckIfIsSetupCorect();
    }

    public void LoadLocalization()
    {
        LanguageManager lm = LanguageManager.Instance;
        string locVal = lm.GetValue(localzationKey);
        if (locVal != string.Empty)
        {
            interialName = locVal;
        }
    }

    /// <summary>
    /// Point how terrain type affects AD and DE during the battle phase.
    /// </summary>
    [Serializable]
    public class UnitBattleModifier
    {
        public string unitID;   // unit id this element apply to
        public int offensive;   // modify AD - offensive stats 
        [HideInInspector]
        public int unitIndex; // use internally
    }
};
