using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
/// <summary>
/// One option (answer) of the <see cref="WorldEvent"/> with the effects it starts when chosen
/// </summary>
public class WorldEventOption
{
    public string interialText; // this is readable option text
    public string localzationKey; // key to localization table (will override interialText if localization key exist)

    public int applyTimeDuration; // number of days before the option's effects are applied
    public int durationTime; // number of days the option's effects last

    public List<EffectValue> effects = new List<EffectValue>();
    public List<EffectValue> secondaryEffects = new List<EffectValue>(); // effects for the secondary target of a double target option

    public delegate void Activate(GlobalPlayer player);

    [NonSerialized]
    public Activate OnActivate;

    [NonSerialized]
    public Action OnActivateOption;

    /// <summary>
    /// Option with effects for two players: effects go to TargetPlayer, secondaryEffects to SecondaryTargetPlayer
    /// </summary>
    public bool IsDoubleTargetOption { get; set; }

    public GlobalPlayer TargetPlayer { get; set; }

    public GlobalPlayer SecondaryTargetPlayer { get; set; }

    public void LoadLocalization()
    {
        if (string.IsNullOrEmpty(localzationKey))
            return;

        string locVal = LanguageManager.Instance.GetValue(localzationKey);
        if (locVal != string.Empty)
        {
            interialText = locVal;
        }
    }

    /// <summary>
    /// Copy with its own effects (copies of the settings, without running values)
    /// </summary>
    public WorldEventOption GetCopy()
    {
        WorldEventOption copyOption = GetCopyWithReferences();

        copyOption.effects = CopyEffects(effects);
        copyOption.secondaryEffects = CopyEffects(secondaryEffects);

        return copyOption;
    }

    /// <summary>
    /// Copy sharing the same effect objects as this option
    /// </summary>
    public WorldEventOption GetCopyWithReferences()
    {
        WorldEventOption copyOption = new WorldEventOption();

        copyOption.interialText = interialText;
        copyOption.localzationKey = localzationKey;
        copyOption.applyTimeDuration = applyTimeDuration;
        copyOption.durationTime = durationTime;

        copyOption.effects = effects != null ? new List<EffectValue>(effects) : new List<EffectValue>();
        copyOption.secondaryEffects = secondaryEffects != null ? new List<EffectValue>(secondaryEffects) : new List<EffectValue>();

        copyOption.OnActivate = OnActivate;
        copyOption.OnActivateOption = OnActivateOption;

        copyOption.IsDoubleTargetOption = IsDoubleTargetOption;
        copyOption.TargetPlayer = TargetPlayer;
        copyOption.SecondaryTargetPlayer = SecondaryTargetPlayer;

        return copyOption;
    }

    private static List<EffectValue> CopyEffects(List<EffectValue> source)
    {
        List<EffectValue> result = new List<EffectValue>();

        if (source == null)
            return result;

        foreach (EffectValue effect in source)
        {
            result.Add(effect != null ? effect.GetCopy() : null);
        }

        return result;
    }
}
