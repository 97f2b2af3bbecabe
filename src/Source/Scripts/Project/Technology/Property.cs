/*
 * Defines the catalogue of project and technology effect types and the static helpers that apply
 * province-related effects to players. Most helpers take an owner, an other player and a
 * swapPlayers flag, and choose which player they act on from those. GetTargetPlayer chooses the
 * player for the selected-province helpers. The neighbourhood helper swaps the roles itself and
 * then calls AddProvinceToCore.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Property
{
    /// <summary>
    /// The numbers in the comments are each member's integer value. Serialized data stores that
    /// integer, so inserting or reordering members changes what existing data means.
    /// </summary>
    public enum Type
    {
        /*0*/ Relation,
        /*1*/ RelationInBlock,
        /*2*/ Money,
        /*3*/ Debt,
        /*4*/ DebtIntres,
        /*5*/ DebtLimit,
        /*6*/ Score,
        /*7*/ ActionPoints,
        /*8*/ Population,
        /*9*/ PopulationGrow,
        /*10*/ Gdp,
        /*11*/ GdpGrow,
        /*12*/ Unemployes,
        /*13*/ UnemployesGrow,
        /*14*/ TaxRate,
        /*15*/ TaxIncomeMod,
        /*16*/ ProjectCostMod,
        /*17*/ EconomyControl,
        /*18*/ PersonalControl,
        /*19*/ Militarism,
        /*20*/ Unhappy,
        /*21*/ TradeEffiency,
        /*22*/ TradeEmbargo,
        /*23*/ ArmyAttackMod,
        /*24*/ ArmyAddUnit,
        /*25*/ ArmyUnlockUnit,
        /*26*/ ArmyUnkeepMod,
        /*27*/ ArmyLimitMod,
        /*28*/ ResourcesMod,
        /*29*/ HdiLevel,
        /*30*/ BadBoy,
        /*31*/ BadBoyDecreaseMod,
        /*32*/ WarEuxhaution,
        /*33*/ WarEuxhautionDecreasedMod,
        /*34*/ AddProvinceToCore,
        /*35*/ AddCulture,
        /*36*/ SetONZresolutionToAttack,
        /*37*/ TriggerEvent,
        /*38*/ ChanceToSpyOperationFail,

        /*39*/ ChangeSelectedProvinceCultureToAcceptable,
        /*40*/ IncreaseAnxietyInSelectedProvince,
        /*41*/ ChangeSelectedProvinceGDP,
        /*42*/ AddSelectedProvinceToOurCore,
        /*43*/ AddRandomProvinceFromNeighborhoodToOurCore,

        /*44*/ BonusScorePerBlockProvince,
        /*45*/ BonusGDPPerBlockProvince,
        /*46*/ BonusPopulationGrowthPerBlockPlayer,

        /*47*/ ModifyEconomyControlTarget,
        /*48*/ ModifyPersonalControlTarget,
        /*49*/ ModifyMilitarismTarget,

        /*50*/ AddUnitAttackModificator,

        /*51*/ BlockIntegrationBonusResources
    };

    public static bool UseTargetObjectId(Type type, out bool showAlsoValue)
    {
        showAlsoValue = false;
        return false;
    }

    public static void ApplyEffect(Type type, GlobalPlayer owner, GlobalPlayer other, float val, string targetId, bool swapPlayers)
    {
    }

    public static string FormatPropertyValue(Type type, float value)
    {
        switch (type)
        {
        default:
            return string.Empty;
        }
    }

    //------------------------------------------------------------------
    private static int GetIntValue(float value)
    {
        // Rounds to the nearest integer, and a half goes to the even neighbour. For example, 2.5
        // gives 2 and 3.5 gives 4.
        int result = Mathf.RoundToInt(value);
        return result;
    }

    //------------------------------------------------------------------
    private static void AddRandomProvinceFromNeighborhoodToOurCore(GlobalPlayer owner, GlobalPlayer other, bool swapPlayers)
    {
        if (owner == null || other == null)
        {
            return;
        }

        GlobalPlayer owner1 = null;
        GlobalPlayer other1 = null;

        // With swapPlayers the roles reverse: other gains the core province, taken from owner's
        // provinces next to it.
        if (!swapPlayers)
        {
            owner1 = owner;
            other1 = other;
        }
        else
        {
            owner1 = other;
            other1 = owner;
        }

        Country country = owner1.Country;
        // Only the source player's provinces adjacent to the receiver are candidates. Those
        // already in the receiver's core are then filtered out.
        List<PlayerProvince> provinces = other1.GetProvincesAdjacentTo(owner1);

        List<PlayerProvince> allowedToAdd = new List<PlayerProvince>();
        foreach (PlayerProvince prov in provinces)
        {
            string provinceId = prov.Prov.id;
            if (!country.ProvinceInCountryCore(provinceId))
            {
                allowedToAdd.Add(prov);
            }
        }

        int count = allowedToAdd.Count;
        if (count > 0)
        {
            // Random.Range with integer bounds excludes the upper bound. For example, 3 candidates
            // give an index of 0, 1 or 2, and nothing happens when no candidate remains.
            PlayerProvince toAdd = allowedToAdd[Random.Range(0, count)];
            AddProvinceToCore(owner1, toAdd.Prov.id);
        }
    }

    //------------------------------------------------------------------
    private static void ChangeSelectedProvinceGDP(GlobalPlayer owner, GlobalPlayer other, string provinceId, float value, bool swapPlayers)
    {
        GlobalPlayer targetPlayer = GetTargetPlayer(owner, other, swapPlayers);
        PlayerProvince province = targetPlayer.GetProvince(provinceId);

        if (province != null)
        {
            // The value is a multiplier, not an amount to add. For example, GDP 200 with value 1.1
            // gives 220 after rounding.
            float gdp = province.GDP * value;
            province.GDP = Mathf.RoundToInt(gdp);
        }
    }

    //------------------------------------------------------------------
    private static void AddProvinceToCore(GlobalPlayer owner, string provinceId)
    {
        if (owner == null)
        {
            return;
        }

        Country country = owner.Country;

        // Get province
        Province province = GlobalManager.Instance.WorldData.GetProvince(provinceId);
        GlobalPlayer ownerPlayer = province != null && province.ProvinceContainer!=null ? province.ProvinceContainer.Owner : null;

        // The province is resolved from world data by id. It is added through its container, and
        // only when it is known and not yet in the owner's core.
        if (province != null && !country.ProvinceInCountryCore(provinceId))
        {
            country.AddCoreProvince(province.ProvinceContainer, owner);
        }
    }

    //------------------------------------------------------------------
    private static void ChangeProvinceCultureToAcceptable(GlobalPlayer owner, GlobalPlayer other, string provinceId, bool swapPlayers)
    {
        GlobalPlayer targetPlayer = GetTargetPlayer(owner, other, swapPlayers);
        targetPlayer.ChangeProvinceCultureToAcceptable(provinceId);
    }

    //------------------------------------------------------------------
    private static void IncreaseAnxietyInProvince(GlobalPlayer owner, GlobalPlayer other, string provinceId, float value, bool swapPlayers)
    {
        GlobalPlayer targetPlayer = GetTargetPlayer(owner, other, swapPlayers);
        PlayerProvince province = targetPlayer.GetProvince(provinceId);

        if (province != null)
        {
        }
    }

    //------------------------------------------------------------------
    private static GlobalPlayer GetTargetPlayer(GlobalPlayer owner, GlobalPlayer other, bool swapPlayers)
    {
        GlobalPlayer targetPlayer = null;

        // Selects the acting player when there is no other player or the roles are swapped,
        // otherwise the other player. For example, owner A and other B with swapPlayers false
        // target B.
        if (other == null || swapPlayers)
        {
            targetPlayer = owner;
        }
        else
        {
            targetPlayer = other;
        }

        return targetPlayer;
    }

}  // public class Property
