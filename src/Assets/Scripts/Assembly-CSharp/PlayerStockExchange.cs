/*
 * Runs one player's stock exchange: whether it is open, which players are members and in which
 * slots, and how much money and score it earns. Opening charges costs and adds the owner as a
 * member. AddMember, RemoveMember and the selection methods then change membership, keeping this
 * exchange's Members list, the bound slot and the member player's StockExchangeParticipation list
 * in step. CalculateEstimatedIncome rebuilds raw income from the members, and the Estimated
 * properties add modifier, freedom and world-economy bonuses when read. Changes are pushed to the
 * StockExchangeManager and to IMembersListChanged listeners, and state is saved through
 * GetObjectData and restored by the SerializationInfo constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[System.Serializable]
public class PlayerStockExchange : BaseParameter
{
    /// <summary>
    /// Reused buffer returned by GetListOfMissingProjects; its contents are cleared and refilled on
    /// every call, so a list a caller got earlier changes under it.
    /// </summary>
    [SerializeField]
    private List<string> missingProjects = new List<string>();

    [SerializeField]
    private bool isStockExchangeOpen;

    [SerializeField]
    private int additionalMemberSlots;

    /// <summary>
    /// Members of this exchange, sorted by GDP in descending order inside CalculateMembersList;
    /// written by GetObjectData through each member's SerializeMe rather than by field
    /// serialization.
    /// </summary>
    [System.NonSerialized]
    private List<StockExchangeMember> members = new List<StockExchangeMember>();

    /// <summary>
    /// Keyed by another exchange. GetAttractionFactor reads a candidate player's dictionary with
    /// this exchange as the key, so an entry holds how attractive the key exchange is to this
    /// dictionary's owner.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<PlayerStockExchange, StockExchangeAttractionContainer> attractionFactors = new Dictionary<PlayerStockExchange, StockExchangeAttractionContainer>();

    [SerializeField]
    private float globalStockAttraction;

    /// <summary>
    /// Member records this owner holds in exchanges it has joined, its own included. Each entry is
    /// the same StockExchangeMember object that sits in that exchange's Members list, so AddMember,
    /// RemoveMember and CalculateMembersList update both lists together.
    /// </summary>
    [System.NonSerialized]
    private List<StockExchangeMember> stockExchangeParticipation = new List<StockExchangeMember>();

    /// <summary>
    /// Players picked through TogglePlayerSelection but not yet added; ConfirmSelection and
    /// CancelSelection both empty it.
    /// </summary>
    [System.NonSerialized]
    private List<GlobalPlayer> futureMembers = new List<GlobalPlayer>();

    [SerializeField]
    private int rawScoreIncome;

    [SerializeField]
    private int estimatedScoreIncome;

    [SerializeField]
    private int estimatedMoneyIncome;

    [SerializeField]
    private int rawMoneyIncome;

    [SerializeField]
    private int estimatedMoneyIncomeForMember;

    /// <summary>
    /// Share of world GDP covered by the members' income, set by CalculateEstimatedIncome.
    /// </summary>
    [SerializeField]
    private float worldGdpCoverage;

    /// <summary>
    /// This field and the two money modifiers below carry no serialization attribute; GetObjectData
    /// writes them under their own keys instead.
    /// </summary>
    private float attractionFactorModifierForMembers;

    private float moneyIncomeModifier = 0f;

    private float moneyIncomeSpyModifier = 0f;

    /// <summary>
    /// Kept free of duplicates by ManageStockExchangeListeners; null entries are pruned during
    /// NotifyListenersListChanged.
    /// </summary>
    [System.NonSerialized]
    private List<IMembersListChanged> listenersList = new List<IMembersListChanged>();

    /// <summary>
    /// Exchanges this one has embargoed. The list is saved as their owners' IDs and resolved back
    /// to exchanges on load.
    /// </summary>
    [System.NonSerialized]
    private List<PlayerStockExchange> embargoList = new List<PlayerStockExchange>();

    /// <summary>
    /// Has no initializer, so it stays null until a constructor assigns it; the
    /// AdditionalMemberSlots setter relies on this to skip recalculation while loading.
    /// </summary>
    [System.NonSerialized]
    private List<StockExchangeMemberSlot> stockSlots;

    #region Consts
/// <summary>
/// The value equals the name of the SpyDisableStock property below.
/// </summary>
public const string SPY_DISABLE_STOCK = "SpyDisableStock";

    /// <summary>
    /// Keys into SerializationInfo. GetObjectData and the deserialization constructor must use the
    /// same keys and the same order of counts and entries.
    /// </summary>
    private const string IS_STOCK_OPEN = "IS_STOCK_OPEN";
    private const string ADDITIONAL_MEMBER_SLOTS = "ADDITIONAL_MEMBER_SLOTS";

    private const string ATTRACTION_FACTOR_MODIFIER_MEMBERS = "ATTRACTION_FACTOR_MODIFIER_MEMBERS";
    private const string MONEY_INCOME_MODIFIER = "MONEY_INCOME_MODIFIER";
    private const string MONEY_INCOME_SPY_MODIFIER = "MONEY_INCOME_SPY_MODIFIER";

    /// <summary>
    /// Indexed keys: {0} is filled with the position, e.g. STOCK_MEMBER_0 and STOCK_MEMBER_1.
    /// </summary>
    private const string STOCK_MEMBER = "STOCK_MEMBER_{0}";
    private const string MEMBERS_COUNT = "MEMBERS_COUNT";

    private const string SLOTS_COUNT = "SLOTS_COUNT";
    private const string STOCK_SLOT = "STOCK_SLOT_{0}";

    private const string EMBARGO_COUNT = "EMBARGO_COUNT";
    private const string EMBARGO_PLAYER = "EMBARGO_PLAYER_{0}";

    /// <summary>
    /// The values of MONEY_MODIFIER and MONEY_SPY_MODIFIER equal the names of the
    /// MoneyIncomeModifier and MoneyIncomeSpyModifier properties.
    /// </summary>
    public const string MONEY_MODIFIER = "MoneyIncomeModifier";

    public const string MONEY_SPY_MODIFIER = "MoneyIncomeSpyModifier";

    #endregion Consts
    /// <summary>
    /// Restores state in the order GetObjectData wrote it: flags and modifiers, then slots, then
    /// members, then embargoes.
    /// </summary>
    public PlayerStockExchange(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
    {
        IsStockExchangeOpen = info.GetBoolean(IS_STOCK_OPEN);
        // stockSlots is still null here, so the setter only stores the value; it does not trim
        // members or slots.
        AdditionalMemberSlots = (int)info.GetValue(ADDITIONAL_MEMBER_SLOTS, typeof(int));

        // On a human-owned exchange these setters may also trigger an income recalculation through
        // the manager or RecalculateIncome.
        AttractionFactorModifierForMembers = info.GetSingle(ATTRACTION_FACTOR_MODIFIER_MEMBERS);
        MoneyIncomeModifier = info.GetSingle(MONEY_INCOME_MODIFIER);
        MoneyIncomeSpyModifier = info.GetSingle(MONEY_INCOME_SPY_MODIFIER);

        StockSlots = new List<StockExchangeMemberSlot>();
        int stockSlotsCount = (int)info.GetValue(SLOTS_COUNT, typeof(int));
        // Null slot entries are skipped, so the restored list can be shorter than the saved count.
        for (int i = 0; i < stockSlotsCount; i++)
        {
            StockExchangeMemberSlot stockSlot = (StockExchangeMemberSlot)info.GetValue(string.Format(STOCK_SLOT, i.ToString()), typeof(StockExchangeMemberSlot));
            if (stockSlot != null)
            {
                StockSlots.Add(stockSlot);
            }
        }

        int membersCount = (int)info.GetValue(MEMBERS_COUNT, typeof(int));
        Members = new List<StockExchangeMember>();

        for (int i = 0; i < membersCount; i++)
        {
            // Each member reads its own entries keyed by index i, matching the SerializeMe call in
            // GetObjectData; members are not bound to slots here.
            StockExchangeMember deserializeMember = new StockExchangeMember();
            deserializeMember.DeserializeMe(i, info);
            Members.Add(deserializeMember);
        }

        int embargoListCount = info.GetInt32(EMBARGO_COUNT);

        // Embargoes are stored as owner IDs and resolved through the country provider, so the
        // players must already be loaded when this runs; IDs that match no player are dropped.
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;
        embargoList.Clear();
        for (int i = 0; i < embargoListCount; i++)
        {
            int embargoPlayerId = info.GetInt32(string.Format(EMBARGO_PLAYER, i.ToString()));
            GlobalPlayer embargoPlayer = countriesProvider.GetPlayerFromId(embargoPlayerId);
            if (embargoPlayer != null)
            {
                embargoList.Add(embargoPlayer.Economy.StockExchange);
            }
        }
    }

    public PlayerStockExchange()
    {
    }

    /// <summary>
    /// Runtime constructor: marks the value as a custom class and creates one empty slot for each
    /// of MemberSlotsAmount.
    /// </summary>
    public PlayerStockExchange(ParameterProvider.ParameterMappingType mapping, GlobalPlayer owner)
            : base(mapping, owner)
    {
        this.ParameterValueType = BaseParameter.ValueType.CUSTOM_CLASS;

        StockSlots = new List<StockExchangeMemberSlot>();
        // MemberSlotsAmount reads the manager through GlobalManager.Instance, so without a manager
        // no slots are made and the list stays empty.
        if (GlobalManager.Instance != null)
        {
            for (int i = 0; i < MemberSlotsAmount; i++)
            {
                StockSlots.Add(new StockExchangeMemberSlot());
            }
        }
    }

    public int FutureMembersNr
    {
        get
        {
            return futureMembers.Count;
        }
    }

    public bool IsStockExchangeOpen
    {
        get
        {
            return this.isStockExchangeOpen;
        }

        private set
        {
            this.isStockExchangeOpen = value;
        }
    }

    /// <summary>
    /// True only when every required project is active and the owner has the implementation AP
    /// cost; money is not part of this check.
    /// </summary>
    public bool CanOpenStockExchange
    {
        get
        {
            return GetListOfMissingProjects().Count == 0 && HaveResourcesToOpenStockExchange();
        }
    }

    /// <summary>
    /// Write-only trigger: assigning any value runs SpyDisableStockExchange, and the getter always
    /// returns 0. DisableStock below works the same way.
    /// </summary>
    public float SpyDisableStock
    {
        private get
        {
            return 0f;
        }

        set
        {
            SpyDisableStockExchange();
        }
    }

    public float DisableStock
    {
        private get
        {
            return 0f;
        }

        set
        {
            SpyDisableStockExchange();
        }
    }

    public List<StockExchangeMember> Members
    {
        get
        {
            return this.members;
        }

        private set
        {
            this.members = value;
        }
    }

    public List<StockExchangeMemberSlot> StockSlots
    {
        get
        {
            return this.stockSlots;
        }

        private set
        {
            this.stockSlots = value;
        }
    }

    public int AdditionalMemberSlots
    {
        protected get
        {
            return additionalMemberSlots;
        }

        set
        {
            // Recalculation runs only when the value really changes and slots already exist, which
            // keeps the deserialization constructor from touching members that are not loaded yet.
            bool hasChanged = value != additionalMemberSlots && StockSlots != null;
            additionalMemberSlots = value;
            if (hasChanged)
            {
                // Members are trimmed first (dropping the lowest-GDP non-owners with their slots)
                // or slots are topped up, and then any surplus empty slots are removed.
                CalculateMembersList();
                ClearUnwantedStockSlots();
                if (Owner != null && Owner.IsHumanPlayer && AchievementsManagerInstance != null)
                {
                    AchievementsManagerInstance.CheckAchievementsList<AchievementStockExchangeSlots>(AchievementsManagerInstance.StockSlotsAchievements);
                }
            }
        }
    }

    public int MemberSlotsAmount
    {
        get
        {
            // Base plus additional slots, floored at zero, plus one. For example, base 4 and
            // additional 2 give 7, while base 4 and additional -6 clamp to 0 and give 1.
            int slotsNumber = Mathf.Clamp(StockManager.BaseMemberSlots + AdditionalMemberSlots, 0, int.MaxValue) + 1;
            return slotsNumber;
        }

        private set
        {
        }
    }

    public List<StockExchangeMember> StockExchangeParticipation
    {
        get
        {
            return this.stockExchangeParticipation;
        }

        protected set
        {
            this.stockExchangeParticipation = value;
        }
    }

    public Dictionary<PlayerStockExchange, StockExchangeAttractionContainer> AttractionFactors
    {
        get
        {
            return this.attractionFactors;
        }

        private set
        {
            this.attractionFactors = value;
        }
    }

    public float GlobalStockAttraction
    {
        get
        {
            return this.globalStockAttraction;
        }

        private set
        {
            this.globalStockAttraction = value;
        }
    }

    public int RawScoreIncome
    {
        get
        {
            return this.rawScoreIncome;
        }

        private set
        {
            this.rawScoreIncome = value;
        }
    }

    public int EstimatedScoreIncome
    {
        get
        {
            if (IsStockExchangeOpen == false)
            {
                return 0;
            }
            // Raw score plus the world-economy bonus, scaled by the timeline multiplier and
            // rounded up. For example, raw 10 with a bonus of 2 and a multiplier of 1.5 gives
            // ceil(18) = 18.
            int result = RawScoreIncome + GetScoreFromWorldEconomySituation();
            result = Mathf.CeilToInt(result * GlobalManager.Instance.Countries.ScoreTimelineMultiplier);
            return result;
        }
    }

    public int EstimatedMoneyIncome
    {
        get
        {
            if (IsStockExchangeOpen == false)
            {
                return 0;
            }

            // Sum of the raw income and four bonuses, each of which can be negative. For example,
            // raw 100, modifiers 10, economic freedom -5, personal freedom -5 and world economy
            // -120 sum to -20, which is returned as 0.
            int playerMoneyIncome = RawMoneyIncome + GetMoneyFromModifiers() + GetMoneyFromEconomyFreedom() + GetMoneyFromPersonalFreedom() + GetMoneyFromWorldEconomySituation();
            return playerMoneyIncome > 0 ? playerMoneyIncome : 0;
        }
    }

    public int RawMoneyIncome
    {
        get
        {
            return this.rawMoneyIncome;
        }

        protected set
        {
            this.rawMoneyIncome = value;
        }
    }

    public int EstimatedMoneyIncomeForMember
    {
        get
        {
            // Returns 0 when closed or when there is no positive income to share.
            if (IsStockExchangeOpen == false || EstimatedMoneyIncome <= 0)
            {
                return 0;
            }
            // Rounds down, so an income of 250 with a member percentage of 0.1 gives 25, and 9
            // with 0.1 gives 0.
            return Mathf.FloorToInt(EstimatedMoneyIncome * StockManager.IncomePercentageForMember);
        }
    }

    public StockExchangeManager StockManager
    {
        get
        {
            return GlobalManager.Instance.StockExchange;
        }
    }

    public float WorldGdpCoverage
    {
        get
        {
            return this.worldGdpCoverage;
        }

        private set
        {
            this.worldGdpCoverage = value;
        }
    }

    public float GlobalStockExchangeValuePercentage
    {
        get
        {
            float stockExchangeValue = StockManager.GlobalStockExchangeValue;
            // Returns 0 when the global value is zero, which avoids a division by zero.
            if (stockExchangeValue == 0)
            {
                return 0f;
            }
            // An int divided by a float, so the division is fractional: 50 over 200 gives 0.25,
            // and results above 1 are clamped to 1.
            return Mathf.Clamp01(EstimatedMoneyIncome / stockExchangeValue);
        }
    }

    public float AttractionFactorModifierForMembers
    {
        get
        {
            return this.attractionFactorModifierForMembers;
        }

        set
        {
            this.attractionFactorModifierForMembers = value;

            // Only human owners trigger a recalculation, and it goes through the manager rather
            // than just this exchange's RecalculateIncome.
            if (Owner != null && Owner.IsHumanPlayer)
            {
                StockManager.RecalculateIncome();
            }
        }
    }

    public float MoneyIncomeModifier
    {
        get
        {
            return this.moneyIncomeModifier;
        }

        set
        {
            this.moneyIncomeModifier = value;

            // For human owners only, the income is recalculated without paying members.
            if (Owner != null && Owner.IsHumanPlayer)
            {
                RecalculateIncome(false);
            }
        }
    }

    public float MoneyIncomeSpyModifier
    {
        get
        {
            return this.moneyIncomeSpyModifier;
        }

        set
        {
            this.moneyIncomeSpyModifier = value;

            if (Owner != null && Owner.IsHumanPlayer)
            {
                RecalculateIncome(false);
            }
        }
    }

    public override System.Type ModifierTypes
    {
        get { return typeof(IncomeModifiers); }
    }

    protected List<GlobalPlayer> FutureMembers
    {
        get
        {
            return this.futureMembers;
        }

        set
        {
            this.futureMembers = value;
        }
    }

    protected WorldEconomy GlobalEconomy
    {
        get
        {
            return GlobalManager.Instance.economy;
        }
    }

    private ParameterModifier WorldEconomyModifier { get; set; }

    private ParameterModifier EconomicFreedomModifier { get; set; }

    private ParameterModifier PersonalFreedomModifier { get; set; }

    private ParameterModifier IncomeFromMembers { get; set; }

    private ParameterModifier ScoreIncomeFromMembers { get; set; }

    private ParameterModifier ScoreWorldEconomyModifier { get; set; }

    /// <summary>
    /// The order of these values gives the indices into StaticModificator that
    /// OnAfterModifiersCreated reads.
    /// </summary>
    public enum IncomeModifiers
    {
        IncomeFromMembers,
        EconomicFreedomModifier,
        PersonalFreedomModifier,
        WorldEconomyModifier,
        ScoreIncomeFromMembers,
        ScoreWorldEconomyModifier
    }

    /// <summary>
    /// Iterates backwards because RemoveMember on the other exchange removes the entry from this
    /// list. Passing true means the vacated slots get no cooldown.
    /// </summary>
    public void RemoveFromAllStockExchange()
    {
        for (int i = StockExchangeParticipation.Count - 1; i >= 0; i--)
        {
            StockExchangeMember member = StockExchangeParticipation[i];
            member.CurrentStockExchange.RemoveMember(Owner, true);
        }
    }

    /// <summary>
    /// Writes in the order the deserialization constructor reads back, with each count written
    /// before its indexed entries.
    /// </summary>
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(IS_STOCK_OPEN, IsStockExchangeOpen);
        info.AddValue(ADDITIONAL_MEMBER_SLOTS, AdditionalMemberSlots);

        info.AddValue(ATTRACTION_FACTOR_MODIFIER_MEMBERS, AttractionFactorModifierForMembers);
        info.AddValue(MONEY_INCOME_MODIFIER, MoneyIncomeModifier);
        info.AddValue(MONEY_INCOME_SPY_MODIFIER, MoneyIncomeSpyModifier);

        int stockSlotsCount = StockSlots.Count;
        info.AddValue(SLOTS_COUNT, stockSlotsCount);

        for (int i = 0; i < stockSlotsCount; i++)
        {
            // Slot objects are stored whole, while members write their own fields through
            // SerializeMe.
            info.AddValue(string.Format(STOCK_SLOT, i.ToString()), StockSlots[i]);
        }

        int membersCount = Members.Count;
        info.AddValue(MEMBERS_COUNT, membersCount);

        for (int i = 0; i < membersCount; i++)
        {
            StockExchangeMember member = Members[i];
            member.SerializeMe(i, info);
        }

        int embargoListCount = embargoList.Count;
        info.AddValue(EMBARGO_COUNT, embargoListCount);

        for (int i = 0; i < embargoListCount; i++)
        {
            PlayerStockExchange embargoes = embargoList[i];
            // Only the owner's ID is saved, and the deserialization constructor maps it back to
            // that player's exchange.
            info.AddValue(string.Format(EMBARGO_PLAYER, i.ToString()), embargoes.Owner.ID);
        }
    }

    /// <summary>
    /// Copies state from a player definition. It registers the exchange when it is open, copies the
    /// slot count and modifiers, takes over the source's slots, binds each source member to a free
    /// slot, copies embargoes, and then rebuilds the member list and modifiers.
    /// </summary>
    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);
        PlayerStockExchange sourceStockExchange = playerSource.StockExchange;
        IsStockExchangeOpen = sourceStockExchange.IsStockExchangeOpen;
        // Registration with the manager happens before the members are loaded.
        if (IsStockExchangeOpen == true)
        {
            StockManager.AddStockExchangeToList(this);
        }

        // Goes through the setter, which may resize the current slots and members before both are
        // replaced below.
        AdditionalMemberSlots = sourceStockExchange.AdditionalMemberSlots;

        AttractionFactorModifierForMembers = sourceStockExchange.AttractionFactorModifierForMembers;
        MoneyIncomeModifier = sourceStockExchange.MoneyIncomeModifier;
        MoneyIncomeSpyModifier = sourceStockExchange.MoneyIncomeSpyModifier;

        Members.Clear();
        StockSlots.Clear();
        // Takes over the source's slot objects, and then each source member is bound to the first
        // free slot among them.
        StockSlots.AddRange(sourceStockExchange.StockSlots);
        List<StockExchangeMember> sourceMembers = sourceStockExchange.Members;
        foreach (StockExchangeMember member in sourceMembers)
        {
            member.LoadMember();
            StockExchangeMemberSlot memberSlot = GetAvailableSlot();
            // Members without a resolved player, or left without a free slot, are dropped.
            if (member.PlayerMember != null && memberSlot != null)
            {
                member.MemberSlot = memberSlot;
                memberSlot.CurrentMember = member;
                member.PlayerMember.Economy.StockExchange.StockExchangeParticipation.Add(member);
                Members.Add(member);
            }
        }

        embargoList.Clear();
        embargoList.AddRange(sourceStockExchange.GetEmbargoList());

        // Trims or tops up after loading, then pushes the current income values into the static
        // modifiers.
        CalculateMembersList();
        CalculateModificators();
    }

    /// <summary>
    /// Only an open exchange is checked; the exchange closes as soon as any required project is no
    /// longer active.
    /// </summary>
    public void CloseStockExchangeIfProjectsMissing()
    {
        if (IsStockExchangeOpen == true)
        {
            List<string> missingProjects = GetListOfMissingProjects();
            if (missingProjects.Count > 0)
            {
                CloseStockExchange();
            }
        }
    }

    public List<PlayerStockExchange> GetEmbargoList()
    {
        return embargoList;
    }

    /// <summary>
    /// Called per tick. It counts down slot cooldowns, then lets members degrade if the exchange is
    /// open and the manager enables degrading.
    /// </summary>
    public void HandleMembersDegrade()
    {
        // Cooldowns drop by one per call even while the exchange is closed, so slots freed before
        // closing still recover.
        for (int i = 0; i < StockSlots.Count; i++)
        {
            StockExchangeMemberSlot slot = StockSlots[i];
            if (slot != null && slot.Cooldown > 0)
            {
                slot.Cooldown--;
            }
        }

        if (IsStockExchangeOpen == false || StockManager.DegradeMembersAfterTime == false)
        {
            return;
        }

        // Notifications and the income refresh happen only for the local player's own exchange.
        bool isMyStockExchange = Owner == GlobalManager.Instance.Player;
        NotificationCenter notificationCenter = GlobalManager.Instance.notificationCenter;
        LanguageManager lm = LanguageManager.Instance;

        string str = lm.GetValue(StockManager.TextOnMemberDegrade);

        for (int i = Members.Count - 1; i >= 0; i--)
        {
            StockExchangeMember member = Members[i];
            // Null entries and the owner's own membership never degrade.
            if (member == null || member.PlayerMember == Owner)
            {
                continue;
            }
            if (member.HandleDegrade() == true)
            {
                if (isMyStockExchange == true)
                {
                    string countryName = member.PlayerMember.Country.interialName;
                    HintNotification notification = new HintNotification(str, countryName, string.Empty);
                    notification.DontNeedLocalization = true;
                    notificationCenter.PushNotification(notification);
                }
            }
        }

        if (isMyStockExchange == true)
        {
            RecalculateIncome(false);
        }
    }

    /// <summary>
    /// Pays the owner the current estimate first, then recalculates and pays members. The worldGdp
    /// argument is not read.
    /// </summary>
    public void UpdateStockExchange(int worldGdp)
    {
        if (IsStockExchangeOpen == true)
        {
            Owner.Economy.Money.ParameterValue += EstimatedMoneyIncome;
            RecalculateIncome(true);
        }
    }

    /// <summary>
    /// Nothing happens while closed. Members are trimmed, then paid if asked, using
    /// EstimatedMoneyIncomeForMember still based on the previous raw income, and only then is raw
    /// income rebuilt and listeners notified.
    /// </summary>
    public void RecalculateIncome(bool addIncomeToMembers)
    {
        if (IsStockExchangeOpen == true)
        {
            CalculateMembersList(false);
            if (addIncomeToMembers == true)
            {
                HandleMembersIncome();
            }
            CalculateEstimatedIncome();
            NotifyListenersListChanged();
        }
    }

    /// <summary>
    /// Adds a player when it is not null, a free slot exists, the owner can pay, the count is below
    /// MemberSlotsAmount and the player is not already a member; otherwise it does nothing.
    /// </summary>
    public void AddMember(GlobalPlayer newMember)
    {
        int apCost = StockManager.AddMemberApCost;
        // The owner joining its own exchange costs no action points.
        bool hasEnoughtAp = newMember == Owner || Owner.ActionPoints.ParameterValue >= apCost;
        StockExchangeMemberSlot availableSlot = GetAvailableSlot();
        if (newMember != null && availableSlot != null && hasEnoughtAp == true && Members.Count < MemberSlotsAmount && GetMember(newMember) == null)
        {
            if (newMember != Owner)
            {
                Owner.ActionPoints.ParameterValue -= apCost;
            }

            // Member and slot are linked both ways; RemoveMember clears the slot through
            // member.MemberSlot.
            StockExchangeMember member = new StockExchangeMember(newMember, this);
            availableSlot.CurrentMember = member;
            member.MemberSlot = availableSlot;
            Members.Add(member);
            if (newMember != Owner)
            {
                // The owner starts this program on the new member, and RemoveMember stops the same
                // program type.
                StartProgram(StockManager.ProgramToStartAfterAddingMember, newMember);

                if (newMember.IsHumanPlayer == true)
                {
                    NotificationCenter notificationCenter = GlobalManager.Instance.notificationCenter;
                    LanguageManager lm = LanguageManager.Instance;
                    string name = Owner.Country.interialName;
                    string guiDescription = lm.GetValue(notificationCenter.HintsLocalizationKeys.PlayerInvitedUsToStockExchange);
                    HintNotification nextNotification = new HintNotification(guiDescription, name, string.Empty);
                    nextNotification.DontNeedLocalization = true;
                    notificationCenter.PushNotification(nextNotification);
                }
            }

            // Also recorded in the joining player's participation list, so
            // RemoveFromAllStockExchange on that player can find this membership.
            newMember.Economy.StockExchange.StockExchangeParticipation.Add(member);

            CalculateMembersList(false);
            // Income is recalculated across all exchanges through the manager, since one player's
            // membership changes can affect others.
            StockManager.RecalculateIncome();
            StockManager.OnMembersCalculationChanged();
        }
    }

    /// <summary>
    /// Does nothing for a null player or a non-member. Otherwise it unlinks the member everywhere,
    /// stops the membership program, and recalculates both sides.
    /// </summary>
    public void RemoveMember(GlobalPlayer member, bool ignoreCooldown = false)
    {
        if (member != null)
        {
            StockExchangeMember stockExchangeMember = GetMember(member);
            if (stockExchangeMember != null)
            {
                if (!ignoreCooldown)
                {
                    // The freed slot gets a cooldown; GetAvailableSlot skips it until
                    // HandleMembersDegrade counts it down to zero.
                    stockExchangeMember.MemberSlot.Cooldown = StockManager.CooldownAfterMemberRemoval;
                }
                stockExchangeMember.MemberSlot.CurrentMember = null;
                member.Economy.StockExchange.StockExchangeParticipation.Remove(stockExchangeMember);
                Members.Remove(stockExchangeMember);
                if (member != Owner)
                {
                    StopProgram(StockManager.ProgramToStartAfterAddingMember, member);
                }
                CalculateMembersList(false);
                CalculateEstimatedIncome();
                // The removed player's own exchange recalculates too.
                member.Economy.StockExchange.CalculateEstimatedIncome();
                NotifyListenersListChanged();
                StockManager.OnMembersCalculationChanged();
            }
        }
    }

    /// <summary>
    /// Lists the manager's required projects that the owner does not have active; an empty result
    /// means none are missing.
    /// </summary>
    public List<string> GetListOfMissingProjects()
    {
        PlayerPrograms ownerPrograms = Owner.Programs;
        missingProjects.Clear();
        List<string> requiredProjects = StockManager.RequiredProjects;
        foreach (string projectName in requiredProjects)
        {
            if (ownerPrograms.IsProjectActive(projectName) == false)
            {
                missingProjects.Add(projectName);
            }
        }
        return missingProjects;
    }

    /// <summary>
    /// Returns null for a null player or a player who is not a member.
    /// </summary>
    public StockExchangeMember GetMember(GlobalPlayer player)
    {
        StockExchangeMember result = null;
        if (player != null)
        {
            result = Members.Find(currentMember => currentMember.PlayerMember == player);
        }
        return result;
    }

    public void ToggleStockExchange(bool openStockExchange)
    {
        if (openStockExchange)
        {
            OpenStockExchange(false);
        }
        else
        {
            CloseStockExchange();
        }
    }

    /// <summary>
    /// Only action points are compared against the implementation cost.
    /// </summary>
    public bool HaveResourcesToOpenStockExchange()
    {
        StockExchangeManager stockManager = StockExchangeManager.Instance;
        return Owner.ActionPoints.ParameterValue >= stockManager.ImplementationAPCost;
    }

    /// <summary>
    /// Opens the exchange when no required project is missing and it is not already open.
    /// openOnStart skips the resource check and the money and AP costs.
    /// </summary>
    public void OpenStockExchange(bool openOnStart, bool showNotification = true)
    {
        StockExchangeManager stockManager = StockExchangeManager.Instance;
        if (GetListOfMissingProjects().Count == 0 && IsStockExchangeOpen == false)
        {
            if (openOnStart == false && HaveResourcesToOpenStockExchange() == false)
            {
                return;
            }

            if (openOnStart == false)
            {
                Owner.Economy.Money.ParameterValue -= stockManager.ImplementationMoneyCost;
                Owner.ActionPoints.ParameterValue -= stockManager.ImplementationAPCost;
            }
            // The flag must be set before CalculateEstimatedIncome, which returns early while the
            // exchange is closed. AddMember(Owner) then needs only a free slot, since the owner
            // pays no AP.
            IsStockExchangeOpen = true;

            AddMember(Owner);

            StockManager.AddStockExchangeToList(this);
            CalculateEstimatedIncome();
            GlobalManager.Instance.relations.UpdateRelationsAfterChangeStockExchange(Owner);

            LanguageManager lm = LanguageManager.Instance;
            string playerName = Owner.Country.interialName;
            string guiDescription = string.Format(lm.GetValue(StockManager.HintStockExchangeOpenByPlayer), playerName);
            if (showNotification)
            {
                HintNotification newNotification = new HintNotification(guiDescription, playerName, string.Empty);
                newNotification.DontNeedLocalization = true;
                GlobalManager.Instance.notificationCenter.PushNotification(newNotification);

                string popupTitle = lm.GetValue("STOCK_EXCHANGE");
                string popupDescription = string.Format(lm.GetValue(StockManager.PopupStockExchangeOpenByPlayer), playerName);
                string buttonName = lm.GetValue("FOCUS");

                // For an AI-owned exchange a popup is shown whose focus button moves the camera to
                // that owner's capital; a human owner gets a sound instead.
                if (Owner.IsHumanPlayer == false)
                {
                    UiWindowsManager.PopupDescription openStockExchange = new UiWindowsManager.PopupDescription(popupTitle, popupDescription, null, () =>
                        {
                            ScrollToMember(Owner);
                        }, false, true, null,
                        UiPopupSetupManager.PopupType.stockOpen, null, buttonName);
                    GlobalManager.Instance.notificationCenter.PushNotification(new PopupNotification(openStockExchange, GameNotificationCategory.POPUPS));
                }
                else
                {
                    SoundsManager sm = GlobalManager.Instance.SoundManager;
                    if (sm != null)
                    {
                        sm.PlaySound(sm.OpenStockButtonSound);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the camera to the player's capital; does nothing if the player, the capital or the
    /// camera controller is missing.
    /// </summary>
    private void ScrollToMember(GlobalPlayer memeber)
    {
        if (memeber != null && memeber.CapialProvince != null)
        {
            CameraController cameraController = GlobalManager.Instance.camSelector;

            if (cameraController != null)
            {
                cameraController.SetTarget(memeber.CapialProvince.Pos);
            }
        }
    }

    /// <summary>
    /// Removes every member, clears the open flag, unregisters from the manager and updates
    /// relations; does nothing if already closed.
    /// </summary>
    public void CloseStockExchange(bool notifyListeners = true)
    {
        if (IsStockExchangeOpen == true)
        {
            for (int i = Members.Count - 1; i >= 0; i--)
            {
                StockExchangeMember member = Members[i];
                if (member != null)
                {
                    // Iterates backwards because RemoveMember shrinks Members; ignoring cooldown
                    // leaves every slot free at once.
                    RemoveMember(member.PlayerMember, true);
                }
                else
                {
                    // Null entries cannot go through RemoveMember, so they are removed directly.
                    Members.RemoveAt(i);
                }
            }

            IsStockExchangeOpen = false;
            StockManager.RemoveStockExchangeFromList(this, notifyListeners);
            GlobalManager.Instance.relations.UpdateRelationsAfterChangeStockExchange(Owner);
            if (Owner.IsHumanPlayer == true)
            {
                SoundsManager sm = GlobalManager.Instance.SoundManager;
                if (sm != null)
                {
                    sm.PlaySound(sm.CloseStockButtonSound);
                }
            }
        }
    }

    public void SetGlobalAttraction(float newValue)
    {
        GlobalStockAttraction = newValue;
    }

    /// <summary>
    /// Adds the player to the pending selection, or removes it if already selected.
    /// </summary>
    public void TogglePlayerSelection(GlobalPlayer player)
    {
        if (player == null)
        {
            return;
        }

        if (FutureMembers.Contains(player) == false)
        {
            // Room left is the selectable space minus players already picked. For example, 3 free
            // slots with AP for 2 give a space of 2, and one pick leaves 1.
            int availableSpace = GetAvailableSpaceForSelection();

            availableSpace -= FutureMembersNr;

            // Rejects existing members and candidates whose own embargo list contains this
            // exchange.
            if (availableSpace > 0 && GetMember(player) == null && player.Economy.StockExchange.IsEmbargoActive(this) == false)
            {
                FutureMembers.Add(player);
            }
        }
        else
        {
            FutureMembers.Remove(player);
        }
    }

    public bool IsPlayerSelected(GlobalPlayer player)
    {
        return FutureMembers.Contains(player);
    }

    /// <summary>
    /// Free slots capped by how many member additions the owner's AP can pay for. For example, 4
    /// free slots, 5 AP and a cost of 2 give min(4, 2) = 2.
    /// </summary>
    public int GetAvailableSpaceForSelection()
    {
        int availableSlots = GetAvailableSlotNumber();

        int maxApUses = Owner.ActionPoints.ParameterValue / StockManager.AddMemberApCost;
        availableSlots = Mathf.Clamp(availableSlots, 0, maxApUses);
        return availableSlots;
    }

    /// <summary>
    /// Adds the picked players in order, stops once the slot count is reached, and then clears the
    /// selection whatever was added.
    /// </summary>
    public void ConfirmSelection()
    {
        if (FutureMembers.Count > 0)
        {
            foreach (GlobalPlayer member in FutureMembers)
            {
                if (Members.Count < MemberSlotsAmount)
                {
                    if (GetMember(member) == null)
                    {
                        // AddMember can still refuse a player, for example if AP or free slots ran
                        // out during earlier additions.
                        AddMember(member);
                    }
                }
                else
                {
                    break;
                }
            }

            FutureMembers.Clear();
        }
    }

    public void CancelSelection()
    {
        FutureMembers.Clear();
    }

    /// <summary>
    /// Reads the given player's attraction toward this exchange from that player's dictionary;
    /// returns 0 for a null player or when there is no entry.
    /// </summary>
    public float GetAttractionFactor(GlobalPlayer player)
    {
        float result;
        if (player != null)
        {
            PlayerStockExchange otherPlayerStockExchange = player.Economy.StockExchange;
            StockExchangeAttractionContainer container;
            if (otherPlayerStockExchange.AttractionFactors.TryGetValue(this, out container))
            {
                result = container.AttractionFactorValue;
            }
            else
            {
                result = 0f;
            }
        }
        else
        {
            result = 0f;
        }
        return result;
    }

    /// <summary>
    /// Repeated embargoes on the same exchange are ignored.
    /// </summary>
    public void IssueEmbargo(PlayerStockExchange stockExchangeToEmbargo, bool withNegativeRelation)
    {
        if (!embargoList.Contains(stockExchangeToEmbargo))
        {
            // The owner leaves the embargoed exchange first, without ignoring cooldown, so its
            // slot there starts a cooldown.
            stockExchangeToEmbargo.RemoveMember(Owner);
            embargoList.Add(stockExchangeToEmbargo);
            CalculateEstimatedIncome();

            if (withNegativeRelation)
            {
                StartProgram(StockManager.ProgramToStartAfterEmbargo, stockExchangeToEmbargo.Owner);
            }
        }
    }

    /// <summary>
    /// Does not recalculate income. Removing an exchange that was never embargoed leaves the list
    /// unchanged, but the program stop still runs when asked.
    /// </summary>
    public void RemoveEmbargo(PlayerStockExchange otherStockExchange, bool withNegativeRelation)
    {
        embargoList.Remove(otherStockExchange);
        if (withNegativeRelation)
        {
            StopProgram(StockManager.ProgramToStartAfterEmbargo, otherStockExchange.Owner);
        }
    }

    public bool IsEmbargoActive(PlayerStockExchange otherStockExchange)
    {
        return embargoList.Contains(otherStockExchange);
    }

    public bool HaveResourcesToUpgrade()
    {
        return Owner.ActionPoints.ParameterValue >= StockManager.ActionPointsToUpgradeMember;
    }

    /// <summary>
    /// Raises a member's level by one for AP. Nothing happens for non-members or a closed exchange.
    /// </summary>
    public void UpgradeMemberAttraction(GlobalPlayer player, bool recalculate)
    {
        StockExchangeMember member = GetMember(player);
        if (member == null || IsStockExchangeOpen == false)
        {
            return;
        }

        // The level is capped at NumberOfMemberUpgrades, and the upgrade only happens when the
        // owner also has enough AP.
        bool canUpgradeMember = member.UpgradeLevel < StockManager.NumberOfMemberUpgrades;
        bool haveNeccessaryAp = Owner.ActionPoints.ParameterValue >= StockManager.ActionPointsToUpgradeMember;
        bool shouldUpgradeMember = canUpgradeMember && haveNeccessaryAp;
        if (shouldUpgradeMember)
        {
            member.UpgradeLevel++;
            Owner.ActionPoints.ParameterValue -= StockManager.ActionPointsToUpgradeMember;

            // Passing false lets a caller apply several upgrades and recalculate once.
            if (recalculate == true)
            {
                StockManager.HandlePlayerAttractionFactors(player);
                RecalculateIncome(false);
                StockManager.OnMembersCalculationChanged();
            }
        }
    }

    /// <summary>
    /// Lowers a member's level by one at no AP cost. The recalculate flag works as in
    /// UpgradeMemberAttraction.
    /// </summary>
    public void DegradeMemberAttraction(GlobalPlayer player, bool recalculate)
    {
        StockExchangeMember member = GetMember(player);
        if (member == null || IsStockExchangeOpen == false)
        {
            return;
        }

        member.UpgradeLevel--;

        if (recalculate == true)
        {
            StockManager.HandlePlayerAttractionFactors(player);
            RecalculateIncome(false);
            StockManager.OnMembersCalculationChanged();
        }
    }

    /// <summary>
    /// Rebuilds raw score and money income from scratch from the current members, then sets world
    /// GDP coverage. Does nothing while closed.
    /// </summary>
    public void CalculateEstimatedIncome()
    {
        if (!IsStockExchangeOpen)
        {
            return;
        }

        RawScoreIncome = 0;
        RawMoneyIncome = 0;

        float scorePercentageOfGdp = StockManager.GdpPercentageToScore;

        float membersGdps = 0;
        for (int i = Members.Count - 1; i >= 0; i--)
        {
            StockExchangeMember member = Members[i];
            float participation = member.GlobalParticipationPercentage;
            int playerIncomeFromThisPlayer = Mathf.Clamp(member.IncomeFromMember, 0, int.MaxValue);
            // Score per member is its participation times the GDP-to-score factor, rounded up and
            // floored at 0. For example, 0.25 times 10 is 2.5, which becomes 3.
            int memberScore = Mathf.Clamp(Mathf.CeilToInt(participation * scorePercentageOfGdp), 0, int.MaxValue);
            RawScoreIncome += memberScore;
            RawMoneyIncome += playerIncomeFromThisPlayer;
            // Each member's income is floored at 0 before it is added.
            membersGdps += playerIncomeFromThisPlayer;
        }

        int worldGdp = StockManager.WorldGDP;
        if (worldGdp != 0)
        {
            // Float division: members' income of 40 and 60 against a world GDP of 1000 gives 0.1.
            WorldGdpCoverage = membersGdps / worldGdp;
        }
        else
        {
            WorldGdpCoverage = 0;
        }
    }

    /// <summary>
    /// Can be negative when WorldGrow is negative; FloorToInt rounds toward negative infinity, so
    /// -2.5 becomes -3.
    /// </summary>
    public int GetMoneyFromWorldEconomySituation()
    {
        float incomeBonus = GlobalEconomy.WorldGrow * StockManager.WorldEconomySituationToIncome;
        int incomeValue = Mathf.FloorToInt(RawMoneyIncome * incomeBonus);
        return incomeValue;
    }

    /// <summary>
    /// The two modifiers are rounded down separately: raw 100 with 0.155 and 0.155 gives 15 + 15 =
    /// 30, not 31.
    /// </summary>
    public int GetMoneyFromModifiers()
    {
        int moneyIncomeValue = Mathf.FloorToInt(MoneyIncomeModifier * RawMoneyIncome);
        moneyIncomeValue += Mathf.FloorToInt(MoneyIncomeSpyModifier * RawMoneyIncome);
        return moneyIncomeValue;
    }

    /// <summary>
    /// Scales raw income by the curve value at the owner's clamped economy control, rounded down.
    /// </summary>
    public int GetMoneyFromEconomyFreedom()
    {
        float freedomEconomyBonus = StockManager.EconomicFreedomIncomeModifier.Evaluate(Owner.EconomyControl.ParameterValueClamped);
        int freedomMoneyValue = Mathf.FloorToInt(freedomEconomyBonus * RawMoneyIncome);
        return freedomMoneyValue;
    }

    /// <summary>
    /// Evaluates EconomicFreedomIncomeModifier at the owner's clamped Control value and applies the
    /// result to raw income in the same way.
    /// </summary>
    public int GetMoneyFromPersonalFreedom()
    {
        float presonalFreedomBonus = StockManager.EconomicFreedomIncomeModifier.Evaluate(Owner.Control.ParameterValueClamped);
        int freedomMoneyValue = Mathf.FloorToInt(presonalFreedomBonus * RawMoneyIncome);

        return freedomMoneyValue;
    }

    /// <summary>
    /// Uses the score factor WorldEconomySituationToScoreIncome, applied to raw score and rounded
    /// down.
    /// </summary>
    public int GetScoreFromWorldEconomySituation()
    {
        int incomeValue = RawScoreIncome;
        float incomeBonus = GlobalEconomy.WorldGrow * StockManager.WorldEconomySituationToScoreIncome;
        int scoreValue = Mathf.FloorToInt(incomeValue * incomeBonus);
        return scoreValue;
    }

    /// <summary>
    /// Null listeners are ignored; adding a listener twice or removing one that is absent changes
    /// nothing.
    /// </summary>
    public void ManageStockExchangeListeners(IMembersListChanged listener, bool addNew = true)
    {
        if (listener == null)
        {
            return;
        }

        if (addNew)
        {
            if (!listenersList.Contains(listener))
            {
                listenersList.Add(listener);
            }
        }
        else
        {
            if (listenersList.Contains(listener))
            {
                listenersList.Remove(listener);
            }
        }
    }

    /// <summary>
    /// Runs only while open, so a closed exchange leaves the modifiers at their last values.
    /// </summary>
    public override void CalculateModificators()
    {
        if (IsStockExchangeOpen == true)
        {
            SetModifierValue(GetMoneyFromPersonalFreedom(), PersonalFreedomModifier);
            SetModifierValue(GetMoneyFromEconomyFreedom(), EconomicFreedomModifier);
            SetModifierValue(GetMoneyFromWorldEconomySituation(), WorldEconomyModifier);
            SetModifierValue(RawMoneyIncome, IncomeFromMembers);
            SetModifierValue(RawScoreIncome, ScoreIncomeFromMembers);
            SetModifierValue(GetScoreFromWorldEconomySituation(), ScoreWorldEconomyModifier);
        }
    }

    public interface IMembersListChanged
    {
        void OnMembersListChanged(PlayerStockExchange stockExchange);
    }

    /// <summary>
    /// Returns the first slot with no member and no remaining cooldown, or null.
    /// </summary>
    public StockExchangeMemberSlot GetAvailableSlot()
    {
        StockExchangeMemberSlot availableSlot = StockSlots.Find(slot => slot.CurrentMember == null && slot.Cooldown <= 0);

        return availableSlot;
    }

    /// <summary>
    /// Counts slots by the same rule that GetAvailableSlot uses.
    /// </summary>
    public int GetAvailableSlotNumber()
    {
        int availableSlotsNumber = 0;
        for (int i = 0; i < StockSlots.Count; i++)
        {
            if (StockSlots[i].CurrentMember == null && StockSlots[i].Cooldown <= 0)
            {
                availableSlotsNumber++;
            }
        }
        return availableSlotsNumber;
    }

    /// <summary>
    /// Ends the project tree of every required project and does not close the exchange itself;
    /// afterwards GetListOfMissingProjects reports them and CloseStockExchangeIfProjectsMissing
    /// would close it.
    /// </summary>
    public void SpyDisableStockExchange()
    {
        List<string> requiredProjects = GlobalManager.Instance.StockExchange.RequiredProjects;
        PlayerPrograms ownerPrograms = Owner.Programs;

        for (int i = 0; i < requiredProjects.Count; i++)
        {
            string projectName = requiredProjects[i];

            ownerPrograms.EndProjectTree(projectName);
        }

        AIPlayer ai = Owner.AIController;
        if (ai != null)
        {
            // An AI owner's project handlers in both handler lists re-read which projects are
            // implemented.
            RecalculateProjectsForAI(ai, ai.normalActionHandlers);
            RecalculateProjectsForAI(ai, ai.warActionHandlers);
        }
    }

    /// <summary>
    /// Acts only when the handler found is a ProjectHandler.
    /// </summary>
    private void RecalculateProjectsForAI(AIPlayer aiPlayer, List<ActionHandler> handlersList)
    {
        ActionHandler handler = aiPlayer.GetHandler(handlersList, ActionHandler.Type.ProjectHandler);
        if (handler is ProjectHandler)
        {
            ProjectHandler projectHandler = handler as ProjectHandler;
            projectHandler.RecalculateImplementedProjects();
        }
    }

    /// <summary>
    /// Makes the owner implement the given program type against the target; a null target or an
    /// unknown program type does nothing.
    /// </summary>
    protected void StartProgram(Program.ProgramType programType, GlobalPlayer target)
    {
        if (target == null)
        {
            return;
        }

        ProgramManager programs = GlobalManager.Instance.programs;
        Program program = programs.GetProgram(programType);
        if (program != null)
        {
            Owner.Programs.ImplementProgram(program, target, null);
        }
    }

    /// <summary>
    /// Ends the owner's running program of this type against the target, runs its cooldown end at
    /// once, and queues it for removal rather than removing it here.
    /// </summary>
    protected void StopProgram(Program.ProgramType programType, GlobalPlayer target)
    {
        if (target == null)
        {
            return;
        }

        PlayerPrograms ownerPrograms = Owner.Programs;
        ProgramInProcess program = ownerPrograms.GetRunningProgram(programType, target);
        if (program != null)
        {
            program.OnEnd();
            program.OnCooldownEnd();
            ownerPrograms.AddProgramToRemove(program);
        }
    }

    /// <summary>
    /// Removes up to the surplus number of slots, taking the first empty one each time. For
    /// example, 8 slots against 6 allowed remove two empty slots; occupied slots are kept, so the
    /// list can stay above the limit.
    /// </summary>
    protected void ClearUnwantedStockSlots()
    {
        int stockSlots = StockSlots.Count;

        int slotsToRemove = stockSlots - MemberSlotsAmount;

        for (int i = 0; i < slotsToRemove; i++)
        {
            int index = StockSlots.FindIndex(slot => slot.CurrentMember == null);
            if (index > -1 && StockSlots.Count > index)
            {
                StockSlots.RemoveAt(index);
            }
        }
    }

    protected void CalculateMembersList(bool notifyListeners = true)
    {
        //posortuj liste i usun najwięcej graczy
        Members.Sort(ComparePlayersGDP);
        // The surplus is the member count minus allowed slots. For example, 9 members and 7 slots
        // remove the 2 lowest-GDP non-owners from the end of the sorted list. A negative surplus
        // tops up the slots, and zero returns without notifying listeners.
        int effectiveSlotsNumber = Members.Count - MemberSlotsAmount;
        if (effectiveSlotsNumber == 0)
        {
            return;
        }
        if (effectiveSlotsNumber > 0)
        {
            int removedMembersCount = 0;
            for (int i = Members.Count - 1; i >= 0; i--)
            {
                if (removedMembersCount >= effectiveSlotsNumber)
                {
                    break;
                }

                StockExchangeMember member = Members[i];
                if (member == null)
                {
                    Members.RemoveAt(i);
                    StockSlots.Remove(member.MemberSlot);
                    removedMembersCount++;
                }
                else if (member.PlayerMember != Owner)
                {
                    Members.RemoveAt(i);
                    // The removed member's slot is discarded along with it, and the player's
                    // participation entry is dropped; no cooldown is set and no program is
                    // stopped.
                    StockSlots.Remove(member.MemberSlot);
                    member.PlayerMember.Economy.StockExchange.StockExchangeParticipation.Remove(member);
                    removedMembersCount++;
                }
            }
        }
        else
        {
            int maxSlots = MemberSlotsAmount;
            int stockSlots = StockSlots.Count;
            if (stockSlots < maxSlots)
            {
                int slotsToAdd = maxSlots - stockSlots;
                for (int i = 0; i < slotsToAdd; i++)
                {
                    StockSlots.Add(new StockExchangeMemberSlot());
                }
            }
        }

        if (notifyListeners == true)
        {
            NotifyListenersListChanged();
        }
    }

    /// <summary>
    /// Every non-owner member receives the same share, EstimatedMoneyIncomeForMember; the owner
    /// gets its income in UpdateStockExchange instead.
    /// </summary>
    protected void HandleMembersIncome()
    {
        for (int i = Members.Count - 1; i >= 0; i--)
        {
            StockExchangeMember member = Members[i];
            GlobalPlayer playerMember = member.PlayerMember;
            if (playerMember != null && playerMember != Owner)
            {
                playerMember.Economy.Money.ParameterValue += EstimatedMoneyIncomeForMember;
            }
        }
    }

    /// <summary>
    /// Sorts by GDP in descending order: with 500 and 300, 300.CompareTo(500) is negative, so the
    /// member with 500 comes first.
    /// </summary>
    private int ComparePlayersGDP(StockExchangeMember currentPlayer, StockExchangeMember nextPlayer)
    {
        int currentPlayerGDP = currentPlayer.PlayerMember.Economy.GDP.ParameterValue;
        int nextPlayerGDP = nextPlayer.PlayerMember.Economy.GDP.ParameterValue;

        return nextPlayerGDP.CompareTo(currentPlayerGDP);
    }

    /// <summary>
    /// Iterates backwards so that removing a null entry at the current index does not skip the
    /// remaining listeners.
    /// </summary>
    protected void NotifyListenersListChanged()
    {
        for (int i = listenersList.Count - 1; i >= 0; i--)
        {
            IMembersListChanged listener = listenersList[i];
            if (listener != null)
            {
                listener.OnMembersListChanged(this);
            }
            else
            {
                listenersList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Takes the six modifiers from StaticModificator by the IncomeModifiers indices, so that array
    /// must follow the enum's order.
    /// </summary>
    protected override void OnAfterModifiersCreated()
    {
        PersonalFreedomModifier = StaticModificator[(int)IncomeModifiers.PersonalFreedomModifier];
        EconomicFreedomModifier = StaticModificator[(int)IncomeModifiers.EconomicFreedomModifier];
        WorldEconomyModifier = StaticModificator[(int)IncomeModifiers.WorldEconomyModifier];
        IncomeFromMembers = StaticModificator[(int)IncomeModifiers.IncomeFromMembers];
        ScoreWorldEconomyModifier = StaticModificator[(int)IncomeModifiers.ScoreWorldEconomyModifier];
        ScoreIncomeFromMembers = StaticModificator[(int)IncomeModifiers.ScoreIncomeFromMembers];
    }
}
