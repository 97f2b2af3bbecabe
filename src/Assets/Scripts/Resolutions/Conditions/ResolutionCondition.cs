/*
 * Abstract base for the conditions that choose which players a resolution targets. Each subclass
 * sets its ConditionType in its constructor and implements two filters: an uncapped one
 * (GetAllPlayers) and a capped one (GetPlayers). GetTargetsList reads the proposition's defined
 * targets and may drop the proposer. It then picks the capped or uncapped filter.
 * GetPlayersWhoMeetConditions always uses the uncapped filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class ResolutionCondition : ScriptableObject
{
    public enum ConditionType
    {
        HIGH_WARMONGER,
        POLITICAL_SYSTEM,
        ECONOMIC_DEVELOPMENT
    }

    /// <summary>
    /// This field has no SerializeField attribute, so it is not stored on the asset. Each subclass
    /// constructor sets it instead.
    /// </summary>
    protected ConditionType conditionType;

    /// <summary>
    /// When true, the proposition's target limit is ignored and every matching player is returned.
    /// </summary>
    [SerializeField]
    private bool ignoreLimits;

    protected abstract List<GlobalPlayer> GetAllPlayers(
        List<GlobalPlayer> definedTargets);

    protected abstract List<GlobalPlayer> GetPlayers(
        List<GlobalPlayer> definedTargets, int playersLimit);

    public ConditionType CurrentConditionType
    {
        get
        {
            return conditionType;
        }
    }

    public bool IgnoreLimits
    {
        get
        {
            return ignoreLimits;
        }
        set
        {
            ignoreLimits = value;
        }
    }

    public List<GlobalPlayer> GetTargetsList(ResolutionProposition
        resolutionProposition)
    {
        List<GlobalPlayer> definedTargets =
            resolutionProposition.DefinedTargetPlayers;

        // The proposer is removed before filtering, so it cannot appear in either the capped or
        // the uncapped result.
        if (resolutionProposition.ProposerCanBeSelected == false)
        {
            definedTargets.Remove(resolutionProposition.Proposer);
        }

        // The cap applies only when the proposition has a limit and this condition does not ignore
        // limits. Otherwise every match is returned.
        if (resolutionProposition.HasTargetLimit && IgnoreLimits == false)
        {
            return GetPlayers(definedTargets, resolutionProposition.TargetLimit);
        }
        else
        {
            return GetAllPlayers(definedTargets);
        }
    }

    public List<GlobalPlayer> GetPlayersWhoMeetConditions(
        List<GlobalPlayer> playersToCheck)
    {
        return GetAllPlayers(playersToCheck);
    }
}
