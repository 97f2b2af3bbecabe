/*
 * Assigns a player's economic development level from per-capita GDP and pushes that level's
 * effects into the owner's HDI and into three static modifiers. Only the level index is stored and
 * serialized. EDLevel looks the level object up in the world economy's list on every read.
 * CheckEdLevel writes into the modifiers that OnAfterModifiersCreated binds.
 */
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class PlayerEconomicDevelopment : BaseParameter
{
    public enum EDModificators
    {
        GdpGrowth,
        PopulationGrowth,
        BasicHDI
    }

    private const string CURRENT_ED_LEVEL = "CURRENT_ED_LEVEL";
    private const float TWO_DIGT_ROUND_MUL = 100;

    [SerializeField]
    private int curEDlevel;

    public PlayerEconomicDevelopment(ParameterProvider.ParameterMappingType parameterMapping, GlobalPlayer owner)
        : base(parameterMapping, owner)
    {
    }

    public PlayerEconomicDevelopment(SerializationInfo info, StreamingContext context)
        :base(info,context)
    {
        // Reads the index under the key GetObjectData saves it with.
        curEDlevel = (int)info.GetValue(CURRENT_ED_LEVEL,typeof(int));
    }

    #region Properties

    public EDlevel EDLevel
    {
        // CheckEdLevel sets the index only to 0, 1 or 2.
        get { return GlobalManager.Instance.economy.edLeveles[curEDlevel]; }
        set { }
    }

    private WorldEconomy Economy
    {
        get { return GlobalManager.Instance.economy; }
    }

    private ParameterModifier GdpGrowthModifier { get; set; }

    private ParameterModifier PopulationGrowthModifier { get; set; }

    private ParameterModifier BasicHDIModifier { get; set; }

    #endregion

    #region Initialization

    public override System.Type ModifierTypes
    {
        get { return typeof(EDModificators); }
    }

    #endregion

    #region Saving

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);

        info.AddValue(CURRENT_ED_LEVEL, curEDlevel);
    }

    #endregion

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);

        PlayerEconomicDevelopment ed = playerSource.EconomicDevelopment;
        
        // CheckEdLevel reassigns curEDlevel in every branch, so the copied index is replaced by
        // one derived from the current GDP. The call also refreshes HDI and the modifiers.
        this.curEDlevel = ed.GetEDLevelValue();
        CheckEdLevel();
    }

    public int GetEDLevelValue()
    {
        return curEDlevel;
    }

    public void CheckEdLevel()
    {
        WorldEconomy economy = Economy;

        float gdp = Owner.Economy.GDP.PerCapita;
        // Rounds GDP per capita to two decimals before comparing, e.g. 1234.567 becomes 123456.7,
        // then 123457, then 1234.57.
        gdp *= TWO_DIGT_ROUND_MUL;
        gdp = Mathf.Round(gdp);
        gdp /= TWO_DIGT_ROUND_MUL;

        // Checks the highest threshold first, so a GDP meeting several thresholds gets the highest
        // level. With thresholds 1000 for level 1 and 5000 for level 2, a GDP of 3000 gives level
        // 1.
        if (gdp >= economy.edLeveles[2].minimumGDPpreCapita)
        {
            curEDlevel = 2;
        }
        else if (gdp >= economy.edLeveles[1].minimumGDPpreCapita)
        {
            curEDlevel = 1;
        }
        else
        {
            curEDlevel = 0;
        }

        // The level's basic HDI is written into the owner's HDI and also shown as a modifier
        // value.
        int minHdiLevel = EDLevel.hdiBasicLevel;
        Owner.Economy.HDI.HdiLevelBasic = minHdiLevel;

        SetModifierValue(EDLevel.gdpGrowModyfier, GdpGrowthModifier);
        SetModifierValue(EDLevel.populationGrowModyfier, PopulationGrowthModifier);

        SetModifierValue(minHdiLevel, BasicHDIModifier);
    }

    protected override void OnAfterModifiersCreated()
    {
        // The static modifier list is indexed by the enum value, so the order of EDModificators
        // decides which slot each property binds.
        GdpGrowthModifier = StaticModificator[(int)EDModificators.GdpGrowth];
        PopulationGrowthModifier = StaticModificator[(int)EDModificators.PopulationGrowth];

        BasicHDIModifier = StaticModificator[(int)EDModificators.BasicHDI];
    }
}
