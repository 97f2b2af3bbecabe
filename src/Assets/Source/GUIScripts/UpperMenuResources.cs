/*
 * Upper-menu element for natural resources. The label shows the available amount, red when it is
 * negative. The tooltip records province output, extras, block values and each kind of consumption
 * into the iconsKeys entries, then renders them.
 */
using UnityEngine;

public class UpperMenuResources : UpperMenuElement
{
    public enum IconTypes
    {
        NaturalResources,
        NaturalResourcesMod,
        AdditionalResources,
        ResourcesInUseByUnits,
        ResourcesInUseByProjects,
        ResourcesInUseByWarheads,
        BlockIntegrationResources,
        ResourcesForBlockLeader,
        ResourcesInUseByBuildings
    }

    public override string[] GetEnum()
    {
        return System.Enum.GetNames(typeof(IconTypes));
    }

    /*
     * 0 - naturalResourcesFromProvinces
     * 1- naturalResourceMod:
     * 2️ - additionalResource
     * 3️ - resourceUseByUnits
     * 4️ - resourceUseByProjecs
     * 5️ - resourceUseByWarhead
     * 6️ - resourceUseByBlock
     * 7️ - resourceUsedByBlockLeader
     * 8 - resourceUseByBuildings
     */
    protected override bool SetupTooltip()
    {
        base.SetupTooltip();
        var resources = CurrentPlayer.Economy.NaturalResources;
        float starting = resources.GetResourcesFromProvinces();
        // Floors the float; for example, 12.7 becomes 12 and -0.5 becomes -1.
        AddTooltipLine((int)IconTypes.NaturalResources, Mathf.FloorToInt(starting));

        int additioanl = resources.AdditionalResources;
        AddTooltipLine((int)IconTypes.AdditionalResources, additioanl);

        // Consumption is recorded with minus set, so a use of 30 appears as -30.
        AddTooltipLine((int)IconTypes.ResourcesInUseByUnits, resources.ResourcesInUseByUnits, true);
        AddTooltipLine((int)IconTypes.ResourcesInUseByProjects, resources.ResourcesInUseByProjects, true);
        AddTooltipLine((int)IconTypes.ResourcesInUseByWarheads, resources.ResourcesInUseByWarheads, true);
        // Block integration and block leader values keep their own sign.
        AddTooltipLine((int)IconTypes.BlockIntegrationResources, resources.BlockIntegrationResources);
        AddTooltipLine((int)IconTypes.ResourcesForBlockLeader, resources.ResourcesForBlockLeader);

        // NaturalResourcesMod is not set by this method, so its entry shows whatever value it last
        // held and stays hidden while that value is zero.
        AddTooltipLine((int)IconTypes.ResourcesInUseByBuildings, resources.ResourcesInUseByBuildings, true);



        RefreshTooltips();
        return true;
    }

    public override void UpdateMe()
    {
        int resourcesValue = CurrentPlayer.Economy.NaturalResources.AvailableResources;
        // Zero counts as non-negative and stays white.
        if (resourcesValue >= 0)
        {
            Label.color = Color.white;
        }
        else
        {
            Label.color = Color.red;
        }
        Label.text = resourcesValue.ToString();

    }
}
