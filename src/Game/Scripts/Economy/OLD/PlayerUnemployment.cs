/*
 * Tracks a player's unemployment level and its growth per step. The growth is derived from how far
 * the owner's GDP growth is from the minimum of its economic development level, mapped by the
 * world economy and capped in both directions. UpdateUmployedLevel recomputes the growth through
 * the GDP-leak modifier and adds the total growth to ParameterValue. LoadValues copies a
 * definition's values and applies one such step. Growth and its extra mod are saved under their
 * own keys.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;

[Serializable]
public class PlayerUnemployment : FloatParameter
{
    public const string UNEMPLOYMENT_GROW = "UnemploymentGrow";
    public const string UNEMPLOYMENT_GROW_MOD = "UnemploymentGrowMod";

    private const string UNEMPLOYMENT_GROWTH = "UNEMPLOYMENT_GROWTH";
    private const string UNEMPLOYMENT_GROWTH_MOD = "UNEMPLOYMENT_GROWTH_MOD";

    public enum UnemploymentModificators
    {
        GdpLeak = 0,
    }

    private float unemploymentGrow;
    private float unemploymentGrowMod;

    public PlayerUnemployment(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner)
        : base(mappingType, owner)
    {
    }

    public PlayerUnemployment(SerializationInfo info, StreamingContext context) :base(info, context)
    {
        UnemploymentGrow = info.GetSingle(UNEMPLOYMENT_GROWTH);
        UnemploymentGrowMod = info.GetSingle(UNEMPLOYMENT_GROWTH_MOD);
    }

    public float UnemploymentGrow
    {
        get { return unemploymentGrow; }
        private set
        { unemploymentGrow = value; }
    }


    public float UnemploymentGrowMod
    {
        get { return unemploymentGrowMod; }
        set
        { unemploymentGrowMod = value; }
    }

    public float TotalUnemploymentGrow
    {
        // Base growth plus the freely set extra; this sum is what UpdateUmployedLevel adds each
        // time.
        get { return UnemploymentGrow + UnemploymentGrowMod; }
    }

    private GlobalPlayerEconomy PlayerEconomy
    {
        get { return Owner.Economy; }
    }

    private WorldEconomy GlobalEconomy
    {
        get { return GlobalManager.Instance.economy; }
    }
    
    private ParameterModifier GDPLeakModifier { get; set; }

    public override System.Type ModifierTypes
    {
        get { return typeof(UnemploymentModificators); }
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(UNEMPLOYMENT_GROWTH, UnemploymentGrow);
        info.AddValue(UNEMPLOYMENT_GROWTH_MOD, UnemploymentGrowMod);
    }

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);
        PlayerUnemployment temp = playerSource.Unemployment;
        ParameterValue = temp.ParameterValue;
        UnemploymentGrow = temp.UnemploymentGrow;
        UnemploymentGrowMod = temp.UnemploymentGrowMod;
        // One growth step runs straight after copying, so the loaded level already includes one
        // increment.
        UpdateUmployedLevel();
    }

    public override void CalculateModificators()
    {
        if (Owner == null)
        {
            return;
        }

        // Stores the value SetModifierValue returns for the GDP-leak modifier; ParameterValue
        // itself is not changed here.
        UnemploymentGrow = SetModifierValue(GetUnemploymentFromGDPLeak(),GDPLeakModifier);

    }

    public float GetUnemplyedToPopulationGrow()
    {
        return GlobalEconomy.GetUnemplyedToPopulationGrow(ParameterValue);
    }

    /// <summary>
    /// Growth is recomputed before it is added, so the level moves by the current GDP leak plus
    /// UnemploymentGrowMod.
    /// </summary>
    public void UpdateUmployedLevel()
    {
        UnemploymentGrow = SetModifierValue(GetUnemploymentFromGDPLeak(), GDPLeakModifier);
        ParameterValue += TotalUnemploymentGrow;
    }

    /// <summary>
    /// Процент добавлениия безработицы
    /// </summary>
    public float GetUnemploymentFromGDPLeak()
    {
        // Negative when GDP grows slower than the level's minimum for fighting unemployment.
        float leak = PlayerEconomy.GDP.TotalGdpGrow - PlayerEconomy.EconomicDevelopment.EDLevel.minimumGdpToUneployesFight;
        float movedUneployed = GlobalEconomy.GetUnemplyedGrowFromGdpLeak(leak);
        // The absolute value keeps the range valid even if the setting is negative: a maximum of
        // 0.5 limits the result to -0.5..0.5.
        movedUneployed = Mathf.Clamp(movedUneployed, -Mathf.Abs(GlobalEconomy.maximumUnemployedChanges), Math.Abs(GlobalEconomy.maximumUnemployedChanges));
        return movedUneployed;
    }

    /// <summary>
    /// Replaces the growth without touching the current level.
    /// </summary>
    public void ReloadUnemploymentGrow(float newUnemploymentGrow)
    {
        UnemploymentGrow = newUnemploymentGrow;
    }

    protected override void OnAfterModifiersCreated()
    {
        // Index 0 is GdpLeak, the only entry in UnemploymentModificators.
        GDPLeakModifier = StaticModificator[0];
    }
}
