/*
 * Manages an AI player's stock exchange on a timer. Each handled tick it opens the exchange when
 * the AI limit allows. While the exchange is open, it drops members that stopped paying, opened
 * their own exchange or put an embargo on it, then fills free slots with the other players
 * estimated to bring the most income. The income entries for other players are built in Initialize
 * and kept in step through the countries provider's player-created and player-removed events,
 * which OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StockExchangeHandler : ActionHandler
{
    /// <summary>
    /// Interval passed to the game timer's IsIntervalueHit.
    /// </summary>
    public int handlerInterval = 30;

    public StockExchangeHandler()
    {
        HandlerType = Type.StockExchangeHandler;
        handlerName = "Stock Exchange Handler";
    }

    private Timer GameTimer { get; set; }

    private bool ShouldHandle
    {
        get { return GameTimer.IsIntervalueHit(handlerInterval); }
    }

    private PlayerStockExchange PlayerStock { get; set; }

    private StockExchangeManager StockManager { get; set; }

    /// <summary>
    /// One entry per other player, holding the income estimate last computed for that player.
    /// </summary>
    private List<IncomeFromPlayer> PlayersIncomeList { get; set; }

    /// <summary>
    /// The list, timer, exchange references and event subscriptions are set only when
    /// GlobalManager.Instance exists.
    /// </summary>
    public override void Initialize(AIPlayer aiPlayer)
    {
        SetAIPlayer(aiPlayer);

        if (GlobalManager.Instance != null)
        {
            InitializePlayersList(GlobalManager.Instance.Countries.Gplayers);
            GameTimer = GlobalManager.Instance.timer;
            PlayerStock = CurrentPlayer.Economy.StockExchange;
            CountriesProvider countryProvider = GlobalManager.Instance.Countries;
            countryProvider.OnNewPlayerCreated += OnNewPlayerCreated;
            countryProvider.OnPlayerRemoved += OnPlayerDestroyed;
            StockManager = GlobalManager.Instance.StockExchange;
        }
    }

    public override void HandleAction()
    {
        if (!ShouldHandle)
        {
            return;
        }

        if (!PlayerStock.IsStockExchangeOpen)
        {
            // A negative AI limit means no limit. Otherwise the exchange opens only while fewer
            // exchanges exist than the limit; for example, a limit of 3 with 2 open allows one
            // more.
            if (StockManager.StockExchangeLimitForAI < 0 || (StockManager.StockExchangeList.Count < StockManager.StockExchangeLimitForAI))
            {
                if (PlayerStock.CanOpenStockExchange)
                {
                    PlayerStock.OpenStockExchange(false, true);
                }
            }
        }

        // Checked again, so an exchange opened just above is served on the same tick.
        if (PlayerStock.IsStockExchangeOpen)
        {
            RemoveUnwantedPlayersFromStock();
            AddNewMembers();
        }
    }

    /// <summary>
    /// The copy gets only the interval; it builds its own income list and subscriptions in
    /// Initialize.
    /// </summary>
    public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        GameObject newHandlerObject = new GameObject();
        StockExchangeHandler newHandler = newHandlerObject.AddComponent<StockExchangeHandler>();
        newHandler.handlerInterval = handlerInterval;
        newHandler.Initialize(aiPlayer);
        return newHandler;
    }

    /// <summary>
    /// New players join with an estimate of 0. Unlike InitializePlayersList, this does not check
    /// against the handler's own player.
    /// </summary>
    private void OnNewPlayerCreated(GlobalPlayer newPlayer)
    {
        IncomeFromPlayer newIncomeContainer = new IncomeFromPlayer(newPlayer);
        newIncomeContainer.EstimatedIncome = 0;
        PlayersIncomeList.Add(newIncomeContainer);
    }

    private void OnPlayerDestroyed(GlobalPlayer removedPlayer)
    {
        IncomeFromPlayer containerToRemove = PlayersIncomeList.Find(container => container.Player == removedPlayer);
        if (containerToRemove != null)
        {
            PlayersIncomeList.Remove(containerToRemove);
        }
    }

    /// <summary>
    /// Returns at once when all member slots are full. Otherwise it sorts the income list from the
    /// highest estimate down and adds eligible players in that order, until the allowed count is
    /// used up or no slot is left.
    /// </summary>
    private void AddNewMembers()
    {
        int currentMembersAmount = PlayerStock.Members.Count;
        int maxMembersAmount = PlayerStock.MemberSlotsAmount;
        if (currentMembersAmount >= maxMembersAmount)
        {
            return;
        }

        PlayersIncomeList.Sort(CompareIncome);
        int availableSlots = maxMembersAmount - currentMembersAmount;

        // When adding a member costs action points, the count is also capped by how many additions
        // the current points pay for. Example: 7 points at cost 3 allow 2 additions, so 4 free
        // slots drop to 2.
        int addMemberAPCost = PlayerStock.StockManager.AddMemberApCost;
        if (addMemberAPCost > 0)
        {
            int apAmount = CurrentPlayer.ActionPoints.ParameterValue;
            int maxMembersThroughAPAmount = Mathf.FloorToInt(apAmount / addMemberAPCost);
            availableSlots = Mathf.Clamp(availableSlots, 0, maxMembersThroughAPAmount);
        }

        // Players at war with this one, with an embargo on this exchange, with no positive
        // estimate, running their own exchange or already members are passed over without using up
        // a slot.
        for (int index = 0; index < PlayersIncomeList.Count; index++)
        {
            IncomeFromPlayer player = PlayersIncomeList[index];
            GlobalPlayer otherPlayer = player.Player;
            StockExchangeMemberSlot slot = PlayerStock.GetAvailableSlot();
            if (slot == null)
            {
                break;
            }

            if (otherPlayer == null || CurrentPlayer.InWarWith.Contains(otherPlayer))
            {
                continue;
            }

            if (otherPlayer.Economy.StockExchange.IsEmbargoActive(PlayerStock))
            {
                continue;
            }

            if (player.EstimatedIncome > 0 && !player.Player.Economy.StockExchange.IsStockExchangeOpen
                && PlayerStock.GetMember(otherPlayer) == null)
            {
                PlayerStock.AddMember(otherPlayer);
                availableSlots--;
            }

            if (availableSlots <= 0)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Sorts in descending order and refreshes both estimates on every comparison. After sorting,
    /// the compared entries hold the current EstimatedIncome values that AddNewMembers reads.
    /// </summary>
    private int CompareIncome(IncomeFromPlayer player, IncomeFromPlayer nextPlayer)
    {
        player.EstimatedIncome = CalculateEstimatedIncome(player.Player);
        nextPlayer.EstimatedIncome = CalculateEstimatedIncome(nextPlayer.Player);
        return nextPlayer.EstimatedIncome.CompareTo(player.EstimatedIncome);
    }

    /// <summary>
    /// Estimates what this exchange would earn from a player: this exchange's attraction for that
    /// player as a share of the player's total attraction, times the player's GDP and the money
    /// rate per GDP. Example: attraction 2 of a total of 8 gives 0.25; with GDP 1000 and rate 0.1,
    /// the result floors to 25. A player with no attraction entry for this exchange scores 0, and
    /// negative results clamp to 0.
    /// </summary>
    private int CalculateEstimatedIncome(GlobalPlayer otherPlayer)
    {
        PlayerStockExchange member = otherPlayer.Economy.StockExchange;
        var attractionDict = member.AttractionFactors;
        StockExchangeAttractionContainer selectedContainer;
        attractionDict.TryGetValue(PlayerStock, out selectedContainer);
        float attraction = selectedContainer != null ? selectedContainer.AttractionFactorValue : 0;
        float globalAttractionFactor = attraction / member.GlobalStockAttraction;
        int income = 0;
        float memberIncome = member.StockManager.GdpParticipationToMoney;
        int memberGdp = otherPlayer.Economy.GDP.ParameterValue;
        income = Mathf.FloorToInt(memberGdp * globalAttractionFactor * memberIncome);
        income = Mathf.Clamp(income, 0, Int32.MaxValue);
        return income;
    }

    /// <summary>
    /// Iterates from the end, so the remaining indices stay valid if RemoveMember shrinks the
    /// Members list.
    /// </summary>
    private void RemoveUnwantedPlayersFromStock()
    {
        List<StockExchangeMember> stockPlayersList = PlayerStock.Members;
        for (int index = stockPlayersList.Count - 1; index >= 0; index--)
        {
            StockExchangeMember member = stockPlayersList[index];
            PlayerStockExchange memberStock = member.PlayerMember.Economy.StockExchange;
            if (member.IncomeFromMember <= 0 || memberStock.IsStockExchangeOpen || memberStock.IsEmbargoActive(PlayerStock))
            {
                PlayerStock.RemoveMember(member.PlayerMember);
            }
        }
    }

    /// <summary>
    /// Creates an entry with an estimate of 0 for every player except this handler's own.
    /// </summary>
    private void InitializePlayersList(List<GlobalPlayer> playersLits)
    {
        PlayersIncomeList = new List<IncomeFromPlayer>();
        for (int index = 0; index < playersLits.Count; index++)
        {
            GlobalPlayer currentPlayer = playersLits[index];
            if (currentPlayer == CurrentPlayer)
            {
                continue;
            }

            IncomeFromPlayer newContainer = new IncomeFromPlayer(currentPlayer);
            newContainer.EstimatedIncome = 0;
            PlayersIncomeList.Add(newContainer);
        }
    }

    /// <summary>
    /// Unsubscribes the event handlers added in Initialize, so a destroyed handler no longer
    /// receives player changes.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (GlobalManager.Instance != null && GlobalManager.Instance.Countries != null)
        {
            CountriesProvider countryProvider = GlobalManager.Instance.Countries;
            countryProvider.OnNewPlayerCreated -= OnNewPlayerCreated;
            countryProvider.OnPlayerRemoved -= OnPlayerDestroyed;
        }
    }

    /// <summary>
    /// Pairs a player with its latest income estimate. The player is fixed at construction;
    /// CompareIncome rewrites the estimate.
    /// </summary>
    private class IncomeFromPlayer
    {
        private GlobalPlayer player;
        public IncomeFromPlayer(GlobalPlayer player)
        {
            this.player = player;
        }

        public GlobalPlayer Player
        {
            get { return player; }
        }

        public int EstimatedIncome { get; set; }
    }
}
