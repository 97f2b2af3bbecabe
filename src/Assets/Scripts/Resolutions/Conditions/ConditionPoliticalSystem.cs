/*
 * Resolution condition that keeps only the players whose political system type equals the
 * configured one. GetAllPlayers filters the given targets and keeps their input order. GetPlayers
 * applies that filter and then truncates to the first playersLimit matches. The truncation uses
 * list position, with no ranking.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConditionPoliticalSystem : ResolutionCondition
{
    [SerializeField]
    private PoliticSystem.Type politicalSystem;

    public ConditionPoliticalSystem()
    {
        conditionType = ConditionType.POLITICAL_SYSTEM;
    }

    public PoliticSystem.Type PoliticalSystem
    {
        get
        {
            return politicalSystem;
        }
        set
        {
            politicalSystem = value;
        }
    }

    protected override List<GlobalPlayer> GetAllPlayers(
        List<GlobalPlayer> definedTargets)
    {
        List<GlobalPlayer> result = new List<GlobalPlayer>();
        foreach (GlobalPlayer player in definedTargets)
        {
            // The comparison is an exact match on the system type, so each player either passes or
            // fails with no degree of match.
            if (player.PoliticSystem.type == PoliticalSystem)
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

        // For example, four matches with a limit of 3 keeps the first three in target order. A
        // limit of 0 yields an empty list.
        if (foundPlayers.Count > playersLimit)
        {
            foundPlayers = foundPlayers.GetRange(0, playersLimit);
        }

        return foundPlayers;
    }
}
