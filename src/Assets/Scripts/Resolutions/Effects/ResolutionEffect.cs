/*
 * Abstract base for resolution effects. It holds the proposer, the stored target list, an
 * AlreadyActive flag and a cached GlobalManager. The parameterless ActivateEffect and
 * DeactivateEffect pass the stored TargetPlayers to the list overloads that each subclass
 * implements. They do nothing when no targets are stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class ResolutionEffect : ScriptableObject
{
    public enum EffectType
    {
        CASUS_BELLI,
        DEMILITARIZATION,
        ATTACK_TARGET,
        UNHAPPY_CULTURE,
        UNHAPPY_CIVILIZATION,
        TRIGGER_EVENT,
        START_PROJECT,
        START_FUNDING
    }

    protected EffectType effectType;

    private GlobalPlayer proposer;
    private List<GlobalPlayer> targetPlayers;

    private GlobalManager globalManager;

    public EffectType CurrentEffectType
    {
        get
        {
            return effectType;
        }
    }

    /// <summary>
    /// The base class only stores this flag and never sets it. Subclasses or callers decide what it
    /// means.
    /// </summary>
    public bool AlreadyActive { get; set; }

    public GlobalPlayer Proposer
    {
        get
        {
            return proposer;
        }
        set
        {
            proposer = value;
        }
    }

    public List<GlobalPlayer> TargetPlayers
    {
        get
        {
            return targetPlayers;
        }
        set
        {
            targetPlayers = value;
        }
    }

    /// <summary>
    /// GlobalManager.Instance is fetched on first use and then reused until the field becomes null
    /// again.
    /// </summary>
    protected GlobalManager CurrentGlobalManager
    {
        get
        {
            if (globalManager == null)
            {
                globalManager = GlobalManager.Instance;
            }
            return globalManager;
        }
    }

    /// <summary>
    /// This is a no-op while TargetPlayers is null, so subclass overloads called this way never
    /// receive a null list.
    /// </summary>
    public virtual void ActivateEffect()
    {
        if (targetPlayers != null)
        {
            ActivateEffect(targetPlayers);
        }
    }

    public virtual void DeactivateEffect()
    {
        if (targetPlayers != null)
        {
            DeactivateEffect(targetPlayers);
        }
    }

    public abstract void ActivateEffect(List<GlobalPlayer> targetPlayers);
    public abstract void DeactivateEffect(List<GlobalPlayer> targetPlayers);
}
