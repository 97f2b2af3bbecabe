using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class for managing all achievements and their states
/// </summary>
public class AchievementsManager : MonoBehaviour
{

    /// <summary>
    /// Type of achievment system in current platform. If system is not supported achievements will be disabled
    /// </summary>
    public enum AchivemnetSystemType { None, Steam, IOS, Android }

    /// <summary>
    /// Used only on platforms other than iPhone and Android, because SystemType ignores it there.
    /// None leaves achievements disabled.
    /// </summary>
    [SerializeField]
    private AchivemnetSystemType systemType = AchivemnetSystemType.None;

    /// <summary>
    /// Type of achievment system in current platform. If system is not supported achievements will be disabled
    /// </summary>
    public AchivemnetSystemType SystemType
    {
        // The runtime platform wins over the serialized value. An iPhone or Android build always
        // reports IOS or Android, even if the Inspector says Steam or None.
        get
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                return AchivemnetSystemType.IOS;
            else if (Application.platform == RuntimePlatform.Android)
                return AchivemnetSystemType.Android;

            return systemType;
        }
    }
    /// <summary>
    /// Implmentation for current achievement system
    /// </summary>
    private IAchievementImplementationBase implementation = null;
    /// <summary>
    /// Instance of AchievementManager class to provide access from other scripts
    /// </summary>
    public static AchievementsManager Instance { get; private set; }

    /// <summary>
    /// List of all achievements
    /// </summary>
    private List<AchievementBase> allAchivementList = new List<AchievementBase>();
    /// <summary>
    /// List of all achievements
    /// </summary>
    public List<AchievementBase> AllAchivementList
    {
        // Returns the live list, not a copy. It is filled once in Awake, so callers that add to it
        // change what Start loads.
        get { return allAchivementList; }
    }

    #region war achievements

    /// <summary>
    /// Header only groups fields in the Inspector. It has no effect at runtime.
    /// </summary>
    [Header("War Achievements")]
    [SerializeField]
    private AchievementBase _declareWarAchievement = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'declare war' achievement
    /// </summary>
    public AchievementBase DeclareWarAchievement
    {
        get { return _declareWarAchievement; }
    }

    [SerializeField]
    private List<AchievementWarmongerLevel> _warmongerLevelAchievements = new List<AchievementWarmongerLevel>();
    /// <summary>
    /// Achievement variable for 'reach level in warmonger' achievement
    /// </summary>
    public List<AchievementWarmongerLevel> WarmongerLevelAchievements
    {
        get { return _warmongerLevelAchievements; }
    }
    [SerializeField]
    private List<AchievementWarLosesLevel> _warLosesLevelAchievements = new List<AchievementWarLosesLevel>();
    /// <summary>
    /// Achievement variable for 'reach level of lost wars' achievement
    /// </summary>
    public List<AchievementWarLosesLevel> WarLosesLevelAchievements
    {
        get { return _warLosesLevelAchievements; }
    }

    [SerializeField]
    private AchievementBase _successfulNuclearAttack = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'successful nuclear attack' achievement
    /// </summary>
    public AchievementBase SuccessfulNuclearAttack
    {
        get { return _successfulNuclearAttack; }
    }
    [SerializeField]
    private AchievementBase _winAsRiot = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'win as riot' achievement
    /// </summary>
    public AchievementBase WinAsRiot
    {
        get { return _winAsRiot; }
    }
    [SerializeField]
    private AchievementBase _winWithRiot = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'win with riot support' achievement
    /// </summary>
    public AchievementBase WinWithRiot
    {
        get { return _winWithRiot; }
    }

    [SerializeField]
    private AchievementBase _winWithTerrorism = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'win with terrorism expansion' achievement
    /// </summary>
    public AchievementBase WinWithTerrorism
    {
        get { return _winWithTerrorism; }
    }

    [SerializeField]
    private AchievementBase _destroyOtherCountry = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'have no provinces and not lose outer wars' achievement
    /// </summary>
    public AchievementBase DestroyOtherCountry
    {
        get { return _destroyOtherCountry; }
    }

    #endregion

    #region scenarios achievements

    [Header("Scenario Achievements")]

    [SerializeField]
    private List<AchievementPlayScenarioToDate> _playScenarioToDateAchievements = new List<AchievementPlayScenarioToDate>();
    /// <summary>
    /// Achievement variable for 'play scenario to date' achievement
    /// </summary>
    public List<AchievementPlayScenarioToDate> PlayScenarioToDateAchievements
    {
        get { return _playScenarioToDateAchievements; }
    }
    [SerializeField]
    private List<AchievementScenarioBase> _winScenarioAchievements = new List<AchievementScenarioBase>();
    /// <summary>
    /// Achievement variable for 'win scenario' achievement
    /// </summary>

    public List<AchievementScenarioBase> WinScenarioAchievements
    {
        get { return _winScenarioAchievements; }
    }

    [SerializeField]
    private List<AchievementMiniScenarioSet> _winMiniScenarioSetAchievements = new List<AchievementMiniScenarioSet>();
    /// <summary>
    /// Achievement variable for 'win mini scenario set' achievement
    /// </summary>
    public List<AchievementMiniScenarioSet> WinMiniScenarioSetAchievements
    {
        get { return _winMiniScenarioSetAchievements; }
    }

    [SerializeField]
    private List<AchievementEventTriggered> _triggeredEventsAchievements = new List<AchievementEventTriggered>();
    /// <summary>
    /// Achievement variable for special events achievements
    /// </summary>
    public List<AchievementEventTriggered> TriggeredEventsAchievements
    {
        get { return _triggeredEventsAchievements; }
    }

    #endregion scenarios achievements

    [SerializeField]
    private AchievementBase _scoreRankingRewardAchievement = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'reach top position in private ranking in multiplayer scenario' achievement
    /// </summary>
    public AchievementBase ScoreRankingRewardAchievement
    {
        get { return _scoreRankingRewardAchievement; }
    }

    #region block achievements

    [Header("Block Achievements")]

    [SerializeField]
    private List<AchievementCreateBlock> _createBlockAchievements = new List<AchievementCreateBlock>();
    /// <summary>
    /// Achievement variable for 'use selected number of integrators in country' achievement
    /// </summary>
    public List<AchievementCreateBlock> CreateBlockAchievements
    {
        get { return _createBlockAchievements; }
    }

    [SerializeField]
    private List<AchievementActiveBlockIntegrators> _activeBlockIntegratorsAchievements = new List<AchievementActiveBlockIntegrators>();
    /// <summary>
    /// Achievement variable for 'use selected number of integrators at the same time' achievement
    /// </summary>
    public List<AchievementActiveBlockIntegrators> ActiveBlockIntegratorsAchievements
    {
        get { return _activeBlockIntegratorsAchievements; }
    }

    #endregion blockAchievements

    #region diplomacy

    [Header("Peace negotiations achievements")]

    [SerializeField]
    private AchievementBase _acquireProvinceNegotiationsAchievement = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'win peace negotiations with benefit from acquire province operation' achievement
    /// </summary>
    public AchievementBase AcquireProvinceNegotiationsAchievement
    {
        get { return _acquireProvinceNegotiationsAchievement; }
    }
    [SerializeField]
    private AchievementBase _liberateProvinceNegotiationsAchievement = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'win peace negotiations with benefit from province liberate' achievement
    /// </summary>
    public AchievementBase LiberateProvinceNegotiationsAchievement
    {
        get { return _liberateProvinceNegotiationsAchievement; }
    }

    #endregion diplomacy

    #region change state

    [Header("Country state achievements")]

    [SerializeField]
    private AchievementBase _systemChangeAchievement = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'change political system by revolution' achievement
    /// </summary>
    public AchievementBase SystemChangeAchievement
    {
        get { return _systemChangeAchievement; }
    }
    [SerializeField]
    private List<AchievementStockExchangeSlots> _stockSlotsAchievements = new List<AchievementStockExchangeSlots>();
    /// <summary>
    /// Achievement variable for 'use selected number of stock slots at the same time' achievement
    /// </summary>
    public List<AchievementStockExchangeSlots> StockSlotsAchievements
    {
        get { return _stockSlotsAchievements; }
    }
    [SerializeField]
    private List<AchievementPossessProvinces> _possessProvincesAchievements = new List<AchievementPossessProvinces>();
    /// <summary>
    /// Achievement variable for 'possess selected number of provinces' achievement
    /// </summary>
    public List<AchievementPossessProvinces> PossessProvincesAchievements
    {
        get { return _possessProvincesAchievements; }
    }

    [SerializeField]
    private AchievementBase _industryProfileToHigherAchievement = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'increaase industry profile' achievement
    /// </summary>
    public AchievementBase IndustryProfileToHigher
    {
        get { return _industryProfileToHigherAchievement; }
    }

    [SerializeField]
    private AchievementBase _ignoredVotingAchievement = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'dictatorship: ignore voting' achievement
    /// </summary>
    public AchievementBase IgnoredVotingAchievement
    {
        get { return _ignoredVotingAchievement; }
    }
    [SerializeField]
    private List<AchievementChangeSystemFromTo> _changeSystemFromToAchievements = new List<AchievementChangeSystemFromTo>();
    /// <summary>
    /// Achievement variable for 'change political systemm chain (from - to)' achievement
    /// </summary>
    public List<AchievementChangeSystemFromTo> ChangeSystemFromToAchievements
    {
        get { return _changeSystemFromToAchievements; }
    }

    #endregion change state

    #region resolutions achievements

    [Header("Resolutions achievements")]
    [SerializeField]
    private AchievementBase _successfulResolutionAchievement = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'successful resolution' achievement
    /// </summary>
    public AchievementBase SuccessfulResolution
    {
        get { return _successfulResolutionAchievement; }
    }

    #endregion resolutions achievements

    #region operations achievements

    [Header("Program achievements")]

    [SerializeField]
    private AchievementBase _successfulSpyOperationAchievement = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'successful spy operation' achievement
    /// </summary>
    public AchievementBase SuccessfulSpyOperation
    {
        get { return _successfulSpyOperationAchievement; }
    }

    [SerializeField]
    private AchievementBase _successfulStockSpyOperationAchievement = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'win with stock spy operation' achievement
    /// </summary>
    public AchievementBase SuccessfulStockSpyOperation
    {
        get { return _successfulStockSpyOperationAchievement; }
    }

    [SerializeField]
    private List<AchievementUniqueProjectsCount> _uniqueProjectsCountAchievements = new List<AchievementUniqueProjectsCount>();
    /// <summary>
    /// Achievement variable for 'active selected number of programs in the same time' achievement
    /// </summary>
    public List<AchievementUniqueProjectsCount> UniqueProjectsCountAchievements
    {
        get { return _uniqueProjectsCountAchievements; }
    }

    [SerializeField]
    private List<AchievementActiveProjects> _activeProjectsAchievements = new List<AchievementActiveProjects>();
    /// <summary>
    /// Achievement variable for 'use selected number of  same programs in the same time' achievement
    /// </summary>
    public List<AchievementActiveProjects> ActiveProjectsAchievements
    {
        get { return _activeProjectsAchievements; }
    }

    #endregion operations achievements

    #region funding achievements

    [Header("Funding Achievements")]

    [SerializeField]
    private AchievementBase _successfulFunding = new AchievementBase();
    /// <summary>
    /// Achievement variable for 'successful funding' achievement
    /// </summary>
    public AchievementBase SuccessfulFunding
    {
        get { return _successfulFunding; }
    }

    #endregion

    /// <summary>
    /// Check state of each achievement in given list
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="achievementsList"></param>
    public void CheckAchievementsList<T>(List<T> achievementsList) where T : AchievementBase
    {
        // A null list is ignored. Null entries and already unlocked entries are filtered out by
        // CheckAchievement.
        if (achievementsList != null)
        {
            for (int i = 0; i < achievementsList.Count; i++)
            {
                T achivement = achievementsList[i];
                CheckAchievement(achivement);
            }
        }
    }
    /// <summary>
    /// Check and if achievement is equal target then unlock achievement
    /// </summary>
    /// <param name="achievement"></param>
    public void CheckAchievement(AchievementBase achievement)
    {
        // Achievements that are already unlocked are skipped, so checking a whole list repeatedly
        // stays cheap. GlobalManager.Instance and its Player must exist by the time any
        // achievement is checked.
        if (achievement != null && !achievement.IsUnlocked)
        {
            GlobalManager globalManager = GlobalManager.Instance;
            // The achievement judges its own condition and gets this manager so it can call
            // UnlockAchievement when the condition is met.
            achievement.CheckAchievement(globalManager.Player, this, globalManager);
        }
    }
    /// <summary>
    /// Notify system that achievement was unlocked
    /// </summary>
    /// <param name="achievement"></param>
    public void UnlockAchievement(AchievementBase achievement)
    {
        // This method does not set IsUnlocked itself. Whether a second call is filtered out
        // depends on the achievement or the implementation updating that flag.
        if (achievement != null && !achievement.IsUnlocked)
        {
            // The log is written even when no implementation exists. With SystemType None, an
            // unlock is only logged and nothing is reported to a platform.
            Debug.Log(string.Format("Achievement unlocked: {0} ({1})", achievement.DebugName, achievement.AchievementId));

            if (implementation != null)
            {
                implementation.UnlockAchievement(achievement);
            }
        }
    }

    /// <summary>
    /// Does nothing when SystemType is None, because no implementation is created then.
    /// </summary>
    public void ResetAllAchievements()
    {
        if (implementation != null)
        {
            implementation.ResetAllAchievements();
        }
    }
    /// <summary>
    /// Show all achievemnts. On mobile or steam use native
    /// </summary>
    public void ShowAllAchievements()
    {
        // Same as reset: with no implementation, nothing is shown.
        if (implementation != null)
        {
            implementation.ShowAchievemntsStatus();
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Only the first manager becomes Instance and fills allAchivementList. A later copy leaves
        // Instance unchanged, and its own list stays empty.
        if (Instance == null)
        {
            // Keeps the manager and its achievement state across scene loads, so Instance stays
            // valid after the first scene.
            DontDestroyOnLoad(this);
            Instance = this;
            AddAllToList();
        }
    }
    /// <summary>
    /// Start runs after every Awake, so allAchivementList is already filled when each achievement
    /// is loaded. The platform implementation is created here rather than in Awake.
    /// </summary>
    void Start()
    {
        // Init achievement system implementation
        if (SystemType == AchivemnetSystemType.Steam)
        {
            implementation = new AchievementImplementationSteam();
        }
        else if (SystemType == AchivemnetSystemType.IOS)
        {
            implementation = new AchievementImplementationIOS();
        }
        else if (SystemType == AchivemnetSystemType.Android)
        {
            implementation = new AchievementImplementationAndroid();
        }

        // Load achievement state
        if (implementation != null)
        {
            // Each achievement gets its saved state only on a supported system. Under None, every
            // IsUnlocked keeps its serialized value.
            foreach (AchievementBase achievement in allAchivementList)
            {
                implementation.LoadAchievement(achievement);
            }
        }
    }

    /// <summary>
    /// Builds the flat list once, from the same object references the properties return. An
    /// achievement added to a category list after Awake never reaches allAchivementList, so it is
    /// not loaded in Start. Single fields are added without a null check; entries from lists are
    /// not.
    /// </summary>
    void AddAllToList()
    {
        // The order follows the Inspector sections: war, scenarios, ranking, blocks, negotiations,
        // country state, resolutions, programs, funding.
        allAchivementList.Add(DeclareWarAchievement);
        AddListToAchivemnts(WarmongerLevelAchievements);
        AddListToAchivemnts(WarLosesLevelAchievements);
        allAchivementList.Add(SuccessfulNuclearAttack);
        allAchivementList.Add(WinAsRiot);
        allAchivementList.Add(WinWithRiot);
        allAchivementList.Add(WinWithTerrorism);
        allAchivementList.Add(DestroyOtherCountry);

        AddListToAchivemnts(PlayScenarioToDateAchievements);
        AddListToAchivemnts(WinScenarioAchievements);
        AddListToAchivemnts(WinMiniScenarioSetAchievements);
        AddListToAchivemnts(TriggeredEventsAchievements);
        allAchivementList.Add(ScoreRankingRewardAchievement);

        AddListToAchivemnts(CreateBlockAchievements);
        AddListToAchivemnts(ActiveBlockIntegratorsAchievements);

        allAchivementList.Add(AcquireProvinceNegotiationsAchievement);
        allAchivementList.Add(LiberateProvinceNegotiationsAchievement);

        allAchivementList.Add(SystemChangeAchievement);
        AddListToAchivemnts(StockSlotsAchievements);
        AddListToAchivemnts(PossessProvincesAchievements);
        allAchivementList.Add(IndustryProfileToHigher);
        allAchivementList.Add(IgnoredVotingAchievement);
        AddListToAchivemnts(ChangeSystemFromToAchievements);

        allAchivementList.Add(SuccessfulResolution);

        allAchivementList.Add(SuccessfulSpyOperation);
        allAchivementList.Add(SuccessfulStockSpyOperation);
        AddListToAchivemnts(UniqueProjectsCountAchievements);
        AddListToAchivemnts(ActiveProjectsAchievements);

        allAchivementList.Add(SuccessfulFunding);
    }

    /// <summary>
    /// Takes a non-generic IEnumerable so that a List of any AchievementBase subtype can be passed
    /// without a separate overload.
    /// </summary>
    void AddListToAchivemnts(System.Collections.IEnumerable list)
    {
        System.Collections.IEnumerator enumerator = list.GetEnumerator();
        while (enumerator.MoveNext())
        {
            object obj = enumerator.Current;
            // 'is' is false for null, so null or unrelated entries in a category list are skipped
            // rather than added.
            if (obj is AchievementBase)
                allAchivementList.Add((AchievementBase)obj);
        }
    }
}
