/*
 * Represents one country's membership in a stock exchange and computes what that membership pays.
 * Income comes from the member's GDP, scaled by its share of the global attraction held on its own
 * exchange and by the manager's GDP-to-money rate. Reading the income also raises or clears a
 * no-income notification when the exchange owner is human. An upgrade level raises the attraction
 * modifier and is counted down through HandleDegrade. SerializeMe writes only ids, the upgrade
 * level and the days, so after DeserializeMe, LoadMember must run to turn the ids back into
 * players and the exchange.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;

public class StockExchangeMember : ICustomSerializable
{
    #region Runtime Only fields
    
    /// <summary>
    /// The PlayerMember setter creates this object, and the income calculation reads it, so a
    /// player must be set before IncomeFromMember is used.
    /// </summary>
    NoIncomeFromStockMemberNotification noIncomeNotification;

    [NonSerialized]
    private GlobalPlayer playerMember = null; // country that hold shares 

    [NonSerialized]
    private PlayerStockExchange currentStock = null; // on which stock exchange a member belongs
    
    [NonSerialized]
    private StockExchangeMemberSlot memberSlot = null;

    [NonSerialized]
    private StockExchangeAttractionContainer attractionFactorContainer;

    #endregion

    #region Serializable fields 

    [SerializeField]
    private float attractionFactor;

    private int upgradeLevel = 0;

    #endregion



    #region Serialized properties 

    /// <summary>
    /// These hold the ids read by DeserializeMe until LoadMember resolves them to players.
    /// </summary>
    private int PlayerID { get; set; }
    private int StockOwnerId { get; set; }

    #endregion

    public StockExchangeMember()
    {
    }

    public StockExchangeMember(GlobalPlayer player, PlayerStockExchange stockExchange)
    {
        this.PlayerMember = player;
        this.CurrentStockExchange = stockExchange;

        // The factor comes from the member's own exchange, looked up by the exchange being joined;
        // with no entry the member starts at 0 attraction.
        PlayerStockExchange p = player.Economy.StockExchange;
        if (p.AttractionFactors.ContainsKey(this.CurrentStockExchange))
        {
            this.AttractionFactor = p.AttractionFactors[this.CurrentStockExchange].AttractionFactorValue;
        }
        else
        {
            this.AttractionFactor = 0;
        }
    }


    #region Properties 

    public NoIncomeFromStockMemberNotification NoIncomeNotification
    {
        get
        {
            return noIncomeNotification;
        }
        private set
        {
            noIncomeNotification = value;
        }
    }

    /// <summary>
    /// Days left before HandleDegrade lowers the upgrade. Any UpgradeLevel assignment resets it
    /// while an exchange is attached.
    /// </summary>
    public int DaysToDegrade
    {
        get; private set;
    }

    public GlobalPlayer PlayerMember 
    { 
        get
        {
            return playerMember;
        }
        private set
        {
            // A new notification is made only when the player actually changes. It starts expired
            // so that the first no-income result can push it.
            if (this.playerMember != value)
            {
                this.NoIncomeNotification = new NoIncomeFromStockMemberNotification(this);
                this.NoIncomeNotification.HasExpired = true;                
            }
            playerMember = value;
        }
    }

    public StockExchangeMemberSlot MemberSlot
    {
        get
        {
            return this.memberSlot;
        }
        set
        {
            this.memberSlot = value;
        }
    }

    public float AttractionFactor
    {
        get
        {
            return this.attractionFactor;
        }
        set
        {
            this.attractionFactor = value;
        }
    }

    public StockExchangeAttractionContainer AttractionFactorContainer
    {
        get
        {
            return this.attractionFactorContainer;
        }
        set
        {
            this.attractionFactorContainer = value;
        }
    }

    public PlayerStockExchange CurrentStockExchange
    {
        get
        {
            return this.currentStock;
        }
        private set { this.currentStock = value;    }
    }

    /// <summary>
    /// Recomputed on each read, and each read may push or expire the no-income notification.
    /// </summary>
    public int IncomeFromMember
    {
        get
        {
            return this.CalculateIncomeFromMember();
        }
    }

    public int UpgradeLevel
    {
        get
        {
            return this.upgradeLevel;
        }
        set
        {
            this.SetUpgradeLevel(value);
        }
    }

    /// <summary>
    /// A fraction, not a percent: an attraction of 20 against a global attraction of 80 gives 0.25.
    /// A global attraction of 0 gives 0 instead of dividing.
    /// </summary>
    public float GlobalParticipationPercentage
    {
        get
        {
            float stockGlobalAttraction = this.PlayerMember.Economy.StockExchange.GlobalStockAttraction;
            float participation = 0f;
            if (stockGlobalAttraction != 0)
            {
                participation = this.AttractionFactor / stockGlobalAttraction;
            }
            return participation;
        }
    }

    /// <summary>
    /// Income from this member divided by the stock manager's world GDP, as a fraction. Reading it
    /// runs the income calculation, including its notification logic.
    /// </summary>
    public float GlobalGDPPercentage
    {
        get
        {
            float globalGdpParticipation = 0f;
            int incomeForPlayer = this.IncomeFromMember;
            int worldGDP = this.CurrentStockExchange.StockManager.WorldGDP;
            if (worldGDP != 0)
            {
                globalGdpParticipation = incomeForPlayer / (float)worldGDP;
            }
            else
            {
                globalGdpParticipation = 0;
            }
            return globalGdpParticipation;
        }
    }

    private StockExchangeManager CurrentStockManager
    {
        get
        {
            return this.CurrentStockExchange.StockManager;
        }
    }

    #endregion
    
    #region Interface methods ICustomSerializable

    private const string PLAYER_ID = "STOCK_MEMBER_ID_{0}";
    private const string STOCK_OWNER_ID = "STOCK_OWNER_ID_{0}";
    private const string UPGRADE_LEVEL = "UPGRADE_LEVEL_{0}";
    private const string DAYS_TO_DEGRADE = "DAYS_TO_DEGRADE_{0}";

    /// <summary>
    /// Each key carries the index, for example STOCK_MEMBER_ID_3 for index 3, so the index must
    /// match the one used in SerializeMe.
    /// </summary>
    public void DeserializeMe(int index, SerializationInfo info)
    {
        string iterator = index.ToString();
        this.PlayerID = info.GetInt32(string.Format(PLAYER_ID, iterator));
        this.StockOwnerId = info.GetInt32(string.Format(STOCK_OWNER_ID, iterator));
        // UpgradeLevel is set before DaysToDegrade because its setter may reset the days; the
        // saved day count then overwrites any reset.
        this.UpgradeLevel = info.GetInt32(string.Format(UPGRADE_LEVEL, iterator));
        this.DaysToDegrade = info.GetInt32(string.Format(DAYS_TO_DEGRADE, iterator));
    }

    /// <summary>
    /// Returns without changing anything if the global manager, its countries, or either saved
    /// player cannot be found. Otherwise it relinks the player and the exchange and rereads the
    /// attraction factor the same way the constructor does.
    /// </summary>
    public void LoadMember()
    {
        if (GlobalManager.Instance == null || GlobalManager.Instance.Countries == null)
        {
            return;
        }
        CountriesProvider countriesManager = GlobalManager.Instance.Countries;
        GlobalPlayer player = countriesManager.GetPlayerFromId(this.PlayerID);
        if (player == null)
        {
            return;
        }
        GlobalPlayer stockOwner = countriesManager.GetPlayerFromId(this.StockOwnerId);
        if (stockOwner == null)
        {
            return;
        }
        this.PlayerMember = player;
        this.CurrentStockExchange = stockOwner.Economy.StockExchange;

        PlayerStockExchange p = player.Economy.StockExchange;
        if (p.AttractionFactors.ContainsKey(this.CurrentStockExchange))
        {
            this.AttractionFactor = p.AttractionFactors[this.CurrentStockExchange].AttractionFactorValue;
        }
        else
        {
            this.AttractionFactor = 0;
        }
    }

    public void SerializeMe(int index, SerializationInfo info)
    {
        string iterator = index.ToString();
        // Requires PlayerMember and the exchange owner to be set; only their ids are written.
        info.AddValue(string.Format(PLAYER_ID, iterator), this.PlayerMember.ID);
        info.AddValue(string.Format(STOCK_OWNER_ID, iterator), this.CurrentStockExchange.Owner.ID);
        info.AddValue(string.Format(UPGRADE_LEVEL, iterator), this.UpgradeLevel);
        info.AddValue(string.Format(DAYS_TO_DEGRADE, iterator), this.DaysToDegrade);
    }

    #endregion

    /// <summary>
    /// Counts down only while the upgrade level is above 0. With DaysToDegrade at 2, two calls
    /// bring it to 0, and the third asks the exchange to degrade this member and returns true.
    /// Every other call returns false.
    /// </summary>
    public bool HandleDegrade()
    {
        bool actionPerformed = false;
        if (this.UpgradeLevel > 0)
        {
            if (this.DaysToDegrade <= 0)
            {
                this.CurrentStockExchange.DegradeMemberAttraction(this.PlayerMember, true);
                actionPerformed = true;
            }
            else
            {
                this.DaysToDegrade--;
            }
        }
        return actionPerformed;
    }

    private int CalculateIncomeFromMember()
    {
        int incomeForPlayer = 0;
        float globalParticipation = this.GlobalParticipationPercentage;
        float globalGdpToMoney = this.CurrentStockExchange.StockManager.GdpParticipationToMoney;
        int playerCurrentGdp = PlayerMember.Economy.GDP.ParameterValue;
        // Example: GDP 1000, participation 0.25 and a rate of 0.1 give floor(25.0) = 25. A
        // negative product is clamped up to 0.
        incomeForPlayer = Mathf.FloorToInt(playerCurrentGdp * globalParticipation * globalGdpToMoney);
        incomeForPlayer = Mathf.Clamp(incomeForPlayer, 0, int.MaxValue );

        // A member that owns the exchange never counts as having no income.
        bool noIncome = incomeForPlayer <= 0 && (this.PlayerMember != this.CurrentStockExchange.Owner);
        if (this.CurrentStockExchange != null )
        {
            if (this.CurrentStockExchange.Owner != null )
            {
                if (CurrentStockExchange.Owner.IsHumanPlayer)
                {
                    // The expired flag means the notification is pushed once per no-income
                    // stretch. It is pushed and made live when income drops to 0, and expired
                    // again when income returns.
                    if (noIncome && this.NoIncomeNotification.HasExpired)
                    {
                        this.NoIncomeNotification.HasExpired = false;
                        GlobalManager.Instance.notificationCenter.PushNotification(this.NoIncomeNotification);
                    }
                    else if (!noIncome && !this.NoIncomeNotification.HasExpired)
                    {
                        this.NoIncomeNotification.HasExpired = true;
                    }
                }
            }
        }

        return incomeForPlayer;
    }

    public override string ToString()
    {
        string result = string.Empty;
        if (this.PlayerMember != null)
        {
            // Expects CurrentStockExchange and its owner to be set whenever PlayerMember is.
            result = string.Format("{0} member of {1} stock exchange, attraction {2}", this.PlayerMember.Country.interialName, this.CurrentStockExchange.Owner.Country.interialName, this.AttractionFactor.ToString());
        }

        return result;        
    }

    public float GetAttractionFactorModifier()
    {
        // Adds the per-upgrade modifier once for each level: with 0.1 per upgrade and level 2 the
        // modifier is 1.2, and level 0 keeps 1.
        float modifier = 1f;
        if (this.upgradeLevel > 0)
        {
            modifier += this.CurrentStockManager.AttractionFactorModifierPerMemberUpgrade * this.upgradeLevel;
        }
        return modifier;
    }

    public bool CanBeUpgraded()
    {
        // With NumberOfMemberUpgrades at 3, this is true only for levels 0 and 1.
        return (this.upgradeLevel < this.CurrentStockManager.NumberOfMemberUpgrades - 1);
    }

    public bool CanBeDegraded()
    {
        return (this.upgradeLevel > 0);
    }

    /// <summary>
    /// With an exchange attached, the level is clamped to 0..NumberOfMemberUpgrades and the degrade
    /// countdown restarts. Without one, only the lower bound of 0 applies, because the maximum is
    /// the value itself.
    /// </summary>
    private void SetUpgradeLevel(int newValue)
    {
        int maxUpgrade;
        if (this.CurrentStockExchange != null)
        {
            maxUpgrade = this.CurrentStockManager.NumberOfMemberUpgrades;
            this.DaysToDegrade = this.CurrentStockManager.DaysToDecreaseMembersUpgrade;
        }
        else
        {
            maxUpgrade = newValue;
        }
        this.upgradeLevel = Mathf.Clamp(newValue, 0, maxUpgrade);
    }
}
