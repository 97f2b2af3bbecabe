/*
 * Holds one player's economic parameters and advances them each game tick. The constructor fetches
 * every parameter object once from a ParameterProvider. CalculateGrow runs the tick: trade,
 * resources, the industry-level requirement flags and GDP. On the last day of a month it also
 * applies tax income minus costs and updates unemployment, and it ends with an insolvency check
 * that can raise a bankruptcy event. The industry level is stored as an index into the global
 * economy's industryLeveles list: upward moves are gated by resource and HDI checks, and
 * SetIndustryLevel writes the index. SaveState/LoadState and the definition copy methods carry the
 * same state out and back in.
 */
using System;
using UnityEngine;

[Serializable]
public class GlobalPlayerEconomy : iSaver
{
    [SerializeField] private PlayerMoney money;
    [SerializeField] private PlayerDebt debt;
    [SerializeField] private PlayerGDP gdp;
    [SerializeField] private PlayerResources resources;
    [SerializeField] private bool industryLevelResourcesMeets;
    [SerializeField] private bool industryLevelHDIMeets;
    /// <summary>
    /// Index into GlobalManager.Instance.economy.industryLeveles. SwitchToIndustryLevel keeps it
    /// within 0..2, and the advance checks compare it with (int)IndustryLevel.Type, so the list
    /// index and the enum value are treated as the same number.
    /// </summary>
    [SerializeField] private int currentIndustryLevel;
    /// <summary>
    /// Not serialized by Unity, but it is written in SaveState and carried through the definition
    /// copy methods; nothing in this class computes it.
    /// </summary>
    private float curIndustryLevelToGDP;
    [SerializeField] private PlayerTrade exportEffiency;
    [SerializeField] private PlayerUnemployment unemployment;
    [SerializeField] private PlayerTaxes taxRate;
    [SerializeField] private int projectMoneyCost;
    [SerializeField] private int projectAPCost;
    [SerializeField] protected PlayerEconomicDevelopment economicDevelopment;
    [SerializeField] protected PlayerHDI hdi;
    [SerializeField] protected PlayerStockExchange stockExchange;

    /// <summary>
    /// Excluded from serialization, so it is set only by the constructor and cleared by Clear.
    /// Parameter lookups, ProjectMoneyTotalCost, save/load and the industry and debt code all
    /// dereference it.
    /// </summary>
    [NonSerialized] private GlobalPlayer playerOwner;

    /// <summary>
    /// playerOwner is assigned first because every GetParameter call passes it. Each result is
    /// requested as CUSTOM_CLASS and cast to its concrete type, so a provider returning a different
    /// type fails at the cast.
    /// </summary>
    public GlobalPlayerEconomy(GlobalPlayer player, ParameterProvider parametersProvider)
    {
        playerOwner = player;

        taxRate =
           (PlayerTaxes) parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_TAX_RATE,
               playerOwner, BaseParameter.ValueType.CUSTOM_CLASS);

        money =
            (PlayerMoney) parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_MONEY,
                playerOwner, BaseParameter.ValueType.CUSTOM_CLASS);

        debt =
            (PlayerDebt) parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_DEBT,
                playerOwner, BaseParameter.ValueType.CUSTOM_CLASS);

        gdp =
            (PlayerGDP) parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_GDP, playerOwner,
                BaseParameter.ValueType.CUSTOM_CLASS);

        resources =
            (PlayerResources) parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_RESOURCES, playerOwner,
                BaseParameter.ValueType.CUSTOM_CLASS);

        unemployment =
            (PlayerUnemployment) parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_UNEMPLOYMENT,
                playerOwner, BaseParameter.ValueType.CUSTOM_CLASS);

        hdi =
            (PlayerHDI) parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_HDI, playerOwner,
                BaseParameter.ValueType.CUSTOM_CLASS);

        exportEffiency =
            (PlayerTrade) parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_TRADE, playerOwner,
                BaseParameter.ValueType.CUSTOM_CLASS);

        stockExchange =
            (PlayerStockExchange)
                parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_STOCK_EXCHANGE,
                    playerOwner, BaseParameter.ValueType.CUSTOM_CLASS);

        economicDevelopment =
            (PlayerEconomicDevelopment)
                parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_ECONOMIC_DEVELOPMENT,
                    playerOwner, BaseParameter.ValueType.CUSTOM_CLASS);
    }

    public PlayerMoney Money
    {
        get { return money; }
    }

    public PlayerDebt Debt
    {
        get { return debt; }
    }

    /// <summary>
    /// Debt divided by GDP, refreshed by each CheckInsolvency pass that gets past its early return,
    /// or restored from a definition; SaveState does not write it.
    /// </summary>
    public float DebtPercentage { get; protected set; }

    public PlayerGDP GDP
    {
        get { return gdp; }
    }

    public PlayerResources NaturalResources
    {
        get { return resources; }
    }

    public bool IndustryLevelResourcesMeets
    {
        get { return industryLevelResourcesMeets; }
        private set => industryLevelResourcesMeets = value;
    }

    public bool IndustryLevelHDIMeets
    {
        get { return industryLevelHDIMeets; }
        private set => industryLevelHDIMeets = value;
    }

    public IndustryLevel CurrentIndustryLevel
    {
        // Looks the level up on every access; an index outside the list throws.
        get { return GlobalManager.Instance.economy.industryLeveles[currentIndustryLevel]; }
    }

    public float CurIndustryLevelToGDP
    {
        get { return curIndustryLevelToGDP; }
    }

    public PlayerTrade ExportEffiency
    {
        get { return exportEffiency; }
        set { exportEffiency = value; }
    }

    public PlayerUnemployment Unemployment
    {
        get { return unemployment; }
    }

    public PlayerTaxes TaxRate
    {
        get { return taxRate; }
    }

    public int ProjectMoneyCost
    {
        get { return projectMoneyCost; }
        // Negative costs are stored as 0; the AP cost setter below does the same.
        set { projectMoneyCost = (Mathf.Max(0, value)); }
    }

    public int ProjectMoneyTotalCost
    {
        // The base cost is scaled by the owner's modifier and truncated: cost 100 with mod 1.5
        // gives 150, cost 3 with mod 0.5 gives 1, and any negative product gives 0.
        get { return (int)Mathf.Max(0, ProjectMoneyCost * playerOwner.CustomSettings.ProjectMoneyCostMod); }
    }

    public int ProjectAPCost
    {
        get { return projectAPCost; }
        set { projectAPCost = Mathf.Max(0, value); }
    }

    public PlayerEconomicDevelopment EconomicDevelopment
    {
        get { return economicDevelopment; }
    }

    public PlayerHDI HDI
    {
        get { return hdi; }
    }

    public PlayerStockExchange StockExchange
    {
        get { return stockExchange; }
    }

    private NotificationCenter GameNotifications
    {
        get { return GlobalManager.Instance.notificationCenter; }
    }

    private GlobalPlayer HumanPlayer
    {
        get { return GlobalManager.Instance.Player; }
    }

    #region Фунции связанные с игроком

    /// <summary>
    /// Nulls every parameter and the owner, so any later member here that dereferences them throws
    /// until a new instance is built.
    /// </summary>
    public void Clear()
    {
        taxRate = null;
        money = null;
        debt = null;
        gdp = null;
        resources = null;
        unemployment = null;
        hdi = null;
        exportEffiency = null;
        stockExchange = null;
        economicDevelopment = null;
        playerOwner = null;
    }

    /// <summary>
    /// Computes GDP once at game start, before the first CalculateGrow.
    /// </summary>
    public void OnStart()
    {
        GDP.CalculateValue();
    }

    //Calls after starting all class of all players
    public void OnStartLate()
    {
        Unemployment.UpdateUmployedLevel();
    }

    public void StartNew()
    {
    }

    /// <summary>
    /// LoadState reads these values back in exactly this order, using ReadInt32 or ReadSingle for
    /// each one. Adding, removing or reordering a write without the matching read shifts every
    /// later field and corrupts the load. The owner's ProjectMoneyCostMod is stored here as well.
    /// </summary>
    public void SaveState(System.IO.BinaryWriter bw)
    {
        bw.Write(Money.ParameterValue);
        bw.Write(Debt.ParameterValue);
        bw.Write(Debt.DebtIntrestMod);
        bw.Write(Debt.DebtLimitMod);
        bw.Write(GDP.ParameterValue);
        bw.Write(GDP.GDPGrow);
        bw.Write(GDP.GDPGrowMod);
        bw.Write(NaturalResources.ParameterValue);
        bw.Write(NaturalResources.NaturalResourcesMod);
        bw.Write(GDP.PerCapita);
        bw.Write(ExportEffiency.ParameterValue);
        bw.Write(Unemployment.ParameterValue);
        bw.Write(Unemployment.UnemploymentGrow);
        bw.Write(Unemployment.UnemploymentGrowMod);
        bw.Write(TaxRate.FloatValue);
        bw.Write(TaxRate.TaxIncomeMod);
        bw.Write(ProjectMoneyCost);
        bw.Write(playerOwner.CustomSettings.ProjectMoneyCostMod);
        bw.Write(ProjectAPCost);
        bw.Write(HDI.HdiLevelBasic);
        bw.Write(HDI.HdiLevelMod);
        bw.Write(currentIndustryLevel);
        bw.Write(curIndustryLevelToGDP);
    }

    public void LoadState(System.IO.BinaryReader br)
    {
        // Mirrors SaveState field for field. GDP growth, GDP per capita and unemployment growth go
        // through their Reload/Set methods instead of direct assignment. ProjectMoneyCost passes
        // through its clamping setter, so a stored negative value loads as 0.
        Money.ParameterValue = br.ReadInt32();
        Debt.ParameterValue = br.ReadInt32();
        Debt.DebtIntrestMod = br.ReadSingle();
        Debt.DebtLimitMod = br.ReadSingle();
        GDP.ParameterValue = br.ReadInt32();
        GDP.ReloadGDPGrow(br.ReadSingle());
        GDP.GDPGrowMod = br.ReadSingle();
        NaturalResources.ParameterValue = br.ReadInt32();
        NaturalResources.NaturalResourcesMod = br.ReadSingle();
        GDP.SetGDPPerCapita(br.ReadSingle());
        ExportEffiency.ParameterValue = br.ReadSingle();
        Unemployment.ParameterValue = br.ReadSingle();
        Unemployment.ReloadUnemploymentGrow(br.ReadSingle());
        Unemployment.UnemploymentGrowMod = br.ReadSingle();
        TaxRate.FloatValue = br.ReadSingle();
        TaxRate.TaxIncomeMod = br.ReadSingle();
        ProjectMoneyCost = br.ReadInt32();
        playerOwner.CustomSettings.ProjectMoneyCostMod = br.ReadSingle();
        ProjectAPCost = br.ReadInt32();
        HDI.HdiLevelBasic = br.ReadInt32();
        HDI.HdiLevelMod = br.ReadInt32();
        currentIndustryLevel = br.ReadInt32();
        curIndustryLevelToGDP = br.ReadSingle();
    }

    #endregion

    #region Industry

    /// <summary>
    ///     Index == -1 - перейти к типу класса доходности чуть ниже.
    ///     Index == 1 - перейти к типу класса доходности чуть выше.
    /// </summary>
    /// <param name="direction">Direction.</param>
    public void SwitchToIndustryLevel(int direction)
    {
        // Only upward moves are gated by requirements; a downward move goes ahead whenever the
        // index is above 0.
        if (direction > 0)
        {
            if (!CheckIfCanAdvanceToNextIndustrialLevel())
            {
                return;
            }
        }

        var newIndustryLevel = currentIndustryLevel;

        // Clamps the target to 0..2. At 0 with direction -1, or with direction 0, the target
        // equals the current index and nothing is shown.
        if (direction > 0 && currentIndustryLevel < 2)
        {
            newIndustryLevel++;
        }
        else if (direction < 0 && currentIndustryLevel > 0)
        {
            newIndustryLevel--;
        }

        // The stored level is not changed here; only the program window for the target level is
        // opened.
        if (newIndustryLevel != currentIndustryLevel)
        {
            if (newIndustryLevel == 0)
            {
                GlobalManager.Instance.programs.ShowProgramWindow(playerOwner, null,
                    Program.ProgramType.industryToAgricultre);
            }
            else if (newIndustryLevel == 1)
            {
                GlobalManager.Instance.programs.ShowProgramWindow(playerOwner, null,
                    Program.ProgramType.industryToProduction);
            }
            else if (newIndustryLevel == 2)
            {
                GlobalManager.Instance.programs.ShowProgramWindow(playerOwner, null,
                    Program.ProgramType.industryToServices);
            }
        }
    }


    public bool CheckIfMeetsRequirements(IndustryLevel industryLevelToCheck)
    {
        // Both checks run regardless of the first result, unlike the short-circuit in
        // CheckIfCanAdvanceToNextIndustrialLevel.
        var resourcesMeet = NaturalResources.CheckIndustryLevelResources(industryLevelToCheck);
        var hdiLevelMeet = HDI.CheckIndustryLevelHDI(industryLevelToCheck);
        return resourcesMeet && hdiLevelMeet;
    }

    public bool CheckIfCanAdvanceToNextIndustrialLevel()
    {
        var nextIndustryLevel = GlobalManager.Instance.economy.GetNextIndustryLevel(CurrentIndustryLevel.type);
        // The next level counts only if it exists and its type value is above the current index.
        // The HDI check runs only when the resource check passes.
        if (nextIndustryLevel != null && (int) nextIndustryLevel.type > currentIndustryLevel)
        {
            return NaturalResources.CheckIndustryLevelResources(nextIndustryLevel) &&
                   HDI.CheckIndustryLevelHDI(nextIndustryLevel);
        }

        return false;
    }

    public Program GetNextIndustryLevelProgram()
    {
        // Maps the next level's type to its program; no next level, or a type not listed, returns
        // null.
        var nextIndustryLevel = GlobalManager.Instance.economy.GetNextIndustryLevel(CurrentIndustryLevel.type);
        Program resultProgram = null;

        if (nextIndustryLevel != null)
        {
            var programManager = GlobalManager.Instance.programs;
            switch (nextIndustryLevel.type)
            {
                case IndustryLevel.Type.Agriculture:
                    resultProgram = programManager.GetProgram(Program.ProgramType.industryToAgricultre);
                    break;
                case IndustryLevel.Type.Mining_Production:
                    resultProgram = programManager.GetProgram(Program.ProgramType.industryToProduction);
                    break;
                case IndustryLevel.Type.HT_Services:
                    resultProgram = programManager.GetProgram(Program.ProgramType.industryToServices);
                    break;
            }
        }

        return resultProgram;
    }

    public bool CheckIfCanDowngradeIndustrialLevel()
    {
        // Asks GetNextIndustryLevel with its second argument set to true and reports only whether
        // it returned a level.
        var nextIndustryLevel = GlobalManager.Instance.economy.GetNextIndustryLevel(CurrentIndustryLevel.type, true);
        return !(nextIndustryLevel == null);
    }


    public void SetIndustryLevel(IndustryLevel.Type type)
    {
        // Ignores requirements, so this overload also never posts the change notification below.
        SetIndustryLevel(type, true);
    }

    public void SetIndustryLevel(IndustryLevel.Type type, bool ignoreRequirements)
    {
        // With requirements applied, the same level returns early, and a higher target needs
        // CheckIfCanAdvanceToNextIndustrialLevel, which checks only the level directly above the
        // current one.
        if (!ignoreRequirements)
        {
            if (currentIndustryLevel == (int) type)
            {
                return;
            }

            if ((int) type > currentIndustryLevel)
            {
                if (!CheckIfCanAdvanceToNextIndustrialLevel())
                {
                    return;
                }
            }
        }


        // The direction and the old level name are captured before the index is overwritten, so
        // the achievement check and the notification can compare old and new.
        var idToInvertLevel = (int) type;
        var isToHigher = currentIndustryLevel < idToInvertLevel;
        var prevIndName = CurrentIndustryLevel.interialName;
        currentIndustryLevel = idToInvertLevel;
        // The achievement fires for a human owner on any upward move, including when requirements
        // were ignored.
        if (playerOwner.IsHumanPlayer && playerOwner.AchievementsManagerInstance != null && isToHigher)
        {
            var localAchievementManager = playerOwner.AchievementsManagerInstance;
            localAchievementManager.CheckAchievement(localAchievementManager.IndustryProfileToHigher);
        }


        // The hint goes only to the player held by GlobalManager.Instance.Player, and only when
        // requirements were applied; it shows the new name first, then the old one.
        if (playerOwner == HumanPlayer && !ignoreRequirements)
        {
            var curIndName = CurrentIndustryLevel.interialName;

            var notification = new HintNotification(
                GameNotifications.HintsLocalizationKeys.IndustryChange,
                curIndName, prevIndName);
            GameNotifications.PushNotification(notification);
        }
    }

    #endregion

    /// <summary>
    ///     Внимание! Id страны назначается в ручную!
    /// </summary>
    /// <param name="playerDefinition">Player definition.</param>
    public void CopyValuesToDefinition(GlobalPlayerDefinition playerDefinition)
    {
        // Passes the parameter objects themselves to the definition, plus the flags and scalar
        // industry state.
        playerDefinition.Money = Money;
        playerDefinition.Debt = Debt;
        playerDefinition.GDP = GDP;
        playerDefinition.NaturalResources = NaturalResources;
        playerDefinition.IndustryLevelResourcesMeets = IndustryLevelResourcesMeets;
        playerDefinition.IndustryLevelHDIMeets = IndustryLevelHDIMeets;
        playerDefinition.ExportEffiency = ExportEffiency;
        playerDefinition.Unemployment = Unemployment;
        playerDefinition.TaxRate = TaxRate;
        playerDefinition.EconomicDevelopment = EconomicDevelopment;
        playerDefinition.HDI = HDI;
        playerDefinition.StockExchange = StockExchange;
        playerDefinition.CurIndustryLevelToGDP = CurIndustryLevelToGDP;
        playerDefinition.DebtPercentage = DebtPercentage;
        playerDefinition.CurrentIndustryLevel = currentIndustryLevel;
    }

    /// <summary>
    ///     Внимание! Id страны назначается вручную!
    /// </summary>
    /// <param name="playerDefinition">Player definition.</param>
    public void LoadValuesFromDefinition(GlobalPlayerDefinition playerDefinition)
    {
        // Each parameter object reads its own values from the definition; the flags, ratio, debt
        // percentage and index are assigned directly. The index is not range-checked, so a bad
        // value fails later in CurrentIndustryLevel.
        Money.LoadValues(playerDefinition);
        Debt.LoadValues(playerDefinition);
        GDP.LoadValues(playerDefinition);
        NaturalResources.LoadValues(playerDefinition);
        IndustryLevelResourcesMeets = playerDefinition.IndustryLevelResourcesMeets;
        IndustryLevelHDIMeets = playerDefinition.IndustryLevelHDIMeets;
        Unemployment.LoadValues(playerDefinition);
        TaxRate.LoadValues(playerDefinition);
        EconomicDevelopment.LoadValues(playerDefinition);
        HDI.LoadValues(playerDefinition);
        StockExchange.LoadValues(playerDefinition);
        curIndustryLevelToGDP = playerDefinition.CurIndustryLevelToGDP;
        DebtPercentage = playerDefinition.DebtPercentage;
        currentIndustryLevel = playerDefinition.CurrentIndustryLevel;
    }

    #region Grow

    public void CalculateGrow()
    {
        // Resources are updated before the requirement flags are recomputed, so the flags reflect
        // this tick's resources; GDP is calculated after them.
        ExportEffiency.CalculateValue();
        NaturalResources.UpdateResources();
        IndustryLevelResourcesMeets = NaturalResources.CheckIndustryLevelResources();
        IndustryLevelHDIMeets = HDI.CheckIndustryLevelHDI();
        GDP.CalculateValue();

        if (GlobalManager.Instance.timer.CurrDayIsLastInTheMonth)
        {
            MoneyBilanceEndOfMonthExecute();
            Unemployment.UpdateUmployedLevel();
        }

        // Runs on every call, after any month-end money change, so the debt ratio is checked every
        // tick.
        CheckInsolvency();
    }

    public void MoneyBilanceEndOfMonthExecute()
    {
        // Income is added before costs are subtracted, and nothing floors the result: money 100,
        // income 30 and costs 50 leave 80; with costs 200 they leave -70.
        var taxPositiveIncome = TaxRate.GetIncome();
        Money.ParameterValue += taxPositiveIncome;
        var monthyCost = Money.GetTotalMonthyCost();
        Money.ParameterValue -= monthyCost;
    }

    #endregion

    #region Debt

    private void CheckInsolvency()
    {
        // Players with no provinces or flagged NoneExist are never checked and never go bankrupt.
        if (playerOwner.Provinces.Count == 0 || playerOwner.NoneExist)
        {
            return;
        }

        // Float division: debt 600 over GDP 1000 gives 0.6. A GDP of 0 gives Infinity for positive
        // debt, which triggers bankruptcy, and NaN for zero debt, which never does.
        var currDebtPercent = (float) Debt.ParameterValue / GDP.ParameterValue;
        var debtPercentageBase = GlobalManager.Instance.economy.debtMaxPercentOfGdp;
        // The global limit is scaled by the political system: base 0.5 with modifier 1.5 gives
        // 0.75, so the 0.6 above does not trigger.
        debtPercentageBase *= playerOwner.PoliticSystem.possibleDeficitModifier;
        DebtPercentage = currDebtPercent;
        if (DebtPercentage > debtPercentageBase)
        {
            // Fires on every tick while the ratio stays above the limit.
            BankruptcyTrigger();
        }
    }

    /// <summary>
    ///     Увеличить долг и баланс на сумму кредита. amount может быть невыплатой, в этом случае число отрицательное.
    /// </summary>
    /// <param name="amount">Сумма кредита или невыплаты.</param>
    public void TakeLoan(int amount)
    {
        // The same amount moves money and debt together; a negative amount lowers both.
        Money.ParameterValue += amount;
        Debt.ParameterValue += amount;

        // Only positive loans taken by the human player produce a notification and sound.
        if (amount > 0 && playerOwner == GlobalManager.Instance.Player)
        {
            PushLoanNotification(amount);
        }
    }

    private void PushLoanNotification(int amount)
    {
        var main = GlobalManager.Instance.notificationCenter;
        var notificationLocalization = main.HintsLocalizationKeys;
        var notification = new HintNotification(notificationLocalization.LoanTaken,
            amount.ToString(), null);
        main.PushNotification(notification);
        // The sound plays only if a SoundManager exists; the hint is pushed either way.
        var soundManger = GlobalManager.Instance.SoundManager;
        if (soundManger != null)
        {
            soundManger.PlaySound(soundManger.MoneyTakeSound);
        }
    }

    public void TakeLoan()
    {
        // Takes a loan of the size the global economy chooses for this player.
        var packet = GetLoanPacket();
        TakeLoan(packet);
    }

    public int GetLoanPacket()
    {
        var main = GlobalManager.Instance;
        var packet = main.economy.GetLoanPacket(playerOwner);
        return packet;
    }

    private void BankruptcyTrigger()
    {
        var bankuptcyEvent = GlobalManager.Instance.economy.GetBanckucyEvent(playerOwner);
        var bankuptcyOptions = bankuptcyEvent.options;
        // A human owner gets the event window. An AI owner automatically takes the first option
        // and broadcasts a message; an AI event with no options does nothing.
        if (playerOwner.IsHumanPlayer)
        {
            GlobalManager.Instance.events.ShowEventWindow(bankuptcyEvent, GlobalManager.Instance.Player);
        }
        else if (bankuptcyOptions != null && bankuptcyOptions.Count > 0)
        {
            GlobalManager.Instance.events.SelectEventOption(
                bankuptcyEvent, bankuptcyOptions[0], playerOwner, true);
            var insolvencyMessage =
                LanguageManager.Instance.GetValue(GlobalManager.Instance.economy.insolvencyHaveBankrupcyKey);

            // Builds the message from the country's interialName and the localized text;
            // DontNeedLocalization makes it display as given.
            var notificationMessage = string.Format(
                "{0} {1}", playerOwner.Country.interialName, insolvencyMessage);
            var notification = new HintNotification(notificationMessage, string.Empty, string.Empty) {DontNeedLocalization = true};

            GlobalManager.Instance.notificationCenter.PushNotification(notification);
        }
    }

    #endregion
}
