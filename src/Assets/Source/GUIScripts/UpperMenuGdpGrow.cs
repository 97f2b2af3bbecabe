/*
 * Shows the current player's total GDP growth as a percentage on an upper-menu label, red when it
 * is negative, and builds a tooltip with the project growth bonus; the names from GetEnum follow
 * the IconTypes order, which gives the indices used for tooltip lines.
 */
using UnityEngine;

public class UpperMenuGdpGrow : UpperMenuElement
{
    public enum IconTypes
    {
        defaultGrowth,
        taxesGrowth,
        worldConjunctureGrowth,
        ecoControlGrowth,
        GdpGrowBlockIntegrationBonus,
        bonusFromEdLevel,
        industrialProfileBonus,
        projectGrowth
    }

    public override string[] GetEnum()
    {
        return System.Enum.GetNames(typeof(IconTypes));
    }

    /*
     * 0 - defaultGrowth
     * 1- taxesGrowth:
     * 2️- worldConjunctureGrowth
     * 3️- ecoControlGrowth
     * 4- GdpGrowBlockIntegrationBonus
     * 5️- bonusFromEdLevel
     * 6- industrialProfileBonus
     * 7- projectGrowth
     */
    protected override bool SetupTooltip()
    {
        base.SetupTooltip();
        var player = CurrentPlayer;
        float defaultGrowth = CurrentPlayer.Economy.GDP.GetGdpGrow(this);
        float projectBonus = CurrentPlayer.Economy.GDP.GDPGrowMod;
        // Index 7 (projectGrowth) takes GDPGrowMod, shown with two decimals.
        AddTooltipLineFloat((int)IconTypes.projectGrowth, projectBonus, false, true, "F2");
        RefreshTooltips();
        return true;
    }

    public override void UpdateMe()
    {
        float gdpGrowth = CurrentPlayer.Economy.GDP.TotalGdpGrow;
        // Only growth at or below -0.00005 turns red, so tiny negatives stay white.
        if (gdpGrowth <= -0.00005f)
        {
            Label.color = Color.red;
        }
        else
        {
            Label.color = Color.white;
        }
        // Growth is a fraction, so 0.0123 shows as "1.23%".
        Label.text = string.Format("{0}%", (gdpGrowth * 100).ToString("F2"));

    }
}
