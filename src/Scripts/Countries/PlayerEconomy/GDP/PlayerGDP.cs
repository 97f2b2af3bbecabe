/*
 * Holds a country's total GDP as a clamped integer parameter, along with its growth rate.
 * GetGdpGrow adds up the default, tax, world, economy-control, development and industry
 * contributions and feeds each one into a cached static modifier. CalculateValue refreshes the
 * growth every call but changes GDP only on the last day of the month. At that point UpdateGDP
 * multiplies every province's GDP by one plus TotalGdpGrow and re-totals them. A block leader gets
 * an extra growth bonus from RecalculateBlock, which weighs each member's growth by that member's
 * GDP relative to the leader's.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerGDP : IntParameter
{
    public enum GdpElements
    {
        Gdp,
        GdpGrow,
    }

    public enum GdpModificators
    {
        EconomyControl,
        Taxes,
        TradeEfficiency,
        WorldEconomyGrow,
        IndustryProfile,
        BlockLeader,
        EconomicDevelopment
    }

    /// <summary>
    /// Effect parameter name that GetBlockIntegratorValue and CanShowModificatorIcons test for, so
    /// block-integration effects are handled here and no icon is shown for them.
    /// </summary>
    public const string BLOCK_INTEGRATOR = "GdpFromBlockIntegrationModifier";
    public const string GDP_GROW_MOD = "GDPGrowMod";
    public const string TOTAL_GDP_GROWTH = "TotalGdpGrow";

    /// <summary>
    /// Keys used by GetObjectData and the serialization constructor; both must use the same string
    /// for each value.
    /// </summary>
    private const string GDP_GROWTH = "GDP_GROWTH";
    private const string GDP_GROWTH_MOD = "GDP_GROWTH_MOD";
    private const string GDP_BLOCK_MODIFIER = "GDP_BLOCK_MODIFIER";
    private const string GDP_BLOCK_BONUS = "GDP_BLOCK_BONUS";
    private const string CURRENT_INDUSTRY_TO_GDP = "CURRENT_INDUSTRY_TO_GDP";

    [SerializeField]
    private float gdpFromBlockIntegrationModifier = 0.0f;
    private float gdpGrowBlockIntegrationBonus = 0.0f;

    private float perCapita = 0.0f;
    private static string string_format = "F2";

    #region Properties

    public PlayerGDP(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner)
        : base(mappingType,owner)
    {
    }

    /// <summary>
    /// Assigns through GdpFromBlockIntegrationModifier, which recalculates the bonus, and only then
    /// reads the saved bonus so the stored value wins. Swapping those two lines would let the
    /// recalculation overwrite it, and with no Owner that recalculation gives 0.
    /// </summary>
    public PlayerGDP(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
        GDPGrow = info.GetSingle(GDP_GROWTH);
        GDPGrowMod = info.GetSingle(GDP_GROWTH_MOD);
        GdpFromBlockIntegrationModifier = info.GetSingle(GDP_BLOCK_MODIFIER);
        gdpGrowBlockIntegrationBonus = info.GetSingle(GDP_BLOCK_BONUS);

        CurrentIndustryLevelToGDP = info.GetSingle(CURRENT_INDUSTRY_TO_GDP);
    }

    public override int ParameterValue
    {
        get
        {
            return currentValue;
        }
        // Every assignment clamps to 0..MAX_STUFF_VALUE and reruns CalculateModificators. Because
        // UpdateGDP builds the total with +=, the clamp applies to the running sum after each
        // province.
        set
        {
            if (value != currentValue)
            {
                SetStringValue();
            }
            currentValue = Mathf.Clamp(value, 0, MAX_STUFF_VALUE);

            CalculateModificators();
        }
    }

    /// <summary>
    /// Write-only effect hook: assigning a value forwards it to Owner.AddGDP, and the private
    /// getter always reports 0.
    /// </summary>
    public int GdpEqually
    {
        private get { return 0; }
        set
        {
            Owner.AddGDP(value);
        }
    }

    public float GDPGrow { get; private set; }

    public float GDPGrowMod { get; set; }

    public float GdpMultiplyInAllProvinces
    {
        get { return 0; }
        // Scales each province by 1 + value and floors it, so 0.1 on a province of 1000 gives
        // 1100. The forced recalculation that follows also applies one step of TotalGdpGrow to
        // every province before re-totalling.
        set
        {
            foreach(PlayerProvince i in Owner.Provinces)
            {
                i.GDP = Mathf.FloorToInt(i.GDP * (1 + value));
            }
            ForceCalculateValue();
        }
    }

    public float GdpFromBlockIntegrationModifier
    {
        get { return gdpFromBlockIntegrationModifier; }
        // Setting the integrator modifier immediately recomputes the cached growth bonus through
        // RecalculateBlock.
        set
        {
            gdpFromBlockIntegrationModifier = value;
            RecalculateGdpFromBlock();
        }
    }

    public float GdpGrowBlockIntegrationBonus
    {
        // Reports 0 whenever the integrator modifier is 0, even if a bonus is stored, for example
        // one read from a save.
        get
        {
            if(gdpFromBlockIntegrationModifier == 0)
            {
                return 0;
            }

            return gdpGrowBlockIntegrationBonus;
        }
    }

    public float DebtServicePercentOfGDP
    {
        // Monthly debt cost divided by GDP as a plain fraction, so a cost of 50 on a GDP of 1000
        // gives 0.05. A GDP of 0 gives Infinity or NaN under float division.
        get
        {
            float result = (float)PlayerEconomy.Debt.GetMonthlyCosts() / PlayerEconomy.GDP.ParameterValue;
            return result;
        }
    }

    public float PerCapita
    {
        get { return perCapita; }
        private set { perCapita = value; }
    }

    /// <summary>
    /// Block bonus is added here rather than inside GetGdpGrow, so GDPGrow itself never includes
    /// it.
    /// </summary>
    public float TotalGdpGrow 
    {
        get { return GDPGrow + GDPGrowMod + GdpGrowBlockIntegrationBonus; }
    }

    protected PlayerTaxes TaxRate
    {
        get
        {
            return PlayerEconomy.TaxRate;
        }     
    }

    protected GlobalPlayerEconomy PlayerEconomy
    {
        get { return Owner.Economy; }
    }

    protected WorldEconomy CurrentEconomy
    {
        get { return GlobalManager.Instance.economy; }
    }

    protected Block PlayerBlock
    {
        get { return Owner.MemberOfBlock; }
    }

    protected EDlevel EconomicDevelopmentLevel
    {
        get { return PlayerEconomy.EconomicDevelopment.EDLevel; }
    }

    protected float CurrentIndustryLevelToGDP
    {
        get;
        set;
    }

    private ParameterModifier EconomyControlModifier { get; set; }

    private ParameterModifier EconomicDevelopmentModifier { get; set; }

    private ParameterModifier TaxModifier { get; set; }

    private ParameterModifier TradeEfficiencyModifier { get; set; }

    private ParameterModifier WorldEconomyModifier { get; set; }

    private ParameterModifier IndustryProfileModifier { get; set; }

    private ParameterModifier BlockLeaderModifier { get; set; }
    #endregion Properties

    #region Initialization

    public override Type ParameterFields
    {
        get { return typeof(GdpElements); }
    }

    public override Type ModifierTypes
    {
        get { return typeof(GdpModificators); }
    }

    #endregion Initialization

    #region Saving

    /// <summary>
    /// Saves the bonus through its getter, so a zero integrator modifier stores a bonus of 0.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);

        info.AddValue(GDP_GROWTH, GDPGrow);
        info.AddValue(GDP_GROWTH_MOD, GDPGrowMod);
        info.AddValue(GDP_BLOCK_MODIFIER, GdpFromBlockIntegrationModifier);
        info.AddValue(GDP_BLOCK_BONUS, GdpGrowBlockIntegrationBonus);
        info.AddValue(CURRENT_INDUSTRY_TO_GDP, CurrentIndustryLevelToGDP);
    }

    #endregion Saving

    /// <summary>
    /// GetGdpGrow is called only for its SetModifierValue side effects; its result is discarded,
    /// and GDPGrow keeps the copied value.
    /// </summary>
    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);

        PlayerGDP ps = playerSource.GDP;

        this.ParameterValue = ps.ParameterValue;
        this.GDPGrow = ps.GDPGrow;
        this.GDPGrowMod = ps.GDPGrowMod;
        this.CurrentIndustryLevelToGDP = ps.CurrentIndustryLevelToGDP;
        GetGdpGrow();
    }

    public override bool CanShowModificatorIcons(ParameterModifierDynamic dynamicMod, GlobalPlayer selectedPlayer, PlayerProvince selectedProvince)
    {
        if(dynamicMod.CurrEffect.ParameterToModify == BLOCK_INTEGRATOR)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Block-integrator effects for this parameter resolve to the summed member bonus. Any other
    /// effect name falls back to the base handling.
    /// </summary>
    public override float GetBlockIntegratorValue(float modifierValue, string effectName)
    {
        if(effectName == BLOCK_INTEGRATOR)
        {
            return RecalculateBlock(modifierValue);
        }

        return base.GetBlockIntegratorValue(modifierValue, effectName);
    }

    /// <summary>
    /// Does nothing without an Owner. The growth rate is recomputed first so that UpdateGDP applies
    /// the fresh TotalGdpGrow.
    /// </summary>
    public override void CalculateValue()
    {
        if (Owner == null)
        {
            return;
        }

        UpdateGdpGrow();
        UpdateGDP();
    }

    /// <summary>
    /// Same as CalculateValue but ignores the end-of-month check, so the provinces grow and the
    /// total is rebuilt immediately.
    /// </summary>
    public void ForceCalculateValue()
    {
        if (Owner == null)
        {
            return;
        }

        UpdateGdpGrow();
        UpdateGDP(true);
    }

    /// <summary>
    /// Maps the GdpElements index to a value: Gdp gives the integer total, and GdpGrow gives
    /// TotalGdpGrow including the block bonus. Any other index gives null.
    /// </summary>
    public override object GetValue(int parameterMapping)
    {
        switch ((GdpElements)parameterMapping)
        {
            case GdpElements.Gdp:
                return ParameterValue;
            case GdpElements.GdpGrow:
                return TotalGdpGrow;
            default:
                return null;
        }
    }

    public void ReloadGDPGrow(float gdp)
    {
        this.GDPGrow = gdp;
    }

    public void SetGDPPerCapita(float gdpPerCapita)
    {
        PerCapita = gdpPerCapita;
    }

    public void RecalculateGdpFromBlock()
    {
        gdpGrowBlockIntegrationBonus = RecalculateBlock(gdpFromBlockIntegrationModifier);
    }

    /// <summary>
    /// Gives 0 unless the owner leads its block. Each other member adds TotalGdpGrow × (memberGdp /
    /// leaderGdp) × modifier, but only when that term is positive. Example: leader GDP 1000, member
    /// GDP 500 growing 0.04, modifier 0.5 gives 0.04 × 0.5 × 0.5 = 0.01.
    /// </summary>
    public float RecalculateBlock(float modifier)
    {
        if (Owner == null)
        {
            return 0.0f;
        }

        Block block = Owner.MemberOfBlock;
        float newBlockGdpBonus = 0;
        if (block != null && block.Leader == Owner)
        {
            GlobalPlayer leader = Owner;
            float leaderGdp = leader.Economy.GDP.ParameterValue;
            foreach (GlobalPlayer i in Owner.PlayersInBlock)
            {
                if (i == leader)
                {
                    continue;
                }
                float memberGdp = i.Economy.GDP.ParameterValue;
                float ratio = memberGdp / leaderGdp;

                float b = (i.Economy.GDP.TotalGdpGrow * ratio) * (modifier);

                if (b > 0)
                {
                    newBlockGdpBonus += b;
                }
            }
        }

        return newBlockGdpBonus;
    }

    public float GetGdpGrow(UpperMenuElement tooltip = null)
    {
        bool createListElements = tooltip != null;

        VotingRules politicRules = GlobalManager.Instance.voting;
        float totalGdpGrow = 0.0f;

        float defGdp = CurrentEconomy.gdpDefaultGrow;
        totalGdpGrow += defGdp;

        float fromTax = SetModifierValue(CurrentEconomy.GetBonusFromTaxes(TaxRate.FloatValue), TaxModifier);
        totalGdpGrow += fromTax;

        float worldGrow = SetModifierValue(CurrentEconomy.WorldGrow, WorldEconomyModifier);
        totalGdpGrow += worldGrow;

        float econControl = SetModifierValue(politicRules.GetGdpGrowBonus(Owner.EconomyControl.ParameterValueClamped), EconomyControlModifier);
        totalGdpGrow += econControl;

        // A leader's block bonus goes only into its modifier, not into the sum; having no block
        // resets that modifier to 0. A non-leader member leaves it unchanged.
        if (PlayerBlock != null && PlayerBlock.Leader == Owner)
        {
            SetModifierValue(GdpGrowBlockIntegrationBonus, BlockLeaderModifier);
        }
        if (PlayerBlock == null)
        {
            SetModifierValue(0, BlockLeaderModifier);
        }

        float econDevelopment = SetModifierValue(PlayerEconomy.EconomicDevelopment.EDLevel.gdpGrowModyfier, EconomicDevelopmentModifier);
        totalGdpGrow += econDevelopment;

        // A country that misses either the resource or the HDI requirement also takes the industry
        // level's loss term on top of its bonus.
        float indProfile = PlayerEconomy.CurrentIndustryLevel.bonusToGdpGrow;
        bool meetsBonus = PlayerEconomy.IndustryLevelResourcesMeets && PlayerEconomy.IndustryLevelHDIMeets;
        if (!meetsBonus)
        {
            indProfile += PlayerEconomy.CurrentIndustryLevel.loseToGdpGrow;
        }
        SetModifierValue(indProfile, IndustryProfileModifier);
        totalGdpGrow += indProfile;

        if (createListElements)
        {
            tooltip.AddTooltipLineFloat(0, defGdp, false, true, string_format);
            tooltip.AddTooltipLineFloat(1, fromTax, false, true, string_format);
            tooltip.AddTooltipLineFloat(2, worldGrow, false, true, string_format);
            tooltip.AddTooltipLineFloat(3, econControl, false, true, string_format);
            tooltip.AddTooltipLineFloat(4, GdpGrowBlockIntegrationBonus, false, true, string_format);
            tooltip.AddTooltipLineFloat(5, econDevelopment, false, true, string_format);
            tooltip.AddTooltipLineFloat(6, indProfile, false, true, string_format);
        }

        return totalGdpGrow;
    }

    /// <summary>
    /// Caches the static modifiers by their GdpModificators index, so the enum order must match
    /// StaticModificator.
    /// </summary>
    protected override void OnAfterModifiersCreated()
    {
        EconomyControlModifier = StaticModificator[(int)GdpModificators.EconomyControl];
        TaxModifier = StaticModificator[(int)GdpModificators.Taxes];
        TradeEfficiencyModifier = StaticModificator[(int)GdpModificators.TradeEfficiency];
        WorldEconomyModifier = StaticModificator[(int)GdpModificators.WorldEconomyGrow];
        IndustryProfileModifier = StaticModificator[(int)GdpModificators.IndustryProfile];
        BlockLeaderModifier = StaticModificator[(int)GdpModificators.BlockLeader];
        EconomicDevelopmentModifier = StaticModificator[(int)GdpModificators.EconomicDevelopment];
    }

    /// <summary>
    /// Places this GDP between the entries at topIndex and lowIndex of PlayersByEconomy, after
    /// skipping ignoreTop entries from the start and ignoreLow from the end. The result runs from 0
    /// to 0.5 (red to yellow) up to the middle entry and from 0.5 to 1 (yellow to green) above it.
    /// Example: top 1000, middle 400, low 100 and own 250 gives (250-100)/300 = 0.5, so the result
    /// is 0.25.
    /// </summary>
    public float CheckGdpSlider(out Color col, int ignoreLow = 0, int ignoreTop = 0)
    {
        List<GlobalPlayer> playerGdps = GlobalManager.Instance.economy.PlayersByEconomy;
        int arrayMax = playerGdps.Count - 1;

        int topIndex = Mathf.Clamp(ignoreTop, 0, arrayMax);
        int lowIndex = Mathf.Clamp(arrayMax - ignoreLow, topIndex, arrayMax);

        // An empty list, a single entry, a non-positive top GDP or equal bounds all count as full
        // green with a result of 1.
        if (lowIndex == topIndex)
        {
            col = Color.green;
            return 1;
        }

        int topGdp = playerGdps[topIndex].Economy.GDP.ParameterValue;
        int lowGdp = playerGdps[lowIndex].Economy.GDP.ParameterValue;

        if (topGdp <= 0 || topGdp == lowGdp)
        {
            col = Color.green;
            return 1;
        }

        float result = 0.0f;
        Color resCol = Color.red;

        // middle is for intersection of colours!
        int middleIndex = (lowIndex - topIndex) / 2;
        middleIndex += topIndex;
        int middleGdp = playerGdps[middleIndex].Economy.GDP.ParameterValue;

        int belowSize = (middleGdp - lowGdp);
        int upperSize = (topGdp - middleGdp);

        int currentGdp = ParameterValue;
        float blendValue = 0.0f;

        if(currentGdp <= middleGdp)
        {
            blendValue = Mathf.Clamp01((float)(currentGdp - lowGdp) / (float)belowSize);
            resCol = Color.Lerp(Color.red, Color.yellow, blendValue);
            result = blendValue * 0.5f;
        }
        else
        {
            blendValue = Mathf.Clamp01((float)(currentGdp - middleGdp) / (float)upperSize);
            resCol = Color.Lerp(Color.yellow, Color.green, blendValue);
            result = 0.5f + (blendValue * 0.5f);
        }

        col = resCol;
        return result;
    }

    #region Conditions
    /// <summary>
    /// Unknown country ids count as true. The float and bool parameters are ignored.
    /// </summary>
    [ConditionDescription(false, true, false, false)]
    public bool IsGdpGreaterThanOtherCountry(string countryId, float doNotUse, bool doNotUseBool)
    {
        GlobalPlayer player = GlobalManager.Instance.Countries.GetPlayerFromCountryId(countryId);
        if(player != null)
        {
            float otherGdp = player.Economy.GDP.ParameterValue;
            return ParameterValue > otherGdp;
        }

        return true;
    }
    #endregion

    private void UpdateGdpGrow()
    {
        GDPGrow = GetGdpGrow();
    }

    /// <summary>
    /// Runs on the last day of the month or when forced. Province GDP is multiplied without
    /// flooring, while each province adds its truncated value to the total: growth of 0.02 on 1000
    /// gives 1020. Per capita divides by population, and the development level is checked after the
    /// new total is in place.
    /// </summary>
    public void UpdateGDP(bool forceRecalculate = false)
    {
        if (GlobalManager.Instance.timer.CurrDayIsLastInTheMonth || forceRecalculate)
        {
            ParameterValue = 0;
            foreach (PlayerProvince i in Owner.Provinces)
            {
                i.GDP = i.GDP * (1 + TotalGdpGrow);
                ParameterValue += (int)i.GDP;
            }

            PerCapita = (float)ParameterValue / (float)Owner.Population.ParameterValue;
            PlayerEconomy.EconomicDevelopment.CheckEdLevel();
        }
    }
}
