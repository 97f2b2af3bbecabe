/*
 * Fills a province tooltip with the terrain-based combat modifiers of every unit type. A header
 * line names the province's most common terrain. Each unit then gets up to two lines, one for its
 * attacking modifier and one for its defending modifier, and a line is skipped when its modifier
 * is missing or zero. The tooltip is offered only while a province is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiTerrainUnitAttackMod : UiEnviromentUnitAttackMod
{
    [SerializeField] private string attackKey = "ATTACKER";
    [SerializeField] private string defendKey = "DEFENDER";
    public PlayerProvince CurrProvince { get; set; }
    protected override bool CanShowTooltip { get { return (CurrProvince != null); } }

    protected override void TooltipContent()
    {
        var localizedAttackerText = LanguageManager.Instance.GetValue(attackKey);
        var localizedDefenderText = LanguageManager.Instance.GetValue(defendKey);

        CurrTooltip.SetLine(CurrProvince.Prov.MostCommonTerrain.interialName);
        List<MilitaryUnit> unitList = GlobalManager.Instance.Data.units;

        foreach (var unit in unitList)
        {
            var attackModifer = CurrProvince.GetMostCommonTerrainModifierForUnits(unit.id, true);
            if(attackModifer != null && attackModifer.offensive != 0)
            {
                CurrTooltip.AddLine(string.Format("{0} {1} {2}", unit.interialName, FormatMod(attackModifer.offensive), localizedAttackerText),
                                       unit.UnitSprite, false);
            }
            var defendModifier = CurrProvince.GetMostCommonTerrainModifierForUnits(unit.id, false);

            // The defending line also reads the offensive field, here from the modifier that was
            // returned for the false flag.
            if (defendModifier != null && defendModifier.offensive != 0)
            {
                CurrTooltip.AddLine(string.Format("{0} {1} {2}", unit.interialName, FormatMod(defendModifier.offensive), localizedDefenderText), 
                                        unit.UnitSprite, false);
            }
        }

        // If no lines are active after the loop, a parameterless AddLine is called.
        if(CurrTooltip.ActiveLines == 0)
        {
            CurrTooltip.AddLine();
        }
    }
}
