/*
 * Keeps a player's population as an integer parameter, plus a float growth rate rebuilt from four
 * static modifiers: economic development level, unemployment, a block-integration bonus paid only
 * to a block leader, and a per-war bonus while the owner is losing a war. CalculatePopulationGrow
 * sums what SetModifierValue returns for each source into PopulationGrow, and TotalPopulationGrow
 * adds the separately stored PopulationGrowMod on top. The block bonus comes from the other
 * members' growth, weighted by their population relative to the leader's, and is cached whenever
 * the integration modifier is assigned. The modifier properties are only assigned in
 * OnAfterModifiersCreated, so the calculations rely on that hook having run.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

using Random = UnityEngine.Random;

[Serializable]
public class PlayerPopulation : IntParameter
{
    /// <summary>
    /// Effect name that GetBlockIntegratorValue routes to RecalculateBlock and that
    /// CanShowModificatorIcons hides from the icon list.
    /// </summary>
    public const string BLOCK_INTEGRATOR = "PopulationFromBlockIntegrationModifier";
    /// <summary>
    /// Serialization keys; GetObjectData and the serialization constructor must use the same four
    /// keys so saved values load back into the right fields.
    /// </summary>
    private const string POPULATION_GROWTH = "POPULATION_GROWTH";
    private const string POPULATION_GROWTH_MOD = "POPULATION_GROWTH_MOD";

    private const string POPULATION_BLOCK_INTEGRATION_MODIFIER = "POPULATION_BLOCK_INTEGRATION_MODIFIER";
    private const string POPULATION_BLOCK_INTEGRATION_BONUS = "POPULATION_BLOCK_INTEGRATION_BONUS";

    private float populationGrow = 0;
    private float populationGrowMod = 0;
    /// <summary>
    /// Multiplier applied to member growth in RecalculateBlock; while it is 0 the cached bonus
    /// reads as 0 through PopulationGrowBlockIntegrationBonus.
    /// </summary>
    [SerializeField]
    private float populationFromBlockIntegrationModifier = 0;
    
    /// <summary>
    /// Cached result of RecalculatePopulationFromBlock, read through
    /// PopulationGrowBlockIntegrationBonus.
    /// </summary>
    private float populationGrowBlockIntegrationBonus = 0;
    
    public PlayerPopulation(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) : base(mappingType, owner) {}
    public PlayerPopulation(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        PopulationGrow = info.GetSingle(POPULATION_GROWTH);
        PopulationGrowMod = info.GetSingle(POPULATION_GROWTH_MOD);

        // Assigning through the property triggers a recalculation from the current block, but the
        // next line overwrites the cached bonus with the stored value, so the saved bonus is what
        // remains.
        PopulationFromBlockIntegrationModifier = info.GetSingle(POPULATION_BLOCK_INTEGRATION_MODIFIER);
        populationGrowBlockIntegrationBonus = info.GetSingle(POPULATION_BLOCK_INTEGRATION_BONUS);
    }

    public float PopulationGrow
    {
        get{ return populationGrow; }
        private set{ populationGrow = value; }
    }

    /// <summary>
    /// The getter always returns 0; assigning forwards the value to Owner.AddPopulation without
    /// storing it here.
    /// </summary>
    public int AddPopulationEqually
    {
        private get{ return 0; }
        set{ Owner.AddPopulation(value); }
    }

    public float PopulationGrowMod
    {
        get { return populationGrowMod; }
        set{ populationGrowMod = value; }
    }

    public float PopulationFromBlockIntegrationModifier
    {
        get{ return populationFromBlockIntegrationModifier; }
        // Every assignment refreshes the cached block bonus at once, so the modifier and the bonus
        // stay in step.
        set
        {
            populationFromBlockIntegrationModifier = value;
            RecalculatePopulationFromBlock();
        }
    }

    public float PopulationGrowBlockIntegrationBonus
    {
        get
        {
            // A zero modifier forces a zero bonus even when a nonzero bonus is cached, for example
            // one read from a save.
            if (populationFromBlockIntegrationModifier == 0)
                return 0;

            return populationGrowBlockIntegrationBonus;
        }
    }

    public float TotalPopulationGrow
    {
        get
        {
            return PopulationGrow + PopulationGrowMod;
        }
    }

    private Block PlayerBlock
    {
        get
        {
            return Owner.MemberOfBlock;
        }
    }

    private WarManager CurrentWarManager
    {
        get{ return GlobalManager.Instance.war; }
    }

    private GlobalPlayerEconomy PlayerEconomy
    {
        get { return Owner.Economy; }
    }

    private WorldEconomy GlobalEconomy
    {
        get { return GlobalManager.Instance.economy; }
    }

    private ParameterModifier EconomicDevelopmentModifier {get; set;}
    private ParameterModifier UnemploymentModifier {get; set;}
    private ParameterModifier BlockModifier {get; set;}
    private ParameterModifier WarModifier {get; set;}

    public override Type ModifierTypes 
    { 
        get { return typeof(PopulationModificators); }
    }

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);

        PlayerPopulation loadPopulation = playerSource.Population;
        ParameterValue = loadPopulation.ParameterValue;
        PopulationGrow = loadPopulation.PopulationGrow;
        PopulationGrowMod = loadPopulation.PopulationGrowMod;

        // Rebuilds PopulationGrow from the owner's current economy, block and wars after the
        // definition's values are copied in.
        CalculatePopulationGrow();
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);


        info.AddValue(POPULATION_GROWTH, PopulationGrow);
        info.AddValue(POPULATION_GROWTH_MOD, PopulationGrowMod);
        info.AddValue(POPULATION_BLOCK_INTEGRATION_MODIFIER, PopulationFromBlockIntegrationModifier);
        // Written through the getter, so a zero integration modifier saves the bonus as 0.
        info.AddValue(POPULATION_BLOCK_INTEGRATION_BONUS, PopulationGrowBlockIntegrationBonus);
    }

    public override bool CanShowModificatorIcons(ParameterModifierDynamic dynamicMod, GlobalPlayer selectedPlayer, PlayerProvince selectedProvince)
    {
        // Block-integrator effects get no icon; every other dynamic modifier does.
        if (dynamicMod.CurrEffect.ParameterToModify == BLOCK_INTEGRATOR)
            return false;

        return true;
    }

    /// <summary>
    /// For the block-integrator effect the bonus is computed from modifierValue on the fly, without
    /// touching the cached bonus; other effect names go to the base implementation.
    /// </summary>
    public override float GetBlockIntegratorValue(float modifierValue, string effectName)
    {
        if (effectName == BLOCK_INTEGRATOR)
        {
            return RecalculateBlock(modifierValue);
        }

        return base.GetBlockIntegratorValue(modifierValue, effectName);
    }

    /// <summary>
    /// Restores a previously saved growth value directly, bypassing the modifier calculation.
    /// </summary>
    public void ReloadPopulationGrow(float oldPopulaitonGrow)
    {
        PopulationGrow = oldPopulaitonGrow;
    }

    /// <summary>
    /// Refreshes only the unemployment and economic-development modifiers; PopulationGrow and the
    /// block and war modifiers are left as they are.
    /// </summary>
    public override void CalculateValue()
    {
        float unemployedGrow = PlayerEconomy.Unemployment.GetUnemplyedToPopulationGrow();
        SetModifierValue(unemployedGrow , UnemploymentModifier);

        SetModifierValue(PlayerEconomy.EconomicDevelopment.EDLevel.populationGrowModyfier, EconomicDevelopmentModifier);
    }

    /// <summary>
    /// Rebuilds PopulationGrow from scratch as the sum of what SetModifierValue returns for the
    /// four sources, so each call discards the previous growth; PopulationGrowMod is not part of
    /// this sum.
    /// </summary>
    public void CalculatePopulationGrow()
    {
        PopulationGrow = SetModifierValue
        (
            PlayerEconomy.EconomicDevelopment.EDLevel.populationGrowModyfier, EconomicDevelopmentModifier
        );

        float unemployedGrow = PlayerEconomy.Unemployment.GetUnemplyedToPopulationGrow();
        PopulationGrow += SetModifierValue(unemployedGrow , UnemploymentModifier);

        float blockBonus = 0;

        // Only the block leader receives the integration bonus; ordinary members and players
        // outside a block pass 0 to the block modifier.
        if (PlayerBlock != null )
        {
            if (PlayerBlock.Leader == Owner)
            {
                blockBonus = PopulationGrowBlockIntegrationBonus;
            }
        }

        PopulationGrow += SetModifierValue(blockBonus, BlockModifier);
        
        float warBonus = 0;
        // Each running war in which the owner takes part and whose progress for the owner is
        // negative adds warDefenderToPopulationGrow once; e.g. losing two wars with a setting of
        // 0.5 gives a war bonus of 1. Wars without a theatre are skipped.
        if (Owner.InWar)
        {
            foreach (War runWar in Owner.RunningWars)
            {
                if (runWar == null || runWar.Theatre == null)
                    continue;

                TheatreOfWar war = runWar.Theatre;
                TheatreParticipator participator = war.GetParticipator(Owner);
                if (participator != null)
                {
                    int warProgress = war.GetProgressForParticipator(participator);
                    if (warProgress < 0)
                        warBonus += CurrentWarManager.warDefenderToPopulationGrow;
                }
            }
        }
        PopulationGrow += SetModifierValue(warBonus, WarModifier);
    }

    public void RecalculatePopulationFromBlock()
    {
        populationGrowBlockIntegrationBonus = RecalculateBlock(populationFromBlockIntegrationModifier);
    }

    /// <summary>
    /// Returns 0 with no owner, no block, or an owner who is not the leader. Otherwise each other
    /// member's total growth is scaled by that member's population over the leader's and by
    /// modifier: member population 100, leader 200, member total growth 4, modifier 0.5 give |4 ×
    /// 0.5 × 0.5| = 1. Because of the absolute value, negative growth also adds a bonus, and only
    /// zero contributions are dropped.
    /// </summary>
    public float RecalculateBlock(float modifier)
    {
        if (Owner == null)
            return 0;

        Block block = Owner.MemberOfBlock;
        float fromBlock = 0;

        if (block != null)
        {
            if (block.Leader == Owner)
            {
                GlobalPlayer leader = block.Leader;
                float leaderPoplation = leader.Population.ParameterValue;

                foreach (GlobalPlayer player in block.PlayersInBlock)
                {
                    if (player == leader)
                        continue;

                    // Refreshing the member's growth first makes the bonus use its current
                    // TotalPopulationGrow; the member is not the leader, so its own block bonus
                    // comes out as 0.
                    player.Population.CalculatePopulationGrow();
                    float memberPopulationLeaderDifference = player.Population.ParameterValue / leaderPoplation;
                    float bonusForMember = Mathf.Abs(player.Population.TotalPopulationGrow * memberPopulationLeaderDifference * modifier);
                    if (bonusForMember > 0)
                        fromBlock += bonusForMember;
                }
            }
        }

        return fromBlock;
    }

    /// <summary>
    /// Indexes StaticModificator by the enum's integer values, so reordering PopulationModificators
    /// changes which modifier each property receives.
    /// </summary>
    protected override void OnAfterModifiersCreated()
    {
        EconomicDevelopmentModifier = StaticModificator[(int)PopulationModificators.EconomicDevelopment];
        UnemploymentModifier = StaticModificator[(int)PopulationModificators.Unemployed];
        BlockModifier = StaticModificator[(int)PopulationModificators.BlockBonus];
        WarModifier = StaticModificator[(int)PopulationModificators.WarDefender];
    }

    /// <summary>
    /// The declared order fixes the indexes used above: EconomicDevelopment 0, BlockBonus 1,
    /// Unemployed 2, WarDefender 3.
    /// </summary>
    public enum PopulationModificators {EconomicDevelopment, BlockBonus, Unemployed, WarDefender }
}
