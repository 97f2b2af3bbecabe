/*
 * Raises the human player's domestic side notifications once per game day. DailyUpdate first
 * tracks block members who might leave the player's block. It then runs a set of condition checks,
 * each paired with an icon type, through the base class's HandleSingleNotification. Last come the
 * stock exchange and bankruptcy warnings, which keep their own notification objects. These stored
 * objects stop a second copy from being pushed while one is still live: a new one is created only
 * when none exists or the previous one has expired. Thresholds come from Conditions.
 */
using System.Collections.Generic;
using UnityEngine;

public class InternalNotificationsHandler : NotificationHandlerBase
{
    #region Fields

    /// <summary>
    /// Current bankruptcy warning; null until the first one is raised.
    /// </summary>
    private NearBankruptcyNotification nearBankruptcyNotification = null;

    private StockExchangeLowIncomNotification stockLowIncomNotification = null;

    /// <summary>
    /// One leave-block notification per block member, so each member is warned at most once until
    /// its entry is removed.
    /// </summary>
    private Dictionary<GlobalPlayer, LeaveBlockNotification> leaveBlockNotificationsDicitonary = new Dictionary<GlobalPlayer, LeaveBlockNotification>();

    #endregion

    public InternalNotificationsHandler()
    {
        SetReferences();
    }

    public override void DailyUpdate()
    {
        ToggleLeaveBlockNotifications();

        ToggleInternalNotifications();
    }

    private void ToggleInternalNotifications()
    {
        HandleInternalNotification(IconNotificationType.NEGATIVE_GDP, GDPIsNegative);

        HandleInternalNotification(IconNotificationType.HIGH_UNEMPLOYMENT, UnemploymentIsHigh);

        HandleInternalNotification(IconNotificationType.ELECTION_INCOMING, ElectionsSoon);

        HandleInternalNotification(IconNotificationType.LOAN_INCOMING, LoanIncoming);

        HandleInternalNotification(IconNotificationType.INCREASE_ECONOMY_PROFILE, ShouldIncreaseEconomyProfile);

        HandleInternalNotification(IconNotificationType.MISSING_ECONOMY_PROFILE, MissingStuffForEconomyProfile);

        HandleInternalNotification(IconNotificationType.STOCK_EXCHANGE_SLOT, IsStockExchangeSlotAvailable);

        HandleInternalNotification(IconNotificationType.HIGHEST_UNHAPPY, IsHighestUnhappyAvailable);

        HandleSingleNotification(GameNotificationCategory.PROGRAM, IconNotificationType.BLOCK_INTEGRATOR_IMPLEMENTATION, IsImplementingIntegrator);

        HandleSingleNotification(GameNotificationCategory.PROGRAM, IconNotificationType.EMPTY_PROJECT_SLOT, IsProjectSlotAvailable);

        HandleSingleNotification(GameNotificationCategory.WAR, IconNotificationType.ENVIROMENT_NUKE_DAMAGE, IsEnviromentDamagedByNukes);

        // The check itself is passed as the notification's condition, so its UpdateState expires
        // it once the check turns false.
        if (IsStockExchangePercentageLow())
        {
            if (stockLowIncomNotification == null || stockLowIncomNotification.HasExpired)
            {
                stockLowIncomNotification = new StockExchangeLowIncomNotification(IsStockExchangePercentageLow);
                CurrentNotificationCenter.PushNotification(stockLowIncomNotification);
            }
        }

        CheckBankruptcyIsNear();
    }

    private bool PoliticalSystemWillBeChanged()
    {
        return false;
    }

    #region HELP_Methods

    /// <summary>
    /// Shorthand for checks in the internal-info category. Checks in the other categories call
    /// HandleSingleNotification directly.
    /// </summary>
    private void HandleInternalNotification(IconNotificationType iconType, CheckCondition conditionCheck)
    {
        HandleSingleNotification(GameNotificationCategory.INTERNAL_INFO, iconType, conditionCheck);
    }

    private bool IsHighestUnhappyAvailable()
    {
        var totalUnhappy = HumanPlayer.TotalUnhappy;
        // Clamps the level to 0..1 before comparing, so any level of at least 1% counts: 0.005
        // does not, while 1.7 clamps to 1 and does.
        return totalUnhappy.ProvinceWithHighestUnhappyLevel != null && Mathf.Clamp01(totalUnhappy.HighestUnhappyLevel) >= 0.01f;
    }

    private bool IsStockExchangeSlotAvailable()
    {
        var stockEx = HumanEconomy.StockExchange;
        bool availSlot = stockEx.IsStockExchangeOpen && stockEx.GetAvailableSlotNumber() > 0 ? true : false;
        return availSlot;
    }

    private bool CheckBankruptcyIsNear()
    {
        // The allowed debt is the world's maximum debt-to-GDP share scaled by the political
        // system's deficit modifier. For example, 60 times 1.5 allows 90, and with a threshold of
        // 0.8 a debt share of 72 or more counts as near.
        var maxPercentOfDebt = GlobalManager.Instance.economy.debtMaxPercentOfGdp * HumanPlayer.PoliticSystem.possibleDeficitModifier;
        var debtPersentage = HumanEconomy.DebtPercentage;
        bool isNear = debtPersentage / maxPercentOfDebt >= Conditions.NearBankruptcy;

        if (isNear)
        {
            if (nearBankruptcyNotification == null || nearBankruptcyNotification.HasExpired)
            {
                nearBankruptcyNotification = new NearBankruptcyNotification(HumanPlayer);
                CurrentNotificationCenter.PushNotification(nearBankruptcyNotification);
            }
        }
        return isNear;
    }

    private bool UnemploymentIsHigh()
    {
        return HumanEconomy.Unemployment.ParameterValue >= Conditions.HighUnemployment;
    }
    
    private bool GDPIsNegative()
    {
        return HumanEconomy.GDP.TotalGdpGrow < 0;
    }

    private bool TradeEfficiencyIsLow()
    {
        return HumanEconomy.ExportEffiency < HumanEconomy.EconomicDevelopment.EDLevel.minTradeEffiency;
    }

    private bool ElectionsSoon()
    {
        // Compares the days left until the voting month against the warning window; for example,
        // 20 days with a window of 30 raises the icon.
        int daysUntilElections = GameTimer.GetDaysToGivenMonth(HumanPlayer.MonthWhenWillBeVoting);

        return daysUntilElections <= Conditions.DaysBeforeElection;
    }
    
    private bool LoanIncoming()
    {
        var humanEconomy = HumanEconomy;
        var monthlyExpenses = humanEconomy.Money.GetTotalMonthyCost();
        var monthlyIncome = humanEconomy.Money.GetTotalMonthyIncome();
        var currentMoneyValue = humanEconomy.Money.ParameterValue;
        // Projects next month's balance as current money plus monthly income minus monthly costs.
        // For example, 100 + 50 - 200 = -50 is negative, so a loan is predicted.
        var moneyToAdd = currentMoneyValue + monthlyIncome - monthlyExpenses;
        return moneyToAdd < 0;
    }
    
    private bool IsImplementingIntegrator()
    {
        return GlobalManager.Instance.blocks.CurrentBlockIntegrator != null;
    }
    
    private bool IsProjectSlotAvailable()
    {
        var programs = HumanPlayer.Programs;
        return programs.AvailableSlots > 0;
    }
    
    private bool ShouldIncreaseEconomyProfile()
    {
        var worldEconomy = CurrentGlobalManager.economy;
        var humanEconomy = HumanEconomy;
        IndustryLevel indLevel = worldEconomy.GetNextIndustryLevel(humanEconomy.CurrentIndustryLevel.type);
        // When there is no next industry level there is nothing to upgrade to, and the hint stays
        // off.
        if (indLevel == null)
        {
            return false;
        }

        return humanEconomy.CheckIfMeetsRequirements(indLevel);
    }

    private bool MissingStuffForEconomyProfile()
    {
        var humanEconomy = HumanEconomy;
        var humanEconomyProfile = humanEconomy.CurrentIndustryLevel;
        // Fires when the player no longer meets the requirements of the industry level already
        // held.
        return !humanEconomy.CheckIfMeetsRequirements(humanEconomyProfile);
    }

    private bool IsStockExchangePercentageLow()
    {
        var stockEx = HumanPlayer.Economy.StockExchange;
        // A closed exchange never counts as low, whatever its percentage.
        return stockEx.IsStockExchangeOpen && stockEx.GlobalStockExchangeValuePercentage <= Conditions.StockExchangeLowPercentage;
    }

    private bool IsEnviromentDamagedByNukes()
    {
        var enviroment = GlobalManager.Instance.CurrentEnvironment;
        // The icon stays on as long as the current environment state links to a previous one.
        return enviroment.CurrentState.PreviousState != null;
    }

    private void ToggleLeaveBlockNotifications()
    {
        var playerBlock = HumanPlayer.MemberOfBlock;
        if (playerBlock != null)
        {
            HandleBlockMembers(playerBlock);
        }
        else if (leaveBlockNotificationsDicitonary.Count > 0)
        {
            leaveBlockNotificationsDicitonary.Clear();
        }
    }

    private void HandleBlockMembers(Block playerBlock)
    {
        var leader = playerBlock.Leader;
        foreach (var blockMember in playerBlock.PlayersInBlock)
        {
            // The human player and the leader are never candidates. Members already tracked fall
            // through to the else branch instead.
            if (blockMember != HumanPlayer &&
                blockMember != leader && !leaveBlockNotificationsDicitonary.ContainsKey(blockMember))
            {
                float relation = CurrentRelationsManager.GetPlayerRelation(blockMember, leader);
                float chanceToLeave = CurrentBlockManager.ChanceToLeaveBlock(playerBlock, relation);
                // A member is warned when its leave chance, derived from its relation with the
                // leader, reaches the center's threshold; for example, a chance of 0.4 against a
                // threshold of 0.3 raises it.
                if (chanceToLeave >= CurrentNotificationCenter.Conditions.LeaveBlockRelationPercent)
                {
                    var notification = new LeaveBlockNotification(blockMember, playerBlock);
                    leaveBlockNotificationsDicitonary.Add(blockMember, notification);
                    CurrentNotificationCenter.PushNotification(notification);
                }
            }
            else if (leaveBlockNotificationsDicitonary.ContainsKey(blockMember))
            {
                var notification = leaveBlockNotificationsDicitonary[blockMember];
                // Dropping an expired entry lets that member be warned again from the next daily
                // update.
                if (notification.HasExpired)
                {
                    leaveBlockNotificationsDicitonary.Remove(blockMember);
                }
            }
        }
    }

    /// <summary>
    /// Per-member variant that warns for any nonzero leave chance rather than comparing it to the
    /// threshold.
    /// </summary>
    private void HandleSingleBlockMember(Block playerBlock, GlobalPlayer blockLeader, GlobalPlayer blockMember)
    {
        var relation = CurrentRelationsManager.GetPlayerRelation(blockMember, blockLeader);
        float chanceToLeave = CurrentBlockManager.ChanceToLeaveBlock(playerBlock, relation);
        if (chanceToLeave != 0)
        {
            var notification = new LeaveBlockNotification(blockMember, playerBlock);
            leaveBlockNotificationsDicitonary.Add(blockMember, notification);
            CurrentNotificationCenter.PushNotification(notification);
        }
    }

    #endregion
}
