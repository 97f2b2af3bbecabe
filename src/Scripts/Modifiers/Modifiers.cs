/*
 * Declares the set of modifier kinds as the nested Type enum, which GUILayoutEditor icon
 * descriptions also use. Three static query methods, as written, return zero, or an empty string
 * with _hide set to false, for every input.
 */
using System;
using UnityEngine;

public class Modifiers
{
    /// <summary>
    /// Values are implicit integers starting at 0 with none, so inserting or reordering members
    /// changes the numbers of all the members after them.
    /// </summary>
    public enum Type
    {
        none,
        polSysDeficyt,
        polSysPopDissent,
        polSysDemoRelation,
        polSysRequires,
        polSysAnnexation,
        ecoControlgdp,
        ecoControlMinTax,
        ecoControlMaxTax,
        ecoControlDebt,
        ecoControlProjectCost,
        controlPopDissent,
        militArmyCost,
        militArmyLimit,
        militRelation,
        relationSameCulture,
        relationSameCiv,
        relationCoreProv,
        relationFriend,
        relationSystem,
        relationMilitary,
        relationBlock,
        relationTrade,
        relationDynamic,
        gdpFromTrade,
        gdpFromTaxes,
        gdpFromWorld,
        gdpEDlevMod,
        gdpStatic,
        populationEdlev,
        populationTaxes,
        populationUnemplyed,
        tradeEffBlock,
        tradeDistance,
        tradeDynamic,
        tradeStatic,
        tradeEmbargo,
        unhappyTaxes,
        unhappyPersControl,
        unhappyUnemploy,
        unhappySystem,
        unhappyCore,
        armyLimitBase,
        armyLimitPopulation,
        armyLimitMilitarism,
        armyUnkeepCost,
        armyAttackMod,
        armyDefendMod,
        relationWar,
        relationAliance,
        hdiLeveBasic,
        hdiLevelProject,
        resourcesMod,
        gdpIndustrial,
        warEuxhaustionToUnhappy,
        warDefenderToPopulationGrow,
        relationBase,
        gdpFromBlockLeader,
        unemploymentGrowFromGDPLeak,
        relationBadBoy
    }

    public static float SimulateModifiers(Type type, int value)
    {
        return 0.0f;
    }

    public static float GetModifiers(Type type, GlobalPlayer player, GlobalPlayer select = null, PlayerProvince province = null)
    {
        return 0.0f;
    }

    /// <summary>
    /// _hide is assigned before returning, as an out parameter must be.
    /// </summary>
    public static string GetModifiersString(Type type, GlobalPlayer player, GlobalPlayer select, bool simulation, int simulationValue, PlayerProvince province, out bool _hide)
    {
        _hide = false;
        return string.Empty;
    }
}
