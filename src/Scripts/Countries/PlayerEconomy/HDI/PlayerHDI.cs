/*
 * A player's HDI parameter, built from three integer parts, each mirrored into a static modifier
 * of the base parameter. The base level and the project bonus are set directly. The block part is
 * derived: when the owner leads a block, it sums each other member's HdiLevel multiplied by the
 * block modifier. The values are saved by GetObjectData and read back by the serialization
 * constructor under the string keys, and LoadValues copies them from a player definition.
 * OnAfterModifiersCreated fills the modifier properties that the setters hand to SetModifierValue;
 * before it runs, those properties are null.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class PlayerHDI : BaseParameter
{
    /// <summary>
    /// The enum values are cast to indexes into StaticModificator in OnAfterModifiersCreated, so
    /// reordering them changes which modifier each property gets.
    /// </summary>
    public enum HDIModificators
    {
        EconomicDevelopment,
        Projects,
        BlockIntegration
    }

    /// <summary>
    /// The effect name that GetBlockIntegratorValue answers with RecalculateBlock instead of the
    /// base result.
    /// </summary>
    public const string BLOCK_INTEGRATOR = "HdiFromBlockIntegrationModifier";

    private const string HDI_LEVEL_BASIC = "HDI_LEVEL_BASIC";
    private const string HDI_LEVEL_MOD = "HDI_LEVEL_MOD";
    private const string HDI_BLOCK_MODIFIER = "HDI_BLOCK_MODIFIER";
    private const string HDI_BLOCK_BONUS = "HDI_BLOCK_BONUS";

    [SerializeField]
    private int hdiLevelBasic;
    [SerializeField]
    private int hdiLevelMod;
    [SerializeField]
    private float hdiFromBlockIntegrationModifier = 0.0f;
    /// <summary>
    /// Not serialized by Unity. It is written by RecalculateHdiFromBlock and restored from saves.
    /// </summary>
    private int hdiValueFromBlockIntegration;

    public PlayerHDI(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner)
        : base(mappingType, owner)
    {
    }

    /// <summary>
    /// The block modifier goes into the field directly, so the saved bonus is restored as it was
    /// instead of being recalculated.
    /// </summary>
    public PlayerHDI(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        HdiLevelBasic = info.GetInt32(HDI_LEVEL_BASIC);
        HdiLevelMod = info.GetInt32(HDI_LEVEL_MOD);
        hdiFromBlockIntegrationModifier = info.GetSingle(HDI_BLOCK_MODIFIER);
        hdiValueFromBlockIntegration = info.GetInt32(HDI_BLOCK_BONUS);
    }

    #region Properties

    /// <summary>
    /// HDI of the country: the basic level of its ED level, the bonus from projects and the block leader's bonus.
    /// </summary>
    public int HdiLevel
    {
        // For example, base level 50, project bonus 5 and block bonus 3 give 58.
        get { return HdiLevelBasic + HdiLevelMod + HdiValueFromBlockIntegration; }
    }

    public int HdiLevelBasic
    {
        get { return hdiLevelBasic; }
        // What is stored is the value returned by SetModifierValue, not necessarily the value
        // assigned.
        set { hdiLevelBasic = SetModifierValue(value, EconomicDevelopmentModifier); }
    }

    public int HdiLevelMod
    {
        get { return hdiLevelMod; }
        set { hdiLevelMod = SetModifierValue(value, ProjectsModifier); }
    }

    public float HdiFromBlockIntegrationModifier
    {
        get { return hdiFromBlockIntegrationModifier; }
        set
        {
            hdiFromBlockIntegrationModifier = value;
            RecalculateHdiFromBlock();
        }
    }

    public int HdiValueFromBlockIntegration
    {
        get
        {
            // The stored bonus counts only while the modifier is nonzero and the owner still leads
            // its block. Otherwise 0 is reported, although the field keeps its old number.
            if (hdiFromBlockIntegrationModifier == 0 || Owner == null || Owner.MemberOfBlock == null || Owner.MemberOfBlock.Leader != Owner)
            {
                return 0;
            }

            return hdiValueFromBlockIntegration;
        }
    }

    private ParameterModifier EconomicDevelopmentModifier { get; set; }

    private ParameterModifier ProjectsModifier { get; set; }

    private ParameterModifier BlockIntegrationModifier { get; set; }

    #endregion

    #region Initialization

    public override Type ModifierTypes
    {
        get { return typeof(HDIModificators); }
    }

    #endregion

    #region Saving

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);

        info.AddValue(HDI_LEVEL_BASIC, HdiLevelBasic);
        info.AddValue(HDI_LEVEL_MOD, HdiLevelMod);
        info.AddValue(HDI_BLOCK_MODIFIER, HdiFromBlockIntegrationModifier);
        // Saves the raw field, not the value of the gated property.
        info.AddValue(HDI_BLOCK_BONUS, hdiValueFromBlockIntegration);
    }

    #endregion

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);

        PlayerHDI hdi = playerSource.HDI;

        this.HdiLevelBasic = hdi.HdiLevelBasic;
        this.HdiLevelMod = hdi.HdiLevelMod;
        // Goes through the setter, so the block bonus is recalculated when the values are loaded.
        this.HdiFromBlockIntegrationModifier = hdi.HdiFromBlockIntegrationModifier;
    }

    public override float GetBlockIntegratorValue(float modifierValue, string effectName)
    {
        if (effectName == BLOCK_INTEGRATOR)
        {
            return RecalculateBlock(modifierValue);
        }

        return base.GetBlockIntegratorValue(modifierValue, effectName);
    }

    public void RecalculateHdiFromBlock()
    {
        hdiValueFromBlockIntegration = RecalculateBlock(hdiFromBlockIntegrationModifier);
        // Passes the gated property, so a zero modifier or an owner who does not lead a block sets
        // the block modifier to 0.
        SetModifierValue(HdiValueFromBlockIntegration, BlockIntegrationModifier);
    }

    /// <summary>
    /// The block leader gets the given part of the HDI of each other member.
    /// </summary>
    public int RecalculateBlock(float modifier)
    {
        if (Owner == null)
        {
            return 0;
        }

        Block block = Owner.MemberOfBlock;
        int bonus = 0;
        // The leader is compared by reference with the owner.
        if (block != null && block.Leader == Owner)
        {
            foreach (GlobalPlayer player in block.PlayersInBlock)
            {
                if (player != Owner)
                {
                    // Rounds per member. With a modifier of 0.1, members with HDI 60 and 40 give 6
                    // + 4 = 10. With 0.05 and HDI 50, Mathf.RoundToInt(2.5) gives 2.
                    bonus += Mathf.RoundToInt(player.Economy.HDI.HdiLevel * modifier);
                }
            }
        }

        return bonus;
    }

    /// <summary>
    /// True if the HDI reaches the minimum of the current industry level.
    /// </summary>
    public bool CheckIndustryLevelHDI()
    {
        // Needs a non-null Owner and economy.
        return CheckIndustryLevelHDI(Owner.Economy.CurrentIndustryLevel);
    }

    public bool CheckIndustryLevelHDI(IndustryLevel industryLevelToCheck)
    {
        // Reaching exactly the minimum passes.
        return HdiLevel >= industryLevelToCheck.minimumHDILevel;
    }

    protected override void OnAfterModifiersCreated()
    {
        EconomicDevelopmentModifier = StaticModificator[(int)HDIModificators.EconomicDevelopment];
        ProjectsModifier = StaticModificator[(int)HDIModificators.Projects];
        BlockIntegrationModifier = StaticModificator[(int)HDIModificators.BlockIntegration];
    }
}
