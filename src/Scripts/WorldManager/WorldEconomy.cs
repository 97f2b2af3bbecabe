/*
 * Holds a scenario's economic tuning (level lists, tax, trade and unemployment curves, debt
 * constants) and answers queries from it, mostly by evaluating a curve or looking up a list. Start
 * registers it with the global timer for daily ticks. Each tick recomputes the world growth for
 * the current day as a sum of sine cycles and re-sorts the players by GDP, highest first. That
 * sorted list feeds the star rating, which maps a player's rank onto the economyStarLevels
 * thresholds. Loan size is capped by the debt room the player has left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World economy of a scenario: the rules the players' economic parameters read
/// (industry and ED levels, taxes, trade, unemployment, debt) and the world conjuncture.
/// </summary>
public class WorldEconomy : MonoBehaviour, ITick
{
    /// <summary>
    /// Read once in Start, so changing it later does not move an instance that is already
    /// registered.
    /// </summary>
    public static TimerLoop.Type timerLoopType = TimerLoop.Type.DailyUpdate;

    [Serializable]
    public class EconomyCycle
    {
        public float amplitude;
        /// <summary>
        /// A cycle with period 0 is left out of the sum instead of dividing by zero.
        /// </summary>
        public float periodInDays = 365;
        public float phaseInDays;
    }

    [Header("Levels")]
    public List<IndustryLevel> industryLeveles = new List<IndustryLevel>();
    public List<EDlevel> edLeveles = new List<EDlevel>();

    [Header("GDP")]
    public float gdpDefaultGrow;
    [Tooltip("World grow of a day = invisibleSinModifier * sum of the cycles; the chart shows the sum alone")]
    public List<EconomyCycle> worldEconomyCycles = new List<EconomyCycle>();
    public float invisibleSinModifier = 1;
    /// <summary>
    /// Ascending rank thresholds, as fractions of the player list. Their count is the highest star
    /// rating, 5 with these defaults.
    /// </summary>
    [SerializeField]
    private float[] economyStarLevels = new float[] { 0.2f, 0.4f, 0.6f, 0.8f, 1f };

    [Header("Taxes (x - tax rate)")]
    public AnimationCurve taxesToMoneyIncome = new AnimationCurve();
    public AnimationCurve taxesToGdpGrow = new AnimationCurve();
    public AnimationCurve taxesToUnheappy = new AnimationCurve();

    [Header("Trade")]
    public float tradeImportExportModifier = 1;
    public float tradeInBlockBonus;
    public float tradeDistanceMin;
    public float tradeDistanceMax;
    public float tradeDistanceModyfier;

    [Header("Unemployment")]
    [Tooltip("x - GDP grow above the ED level's minimum, y - unemployment change")]
    public AnimationCurve gdpLeakToUnemployedGrow = new AnimationCurve();
    [Tooltip("x - unemployment, y - population grow")]
    public AnimationCurve unemployedToPopulationGrow = new AnimationCurve();
    public float maximumUnemployedChanges;
    public float hightUneployesUnheappyMod;

    [Header("Debt")]
    public float debtMaxPercentOfGdp = 1;
    public float debtMonthIntres;
    [Tooltip("loan packet as a part of GDP")]
    public float loanPacketPercentOfGdp = 0.1f;
    public WorldEvent bankruptcyEvent = new WorldEvent();
    public string insolvencyHaveBankrupcyKey = "INSOLVENCY_HAVE_BANKRUPTCY";

    [Header("Provinces")]
    public float provinceMinPopulationValue = 1;
    public float provinceMinGDPValue = 1;
    public float resourcesInProvinceMultiplayer = 1;

    /// <summary>
    /// Holds the same players as the countries list in its own order. It is refilled only when the
    /// count changes or an update is forced.
    /// </summary>
    private List<GlobalPlayer> playersByEconomy = new List<GlobalPlayer>();

    public float WorldGrow { get; private set; }

    public List<GlobalPlayer> PlayersByEconomy
    {
        get { return playersByEconomy; }
    }

    public int StarLevelsMax
    {
        get { return economyStarLevels.Length; }
    }

    void Start()
    {
        foreach (IndustryLevel level in industryLeveles)
        {
            level.LoadLocalization();
        }
        foreach (EDlevel level in edLeveles)
        {
            level.LoadLocalization();
        }
        bankruptcyEvent.LoadLocalization();

        // From here on the timer calls Tick on each daily update.
        GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
    }

    public void Tick()
    {
        GetWorldEconomySimulationState();
        UpdateTopEconomyList(false);
    }

    #region World grow

    public float GetWorldEconomySimulationForDay(float day)
    {
        float result = 0.0f;
        foreach (EconomyCycle cycle in worldEconomyCycles)
        {
            if (cycle.periodInDays != 0)
            {
                // Example: amplitude 2, period 365, phase 0 and day 91.25 give 2 * sin(pi/2) = 2.
                result += cycle.amplitude * Mathf.Sin(2.0f * Mathf.PI * (day + cycle.phaseInDays) / cycle.periodInDays);
            }
        }

        return result * invisibleSinModifier;
    }

    /// <summary>
    /// Sets the world grow of the current day (the simulation depends on the day only, so a loaded game gets it back).
    /// </summary>
    public float GetWorldEconomySimulationState()
    {
        WorldGrow = GetWorldEconomySimulationForDay(GlobalManager.Instance.timer.GetCurentTime());
        return WorldGrow;
    }

    public void UpdateTopEconomyList(bool forceUpdate)
    {
        List<GlobalPlayer> players = GlobalManager.Instance.Countries.Gplayers;
        // A change in player count empties the cached list so it is refilled below. Otherwise the
        // existing entries are only re-sorted, since GDPs move every day.
        if (forceUpdate || PlayersByEconomy.Count != players.Count)
        {
            PlayersByEconomy.Clear();
        }
        if (PlayersByEconomy.Count == 0)
        {
            PlayersByEconomy.AddRange(players);
        }
        // List.Sort is not stable, so players with equal GDP may swap places between ticks.
        PlayersByEconomy.Sort(ComparePlayersEconomy);
    }

    public int GetPlayerEconomyPartitionIndex(GlobalPlayer player)
    {
        // A player not in the list gives index -1, which Clamp01 turns into position 0, the top
        // rank.
        int playerIndex = PlayersByEconomy.IndexOf(player);
        float normalizedPosition = Mathf.Clamp01((float)playerIndex / (float)PlayersByEconomy.Count);
        // Example with 10 players and the default thresholds: index 0 gives 0.0 < 0.2, so 5 stars;
        // index 3 gives 0.3, first below 0.4 at i = 1, so 4; index 9 gives 0.9 < 1 at i = 4, so 1.
        for (int i = 0; i < economyStarLevels.Length; i++)
        {
            if (normalizedPosition < economyStarLevels[i])
            {
                return StarLevelsMax - i;
            }
        }
        // Reached when no threshold is above the position, for example when the last threshold is
        // set below 1. It gives the lowest rating.
        return 1;
    }

    private int ComparePlayersEconomy(GlobalPlayer currentPlayer, GlobalPlayer nextPlayer)
    {
        int currentGdp = currentPlayer.Economy.GDP.ParameterValue;
        // The arguments are compared in reverse so that higher GDP sorts first.
        return nextPlayer.Economy.GDP.ParameterValue.CompareTo(currentGdp);
    }

    #endregion

    #region Levels

    public IndustryLevel GetIndustryLevel(IndustryLevel.Type type)
    {
        return industryLeveles.Find(level => level.type == type);
    }

    public IndustryLevel GetIndustryLevelById(string id)
    {
        return industryLeveles.Find(level => level.id == id);
    }

    /// <summary>
    /// The level above the given type (or below it when previous is true), null when there is none.
    /// </summary>
    public IndustryLevel GetNextIndustryLevel(IndustryLevel.Type type, bool previous = false)
    {
        // The neighbour is found by the enum's number plus or minus one, so a number with no level
        // in the list gives null.
        int nextType = (int)type + (previous ? -1 : 1);
        return industryLeveles.Find(level => (int)level.type == nextType);
    }

    /// <summary>
    /// The ED level after the given one; the highest level is its own next.
    /// </summary>
    public EDlevel NextEDlevel(EDlevel current)
    {
        int index = edLeveles.IndexOf(current);
        // Example: with three levels, index 2 gives Min(3, 2) = 2, the last level again. A level
        // not in the list has index -1 and gives the first level.
        return edLeveles[Mathf.Min(index + 1, edLeveles.Count - 1)];
    }

    #endregion

    #region Taxes, trade, unemployment

    public float GetMoneyIncomeFromTaxes(float taxRate)
    {
        return taxesToMoneyIncome.Evaluate(taxRate);
    }

    public float GetBonusFromTaxes(float taxRate)
    {
        return taxesToGdpGrow.Evaluate(taxRate);
    }

    public float GetUnheappyModFromTaxes(float taxRate)
    {
        return taxesToUnheappy.Evaluate(taxRate);
    }

    /// <summary>
    /// GDP grow lost when the export efficiency is below the minimum of the ED level.
    /// </summary>
    public float GetBonusFromTradeEff(EDlevel edLevel, PlayerTrade tradeEfficiency)
    {
        // Efficiency at or above the minimum gives 0. Below it the full loss applies, however far
        // below it is.
        if (tradeEfficiency.ParameterValue < edLevel.minTradeEffiency)
        {
            return edLevel.gdpLoseInLowExport;
        }

        return 0.0f;
    }

    public float GetUnemplyedGrowFromGdpLeak(float leak)
    {
        return gdpLeakToUnemployedGrow.Evaluate(leak);
    }

    public float GetUnemplyedToPopulationGrow(float unemployed)
    {
        return unemployedToPopulationGrow.Evaluate(unemployed);
    }

    #endregion

    #region Debt

    /// <summary>
    /// A loan of loanPacketPercentOfGdp of the player's GDP, no more than the debt the player may still take.
    /// </summary>
    public int GetLoanPacket(GlobalPlayer player)
    {
        GlobalPlayerEconomy economy = player.Economy;
        int gdp = economy.GDP.ParameterValue;
        // Example: GDP 1000, debtMaxPercentOfGdp 1 and modifiers 1.2 and 1 give maxDebt 1200. The
        // packet at 0.1 is 100. With a debt of 1150 only 50 is lent.
        float maxDebt = gdp * debtMaxPercentOfGdp * player.PoliticSystem.possibleDeficitModifier * economy.Debt.DebtLimitMod;
        int packet = Mathf.FloorToInt(gdp * loanPacketPercentOfGdp);

        // The inner Max keeps the upper bound at 0 or more when the debt already passes the limit,
        // so the loan is never negative.
        return Mathf.Clamp(packet, 0, Mathf.Max(0, Mathf.FloorToInt(maxDebt) - economy.Debt.ParameterValue));
    }

    public WorldEvent GetBanckucyEvent(GlobalPlayer player)
    {
        // Each call hands out its own copy tagged with the player, so the shared template's
        // eventPlayer is not set here.
        WorldEvent copyEvent = bankruptcyEvent.GetCopy();
        copyEvent.eventPlayer = player;
        return copyEvent;
    }

    #endregion
}
