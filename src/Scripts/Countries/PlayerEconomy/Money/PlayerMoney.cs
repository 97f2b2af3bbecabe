/*
 * A player's integer money parameter, plus the monthly income and cost figures built from the
 * economy, the army, the nuclear potential and the block. Setting ParameterValue below zero moves
 * the shortfall into debt. GetTotalMonthyIncome and GetTotalMonthyCost sum their parts, optionally
 * writing each one to an UpperMenuElement tooltip, and GetMoneyBillanse subtracts the costs from
 * the income. The block maintenance modifier is stored, and through RecalculateGdpFromBlock it
 * becomes the bonus that raises the leader's block cost; both are saved by GetObjectData.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class PlayerMoney : IntParameter
{
    public const string BLOCK_INTEGRATOR = "BlockMaintenanceMoneyModifier";

    private const string ITERATIVE_MONEY = "ITERATIVE_MONEY";
    private const string BLOCK_MAINTENANCE_MODIFIER = "BLOCK_MAINTENANCE_MODIFIER";
    private const string BLOCK_MAINTENANCE_BONUS = "BLOCK_MAINTENANCE_BONUS";

    [SerializeField]
    private int iterativeAddedMoneyPerMonth = 0;
    [SerializeField]
    private float blockMaintenanceMoneyModifier = 0.0f;
    /// <summary>
    /// Not serialized by Unity. It is set only by RecalculateGdpFromBlock and by the serialization
    /// constructor.
    /// </summary>
    private float blockMaintenanceBlockIntegrationBonus = 0.0f;

    #region Properties

    public PlayerMoney(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner)
        : base(mappingType, owner)
    {
    }

    public PlayerMoney(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        IterativeAddedMoneyPerMonth = info.GetInt32(ITERATIVE_MONEY);
        // The setter recalculates the bonus first, and the next line then overwrites it with the
        // saved value.
        BlockMaintenanceMoneyModifier = info.GetSingle(BLOCK_MAINTENANCE_MODIFIER);
        blockMaintenanceBlockIntegrationBonus = info.GetSingle(BLOCK_MAINTENANCE_BONUS);
    }

    /// <summary>
    /// Money never goes below zero: what is missing is borrowed (the debt grows by it).
    /// </summary>
    public override int ParameterValue
    {
        get
        {
            // Returns the stored value of the base class directly.
            return currentValue;
        }
        set
        {
            // For example, setting -30 raises the debt by 30 and stores 0. Without an owner, an
            // economy or a debt, the negative value is passed to the base as it is.
            if (value < 0 && Owner != null && PlayerEconomy != null && PlayerEconomy.Debt != null)
            {
                PlayerEconomy.Debt.ParameterValue -= value;
                value = 0;
            }

            base.ParameterValue = value;
        }
    }

    /// <summary>
    /// Money added every month by running effects (negative when they take money).
    /// </summary>
    public int IterativeAddedMoneyPerMonth
    {
        get { return iterativeAddedMoneyPerMonth; }
        set { iterativeAddedMoneyPerMonth = value; }
    }

    public float BlockMaintenanceMoneyModifier
    {
        get { return blockMaintenanceMoneyModifier; }
        set
        {
            blockMaintenanceMoneyModifier = value;
            RecalculateGdpFromBlock();
        }
    }

    public float BlockMaintenanceBlockIntegrationBonus
    {
        get
        {
            if (blockMaintenanceMoneyModifier == 0)
            {
                return 0.0f;
            }

            // A zero modifier reports 0 even if the field still holds a bonus.
            return blockMaintenanceBlockIntegrationBonus;
        }
    }

    private GlobalPlayerEconomy PlayerEconomy
    {
        get { return Owner.Economy; }
    }

    #endregion

    #region Saving

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);

        info.AddValue(ITERATIVE_MONEY, IterativeAddedMoneyPerMonth);
        info.AddValue(BLOCK_MAINTENANCE_MODIFIER, BlockMaintenanceMoneyModifier);
        // Saves the value of the gated property, not the field.
        info.AddValue(BLOCK_MAINTENANCE_BONUS, BlockMaintenanceBlockIntegrationBonus);
    }

    #endregion

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);

        PlayerMoney money = playerSource.Money;

        // Goes through the override, so a negative amount in the source turns into debt.
        this.ParameterValue = money.ParameterValue;
        this.IterativeAddedMoneyPerMonth = money.IterativeAddedMoneyPerMonth;
        // The setter also recalculates the bonus.
        this.BlockMaintenanceMoneyModifier = money.BlockMaintenanceMoneyModifier;
    }

    public override float GetBlockIntegratorValue(float modifierValue, string effectName)
    {
        if (effectName == BLOCK_INTEGRATOR)
        {
            return RecalculateBlock(modifierValue);
        }

        return base.GetBlockIntegratorValue(modifierValue, effectName);
    }

    public void RecalculateGdpFromBlock()
    {
        blockMaintenanceBlockIntegrationBonus = RecalculateBlock(blockMaintenanceMoneyModifier);
    }

    public float RecalculateBlock(float modifier)
    {
        // Returns the modifier unchanged. The bonus is therefore equal to the modifier, and
        // GetBlockIntegratorValue returns the raw value for BLOCK_INTEGRATOR.
        return modifier;
    }

    /// <summary>
    /// Interest of the debt for a month.
    /// </summary>
    public int GetMonthlyCosts()
    {
        return PlayerEconomy.Debt.GetMonthlyCosts();
    }

    /// <summary>
    /// The block leader pays the maintenance of the other members: a part of their GDP.
    /// </summary>
    public int GetBlockMonthCost()
    {
        Block block = Owner.MemberOfBlock;
        if (block == null || block.Leader != Owner)
        {
            return 0;
        }

        // Each member's share is truncated, and the bonus then raises the total. For example, a
        // percentage of 0.05 with member GDPs of 1000 and 610 gives 50 + 30 = 80, and a bonus of
        // 0.25 adds 20, for 100.
        float percentOfGdp = GlobalManager.Instance.blocks.maintenceMoneyPercentGPD;
        int cost = 0;
        foreach (GlobalPlayer member in block.PlayersInBlock)
        {
            if (member != Owner)
            {
                cost += (int)(percentOfGdp * member.Economy.GDP.ParameterValue);
            }
        }
        cost += Mathf.RoundToInt(cost * BlockMaintenanceBlockIntegrationBonus);

        return cost;
    }

    /// <summary>
    /// Taxes and stock exchange incomes of a month (the stock exchange pays its own).
    /// </summary>
    public int GetTotalMonthyIncome(UpperMenuElement tooltip = null)
    {
        int taxIncome = PlayerEconomy.TaxRate.GetIncome();

        PlayerStockExchange stockExchange = PlayerEconomy.StockExchange;
        // Adds the own exchange's estimate and the member income of each other exchange in the
        // participation list. Null entries and the own exchange are skipped, so the own income is
        // not counted twice.
        int stockIncome = stockExchange.EstimatedMoneyIncome;
        int participationIncome = 0;
        foreach (StockExchangeMember member in stockExchange.StockExchangeParticipation)
        {
            PlayerStockExchange otherStock = member.CurrentStockExchange;
            if (otherStock != null && otherStock != stockExchange)
            {
                participationIncome += otherStock.EstimatedMoneyIncomeForMember;
            }
        }

        if (tooltip != null)
        {
            // Income lines are added without the third argument that cost lines pass as true.
            tooltip.AddTooltipLine((int)UpperMenuMoney.IconTypes.taxIncome, taxIncome);
            tooltip.AddTooltipLine((int)UpperMenuMoney.IconTypes.stockExchangeEstimatedMoneyIncome, stockIncome);
            tooltip.AddTooltipLine((int)UpperMenuMoney.IconTypes.stockExchangeParticipationMembersIncome, participationIncome);
        }

        return taxIncome + stockIncome + participationIncome;
    }

    /// <summary>
    /// Costs of a month, less the money added every month by effects: the end of month takes this from the money.
    /// </summary>
    public int GetTotalMonthyCost(UpperMenuElement tooltip = null)
    {
        int debtCost = GetMonthlyCosts();
        int blockCost = GetBlockMonthCost();
        int projectCost = PlayerEconomy.ProjectMoneyTotalCost;
        // Owner.Army and Owner.NuclearPotential must not be null here.
        int armyCost = Owner.Army.ArmyCosts.GetArmyUpkeepCost();
        int warheadsCost = Owner.NuclearPotential.WarheadsMaintenanceCost;

        if (tooltip != null)
        {
            tooltip.AddTooltipLine((int)UpperMenuMoney.IconTypes.itereativeMoneyAdd, IterativeAddedMoneyPerMonth);
            tooltip.AddTooltipLine((int)UpperMenuMoney.IconTypes.debtCost, debtCost, true);
            tooltip.AddTooltipLine((int)UpperMenuMoney.IconTypes.blockCost, blockCost, true);
            tooltip.AddTooltipLine((int)UpperMenuMoney.IconTypes.ProjectMoneyTotalCost, projectCost, true);
            tooltip.AddTooltipLine((int)UpperMenuMoney.IconTypes.ArmyUpkeepCost, armyCost, true);
            tooltip.AddTooltipLine((int)UpperMenuMoney.IconTypes.warheadsCost, warheadsCost, true);
        }

        // Money added every month lowers the cost. Costs of 200 with 50 added give 150, while -30
        // added gives 230.
        return debtCost + blockCost + projectCost + armyCost + warheadsCost - IterativeAddedMoneyPerMonth;
    }

    public int GetMoneyBillanse()
    {
        // Both totals are computed again without a tooltip. For example, income 300 and cost 150
        // give a balance of 150.
        return GetTotalMonthyIncome() - GetTotalMonthyCost();
    }
}
