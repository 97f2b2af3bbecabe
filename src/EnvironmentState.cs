/*
 * Describes one rung of the environment damage ladder: the damage threshold that activates it, a
 * name key, an icon, a marker-hiding flag and the effects it applies. PreviousState and NextState
 * are plain properties that EnvironmentManager links after sorting the states by threshold. The
 * IElementWithEffects members expose a type label, the localized name and the effect list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EnvironmentState : IElementWithEffects
{
    private const string elementTypeName = "Environment State";

    [SerializeField]
    private float damageValueToActivate;
    [SerializeField]
    private string stateNameKey;
    [SerializeField]
    private bool hideMarker;
    [SerializeField]
    private Sprite stateIcon;
    [SerializeField]
    private List<EffectValue> effects = new List<EffectValue>();

    public string StateNameKey
    {
        get
        {
            return stateNameKey;
        }
        set
        {
            stateNameKey = value;
        }
    }

    /// <summary>
    /// Looked up on every read rather than cached, so it follows the current language; reading it
    /// requires LanguageManager.Instance to be set.
    /// </summary>
    public string StateName
    {
        get
        {
            return LanguageManager.Instance.GetValue(StateNameKey);
        }
    }

    public List<EffectValue> Effects
    {
        get
        {
            return effects;
        }
        set
        {
            effects = value;
        }
    }

    public float DamageValueToActivate
    {
        get
        {
            return damageValueToActivate;
        }
        set
        {
            damageValueToActivate = value;
        }
    }

    public Sprite StateIcon
    {
        get
        {
            return stateIcon;
        }
        set
        {
            stateIcon = value;
        }
    }

    public bool HideMarker
    {
        get
        {
            return hideMarker;
        }
        set
        {
            hideMarker = value;
        }
    }

    public bool ShowEffects
    {
        get;
        set;
    }

    public EnvironmentState PreviousState
    {
        get;
        set;
    }

    public EnvironmentState NextState
    {
        get;
        set;
    }

    public string ElementTypeName { get { return elementTypeName; } }
    public string ElementName { get { return StateName; } }
    public List<EffectValue> ElementEffects { get { return Effects; } }
}
