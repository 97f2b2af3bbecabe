/*
 * Upper-menu element for HDI. The label shows HdiLevel, and the tooltip lists the
 * economic-development base, the project modifier and the block-integration value as separate
 * lines.
 */
using UnityEngine;

public class UpperMenuHdi : UpperMenuElement
{
    public enum IconTypes
    {
        hdiFromEd,
        hdiFromProject,
        hdiFromBlock
    }

    public override string[] GetEnum()
    {
        return System.Enum.GetNames(typeof(IconTypes));
    }

    /*
        0  -hdiLevelFromED
    1  -projectHdiBonus
    2 -hdiFromBlock
    * 
    */
    protected override bool SetupTooltip()
    {
        base.SetupTooltip();
        var player = CurrentPlayer;
        int edLevel = player.Economy.EconomicDevelopment.EDLevel.hdiBasicLevel;
        // Values are recorded in IconTypes order with their signs unchanged, then RefreshTooltips
        // draws them, hiding zero lines.
        AddTooltipLine((int)IconTypes.hdiFromEd, edLevel);
        int hdiBonus = player.Economy.HDI.HdiLevelMod;
        AddTooltipLine((int)IconTypes.hdiFromProject, hdiBonus);
        var block = player.MemberOfBlock;
        int blockBonus = player.Economy.HDI.HdiValueFromBlockIntegration;
        AddTooltipLine((int)IconTypes.hdiFromBlock, blockBonus);
        RefreshTooltips();
        return true;
    }

    public override void UpdateMe()
    {
        Label.text = CurrentPlayer.Economy.HDI.HdiLevel.ToString();
    }
}
