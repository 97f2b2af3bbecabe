/*
 * Resolution condition that selects players whose warmonger value, read from
 * BadBoy.ParameterValue, is at least WarmongerLevel. Unlike the other conditions, the capped path
 * sorts the matches from highest to lowest value before truncating. When too many players qualify,
 * the worst offenders are kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConditionWarmonger : ResolutionCondition
{
    [SerializeField]
    private int warmongerLevel;

    public ConditionWarmonger()
    {
        conditionType = ConditionType.HIGH_WARMONGER;
    }

    public int WarmongerLevel
    {
        get
        {
            return warmongerLevel;
        }
        set
        {
            warmongerLevel = value;
        }
    }

    protected override List<GlobalPlayer> GetAllPlayers(
        List<GlobalPlayer> definedTargets)
    {
        List<GlobalPlayer> result = new List<GlobalPlayer>();
        foreach(GlobalPlayer player in definedTargets)
        {
            // The test is inclusive, so a player whose value equals WarmongerLevel qualifies. With
            // a level of 6, values 5, 9 and 7 yield the players with 9 and 7.
            if (player.BadBoy.ParameterValue >= WarmongerLevel)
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

        // Sorting happens before truncation so that the limit keeps the highest values. From the
        // example above, a limit of 1 keeps only the player with 9. List.Sort is not stable, so
        // players with equal values may come out in any order.
        foundPlayers.Sort(ComparePlayersByWarmonger);

        if (foundPlayers.Count > playersLimit)
        {
            foundPlayers = foundPlayers.GetRange(0, playersLimit);
        }

        return foundPlayers;
    }

    private int ComparePlayersByWarmonger(GlobalPlayer currentPlayer,
        GlobalPlayer nextPlayer)
    {
        // Multiplying by -1 reverses CompareTo and gives a descending order.
        return currentPlayer.BadBoy.ParameterValue.CompareTo(
            nextPlayer.BadBoy.ParameterValue) * -1;
    }
}
