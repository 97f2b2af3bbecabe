/*
 * Resolution condition that keeps only the players whose economic development level type equals
 * the configured one. GetAllPlayers filters the given targets and keeps their input order.
 * GetPlayers runs that same filter and then keeps the first playersLimit matches. The limit is
 * therefore met by list position, not by any ranking.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionEconomicDevelopment : ResolutionCondition
{
    /// <summary>
    /// Level type compared against each player's current level type. It is serialized so it can be
    /// set on the asset.
    /// </summary>
    [SerializeField]
    private EDlevel.Type economicDevelopment;

    public ConditionEconomicDevelopment()
    {
        conditionType = ConditionType.ECONOMIC_DEVELOPMENT;
    }

    public EDlevel.Type EconomicDevelopment
    {
        get
        {
            return economicDevelopment;
        }
        set
        {
            economicDevelopment = value;
        }
    }

    protected override List<GlobalPlayer> GetAllPlayers(
        List<GlobalPlayer> definedTargets)
    {
        List<GlobalPlayer> result = new List<GlobalPlayer>();
        foreach (GlobalPlayer player in definedTargets)
        {
            if (player.Economy.EconomicDevelopment.EDLevel.type
                == EconomicDevelopment)
            {
                result.Add(player);
            }
        }
        return result;
    }

    protected override List<GlobalPlayer> GetPlayers(
        List<GlobalPlayer> definedTargets, int playersLimit)
    {
        List<GlobalPlayer> foundPlayers = GetAllPlayers(definedTargets);

        // With matches [A, B, C] and a limit of 2, GetRange(0, 2) keeps [A, B]. A limit at or
        // above the match count returns every match, and a limit of 0 returns an empty list.
        if (foundPlayers.Count > playersLimit)
        {
            foundPlayers = foundPlayers.GetRange(0, playersLimit);
        }

        return foundPlayers;
    }
}
