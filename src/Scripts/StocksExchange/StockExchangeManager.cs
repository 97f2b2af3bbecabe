using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Stock Exchange Manager holds all information about stock exchanges modification (like
/// adding stock exchange to list) and real-time map changes, World GDP calculation, modifier 
/// for calculation of Stock Attraction Factor.
/// Manager holds all available stock exchanges in the list (stock exchange is added automatically
/// on create/load game from [OpenStockOnStartForPlayersList]). Calculates following each month:
/// + Attraction factor for each player on stock exchange based on following params:
/// myAttraction = owner.myAttr + distFromCapital.myDistAttr + civilization.sameCiv + 
///     politics.sameBlock + manager.sameManager + relation.myRelationPoints
/// + World GDP
/// + Available money and score to each stock exchange
/// (Please refer to method HandlePlayerAttractionFactors)
/// Each month the member on stock exchange receives points- money and score.
/// Since SE has around 10 different statistics related to attraction factor, Stock Exchange
/// Manager in that case implements and recalculates statistics each month and notify
/// all listeners from listenersList.
/// </summary>
public class StockExchangeManager : MonoBehaviour, ITick {
    /// <summary>
    /// Listener for stock exchange list changes.
    /// Holds only one method for now - OnStockExchangeListModified.
    /// </summary>
    public interface IOnStockExchangeModifiedListener {

        void OnStockExchangeListModified();
    }

    [SerializeField]
    protected bool showDebugAttractionFactoryInfo;

    //Income calculation modifiers
    /// <summary>
    /// DEPRECATED
    /// </summary>
    [SerializeField]
    protected int calculationInterval = 30;
    /// <summary>
    /// Base slots limit for each stock exchange (will be increased through governing types)
    /// </summary>
    [SerializeField]
    protected int baseMemberSlots = 3;
    /// <summary>
    /// Attraction factor multiplier (can be modified through governing type, name "stockAttractionModifier")
    /// </summary>
    [SerializeField]
    protected float attractionMultiplier = 1f;
    /// <summary>
    /// Action points for player implementation of new stock exchange 
    /// </summary>
    [SerializeField]
    protected int implementationAPCost = 50;
    /// <summary>
    /// Money points for player implementation of new stock exchange
    /// </summary>
    [SerializeField]
    protected int implementationMoneyCost = 100;
    /// <summary>
    /// AP cost for player adding member to his stock exchange
    /// </summary>
    [SerializeField]
    protected int addMemberApCost = 100;
    /// <summary>
    /// Cooldown on AP when member is removed from stock exchange list (to prevent faster 
    /// attraction factor re-calculation)
    /// </summary>
    [SerializeField]
    protected int cooldownAfterMemberRemoval = 7;
    /// <summary>
    /// WorldEconomySituation multiplier to income
    /// </summary>
    [SerializeField]
    protected float worldEconomySituationToIncome = 0.1f;
    /// <summary>
    /// WorldEconomySituation multiplier to score income
    /// </summary>
    [SerializeField]
    protected float worldEconomySituationToScoreIncome = 0.1f;
    /// <summary>
    /// Member/WorldGDP multiplier to money income
    /// </summary>
    [SerializeField]
    protected float gdpParticipationToMoney = 0.5f;
    /// <summary>
    /// Member/WorldGDP multiplier to score income
    /// </summary>
    [SerializeField]
    protected float gdpPercentageToScore = 0.5f;
    /// <summary>
    /// Multiplier by each member for the Owner's country income
    /// </summary>
    [SerializeField]
    protected float incomePercentageForMember = 0.1f;

    /// <summary>
    /// Action points required for player to join stock exchange 
    /// </summary>
    [SerializeField]
    protected int actionPointsCosts = 3;

    /// <summary>
    /// Multiplier for stock exchange member
    /// </summary>
    [SerializeField]
    protected int numberOfMemberUpgrades = 2;
    /// <summary>
    /// Member stock attraction factor multiplier
    /// </summary>
    [SerializeField]
    protected float attractionFactorModifierPerMemberUpgrade = 1f;
    /// <summary>
    /// ActionPoints than player has to spend to upgrade stock exchange member
    /// </summary>
    [SerializeField]
    protected int actionPointsToUpgradeMember = 1;

    //time for members degrade if country not in any stock exchange
    [SerializeField]
    protected bool degradeMembersAfterTime = false;
    [SerializeField]
    protected int daysToDecreaseMembersUpgrade = 30;
    [SerializeField]
    protected string textOnMemberDegrade = "stock exchange degraded {0}";


    //Attraction factor calculation (for each member for each stock exchange)
    [SerializeField]
    protected AnimationCurve pointsForDistanceBetweenCapital = new AnimationCurve();
    [SerializeField]
    protected AnimationCurve pointsForRelations = new AnimationCurve();
    [SerializeField]
    protected float pointsForOwnStock = -100f;
    [SerializeField]
    protected float pointsForSameCivilization = 1;
    [SerializeField]
    protected float pointsForOwner = 1;
    [SerializeField]
    protected float pointsForBlockMember = 1;

    /// <summary>
    /// List of projects (code names) required to open stock exchange
    /// </summary>
    [SerializeField]
    protected List<string> requiredProjects = new List<string>();
    [SerializeField]
    protected AnimationCurve economicFreedomIncomeModifier;
    [SerializeField]
    protected AnimationCurve personalFreedomIncomeModifier;

    //Default stock exchange opened on start of the game (list of country codes)
    [SerializeField]
    protected List<string> openStockOnStartForPlayersList = new List<string>();

    [SerializeField]
    protected Program.ProgramType programToStartAfterEmbargo;
    [SerializeField]
    protected Program.ProgramType programToStartAfterAddingMember;

    [SerializeField]
    protected string hintStockExchangeOpenByPlayer = "{0} opened stock exchange";
    [SerializeField]
    protected string popupStockExchangeOpenByPlayer = "STOCK_EXCHANGE_OPERN_IN_{0}";

    //Stock exchange count limit 
    [SerializeField]
    protected int stockExchangeLimitForAI = -1;
    public int StockExchangeLimitForAI {
        get { return stockExchangeLimitForAI; }
    }

    //Attraction factors scale parameters (visualization)
    [Header("Attraction factor vis scale")]
    [SerializeField]
    protected float maxRelationsScale = 0.3f;
    [SerializeField]
    protected float maxDistanceScale = 0.3f;
    [SerializeField]
    protected float maxSameCivScale = 0.2f;
    [SerializeField]
    protected float maxSameBlockScale = 0.2f;
    /// <summary>
    /// Represents money/score income calculation.
    /// </summary>
    [Header("GDP Scale (progress bar vis)")]
    [Tooltip("Defines 'top lowest' gdp to ignore")]
    [SerializeField]
    protected int ignoreLowestGDPLimit = 130;

    [Tooltip("Defines 'top' gdp to ignore")]
    [SerializeField]
    protected int ignoreTopGdpLimit = 10;

    //Spy on Stock Exchange disable probability
    [Header("Spy operation probability hack [0006301]")]
    [SerializeField]
    protected AnimationCurve _spyDisableStockExchangeProbability = new AnimationCurve();
    [SerializeField]
    protected AnimationCurve _spyDisableStockExchangeProbabilityVsPlayer = new AnimationCurve();

    //popup AI and player inform on stock exchange close
    [SerializeField]
    protected string aiStockExchangeClosedBySpyTitle = string.Empty;
    [SerializeField]
    protected string playerStockExchangeClosedBySpyTitle = string.Empty;
    [SerializeField]
    protected string playerStockExchangeClosedBySpyText = string.Empty;

    /// <summary>
    /// Set in Awake. If more than one manager wakes, the last one to do so becomes the instance.
    /// </summary>
    private static StockExchangeManager instance;
    public static StockExchangeManager Instance {
        get { return instance; }
    }

    public bool ShowDebugAttractionFactoryInfo {
        get { return showDebugAttractionFactoryInfo; }
    }

    public int CalculationInterval {
        get { return calculationInterval; }
    }
    public int BaseMemberSlots {
        get { return baseMemberSlots; }
    }

    public int ImplementationAPCost {
        get { return implementationAPCost; }
    }

    public int ImplementationMoneyCost {
        get { return implementationMoneyCost; }
    }

    public float GdpParticipationToMoney {
        get { return gdpParticipationToMoney; }
    }

    public float GdpPercentageToScore {
        get { return gdpPercentageToScore; }
    }

    public AnimationCurve EconomicFreedomIncomeModifier {
        get { return economicFreedomIncomeModifier; }
    }
    public AnimationCurve PersonalFreedomIncomeModifier {
        get { return personalFreedomIncomeModifier; }
    }
    public bool DegradeMembersAfterTime {
        get { return degradeMembersAfterTime; }
    }

    public float IncomePercentageForMember {
        get { return incomePercentageForMember; }
    }

    public int ActionPointsCosts {
        get { return actionPointsCosts; }
    }

    public AnimationCurve PointsForDistanceBetweenCapital {
        get { return pointsForDistanceBetweenCapital; }
    }

    public AnimationCurve PointsForRelations {
        get { return pointsForRelations; }
    }

    public float PointsForSameCivilization {
        get { return pointsForSameCivilization; }
    }

    public float PointsForOwnStock {
        get { return pointsForOwnStock; }
    }

    public float PointsForOwner {
        get { return pointsForOwner; }
    }

    public float PointsForBlockMember {
        get { return pointsForBlockMember; }
    }

    /// <summary>
    /// Sum of the four visualization scales, set in Awake. With the defaults this is 0.3 + 0.3 +
    /// 0.2 + 0.2 = 1.0.
    /// </summary>
    public float MaxPercentageScale { get; private set; }

    public int AddMemberApCost {
        get { return addMemberApCost; }
    }

    public int CooldownAfterMemberRemoval {
        get { return cooldownAfterMemberRemoval; }
    }

    public List<string> RequiredProjects {
        get { return requiredProjects; }
    }

    public int WorldGDP { get; protected set; }
    public int GlobalStockExchangeValue { get; protected set; }

    protected List<PlayerStockExchange> stockExchangeList = new List<PlayerStockExchange>();
    public List<PlayerStockExchange> StockExchangeList {
        get { return stockExchangeList; }
        private set { stockExchangeList = value; }
    }

    protected List<IOnStockExchangeModifiedListener> listenersList = new List<IOnStockExchangeModifiedListener>();
    protected Timer GameTimer { get; set; }
    protected bool DefaultStockCreated { get; set; }

    /// <summary>
    /// Needs GameTimer, which is assigned in OnStart. Tick must not run before that.
    /// </summary>
    protected bool ShouldUpdate {
        get { return GameTimer.CurrDayIsLastInTheMonth; }
    }

    public float AttractionMultiplier {
        get { return attractionMultiplier; }
    }

    public int DaysToDecreaseMembersUpgrade {
        get { return daysToDecreaseMembersUpgrade; }
    }

    public string TextOnMemberDegrade {
        get { return textOnMemberDegrade; }
    }

    public int NumberOfMemberUpgrades {
        get { return numberOfMemberUpgrades; }
    }

    public float AttractionFactorModifierPerMemberUpgrade {
        get { return attractionFactorModifierPerMemberUpgrade; }
    }

    public float WorldEconomySituationToIncome {
        get { return worldEconomySituationToIncome; }
    }

    public float WorldEconomySituationToScoreIncome {
        get { return worldEconomySituationToScoreIncome; }
    }

    public int ActionPointsToUpgradeMember {
        get { return actionPointsToUpgradeMember; }
    }

    public Program.ProgramType ProgramToStartAfterEmbargo {
        get { return programToStartAfterEmbargo; }
    }

    public Program.ProgramType ProgramToStartAfterAddingMember {
        get { return programToStartAfterAddingMember; }
    }

    public string HintStockExchangeOpenByPlayer {
        get { return hintStockExchangeOpenByPlayer; }
    }

    protected List<string> OpenStockOnStartForPlayersList {
        get { return openStockOnStartForPlayersList; }
    }

    public float MaxRelationsScale {
        get { return maxRelationsScale; }
    }

    public float MaxDistanceScale {
        get { return maxDistanceScale; }
    }

    public float MaxSameCivScale {
        get { return maxSameCivScale; }
    }

    public float MaxSameBlockScale {
        get { return maxSameBlockScale; }
    }

    public int IgnoreLowestGDPLimit {
        get { return ignoreLowestGDPLimit; }
    }

    public int IgnoreTopGdpLimit {
        get { return ignoreTopGdpLimit; }
    }

    public AnimationCurve SpyDisableStockExchangeProbabilityVsPlayer {
        get { return _spyDisableStockExchangeProbabilityVsPlayer; }
    }

    public AnimationCurve SpyDisableStockExchangeProbability {
        get { return _spyDisableStockExchangeProbability; }
    }

    public string AiStockExchangeClosedBySpyTitle {
        get { return aiStockExchangeClosedBySpyTitle; }
    }

    public string PlayerStockExchangeClosedBySpyTitle {
        get { return playerStockExchangeClosedBySpyTitle; }
    }

    public string PlayerStockExchangeClosedBySpyText {
        get { return playerStockExchangeClosedBySpyText; }
    }

    public string PopupStockExchangeOpenByPlayer {
        get { return popupStockExchangeOpenByPlayer; }
    }

    /// <summary>
    /// Timer type to be updated on.
    /// </summary>
    private static TimerLoop.Type timerLoopType = TimerLoop.Type.DailyUpdate;

    /// <summary>
    /// Support variables (to speed up calulation)
    /// </summary>
    private float maxPointForDistance;
    private float maxPointForCivilization;
    private float maxPointForRelation;
    private float maxPointForBlock;
    private float maxPointForOwnStock;

    /// <summary>
    /// Caches the best-case value of each attraction term so the per-member points can be scaled
    /// against a maximum.
    /// </summary>
    protected virtual void Awake() {
        instance = this;
        // Treats distance 0 as the best value of the distance curve.
        maxPointForDistance = pointsForDistanceBetweenCapital.Evaluate(0);
        maxPointForCivilization = pointsForSameCivilization;
        // Treats relation 100 as the best value of the relations curve.
        maxPointForRelation = pointsForRelations.Evaluate(100);
        maxPointForBlock = pointsForBlockMember;
        maxPointForOwnStock = pointsForOwner;

        MaxPercentageScale = MaxRelationsScale + MaxDistanceScale + MaxSameCivScale + MaxSameBlockScale;
    }

    /// <summary>
    /// Updates the manager on the last day of the month.
    /// </summary>
    public void Tick() {
        // The manager is registered for daily updates but only recalculates on the last day of
        // each month.
        if (ShouldUpdate) {
            UpdateStockExchangeManager();
        }
    }

    /// <summary>
    /// Wanted to leave it here instead of putting local vars all over the place
    /// </summary>
    /// <param name="member"></param>
    /// <param name="stockExchange"></param>
    /// <returns></returns>
    public float CalculateAttractionFactor(GlobalPlayer member, PlayerStockExchange stockExchange, StockExchangeAttractionContainer attractionContainer) {
        // If the member or the exchange is null, the container is left untouched and 0 is
        // returned.
        float sumOfPoints = 0f;
        if (stockExchange != null && member != null) {
            GlobalPlayer owner = stockExchange.Owner;
            // A member that is not the owner is scored term by term. The owner gets a flat bonus
            // plus best-case values.
            if (owner != member) {
                //Distance between capital cities (more = worse)
                attractionContainer.PointsForDistance = GetPointsForDistanceBetweenCapitalCities(owner, member);
                attractionContainer.PointForDistanceScaleToMax(maxPointForDistance);

                //Diststance from owner to member (country border, more = worse)
                float distanceToCapital = member.GetDistanceToCapital(owner);
                float worldMapDistance = WorldBorders.Instance.MaxMapDistance;
                // At a distance of 2500 on a 10000 map with MaxDistanceScale 0.3, this is (1 -
                // 0.25) * 0.3 = 0.225.
                attractionContainer.ScaledPercentageDistance = (1 - (distanceToCapital / worldMapDistance)) * MaxDistanceScale;

                //Common civilization (improving)
                attractionContainer.PointsForCivilization = GetPointsForSameCivilization(owner, member);
                attractionContainer.PointForCivilizationScaleToMax(maxPointForCivilization);
                // Same-civilization and same-block terms are all or nothing, so their scaled share
                // is either the full max or 0.
                attractionContainer.ScaledPercentageSameCiv = attractionContainer.PointsForCivilization != 0f ? MaxSameCivScale : 0;

                //Relations (more is better)
                attractionContainer.PointsForRelations = GetPointsForRelations(owner, member);
                attractionContainer.PointForRelationScaleToMax(maxPointForRelation);
                float relation = GlobalManager.Instance.relations.GetPlayerRelation(owner, member);
                // A relation of 50 with MaxRelationsScale 0.3 gives 50 / 100 * 0.3 = 0.15.
                attractionContainer.ScaledPercentageRelations = relation / 100 * MaxRelationsScale;

                //Block leader (improving)
                attractionContainer.PointsForSameBlock = GetPointsForSameBlock(owner, member);
                attractionContainer.PointForSameBlockScaleToMax(maxPointForBlock);
                attractionContainer.ScaledPercentageSameBlock = attractionContainer.PointsForSameBlock != 0f ? MaxSameBlockScale : 0;

                //Stock exchange owner having his own stock exchange open
                attractionContainer.PointsForOwnStock = GetPointsForOwnStock(member);
                attractionContainer.PointForOwnStockScaleToMax(maxPointForOwnStock);

                //For visualization purposes
                attractionContainer.ScaledPercentageMax = MaxPercentageScale;
                attractionContainer.TotalScaleToMax(
                    maxPointForDistance + maxPointForCivilization + maxPointForRelation + maxPointForBlock + maxPointForOwnStock);

                sumOfPoints += attractionContainer.PointsForDistance;
                sumOfPoints += attractionContainer.PointsForCivilization;
                sumOfPoints += attractionContainer.PointsForRelations;
                sumOfPoints += attractionContainer.PointsForSameBlock;
                sumOfPoints += attractionContainer.PointsForOwnStock;
            } else {
                //Attraction factor flat bonus for owner of the stock exchange
                sumOfPoints = PointsForOwner;

                //Just to visualize calculations (no real use)
                attractionContainer.PointsForOwner = PointsForOwner;
                // The owner always gets the best distance value and the same-civilization points,
                // whatever the curves would give for itself.
                attractionContainer.PointsForDistance = PointsForDistanceBetweenCapital.Evaluate(0);
                attractionContainer.PointsForOwnStock = 0; //we don't want to give to owner points for own stock open
                attractionContainer.PointsForCivilization = PointsForSameCivilization;
                attractionContainer.PointsForRelations = GetPointsForRelations(owner, owner);
                attractionContainer.ScaledPercentageMax = MaxPercentageScale;
                attractionContainer.ScaledPercentageRelations = MaxRelationsScale;
                attractionContainer.ScaledPercentageDistance = MaxDistanceScale;
                attractionContainer.ScaledPercentageSameBlock = MaxSameBlockScale;
                attractionContainer.ScaledPercentageSameCiv = MaxSameCivScale;

                sumOfPoints += attractionContainer.PointsForDistance;
                sumOfPoints += attractionContainer.PointsForCivilization;
                sumOfPoints += attractionContainer.PointsForRelations;
                sumOfPoints += attractionContainer.PointsForOwnStock;

                //Only for 'owner' stock when block exists with him as Leader!
                if (owner.MemberOfBlock != null && owner.MemberOfBlock.Leader == owner) {
                    // Block points go to the owner only when it leads its block. Plain membership
                    // adds nothing.
                    attractionContainer.PointsForSameBlock = PointsForBlockMember;
                    sumOfPoints += PointsForBlockMember;
                }
            }

            //From projects on owner
            attractionContainer.FromOwnerProjects = stockExchange.AttractionFactorModifierForMembers;
            // Project modifiers are added before the upgrade multiplier, so upgrades scale them
            // too.
            sumOfPoints += stockExchange.AttractionFactorModifierForMembers;

            StockExchangeMember stockMember = stockExchange.GetMember(member);
            // The raw value is recorded before any multiplier is applied.
            attractionContainer.AttractionFactorRaw = sumOfPoints;

            // Upgrade multipliers apply only to an existing member of an open exchange. Everyone
            // else keeps a multiplier of 1.
            if (stockMember != null && stockExchange.IsStockExchangeOpen) {
                attractionContainer.MultiplierFromUpgrades = stockMember.GetAttractionFactorModifier();
                sumOfPoints *= attractionContainer.MultiplierFromUpgrades;
            } else {
                attractionContainer.MultiplierFromUpgrades = 1f;
            }
            // [Special modifier from governing type added there]
            attractionContainer.MultiplierFromManager = AttractionMultiplier;
            // This stored value is not clamped and can be negative, while the returned value is
            // floored at 0.
            attractionContainer.AttractionFactorValue = sumOfPoints * AttractionMultiplier;
        }

        // [Special modifier from governing type added there]
        sumOfPoints *= AttractionMultiplier;

        //We don't want negative values
        if (sumOfPoints < 0) {
            // With the default pointsForOwnStock of -100, a member whose own exchange is open
            // usually ends at 0. For example, 2 + 1 + 3 + 1 - 100 = -93 becomes 0.
            sumOfPoints = 0;
        }
        return sumOfPoints;
    }

    /// <summary>
    /// Calculates attraction factor for each player for each stock exchange.
    /// Calculates attraction factors statistics for PlayerStockExchange (used in UI).
    /// </summary>
    /// <param name="player"></param>
    public void HandlePlayerAttractionFactors(GlobalPlayer player) {
        // Players are processed in CalculateWorldGdpAndAttractionFactors, which skips null entries
        // itself.
        if (player == null) {
            return;
        }
        PlayerStockExchange playerStockExchange = player.Economy.StockExchange;
        //Reset attraction factor
        playerStockExchange.SetGlobalAttraction(0f);

        //We go through stock exchanges, higher index => older stock exchange (old ones could 
        //require bigger AP for join)
        for (int iterator = StockExchangeList.Count - 1;
            iterator >= 0; iterator--) {
            PlayerStockExchange stockExchange = StockExchangeList[iterator];
            if (stockExchange != null) {
                //Reusing the same container for each stock exchange.
                StockExchangeAttractionContainer attractionContainer = null;
                // Containers are cached per exchange and reused every month, so values from an
                // earlier pass stay until they are overwritten.
                Dictionary<PlayerStockExchange, StockExchangeAttractionContainer> attractionDict = player.Economy.StockExchange.AttractionFactors;
                attractionDict.TryGetValue(stockExchange, out attractionContainer);

                //Container does not exist yet
                if (attractionContainer == null) {
                    // Owner and member are fixed when the container is created and never changed
                    // afterwards.
                    attractionContainer = new StockExchangeAttractionContainer();
                    attractionContainer.CurrentMember = player;
                    attractionContainer.CurrentStockExchange = stockExchange;
                    attractionDict.Add(stockExchange, attractionContainer);
                }

                float attractionFactor = CalculateAttractionFactor(player, stockExchange, attractionContainer);
                StockExchangeMember stockMember = stockExchange.GetMember(player);
                if (stockMember != null) {
                    stockMember.AttractionFactor = attractionFactor;
                    stockMember.AttractionFactorContainer = attractionContainer;
                }

                // GlobalStockAttraction becomes the sum of this player's attraction across all
                // listed exchanges. It was reset to 0 above.
                playerStockExchange.SetGlobalAttraction(playerStockExchange.GlobalStockAttraction + attractionFactor);
            }
        }

        // Runs after every exchange has been scored, and covers all cached containers in the
        // dictionary.
        foreach (var container in playerStockExchange.AttractionFactors.Values) {
            container.CalculateValues();
        }
    }

    /// <summary>
    /// Add/Remove listener for stock exchange (pattern observer).
    /// </summary>
    /// <param name="listener"></param>
    /// <param name="addNew"></param>
    public void ManageStockExchangeListeners(IOnStockExchangeModifiedListener listener,
        bool addNew = true) {

        // Null is ignored. Duplicate adds and removing an unregistered listener both do nothing.
        if (listener == null) {
            return;
        }
        if (addNew) {
            if (!listenersList.Contains(listener)) {
                listenersList.Add(listener);
            }
        } else {
            if (listenersList.Contains(listener)) {
                listenersList.Remove(listener);
            }
        }
    }

    public void OnMembersCalculationChanged() {
        NotifyListenersListChanged();
    }

    /// <summary>
    /// Same pass as the monthly update, but each exchange only recalculates income instead of
    /// running its full update with WorldGDP.
    /// </summary>
    public void RecalculateIncome() {
        WorldGDP = CalculateWorldGdpAndAttractionFactors();
        GlobalStockExchangeValue = 0;
        // Iterating in reverse lets RemoveAt drop null entries without skipping the next one.
        for (int iterator = StockExchangeList.Count - 1; iterator >= 0; iterator--) {
            PlayerStockExchange stockExchange = StockExchangeList[iterator];
            if (stockExchange != null) {
                //Calculate stockExchange
                stockExchange.RecalculateIncome(false);
                GlobalStockExchangeValue += stockExchange.EstimatedMoneyIncome;
            } else {
                StockExchangeList.RemoveAt(iterator);
            }
        }
        NotifyListenersListChanged();
    }

    #region Manager main calculation

    /// <summary>
    /// Called monthly.
    /// Updates StockExchangeList
    /// </summary>
    protected void UpdateStockExchangeManager() {
        // WorldGDP and every player's attraction factors are refreshed before any exchange is
        // updated, so each update sees this month's values.
        WorldGDP = CalculateWorldGdpAndAttractionFactors();
        GlobalStockExchangeValue = 0;

        //Update stock exchange list
        for (int iterator = StockExchangeList.Count - 1; iterator >= 0; iterator--) {
            PlayerStockExchange stockExchange = StockExchangeList[iterator];
            if (stockExchange != null) {
                //Calculate stockExchange
                stockExchange.UpdateStockExchange(WorldGDP);
                // Read after the update, so the total reflects each exchange's freshly estimated
                // income.
                GlobalStockExchangeValue += stockExchange.EstimatedMoneyIncome;
            } else {
                StockExchangeList.RemoveAt(iterator);
            }
        }
        NotifyListenersListChanged();
    }

    /// <summary>
    /// Change listeners (via observer).
    /// </summary>
    protected void NotifyListenersListChanged() {
        //Notify listeners by one interface message
        for (int iterator = listenersList.Count - 1; iterator >= 0; iterator--) {
            IOnStockExchangeModifiedListener listener = listenersList[iterator];
            if (listener != null) {
                listener.OnStockExchangeListModified();
            } else {
                // Null listeners are pruned during notification. Reverse order keeps the remaining
                // indices valid.
                listenersList.RemoveAt(iterator);
            }
        }
    }

    #endregion

    public void OpenDefaultStock(bool isLoadGame) {
        // Runs only once per manager instance. ReleaseManager does not reset this flag.
        if (!DefaultStockCreated) {
            //generate default stock exchanges   
            OpenDefaultStockList(isLoadGame);
            DefaultStockCreated = true;
            // Relations are refreshed once the default exchanges exist.
            GlobalManager.Instance.relations.UpdateRelation(true);
        }
    }

    /// <summary>
    /// Opens stock exchanges for countries listed in OpenStockOnStartForPlayersList,
    /// then updates the manager.
    /// </summary>
    /// <param name="isLoadGame"></param>
    protected void OpenDefaultStockList(bool isLoadGame) {
        CountriesProvider countries = GlobalManager.Instance.Countries;
        foreach (string countryId in OpenStockOnStartForPlayersList) {
            GlobalPlayer player = countries.GetPlayerFromCountryId(countryId);
            if (player != null) {
                PlayerStockExchange stockExchange = player.Economy.StockExchange;
                //On load only already open stock exchanges are reopened
                if (!isLoadGame || stockExchange.IsStockExchangeOpen) {
                    // On a new game every listed country opens its exchange. On load only those
                    // already marked open are reopened.
                    stockExchange.OpenStockExchange(true, false);
                }
            } else {
                Debug.LogWarningFormat("StockExchangeManager [OpenStockOnStartForPlayersList]: country with id [{0}] not found", countryId);
            }
        }
        // Forces one full monthly pass so the default exchanges have members and income before the
        // first month ends.
        UpdateStockExchangeManager();
    }

    /// <summary>
    /// When game starts, cache game timer and add the manager to its updateable objects list
    /// </summary>
    public void OnStart() {
        // Must run before the first Tick, because ShouldUpdate reads GameTimer.
        GameTimer = GlobalManager.Instance.timer;
        GameTimer.AddObjectToUpdate(this, timerLoopType);
        WorldGDP = 0;
    }

    /// <summary>
    /// Listeners and DefaultStockCreated are kept. Only the timer registration and the exchange
    /// list are cleared.
    /// </summary>
    public void ReleaseManager() {
        GameTimer.ReleaseObjectToUpdate(this, timerLoopType);
        StockExchangeList.Clear();
    }

    #region Stock exchange list manipulation

    /// <summary>
    /// Update players attraction factors if it is possible (stock exchange added after stock 
    /// exchange manager calculated attraction factor after the last month) by force.
    /// Notifies listeners about stock exchange list modification.
    /// </summary>
    /// <param name="stockExchange"></param>
    public void AddStockExchangeToList(PlayerStockExchange stockExchange) {
        // Only open exchanges are added, and each one only once.
        if (stockExchange != null && stockExchange.IsStockExchangeOpen
            && !StockExchangeList.Contains(stockExchange)) {
            StockExchangeList.Add(stockExchange);

            //If it's the first stock exchange on start, main update() is not called,
            //thus stock exchange is calculated but not updated (members are not added)
            if (StockExchangeList.Count == 1
                && OpenStockOnStartForPlayersList.Count == 0) {
                // Simulate update to prevent crash on empty stock exchange calculation.
                UpdateStockExchangeManager();
            } else {
                // If it's player - recalculate income else update the stock exchange with his members.
                if (stockExchange.Owner == GlobalManager.Instance.Player) {
                    // An exchange opened by the human player triggers a full income recalculation
                    // for all exchanges. An AI exchange only updates itself.
                    RecalculateIncome();
                } else {
                    // Uses the WorldGDP from the last monthly or income pass.
                    stockExchange.UpdateStockExchange(WorldGDP);
                }
            }

            NotifyListenersListChanged();
        }
    }

    /// <summary>
    /// Remove stock exchange from list (in case when spy closes stock exchange).
    /// Notifies listeners about stock exchange list modification.
    /// </summary>
    /// <param name="stockExchange"></param>
    public void RemoveStockExchangeFromList(PlayerStockExchange stockExchange, bool notifyListeners = true) {
        // The exchange must already be closed before it can be removed.
        if (stockExchange != null
            && !stockExchange.IsStockExchangeOpen
            && StockExchangeList.Contains(stockExchange)) {
            //Bye, Bye
            StockExchangeList.Remove(stockExchange);
            // Passing false lets a caller remove several exchanges and notify once.
            if (notifyListeners) {
                NotifyListenersListChanged();
            }
        }
    }

    #endregion

    /// <summary>
    /// Update points for every stock exchange for each player.
    /// </summary>
    protected int CalculateWorldGdpAndAttractionFactors() {
        int worldGdp = 0;
        List<GlobalPlayer> playersList = GlobalManager.Instance.Countries.Gplayers;

        // Attraction factors are calculated for each player while the world GDP is summed in the
        // same pass.
        for (int iterator = playersList.Count - 1; iterator >= 0; iterator--) {
            GlobalPlayer player = playersList[iterator];
            if (player != null) {
                // GDP is summed as an int across all non-null players.
                worldGdp += player.Economy.GDP.ParameterValue;
                HandlePlayerAttractionFactors(player);
            }
        }
        return worldGdp;
    }

    #region Points calculation support functions (*NOT* income!)

    /// <summary>
    /// Calulcates pts for distance between owner and member capitals.
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="member"></param>
    /// <returns></returns>
    private float GetPointsForDistanceBetweenCapitalCities(GlobalPlayer owner, GlobalPlayer member) {
        //Distance between capital cities, more = worse
        float distance = owner.GetDistanceToCapital(member);
        float pointsForDistance = PointsForDistanceBetweenCapital.Evaluate(distance);
        return pointsForDistance;
    }

    /// <summary>
    /// Points for same civilization type of owner and member
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="member"></param>
    /// <returns></returns>
    private float GetPointsForSameCivilization(GlobalPlayer owner, GlobalPlayer member) {
        Civilization ownerCivilization = owner.GetCivilization();
        Civilization memberCivilization = member.GetCivilization();

        float attractionWithCivilizationPoints = 0;
        // Points are awarded only when both civilizations are equal. There is no partial match.
        if (ownerCivilization == memberCivilization) {
            attractionWithCivilizationPoints = PointsForSameCivilization;
        }
        return attractionWithCivilizationPoints;
    }

    /// <summary>
    /// Points for relations between owner and member
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="member"></param>
    /// <returns></returns>
    private float GetPointsForRelations(GlobalPlayer owner, GlobalPlayer member) {
        RelationManager relationManager = GlobalManager.Instance.relations;
        float relationPercent = relationManager.GetPlayerRelation(owner, member);
        float relationPoints = PointsForRelations.Evaluate(relationPercent);
        return relationPoints;
    }

    /// <summary>
    /// Points for owner's stock exchange open by owner
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    private float GetPointsForOwnStock(GlobalPlayer player) {
        // Applies to the member, not the owner. With the default of -100, a member that runs its
        // own open exchange is strongly pushed away from other exchanges.
        if (player.Economy.StockExchange.IsStockExchangeOpen) {
            return PointsForOwnStock;
        }
        return 0;
    }

    /// <summary>
    /// Points for owner and member being in one block
    /// </summary>
    /// <param name="owner"></param>
    /// <param name="member"></param>
    /// <returns></returns>
    private float GetPointsForSameBlock(GlobalPlayer owner, GlobalPlayer member) {
        float pointsForSameBlock = 0;
        // Checks from the member's side, so a member without a block gets 0.
        Block block = member.MemberOfBlock;
        if (block != null && block.PlayersInBlock.Contains(owner)) {
            pointsForSameBlock = PointsForBlockMember;
        }
        return pointsForSameBlock;
    }
    #endregion
}
