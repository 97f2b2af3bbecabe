/*
 * Represents one country-controlling player on the strategy map as a Unity component. It owns the
 * player's parameter objects, its provinces, and its links to neighbours, wars, blocks and riots.
 * Awake builds every parameter object from the global ParameterProvider, OnStart registers the
 * player with the timer and derives its provinces from the map, and OnStartLate finishes economy,
 * unhappiness and distance setup. Each Tick advances growth, programs, provinces, army, elections
 * and riots, and updates the political system derived from the sum of three clamped voting
 * parameters. Province transfers end in AfterChangeProvinceNumber, and state persists through
 * definition copies and a fixed-order binary stream.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Serialized parameter fields shown to the inspector are overwritten in Awake, so inspector values
/// for them do not survive into play.
/// </summary>
public class GlobalPlayer : MonoBehaviour, ITick, iSaver
{
    public static readonly int MIN_SYSTEM_PARAMETERS = 0;
    public static int MAX_SYSTEM_PARAMETERS = 20;
    public static int MIN_SYSTEM_VALUE = 0;
    /// <summary>
    /// Evaluates to 60. Static initializers run in textual order, so MAX_SYSTEM_PARAMETERS already
    /// holds 20 here. Changing MAX_SYSTEM_PARAMETERS later at runtime does not update this value.
    /// </summary>
    public static int MAX_SYSTEM_VALUE = GlobalPlayer.MAX_SYSTEM_PARAMETERS * 3;
    /// <summary>
    /// Number of full passes CheckProvincesConnectionToCapital makes over the map provinces. Each
    /// pass lets the connected flag spread at least one more land step away from the capital.
    /// </summary>
    public static int NUMBER_OF_NEIGHBOR_PROV_CHECK = 5;
    /// <summary>
    /// GetPoliticSystem raises the system-change popup and achievements only once the timer's
    /// current time is past this value. The recalculations made while a game starts therefore stay
    /// silent.
    /// </summary>
    public static int DAYS_LAG_BEFORE_POLITIC_SYS_CHANGE = 3;
    
    /// <summary>
    /// Holds only this player, added in Awake. PlayersInBlock returns it while the player is in no
    /// block, so callers get a one-member list instead of null.
    /// </summary>
    private List<GlobalPlayer> dummySinglPlayerList = new List<GlobalPlayer>();
    
    /*** MEMBER OF BLOCK ***/
    [NonSerialized]
    private Block memberOfBlock = null;

    /// <summary>
    /// Wars this player takes part in. InWar is true exactly when this list is non-empty, and
    /// ClearNullEnemies ends and drops wars that lost a leader.
    /// </summary>
    private List<War> runningWars = new List<War>();

    /// <summary>
    /// Shared empty result for GetProvincesAdjacentTo when no bordering provinces with the target
    /// are cached. The same instance is handed out for every such miss, so adding to it would
    /// change later results.
    /// </summary>
    private List<PlayerProvince> EmptyProvincesList = new List<PlayerProvince>();

    /*** RELATIONS **/
    [field: NonSerialized]
    public event Action<PlayerProvince> OnProvinceGet;

    [field: NonSerialized]
    public event Action<PlayerProvince> OnProvinceGive;

    [field: NonSerialized]
    public event Action<PoliticSystem.Type> OnPoliticalSystemChange;

    /// <summary>
    /// Calls when province culture is changed
    /// </summary>
    [field: NonSerialized]
    public event Action<PlayerProvince> OnProvinceCultureChanged;

    [SerializeField]
    private PlayerRelation relationModificators;
    [SerializeField]
    private PlayerScorePoints scorePoints;
    [SerializeField]
    private PlayerActionPoints actionPoints;
    [SerializeField]
    private PlayerPopulation population;

    public Block MemberOfBlock
    {
        get
        {
            return memberOfBlock;
        }
        set
        {
            memberOfBlock = value;
        }
    }
    public GlobalPlayer LeaderOfBlock
    {
        get
        {
            // Without a block there is no leader and null is returned. A player outside a block is
            // not its own leader.
            if (memberOfBlock != null)
            {
                return memberOfBlock.Leader;
            }
            return null;
        }
    }
    public bool IsLeaderOfBlock
    {
        get
        {
            // Needs both a block and the block's own confirmation, so a player outside any block
            // is never a leader.
            return (memberOfBlock != null && memberOfBlock.IsPlayerLeader(this));
        }
    }
    public List<GlobalPlayer> PlayersInBlock
    {
        get
        {
            if (memberOfBlock != null)
            {
                return memberOfBlock.PlayersInBlock;
            }
            return dummySinglPlayerList;
        }
    }
    public PlayerRelation RelationModificators
    {
        get
        {
            return relationModificators;
        }
    }
    public PlayerScorePoints ScorePoints
    {
        get
        {
            return scorePoints;
        }
    }
    public PlayerActionPoints ActionPoints
    {
        get
        {
            return actionPoints;
        }
    }
    public PlayerPopulation Population
    {
        get
        {
            return population;
        }
    }
    public List<War> RunningWars
    {
        get
        {
            return runningWars;
        }
        set
        {
            runningWars = value;
        }
    }
    /// <summary>
    /// Backing value for CurrentPoliticalSystem. It holds the enum's default until GetPoliticSystem
    /// or a load assigns it through the setter.
    /// </summary>
    private PoliticSystem.Type curPoliticSystem;
    public AchievementsManager AchievementsManagerInstance
    {
        get
        {
            return AchievementsManager.Instance;
        }
    }
    /// <summary>
    /// Written only through the private setter, from GetPoliticSystem and LoadValuesFromDefinition.
    /// Only a real change triggers the follow-up work, so a daily recalculation that yields the
    /// same type does nothing extra.
    /// </summary>
    public PoliticSystem.Type CurrentPoliticalSystem
    {
        get
        {
            return curPoliticSystem;
        }
        private set
        {
            // Must be computed before the field is overwritten, otherwise the change could never
            // be detected.
            bool shouldResetResolutions = curPoliticSystem != value;

            curPoliticSystem = value;

            if (shouldResetResolutions)
            {
                // Resolution requirements, relations and listeners are refreshed in this order
                // after the new value is stored, so each of them already sees the new system.
                UpdateResolutions();
                GlobalManager.Instance.relations.UpdateRelationsAfterChangePoliticSystem(this);
                if (OnPoliticalSystemChange != null)
                {
                    OnPoliticalSystemChange(curPoliticSystem);
                }
            }
        }
    }

    public PoliticSystem PoliticSystem
    {
        get
        {
            // Looked up from the voting rules on every access, so it always matches
            // CurrentPoliticalSystem. Tick and GetPoliticSystem detect a change by comparing these
            // values with !=.
            return GlobalManager.Instance.voting.GetPoliticSystem(CurrentPoliticalSystem);
        }
        set
        {
            //it should be impossible to set value for this field
        }
    }

    public bool CanRevokeAllVotingResult
    {
        get
        {
            PoliticSystem pv = PoliticSystem;            
            // True only for systems whose election influence is BanElection. ApplyVotingResults
            // then lets the player discard a whole vote.
            return (pv.electionInfluence == PoliticSystem.ElectionInfluence.BanElection);
        }
    }

    public bool CanRevokeOneParameterVotingResult
    {
        get
        {
            PoliticSystem pv = PoliticSystem;
            // True only for BanParameter systems. ApplyVotingResults then lets the player skip one
            // of the three parameters.
            return (pv.electionInfluence == PoliticSystem.ElectionInfluence.BanParameter);
        }
    }

    /// <summary>
    /// Compared with the timer's current time in IsJoiningToBlockAvailable. The default 0 makes
    /// joining available from the start.
    /// </summary>
    private int dayWhenJoiningToBlockWillBeAvailable = 0;
    /// <summary>
    /// Day when player again can join to block
    /// </summary>
    public int DayWhenJoiningToBlockWillBeAvailable
    {
        get
        {
            return dayWhenJoiningToBlockWillBeAvailable;
        }
        set
        {
            dayWhenJoiningToBlockWillBeAvailable = value;
        }
    }

    [SerializeField]
    private PlayerEconomyControl economyControl;
    public PlayerEconomyControl EconomyControl
    {
        get
        {
            return economyControl;
        }
    }
    [SerializeField]
    private PlayerPersonalControl control;
    public PlayerPersonalControl Control
    {
        get
        {
            return control;
        }
    }
    [SerializeField]
    private PlayerMilitarism militarism;
    public PlayerMilitarism Militarism
    {
        get
        {
            return militarism;
        }
    }
    [SerializeField]
    private PlayerCustomSettings customSettings;
    public PlayerCustomSettings CustomSettings
    {
        get
        {
            return customSettings;
        }
        set
        {
            customSettings = value;
        }
    }
    [SerializeField]
    private PlayerNuclearPotential nuclearPotential;
    public PlayerNuclearPotential NuclearPotential
    {
        get
        {
            return nuclearPotential;
        }
        set
        {
            nuclearPotential = value;
        }
    }
    /// <summary>
    /// Summed political value. GetPoliticSystem rewrites its ParameterValue and TargetValue from
    /// the three clamped components before deriving the system type.
    /// </summary>
    private PlayerPoliticSystem politicSystemValue;
    public PlayerPoliticSystem PoliticSystemValue
    {
        get
        {
            return politicSystemValue;
        }
    }
    /// <summary>
    /// It is month when player can make voting
    /// </summary>
    [SerializeField]
    private int monthWhenWillBeVoting = 0;
    /// <summary>
    /// Tick compares the timer's month count with this value. On a match it advances the value by
    /// the current system's votingFrequency, so each election fires once. StartNew seeds it from
    /// the country's monthSinceLastVoting.
    /// </summary>
    public int MonthWhenWillBeVoting
    {
        get
        {
            return monthWhenWillBeVoting;
        }
        set
        {
            monthWhenWillBeVoting = value;
        }
    }
    /// <summary>
    /// Is player in war
    /// </summary>
    public bool InWar
    {
        get
        {
            // Derived from RunningWars on every read. It has no state of its own.
            return RunningWars.Count > 0;
        }
        set
        {
            //not allowed to change from outside
        }
    }
    /// <summary>
    /// When set, GetPoliticSystem returns before recomputing anything. This freezes both the system
    /// type and the summed political value.
    /// </summary>
    public bool DisableSystemAutochange {get;set;}
    public bool IsGameFinished {get;set;}

    [SerializeField]
    private PlayerWarmonger badBoy;
    public PlayerWarmonger BadBoy
    {
        get
        {
            return badBoy;
        }
    }
    [SerializeField]
    private PlayerWarExhaustion warExhaustion;
    public PlayerWarExhaustion WarExhaustion
    {
        get
        {
            return warExhaustion;
        }
    }
    [SerializeField]
    private PlayerUnhappy totalUnhappy;
    public PlayerUnhappy TotalUnhappy
    {
        get
        {
            return totalUnhappy;
        }
    }

    /// <summary>
    /// Filled by UpdateNeighbours with every other player that owns a land neighbour of one of this
    /// player's map provinces. Each such player is listed once.
    /// </summary>
    public List<GlobalPlayer> NeighboursList { get; private set;}
    /// <summary>
    /// Maps each neighbour from NeighboursList to its provinces that touch this player's map
    /// provinces. Each province appears once per neighbour.
    /// </summary>
    public Dictionary<GlobalPlayer, List<PlayerProvince>> NeighboursDictionary { get;private set;}

    /// <summary>
    /// Key under which other players store their distance to this one, and under which saves and
    /// give-province operations refer to this player.
    /// </summary>
    private int id;
    [SerializeField]
    private int scorePointsGrow;

    private Country country = null;
    /// <summary>
    /// Set when a scan finds the province whose id equals the country's capitalProvince. While it
    /// is null, CalculateDistances leaves the distance table empty.
    /// </summary>
    private ProvinceOnMap capialProvince = null;
    [SerializeField]
    private bool haveCoreProvinceInOtherCountry;
    [SerializeField]
    private bool otherCountryHaveCoreProvineInIt;
    private WarRole warRole = WarRole.None;

    /*** PROVINCES ***/
    [SerializeField]
    private List<PlayerProvince> provinces = new List<PlayerProvince>();
    /// <summary>
    /// Map-side counterpart of provinces. The two lists can differ in length, which is why
    /// OnDestroy checks the index before nulling an entry here.
    /// </summary>
    private List<ProvinceOnMap> provincesOnMap = new List<ProvinceOnMap>();

    [SerializeField]
    private List<GlobalPlayer> inWarWith = new List<GlobalPlayer>();
    [SerializeField]
    private Army armyLocal;
    [SerializeField]
    private PlayerBuildings buildings;
    [SerializeField]
    private GlobalPlayerEconomy economyLocal;
    [SerializeField]
    private int riotCooldown = 0;
    /// <summary>
    /// Drives the human-only branches: voting window, popups, achievements, building notifications,
    /// AI controller loading and game-end checks.
    /// </summary>
    private bool isHumanPlayer = false;
    [SerializeField]
    private bool isTemporaryPlayer;
    [SerializeField]
    private bool isRiotPlayer;
    [SerializeField]
    private GlobalPlayer riotPlayer = null;
    /// <summary>
    /// Id saved in place of the riot player reference. LoadRioters turns it back into a temporary
    /// player after loading.
    /// </summary>
    private int riotPlayerId = -1;
    [SerializeField]
    private AIPlayer aiController = null;

    public int ID
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
    public int ScorePointsGrow
    {
        get
        {
            return GetCalculatedScoreGrowth();
        }
    }
    public Country Country
    {
        get
        {
            return country;
        }
        set
        {
            country = value;
        }
    }
    public List<ProvinceOnMap> ProvincesOnMap
    {
        get
        {
            return provincesOnMap;
        }
    }
    public List<PlayerProvince> Provinces
    {
        get
        {
            return provinces;
        }
    }
    public ProvinceOnMap CapialProvince
    {
        get
        {
            return capialProvince;
        }
        set
        {
            capialProvince = value;
        }
    }
    public bool HaveCoreProvinceInOtherCountry
    {
        get
        {
            return haveCoreProvinceInOtherCountry;
        }
        set
        {
            haveCoreProvinceInOtherCountry = value;
        }
    }
    public bool OtherCountryHaveCoreProvineInIt
    {
        get
        {
            return otherCountryHaveCoreProvineInIt;
        }
        set
        {
            otherCountryHaveCoreProvineInIt = value;
        }
    }
    public WarRole PlayerWarRole
    {
        get
        {
            return warRole;
        }
        set
        {
            warRole = value;
        }
    }
    public List<GlobalPlayer> InWarWith
    {
        get
        {
            return inWarWith;
        }
    }
    public Army Army
    {
        get
        {
            return armyLocal;
        }
    }
    public PlayerBuildings Buildings
    {
        get
        {
            return buildings;
        }
    }
    public GlobalPlayerEconomy Economy
    {
        get
        {
            return economyLocal;
        }
    }
    public int RiotCooldown
    {
        get
        {
            return riotCooldown;
        }
        private set
        {
            riotCooldown = value;
        }
    }
    public bool IsHumanPlayer
    {
        get
        {
            return isHumanPlayer;
        }
        set
        {
            isHumanPlayer = value;
        }
    }
    public bool IsTemporaryPlayer
    {
        get
        {
            return isTemporaryPlayer;
        }
        set
        {
            isTemporaryPlayer = value;
        }
    }
    public bool IsRiotPlayer
    {
        get
        {
            return isRiotPlayer;
        }
        set
        {
            isRiotPlayer = value;
        }
    }
    public GlobalPlayer RiotPlayer
    {
        get
        {
            return riotPlayer;
        }
        set
        {
            riotPlayer = value;
        }
    }
    public AIPlayer AIController
    {
        get
        {
            return aiController;
        }
        set
        {
            aiController = value;
        }
    }

    /// <summary>
    /// Every AIPlayer component under this object, collected by LoadAiComponents for human players.
    /// A saved controller is stored as its index in this list.
    /// </summary>
    public List<AIPlayer> AiControllersList { get; private set;}
    /// <summary>
    /// Capital-to-capital distances keyed by the other player's ID. CalculateDistances rebuilds the
    /// table from scratch.
    /// </summary>
    private Dictionary<int, float> DistanceBetweenPlayers {get;set;}

    /// <summary>
    /// Passed to the ranking manager when GetCalculatedScoreGrowth applies the rank modifier.
    /// </summary>
    public int CurrentScoreRank { get; set; }
    /// <summary>
    /// Set when the election month arrives in Tick and cleared by ApplyVotingResults.
    /// </summary>
    public bool ShouldReactElections { get; private set; }
    /// <summary>
    /// Set once the pre-election events have been rolled for the current cycle, so
    /// HandleElectionsEvents rolls them only once. Tick clears it when the election month arrives.
    /// </summary>
    public bool ElectionEventsAlreadyRandomized { get; private set; }

    private float curIndustryLevelToAP;
    public List<OperationSuccesModificator> OperationSucessMods
    {
        get
        {
            return operationSucessMods;
        }
    }
    private List<OperationSuccesModificator> operationSucessMods = new List<OperationSuccesModificator>();

    public float CurIndustryLevelToAP
    {
        get
        {
            return curIndustryLevelToAP;
        }
        set
        {
            curIndustryLevelToAP = value;
        }
    }

    /// <summary>
    /// Lookup of parameter objects by mapping type. AddParameterMapping fills it and GetParameter
    /// reads it.
    /// </summary>
    private Dictionary<ParameterProvider.ParameterMappingType, BaseParameter> playerParameters = new Dictionary<ParameterProvider.ParameterMappingType, BaseParameter>();
    private Dictionary<ParameterProvider.ParameterMappingType, BaseParameter> PlayerParameters
    {
        get
        {
            return playerParameters;
        }
        set
        {
            playerParameters = value;
        }
    }

    private PlayerPrograms programs;
    public PlayerPrograms Programs
    {
        get
        {
            return programs;
        }
    }

    /// <summary>
    /// Cached in Awake from GlobalManager.Instance.Countries. It resolves player ids during loading
    /// and flags score ranks for recalculation.
    /// </summary>
    private CountriesProvider CurrentCountriesProvider { get; set; }

    /// <summary>
    /// System seen at the end of the previous Tick. An AI player's Tick compares it with the
    /// current system to notify a human block partner of a change.
    /// </summary>
    private PoliticSystem PreviousPoliticSystem { get; set; }
    private GlobalPlayer playerLiberator = null;
    private int playerLiberatorId = -1;
    public GlobalPlayer PlayerLiberator
    {
        get
        {
            return playerLiberator;
        }
        set
        {
            // Assigning null clears the reference but keeps the last stored id, so a later save
            // still writes the previous liberator's id.
            playerLiberator = value;
            if (value != null)
            {
                playerLiberatorId = value.ID;
            }
        }
    }

    public int PlayerLiberatorId
    {
        get
        {
            return playerLiberatorId;
        }
    }

    private GlobalPlayer playerOldOwner = null;
    private int playerOldOwnerId = -1;
    public GlobalPlayer PlayerOldOwner
    {
        get
        {
            return playerOldOwner;
        }
        set
        {
            // As with PlayerLiberator, the id follows non-null assignments only.
            playerOldOwner = value;
            if (value != null)
            {
                playerOldOwnerId = value.ID;
            }
        }
    }

    /// <summary>
    /// Set by Die and copied to and from the definition. No code here sets it back to false.
    /// </summary>
    private bool noneExist = false;
    public bool NoneExist
    {
        get
        {
            return noneExist;
        }
    }

    /// <summary>
    /// War particle effect played on any prov in war country
    /// </summary>
    public ParticleOnProvince WarParticleEffect { get; set; }

    /// <summary>
    /// Index of the saved controller inside AiControllersList, read from the definition. -1 means
    /// nothing is pending, and LoadAiComponents resets it after use.
    /// </summary>
    private int HumanWarAiControllerIndexToLoad { get;set;}
    /// <summary>
    /// Timer loop this player joins in OnStart and leaves in OnDestroy. Both calls must use the
    /// same value.
    /// </summary>
    private static TimerLoop.Type timerLoopType = TimerLoop.Type.DaylyCountryUpdate;

    /// <summary>
    /// Scenario key of a replacement flag. LoadValuesFromDefinition asks the scenario for its
    /// sprite and, when one exists, puts it on the country.
    /// </summary>
    private string changedFlagId = string.Empty;
    public string ChangedFlagId
    {
        get
        {
            return changedFlagId;
        }
        set
        {
            changedFlagId = value;
        }
    }
    [SerializeField]
    private Sprite flagForRiots = null;
    public Sprite FlagForRiots
    {
        get
        {
            return flagForRiots;
        }
    }
    [SerializeField]
    private Sprite flagForTerrorists = null;
    public Sprite FlagForTerrorists
    {
        get
        {
            return flagForTerrorists;
        }
    }

    private void Awake()
    {
        // Awake creates the collections and every parameter object, each bound to this player.
        // OnStart, SetupNewPlayer and the load methods can therefore rely on them being non-null.
        // GlobalManager.Instance must already exist when the component awakes.
        NeighboursList = new List<GlobalPlayer>();
        NeighboursDictionary = new Dictionary<GlobalPlayer, List<PlayerProvince>>();

        // -1 means no saved AI controller is waiting to be restored.
        HumanWarAiControllerIndexToLoad = -1;


        var parameterProvider = GlobalManager.Instance.ParametersProvider;

        armyLocal = new Army(this, parameterProvider);
        economyLocal = new GlobalPlayerEconomy(this, parameterProvider);

        // The provider returns BaseParameter values that are cast to the concrete types. A mapping
        // that yields another type would throw InvalidCastException here.
        programs = (PlayerPrograms)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_PROGRAMS,this);

        scorePoints = (PlayerScorePoints)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_SCORE, this);
        actionPoints = (PlayerActionPoints)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_ACTION_POINTS, this);
        population = (PlayerPopulation)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_POPULATION, this);

        badBoy = (PlayerWarmonger)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_WARMONGER, this);
        warExhaustion = (PlayerWarExhaustion)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_WAR_EXHAUSTION, this);

        //Let the class has the same name as the field
        economyControl = (PlayerEconomyControl)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_ECONOMY_CONTROL, this);
        control = (PlayerPersonalControl)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_PERSONAL_CONTROL, this);
        militarism = (PlayerMilitarism)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_MILITARISM, this);

        politicSystemValue = (PlayerPoliticSystem)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_POLITIC_SYSTEM, this);
        relationModificators = (PlayerRelation)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_RELATION, this);
        totalUnhappy = (PlayerUnhappy)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_UNHAPPY, this);

        customSettings = (PlayerCustomSettings)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, this);
        nuclearPotential = (PlayerNuclearPotential)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_NUCLEAR_POTENTIAL, this);
        buildings = (PlayerBuildings)parameterProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_BUILDINGS, this);

        CurrentCountriesProvider = GlobalManager.Instance.Countries;

        // Added once here, so PlayersInBlock for a player outside any block is a one-element list.
        dummySinglPlayerList.Add(this);
        
        AiControllersList = new List<AIPlayer>();
    }

    /// <summary>
    /// Loads ai or ai's components from player children
    /// </summary>
    public void LoadAiComponents()
    {
        // Restarts the list on each call, so repeated loading does not keep stale or doubled
        // entries. Non-human players end with an empty list and an untouched AIController.
        if (AiControllersList != null)
        {
            AiControllersList.Clear();
        }
        else
        {
            AiControllersList = new List<AIPlayer>();
        }

        if (IsHumanPlayer)
        {
            // The true argument also returns components on inactive children.
            AIPlayer[] components = gameObject.GetComponentsInChildren<AIPlayer>(true);

            bool isControllerFromSaveFound = true;
            if (components != null)
            {
                AiControllersList.AddRange(components);

                // A saved index is applied only when it lies inside the list, and it is then reset
                // so a later call does not reapply it. In every other case the current controller
                // is switched off through ToggleAiController(null).
                if ((HumanWarAiControllerIndexToLoad >= 0) && (HumanWarAiControllerIndexToLoad < AiControllersList.Count))
                {
                    ToggleAiController(AiControllersList[HumanWarAiControllerIndexToLoad]);
                    HumanWarAiControllerIndexToLoad = -1;

                    isControllerFromSaveFound = false;
                }
            }

            if (isControllerFromSaveFound)
            {
                ToggleAiController(null);
            }
        }
    }

    public void ToggleAiController(AIPlayer newController)
    {
        // Detaches the current controller from updates, then installs the new one. Passing null
        // leaves the player with no AI controller.
        Timer timerRef = GlobalManager.Instance.timer;

        if (AIController != null)
        {
            AIController.RemoveFromUpdate();
        }

        AIController = newController;

        if (AIController != null)
        {
            // The new controller is taken out of updates, initialized for this player and only
            // then added back, so it is never updated before InitializeAI has run.
            AIController.RemoveFromUpdate();
            AIController.InitializeAI(this);
            AIController.AddToUpdate();
        }
    }

    #region START
    void OnDestroy()
    {
        // The timer is released only while the global manager still exists. After that, references
        // to provinces, neighbours and parameter objects are dropped.
        if (GlobalManager.Instance != null)
        {
            GlobalManager.Instance.timer.ReleaseObjectToUpdate(this, timerLoopType);
        }
        
        //NuclearPotential must dispose before provinces
        NuclearPotential.Dispose();

        // Each province is cleared and its slot set to null rather than removed, so indexes stay
        // valid during the loop. The map list is nulled at the same index only when it is that
        // long.
        for (int i= 0;i<provinces.Count; i++)
        {
            provinces[i].Clear();
            provinces[i] = null;
            if (i < ProvincesOnMap.Count)
            {
                ProvincesOnMap[i] = null;
            }
        }

        for (int i=0;i<NeighboursList.Count; i++)
        {
            NeighboursList[i] = null;
        }
        NeighboursDictionary.Clear();

        armyLocal = null;
        economyLocal.Clear();

        scorePoints = null;
        actionPoints = null;
        population = null;

        badBoy = null;
        warExhaustion = null;
        economyControl = null;
        control = null;
        militarism = null;
        politicSystemValue = null;
        relationModificators = null;
        totalUnhappy = null;
        customSettings = null;
        nuclearPotential = null;
        buildings = null;

        //This need to released at least now. Otherwise it will be released on destroy of the level
        programs.ClearReferences();
    }

    public BaseParameter GetParameter(ParameterProvider.ParameterMappingType mapping)
    {
        BaseParameter result = null;

        // When no parameter is registered for the mapping, TryGetValue leaves result at null, and
        // that null is returned.
        PlayerParameters.TryGetValue(mapping, out result);

        return result;
    }

    public void OnStart(bool recalculateProvinces = true)
    {
        // Unity's overloaded comparison is false for a destroyed component, so a destroyed player
        // registers nothing. Country must be set before this runs, since the province scan and the
        // system calculation read country data.
        if (this != null)
        {
            GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);

            // Passing false keeps the province lists that already exist, for example ones restored
            // by a load, instead of rebuilding them from the map.
            if (recalculateProvinces)
            {
                CheckForProvinces();
            }
            GetPoliticSystem();
            // Stored right after the first system calculation, so the first Tick sees no change
            // and sends no notification.
            PreviousPoliticSystem = PoliticSystem;
            Economy.TaxRate.SetStartValue(Economy.TaxRate.FloatValue);
            Population.CalculateValue();

            // Political parameters and capital connections are refreshed later by the coroutine,
            // not during this call.
            StartCoroutine(CheckAfterWhile());
        }
    }
    #endregion START

    #region LOAD/SAVE
    public void CopyValuesToDefinition(GlobalPlayerDefinition playerDefinition)
    {
        // Parameter objects are assigned to the definition directly. Other players and the riot
        // player are stored as ids, so they can be resolved after all players exist.
        playerDefinition.ActionPoints = this.ActionPoints;
        playerDefinition.Army = this.Army;
        playerDefinition.ArmyPower = this.Army.ArmyPower;
        playerDefinition.ArmyCosts = this.Army.ArmyCosts;
        playerDefinition.BadBoy = this.BadBoy;
        playerDefinition.Control = this.Control;
        playerDefinition.CurIndustryLevelToAP = this.CurIndustryLevelToAP;
        playerDefinition.CurrentPoliticalSystem = this.CurrentPoliticalSystem;
        playerDefinition.CustomSettings = this.CustomSettings;
        playerDefinition.DayWhenJoiningToBlockWillBeAvailable = this.DayWhenJoiningToBlockWillBeAvailable;
        playerDefinition.Economy = this.Economy;
        playerDefinition.Economy.CopyValuesToDefinition(playerDefinition);
        playerDefinition.EconomyControl = this.EconomyControl;
        playerDefinition.ElectionEventsAlreadyRandomized = ElectionEventsAlreadyRandomized;
        playerDefinition.HaveCoreProvinceInOtherCountry = this.HaveCoreProvinceInOtherCountry;
        playerDefinition.ID = this.ID;
        playerDefinition.IsHumanPlayer = this.IsHumanPlayer;
        playerDefinition.IsRiotPlayer = this.IsRiotPlayer;
        playerDefinition.IsTemporaryPlayer = this.IsTemporaryPlayer;
        playerDefinition.Militarism = this.Militarism;
        playerDefinition.MonthWhenWillBeVoting = this.MonthWhenWillBeVoting;
        playerDefinition.NoneExist = this.NoneExist;
        playerDefinition.NuclearPotential = this.NuclearPotential;
        playerDefinition.OtherCountryHaveCoreProvineInIt = this.OtherCountryHaveCoreProvineInIt;
        playerDefinition.PoliticSystemValue = this.PoliticSystemValue;
        playerDefinition.Population = this.Population;
        playerDefinition.PreviousPoliticSystem = PreviousPoliticSystem.type;
        playerDefinition.Programs = this.Programs;    
        playerDefinition.RiotCooldown = this.RiotCooldown;
        playerDefinition.ScorePoints = this.ScorePoints;
        playerDefinition.ShouldReactElections = ShouldReactElections;
        playerDefinition.TotalUnhappy = this.TotalUnhappy;
        playerDefinition.WarExhaustion = this.WarExhaustion;
        playerDefinition.ChangedFlagId = ChangedFlagId;
        playerDefinition.IsGameFinished = IsGameFinished;
        // Stores the active controller as its index in AiControllersList. FindIndex yields -1 when
        // the controller is not listed, and non-human players or players without a controller
        // store -1.
        if (IsHumanPlayer && (AIController != null))
        {
            playerDefinition.HumanPlayerAiControllerIndex = AiControllersList.FindIndex(obj=> obj == AIController);
        }
        else
        {
            playerDefinition.HumanPlayerAiControllerIndex = -1;
        }

        this.Economy.CopyValuesToDefinition(playerDefinition);

        playerDefinition.PlayerCountry = this.Country;
        playerDefinition.PlayerLiberatorId = playerLiberatorId;
        playerDefinition.PlayerOldOwnerId = playerOldOwnerId;
        // The definition's province list is rebuilt, skipping provinces already added, so
        // duplicate entries in Provinces are written once.
        playerDefinition.Provinces.Clear();
        foreach (var province in Provinces)
        {
            if (playerDefinition.Provinces.Contains(province) == false)
            {
                playerDefinition.Provinces.Add(province);
            }
        }
        if (RiotPlayer != null)
        {
            riotPlayerId = RiotPlayer.ID;
        }
        else
        {
            riotPlayerId = -1;
        }
        playerDefinition.RiotId = riotPlayerId;
    }
    public void LoadValuesFromDefinition(GlobalPlayerDefinition playerDefinition)
    {
        // ID is set first because the relation lookup further down uses it.
        ID = playerDefinition.ID;
        Programs.LoadValues(playerDefinition);
        CurIndustryLevelToAP = playerDefinition.CurIndustryLevelToAP;
        // This assignment goes through the private setter. A loaded type that differs from the
        // current one triggers resolutions, relations and OnPoliticalSystemChange during loading.
        CurrentPoliticalSystem = playerDefinition.CurrentPoliticalSystem;
        DayWhenJoiningToBlockWillBeAvailable = playerDefinition.DayWhenJoiningToBlockWillBeAvailable;
        ElectionEventsAlreadyRandomized = playerDefinition.ElectionEventsAlreadyRandomized;
        ShouldReactElections = playerDefinition.ShouldReactElections;
        HaveCoreProvinceInOtherCountry = playerDefinition.HaveCoreProvinceInOtherCountry;
        OtherCountryHaveCoreProvineInIt = playerDefinition.OtherCountryHaveCoreProvineInIt;
        IsHumanPlayer = playerDefinition.IsHumanPlayer;
        IsRiotPlayer = playerDefinition.IsRiotPlayer;
        RiotCooldown = playerDefinition.RiotCooldown;
        IsTemporaryPlayer = playerDefinition.IsTemporaryPlayer;
        noneExist = playerDefinition.NoneExist;
        MonthWhenWillBeVoting = playerDefinition.MonthWhenWillBeVoting;

        ActionPoints.LoadValues(playerDefinition);

        Army.LoadValues(playerDefinition);
        Army.ArmyPower.LoadValues(playerDefinition, Army);
        Army.ArmyCosts.LoadValues(playerDefinition, Army);
        Army.ArmyPower.LoadValues(playerDefinition);

        BadBoy.LoadValues(playerDefinition);
        Control.LoadValues(playerDefinition);
        CustomSettings.LoadValues(playerDefinition);
        EconomyControl.LoadValues(playerDefinition);
        Militarism.LoadValues(playerDefinition);
        NuclearPotential.LoadValues(playerDefinition);
        PoliticSystemValue.LoadValues(playerDefinition);
        Population.LoadValues(playerDefinition);

        // Army power and population are recalculated only after their inputs have been loaded.
        Army.ArmyPower.CalculateValue();
        Population.CalculateValue();

        PreviousPoliticSystem = GlobalManager.Instance.voting.GetPoliticSystem(playerDefinition.PreviousPoliticSystem);

        ScorePoints.LoadValues(playerDefinition);
        TotalUnhappy.LoadValues(playerDefinition);
        WarExhaustion.LoadValues(playerDefinition);

        // Only stored here. LoadAiComponents applies it later and then resets it.
        HumanWarAiControllerIndexToLoad = playerDefinition.HumanPlayerAiControllerIndex;
        IsGameFinished = playerDefinition.IsGameFinished;
        Economy.LoadValuesFromDefinition(playerDefinition);

        Country.LoadValues(playerDefinition.PlayerCountry, this);
        Programs.LoadValuesSecondPass(playerDefinition);

        playerLiberatorId = playerDefinition.PlayerLiberatorId;
        playerOldOwnerId = playerDefinition.PlayerOldOwnerId;

        // Target is the sum of the three clamped targets, the same formula GetPoliticSystem uses,
        // so a loaded player starts with a consistent summed target.
        PoliticSystemValue.TargetValue = EconomyControl.TargetValueClamped + Control.TargetValueClamped + Militarism.TargetValueClamped;
        ChangedFlagId = playerDefinition.ChangedFlagId;
        Sprite newFlag = GlobalManager.Instance.Scenario.GetFlagToChange(ChangedFlagId);
        if(newFlag != null)
        {
            Country.flagSprite = newFlag;
        }

        // Saved provinces are matched by SavedProvinceID to ones this player already holds and
        // updated in place. Unmatched ones become new PlayerProvince objects owned by this player.
        // Both paths raise the stored highest unhappiness when a province exceeds it; provinces at
        // 12 and 30 leave it at 30 or more.
        foreach (PlayerProvince otherProvince in playerDefinition.Provinces)
        {
            PlayerProvince sameProvince = GetProvince(otherProvince.SavedProvinceID);
            if (sameProvince != null)
            {
                sameProvince.LoadValues(otherProvince);

                if (sameProvince.CurrentUnhappy > TotalUnhappy.HighestUnhappyLevel)
                {
                    TotalUnhappy.SetHighestUnhappyLevel(sameProvince.CurrentUnhappy);
                }
            }
            else
            {
                PlayerProvince p = new PlayerProvince();
                p.Owner = this;
                p.LoadValues(otherProvince);

                if (p.CurrentUnhappy > TotalUnhappy.HighestUnhappyLevel)
                {
                    TotalUnhappy.SetHighestUnhappyLevel(p.CurrentUnhappy);
                }

                AddPlayerProvince(p);
            }
        }

        riotPlayerId = playerDefinition.RiotId;

        nuclearPotential.RefreshUnlockedProject();

        CountriesProvider countries = CurrentCountriesProvider;

        // An id below zero means no liberator. A found liberator also has its relation checked,
        // but only when a relation record exists for the pair.
        if (playerLiberatorId >= 0)
        {
            GlobalPlayer temp = countries.GetPlayerFromId(playerLiberatorId);
            if (temp != null)
            {
                PlayerLiberator = temp;

                RelationManager relationsManager = GlobalManager.Instance.relations;
                RelationMod currentRelation = relationsManager.GetRelationClass(ID, temp.ID);
                if (currentRelation != null)
                {
                    relationsManager.CheckLiberatorRelation(this, temp, currentRelation);
                }
            }
        }
        if (playerOldOwnerId >= 0)
        {
            GlobalPlayer temp = countries.GetPlayerFromId(playerOldOwnerId);
            if (temp != null)
            {
                PlayerOldOwner = temp;
            }
        }
    }

    public void LoadValuesNextPass()
    {
        // CalculateDistances reads every other player's capital, so it runs in this separate pass
        // after all players have loaded.
        CalculateDistances();
    }

    public void LoadRioters()
    {
        CountriesProvider countries = CurrentCountriesProvider;

        // Riot players are temporary players and are looked up with GetTemoraryPlayerFromId. An id
        // below zero or an unknown id leaves RiotPlayer unchanged.
        if (riotPlayerId >= 0)
        {
            GlobalPlayer temp = countries.GetTemoraryPlayerFromId(riotPlayerId);
            if (temp != null)
            {
                RiotPlayer = temp;
            }
        }        
    }

    public void SetPreviousPoliticSystem(PoliticSystem system)
    {
        this.PreviousPoliticSystem = system;
    }
    #endregion LOAD

    private System.Collections.IEnumerator CheckAfterWhile()
    {
        // Waits 0.2 seconds of scaled time. The this != null check then skips the work if the
        // player was destroyed in the meantime.
        yield return new WaitForSeconds(0.2f);
        if (this != null)
        {
            RefreshPoliticSystemParameters();
            CheckProvincesConnectionToCapital();
        }
    }

    public void RefreshPoliticSystemParameters()
    {
        // Recalculates the three components whose clamped sum GetPoliticSystem turns into the
        // system type. Called after startup, before elections and after the monthly population
        // change.
        EconomyControl.CalculateValue();
        Control.CalculateValue();
        Militarism.CalculateValue();
    }
    
    #region SPECIAL_SITUATIONS
    public void SetupNewPlayer(GlobalPlayer liberator)
    {
        // Initializes a player created from part of another. Political values and targets come
        // from the liberator, while money and action points are split by the liberator's province
        // count.
        PoliticSystemValue.SetStartValue(liberator.PoliticSystemValue.ParameterValue);

        Control.SetStartValue(liberator.Control.ParameterValueClamped);
        Control.TargetValue =  liberator.Control.TargetValueClamped;

        EconomyControl.SetStartValue( liberator.EconomyControl.ParameterValueClamped);
        EconomyControl.TargetValue = liberator.EconomyControl.TargetValueClamped;

        Militarism.SetStartValue(liberator.Militarism.ParameterValueClamped);
        Militarism.TargetValue = liberator.Militarism.TargetValueClamped;
        
        Economy.TaxRate.SetStartValue(liberator.Country.taxingRate);

        int provinces = liberator.Provinces.Count;
        // For example, 900 money and 40 action points over 3 provinces give 300 money and, by
        // integer division, 13 action points.
        int sharable = (int)(liberator.Economy.Money.ParameterValue / provinces);


        Economy.Money.SetStartValue(sharable);//budzet jest dzielony na wszystkie prowincje
        ActionPoints.SetStartValue(liberator.ActionPoints.ParameterValue / provinces);
        // Debt is not shared and starts at zero.
        Economy.Debt.SetStartValue(0);
        Economy.SetIndustryLevel(liberator.Economy.CurrentIndustryLevel.type, true);
        //Bezrobocie samo zostanie ustawione

        ImplementDefaultProjects();

        InitializeNuclearPotential();

        GenerateNewAI(liberator);
    }
    public void SetupNewPlayer(Country defaultSettings)
    {
        // Initializes a fresh player from the country's starting settings. The implemented project
        // list is assigned before ImplementDefaultProjects reads it, and nuclear potential and AI
        // are set up last.
        EconomyControl.SetStartValue(defaultSettings.economyControl);
        Control.SetStartValue(defaultSettings.control);
        Militarism.SetStartValue(defaultSettings.militarism);

        Country.monthSinceLastVoting = defaultSettings.monthSinceLastVoting;

        Economy.SetIndustryLevel(defaultSettings.startingIndustryProfile, true);

        Economy.Money.SetStartValue(defaultSettings.startingMoney);
        ActionPoints.SetStartValue(defaultSettings.startingActionPoints);
        Economy.Debt.SetStartValue(defaultSettings.startingDebt);
        Economy.TaxRate.SetStartValue(defaultSettings.taxingRate);

        Economy.Unemployment.SetStartValue(defaultSettings.unemployedRate);

        Country.implementedProjects = defaultSettings.implementedProjects;

        ImplementDefaultProjects();

        InitializeNuclearPotential();

        GenerateNewAI();
    }

    public void Die()
    {
        noneExist = true;
    }

    void GenerateNewAI()
    {
        // Both GenerateNewAI overloads end in the same GenerateAI call.
        GenerateAI();
    }
    public void GenerateNewAI(GlobalPlayer liberator)
    {
        GenerateAI();
    }

    void GenerateAI()
    {
        // Assigns the manager's default normal and war behaviours to this country by its
        // interialName. Nothing is assigned when there is no AI manager or useDefaultAI is off.
        AIManager aiManagerRef = GlobalManager.Instance.AI;
        List<ActionHandler> aiBehaviour = null;
        List<ActionHandler> aiWarBehaviour = null;
        bool shouldGenerateAi = false;

        if ((aiManagerRef != null) && (aiManagerRef.useDefaultAI))
        {
            AIBehaviourObject behaviourObject = aiManagerRef.GetDefaultBehaviour();
            aiBehaviour = behaviourObject.normalBehaviour;
            aiWarBehaviour = behaviourObject.warBehaviour;
            shouldGenerateAi = true;
        }
        
        if (shouldGenerateAi)
        {
            aiManagerRef.SetAIBehaviour(Country.interialName,aiBehaviour , aiWarBehaviour, true, this);
        }
    }

    void GenerateTradeRelations()
    { 
        // Adds this player to the export-efficiency relations of every other player in the global
        // list.
        List<GlobalPlayer> players = GlobalManager.Instance.Countries.Gplayers;
        foreach (GlobalPlayer pl in players)
        {
            if (pl != this)
            {
                pl.Economy.ExportEffiency.AddNewPlayerToRelations(this);
            }
        }
    }

    private void CopyRunningProjects(GlobalPlayer liberator)
    {
        // Unlocks in this player every project that is active for the liberator, matched by
        // definition name.
        foreach (var project in liberator.Programs.Projects)
        {
            if (project.IsProjectActive)
            {
                Programs.UnlockProjectOnStart(project.Definition.name,false);
            }
        }
    }

    private void CopyRunningPrograms(GlobalPlayer liberator)
    {        
        // Starts in this player each program the liberator is running, with the same target player
        // and province. Null slots are skipped.
        List<ProgramInProcess> running = liberator.Programs.RunningPrograms;

        for (int i = 0; i < running.Count; i++)
        {
            ProgramInProcess tempProgram = running[i];
            if (tempProgram != null)
            {
                Program realProgram = tempProgram.CurrentProgram;

                Programs.ImplementProgram(realProgram, tempProgram.OtherPlayer, tempProgram.SelectedProvince,true);
            }
        }
    }

    #endregion SPECIAL_SITUATIONS
    public void AddParameterMapping(BaseParameter parameter)
    {
        // Registers a parameter under its own PropertyMapping. A later registration for the same
        // mapping replaces the earlier one.
        ParameterProvider.ParameterMappingType mappedType = parameter.PropertyMapping;
        BaseParameter temp = null;
        PlayerParameters.TryGetValue(mappedType, out temp);
        if (temp == null)
        {
            PlayerParameters.Add(mappedType, parameter);
        }
        else
        {
            PlayerParameters[mappedType] = parameter;
        }
    }

    public void OnStartLate()
    {
        // Second startup stage after OnStart: economy late setup, total unhappiness, capital
        // distances that need other players' capitals, and the country's core provinces.
        Economy.OnStartLate();
        TotalUnhappy.UpdateUnhappy();
        CalculateDistances();
        Country.FillCoreProvinces();
    }

    public void ImplementProjectsOnStart(List<string> projectsListToUnlock)
    {
        // Unlocks each named project with true as the second argument, whereas
        // ImplementDefaultProjects passes false.
        for (int i = 0; i < projectsListToUnlock.Count; i++)
        {
            Programs.UnlockProjectOnStart(projectsListToUnlock[i], true);
        }
    }

    public void ImplementDefaultProjects()
    {
        // Works on a copy, so the country's own project list is never changed.
        List<string> playerProjects = new List<string>();
        playerProjects.AddRange(Country.implementedProjects);
        
        for (int i = 0; i < Country.implementedProjects.Count; i++)
        {
            int counter = 0;
            // Scans from the end, so the last occurrence of each name is kept and earlier copies
            // are removed. With [A, B, A] the first A is removed and [B, A] is unlocked in that
            // order.
            for (int j = playerProjects.Count - 1; j >= 0; j--)
            {
                if (playerProjects[j] == Country.implementedProjects[i])
                {
                    if (counter <= 0)
                    {
                        counter++;
                        continue;
                    }
                    else
                    {
                        playerProjects.RemoveAt(j);
                    }
                }
            }
        }

        foreach (string name in playerProjects)
        {
            Programs.UnlockProjectOnStart(name, false);
        }
    }

    public void InitializeNuclearPotential()
    {
        NuclearPotential.InitializeNuclearPotential();
    }

    #region PROVINCE_METHODS
    private void CheckForProvinces()
    {
        // Rebuilds this player's provinces from the world map. It first collects the map provinces
        // whose country id matches this country, then creates one PlayerProvince for each and
        // links both sides.
        ProvincesOnMap.Clear();

        List<ProvinceOnMap> provs = GlobalManager.Instance.WorldData.MapContextView.MapProvinces;
        for (int i = 0; i < provs.Count; i++)
        {
            ProvinceOnMap mapProv = provs[i];

            Country ctr = GlobalManager.Instance.Countries.CountryFromProvinceId(mapProv.Id);

            // Contains keeps a map province from being listed twice.
            if (ctr != null && this.Country.id == ctr.id && ProvincesOnMap.Contains(mapProv) == false)
            {
                ProvincesOnMap.Add(mapProv);

                if (mapProv.Id == country.capitalProvince)
                {
                    capialProvince = mapProv;
                }
            }
        }
        Provinces.Clear();
        // Totals are zeroed here and rebuilt in the loop below. Each province's GDP and population
        // is truncated to int before it is added.
        Economy.GDP.ParameterValue = 0;
        Population.ParameterValue = 0;
        Economy.NaturalResources.ParameterValue = 0;
        for (int i = 0; i < ProvincesOnMap.Count; i++)
        {
            ProvinceOnMap mapProv = ProvincesOnMap[i];

            PlayerProvince p = new PlayerProvince();
            Province pr = GlobalManager.Instance.WorldData.GetProvince(mapProv.Id);
            // A map province without province data is reported through NullCheck and skipped.
            if (NullCheck.IsNull(pr, string.Format("Could not find province with id: {0}", mapProv.Id)))
            {
                continue;
            }

            // An id already present in Provinces is skipped, so two map entries with the same id
            // create one PlayerProvince.
            PlayerProvince temp = Provinces.Find((currentProvince) =>
            {
                return currentProvince.Prov.id == pr.id;
            });

            if (temp != null)
            {
                continue;
            }

            pr.ProvinceContainer = p;
            p.Owner = this;
            p.Load(pr);
            AddPlayerProvince(p);
            p.InstanceOnMap = mapProv;
            mapProv.PlayerProv = p;
            if (pr.id == this.Country.capitalProvince)
            {
                CapialProvince = mapProv;
            }
            Economy.GDP.ParameterValue += (int)p.GDP;
            Population.ParameterValue += (int)p.Population;
            Economy.NaturalResources.ParameterValue += p.Resources;
        }
        // GDP per capita is total GDP over total population; 500 over 250 gives 2.
        Economy.GDP.SetGDPPerCapita((float)Economy.GDP.ParameterValue / (float)Population.ParameterValue);
        Economy.EconomicDevelopment.CheckEdLevel();
        CalculateStaticUnhappy();
    }

    public void AddPlayerProvince(PlayerProvince tprovince)
    {
        // Adds only when no province with the same Prov.id is held, so callers need not check
        // first. ProvincesOnMap is not updated here.
        PlayerProvince temp = Provinces.Find((tprov) =>
        {
            return tprov.Prov.id == tprovince.Prov.id;
        });

        if (temp == null)
        {
            Provinces.Add(tprovince);
        }
    }

    /// <summary>
    /// Calculates static unhappy in buildings for each player province
    /// </summary>
    public void CalculateStaticUnhappy()
    {
        // Iterates backwards and skips null slots.
        for (int i = Provinces.Count - 1; i >= 0; i--)
        {
            PlayerProvince currentProvince = Provinces[i];
            if (currentProvince != null)
            {
                currentProvince.SetStaticUnheappy();
            }
        }
    }

    public PlayerProvince GetProvince(string id)
    {
        // Returns null when no held province has that id.
        return Provinces.Find((pr) => { return pr.Prov.id == id; });
    }

    public ProvinceOnMap GetMapProvince(string id)
    {
        return ProvincesOnMap.Find((pr) => { return pr.Id == id; });
    }
    #endregion PROVINCE_METHODS

    #region SAVE_LOAD_METHODS
    /// <summary>
    /// Start new game settings
    /// </summary>
    public void StartNew()
    {
        // Seeds the army and sets the first election month from the country's months since last
        // voting.
        armyLocal.StartNew();
        MonthWhenWillBeVoting = country.monthSinceLastVoting;
    }

    public void SaveState(BinaryWriter bw)
    {
        // Writes a fixed sequence that LoadState reads back in the same order and with the same
        // types. Any field added here must be read at the same position there.
        bw.Write(ScorePoints.ParameterValue);
        bw.Write(ActionPoints.ParameterValue);
        bw.Write(Population.ParameterValue);
        bw.Write(Population.PopulationGrow);
        bw.Write(Population.PopulationGrowMod);
        bw.Write(EconomyControl.ParameterValue);
        bw.Write(Control.ParameterValue);
        bw.Write(Militarism.ParameterValue);
        bw.Write(EconomyControl.TargetValue);
        bw.Write(Control.TargetValue);
        bw.Write(Militarism.TargetValue);
        bw.Write(MonthWhenWillBeVoting);
        bw.Write(EconomyControl.EconomyControlTargetProgramModifier);
        bw.Write(Control.PersonalControlTargetProgramModifier);
        bw.Write(Militarism.MilitarismTargetProgramModifier);

        bw.Write(InWar);

        bw.Write(BadBoy.ParameterValue);
        bw.Write(BadBoy.BadBoyDecreaseMod);
        bw.Write(WarExhaustion.ParameterValue);
        bw.Write(WarExhaustion.DecreaseMod);

        economyLocal.SaveState(bw);
        armyLocal.SaveState(bw);

        // Provinces go last: a count, then the id and state of each province.
        bw.Write(Provinces.Count); 
        foreach (PlayerProvince p in Provinces)
        {
            bw.Write(p.Prov.id);    
            p.SaveState(bw);
        }
    }

    public void LoadState(BinaryReader br)
    {
        // Must mirror SaveState exactly. Integer parameters are read with ReadInt32 and population
        // growth values with ReadSingle.
        ScorePoints.ParameterValue = br.ReadInt32();
        ActionPoints.ParameterValue = br.ReadInt32();
        Population.ParameterValue = br.ReadInt32();
        Population.ReloadPopulationGrow(br.ReadSingle());
        Population.PopulationGrowMod = br.ReadSingle();
        EconomyControl.ParameterValue = br.ReadInt32();
        Control.ParameterValue = br.ReadInt32();
        Militarism.ParameterValue = br.ReadInt32();
        EconomyControl.TargetValue = br.ReadInt32();
        Control.TargetValue = br.ReadInt32();
        Militarism.TargetValue = br.ReadInt32();
        MonthWhenWillBeVoting = br.ReadInt32();
        EconomyControl.EconomyControlTargetProgramModifier = br.ReadInt32();
        Control.PersonalControlTargetProgramModifier = br.ReadInt32();
        Militarism.MilitarismTargetProgramModifier = br.ReadInt32();

        InWar = br.ReadBoolean();
        
        BadBoy.ParameterValue = br.ReadInt32();
        BadBoy.BadBoyDecreaseMod = br.ReadInt32();
        WarExhaustion.ParameterValue = br.ReadInt32();
        WarExhaustion.DecreaseMod = br.ReadInt32();

        economyLocal.LoadState(br);
        armyLocal.LoadState(br);

        int n = br.ReadInt32();

        for (int i = 0; i < n; i++)
        {
            // Each saved province is rebuilt from its id. If that id is already held,
            // AddPlayerProvince discards the new object, but its state has already been read, so
            // the stream stays aligned.
            PlayerProvince p = new PlayerProvince();

            Province prov = GlobalManager.Instance.WorldData.GetProvince(br.ReadString());
            prov.ProvinceContainer = p;
            p.Prov = prov;
            p.Owner = this;
            p.LoadState(br);


            AddPlayerProvince(p);
        }
        // Recounts totals from the restored provinces. Map links are left for
        // RecoverEmptyMapProvinces.
        AfterChangeProvinceNumber();
    }

    public void RecoverEmptyMapProvinces()
    {
        // Links provinces that lack a map instance to the map province with the same id, in both
        // directions, and adds it to ProvincesOnMap. Provinces with no matching map entry stay
        // unlinked.
        List<ProvinceOnMap> mapProvinces = GlobalManager.Instance.WorldData.MapContextView.MapProvinces;
        for (int i = 0; i < Provinces.Count; i++)
        {
            if (Provinces[i].InstanceOnMap == null)
            {
                ProvinceOnMap temp = mapProvinces.Find(mProv => mProv.Id == Provinces[i].Prov.id);
                if (temp != null)
                {
                    ProvincesOnMap.Add(temp);
                    Provinces[i].InstanceOnMap = temp;
                    temp.PlayerProv = Provinces[i];
                }
            }
        }
    }
    #endregion SAVE_LOAD_METHODS

    /// <summary>
    /// Before token day, player cant be joined to block
    /// </summary>
    /// <returns></returns>
    public bool IsJoiningToBlockAvailable()
    {
        // The stored day itself already counts as available.
        int currentDate = GlobalManager.Instance.timer.GetCurentTime();
        if (currentDate >= DayWhenJoiningToBlockWillBeAvailable)
        {
            return true;
        }
        return false;
    }

    #region SCORE
    /// <summary>
    /// Add score points to score of player, for example after win war!
    /// </summary>
    /// <param name="points"></param>
    public void AddScorePoints(int points)
    {
        // Negative points lower the score. Either way the countries provider is told to recompute
        // ranks.
        ScorePoints.ParameterValue += points;

        CurrentCountriesProvider.RecalculateScoreRank = true;        
    }
    #endregion SCORE

    #region INFOS
    public float RelationWith(GlobalPlayer gp)
    {
        return GlobalManager.Instance.relations.GetPlayerRelation(this, gp);
    }

    public int GetMonthlyCosts()
    {
        // Monthly spending is army upkeep plus what the money parameter reports as its own monthly
        // cost.
        int troopMaintanceCost = Army.ArmyCosts.GetArmyUpkeepCost();
        int debtInstallment = Economy.Money.GetMonthlyCosts();
        return troopMaintanceCost + debtInstallment;

    }

    /// <summary>
    /// Returns main culture of country 
    /// </summary>
    public Civilization GetCivilization()
    {
        // The first entry of CurrentCultures is treated as the main culture. The result is null
        // when the list is empty or that entry is null.
        if (Country.CurrentCultures.Count > 0)
        {
            Culture mainCulture = Country.CurrentCultures[0];
            if (mainCulture != null)
            {
                return mainCulture.CurrentCivilization;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns any culture accepted by country
    /// </summary>
    public Culture GetRandomAcceptableCulture()
    {
        Culture randomCulture = null;
        List<Culture> currentCultures = Country.CurrentCultures;
        if (currentCultures != null && currentCultures.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Count - 1
            // can be picked. An empty or null list gives null.
            int randomIndex = UnityEngine.Random.Range(0, currentCultures.Count);
            randomCulture = currentCultures[randomIndex];
        }

        return randomCulture;
    }

    public Culture GetCulture()
    {
        Culture maxCulture = null;
        // Counts provinces per culture and returns the most common one. Only a strictly greater
        // count replaces the leader, so a tie keeps the culture reached first in enumeration. No
        // provinces gives null.
        Dictionary<Culture, int> countersDictionary = new Dictionary<Culture, int>();

        for (int i = 0; i < Provinces.Count; i++)
        {
            PlayerProvince tempPp = Provinces[i];
            if (tempPp == null)
            {
                continue;
            }

            Culture tempCulture = tempPp.Prov.CurrentCulture;
            
            if (countersDictionary.ContainsKey(tempCulture))
            {
                countersDictionary[tempCulture]++;
            }
            else
            {
                countersDictionary.Add(tempCulture,1);
            }
        }
        int maxValue = 0;
        foreach(KeyValuePair<Culture, int> pair in countersDictionary)
        {
            if (pair.Value > maxValue)
            {
                maxValue = pair.Value;
                maxCulture = pair.Key;
            }
        }


        return maxCulture;
    }

    public void Tick()
    {
        int curTime = GlobalManager.Instance.timer.GetCurentTime();

        // One Tick runs in this order: nuclear building tasks, stock exchange, monthly and daily
        // growth, programs, buildings, provinces, army, elections, riots, notifications, static
        // unhappiness, game end and war cleanup.
        NuclearPotential.HandleBuildingTasks();
        Economy.StockExchange.HandleMembersDegrade();
        CalculateGrow();
        Economy.CalculateGrow();
        Programs.Update();
        Buildings.Update();

        for (int i = 0; i < Provinces.Count; i++)
        {
            PlayerProvince pp = Provinces[i];
            if (pp != null)
            {
                pp.UpdateActualWeather(curTime);
                pp.UpdateProvinceUnhappy();

                // Provinces that lost their owner or map instance are reclaimed here and relinked
                // to the map province with their id.
                if (pp.Owner == null || pp.InstanceOnMap == null)
                {
                    pp.Owner = this;
                    pp.InstanceOnMap = GlobalManager.Instance.WorldData.MapContextView.GetMapProvinceFromId(pp.Prov.id);
                }
            }
        }
        armyLocal.UpdateArmy();

        // Runs before the election check below, which clears the flag again when the vote arrives.
        HandleElectionsEvents();

        //v New election =======================
        if (GlobalManager.Instance.timer.GetCurentTimeInMonths() == MonthWhenWillBeVoting)
        {
            // Advancing the month right away means later days of the same month no longer match,
            // so the vote opens once. With votingFrequency 12 and an election at month 24, the
            // next comes at month 36.
            ShouldReactElections = true;
            ElectionEventsAlreadyRandomized = false;

            MonthWhenWillBeVoting += this.PoliticSystem.votingFrequency;

            RefreshPoliticSystemParameters();

            if (IsHumanPlayer)
            {
                UnityUiRoot.Instance.VotingWindow.Show(this);
            }
        }

        //-- RIOT SECTION BEGIN --//
        if (RiotCooldown > 0)
        {
            // While a cooldown is running it counts down one per Tick and riots are not checked.
            // Once it reaches zero, riots are handled on every tick that hits the riot check
            // interval.
            RiotCooldown--;
        }
        else if (GlobalManager.Instance.timer.IsIntervalueHit(GlobalManager.Instance.riot.timeBetweenRiotCheck))
        {
            GlobalManager.Instance.riot.HandleRiots(this);
        }
        //-- RIOT SECTION END --//

        if (IsHumanPlayer == false)//inform human player about ai system change
        {
            // Only AI players in the same block as the human player trigger this notification. The
            // text is already localized and formatted with country and system names, so it is
            // pushed as-is.
            if (PreviousPoliticSystem != PoliticSystem)
            {
                GlobalPlayer hPlayer = GlobalManager.Instance.Player;
                Block humansBlock = hPlayer.MemberOfBlock;

                if ((humansBlock != null) && (MemberOfBlock == humansBlock))
                {
                    string notification = LanguageManager.Instance.GetValue(GlobalManager.Instance.voting.playerPoliticalSystemChangeKey);
                    notification = string.Format(notification, Country.interialName, PreviousPoliticSystem.interialName, PoliticSystem.interialName);
                    HintNotification hintNotification = new HintNotification(notification, string.Empty, string.Empty);
                    hintNotification.DontNeedLocalization = true;
                    GlobalManager.Instance.notificationCenter.PushNotification(hintNotification);
                }
            }
        }

        CalculateStaticUnhappy();
        CheckGameEnd();
        ClearNullEnemies();

        // Updated last, so the next Tick compares against the system in force at the end of this
        // one.
        PreviousPoliticSystem = PoliticSystem;
    }

    public void SetRiotCooldown(int newCooldown)
    {
        RiotCooldown = newCooldown;
    }

    void CheckGameEnd()
    {
        // Only for the human player, and only when no additional country task manager exists, the
        // scenario's end-game settings are checked.
        if (IsHumanPlayer)
        {
            GlobalManager managerInstance = GlobalManager.Instance;
            CountryTaskManager tasksManager = managerInstance.tasks.AdditionalTasksManager;
            if (tasksManager == null)
            {
                managerInstance.Scenario.GameEndSettings.CheckEndGame();
            }
        }
    }

    void HandleElectionsEvents()
    {        
        // Once the days left to the voting month drop below the events manager's
        // DaysBeforeElections, the events are rolled once. With DaysBeforeElections 10, the first
        // call with 9 days left triggers them.
        if(ElectionEventsAlreadyRandomized == true)
        {
            return;
        }

        Timer timerInstance = GlobalManager.Instance.timer;
        EventManager eventsManagerInstance = GlobalManager.Instance.events;
        int daysLeft = timerInstance.GetDaysToGivenMonth(MonthWhenWillBeVoting);

        if(daysLeft < eventsManagerInstance.DaysBeforeElections)
        {
            eventsManagerInstance.HandlePlayerBeforeElections(this);
            ElectionEventsAlreadyRandomized = true;
        }
    }

    public virtual void CalculateGrow()
    {
        Timer timerInstance = GlobalManager.Instance.timer;
        GameStartData othersInstances = GlobalManager.Instance.Data.others;

        //Monthly grow
        if (timerInstance.CurrDayIsLastInTheMonth)
        {
            // On the last day of a month this adds score, action points and population and reduces
            // war losses.
            AddCalculatedScore();
            AddCalculatedActionPoints();
            AddCalculatedPopulation();
            WarExhaustion.DecreaseWarLoses();
        }

        //Daily grow
        Population.CalculatePopulationGrow();
        // Runs on every call, so the political system follows the parameters daily.
        GetPoliticSystem();
    }

    public void AddUnhappy(float addMod)
    {
        // The same amount is added to every province, then total unhappiness is recomputed.
        foreach (PlayerProvince p in Provinces)
        {
            p.UnhappyAdditional += addMod;
        }

        TotalUnhappy.UpdateUnhappy();
    }   

    public void AddPopulation(int addMod)
    {
        // Spreads the amount evenly and adds the per-province share back up to the total. 7 over 2
        // provinces adds 3.5 to each and 7 to the total; the total is truncated to int.
        float addUnits = (float)addMod / (float)Provinces.Count;
        int addednumber = (int)(addUnits * Provinces.Count);
        Population.ParameterValue += addednumber;

        for (int i = 0; i < Provinces.Count; i++)
        {
            Provinces[i].Population += addUnits;
        }
    }

    public void AddGDP(int addMod)
    {
        // Same split as AddPopulation. 7 over 2 provinces adds 3.5 GDP to each and 7 to the total.
        float addUnits = (float)addMod / (float)Provinces.Count;
        int addednumber = (int)(addUnits * Provinces.Count);
        Economy.GDP.ParameterValue += addednumber;

        for (int i = 0; i < Provinces.Count; i++)
        {
            Provinces[i].GDP += addUnits;
        }
    }

    /// <summary>
    /// Used only to get systems from xml file
    /// </summary>
    public PoliticSystem.Type GetPoliticSystemFromParametersSum(int paramtersSum)
    {
        // Sums below the Autoritarism minimum give Democracy, sums below the Totalitarim minimum
        // give Autoritarism, and anything higher gives Totalitarim. With minimums of 20 and 40, a
        // sum of 25 gives Autoritarism.
        VotingRules votingInstance = GlobalManager.Instance.voting;
        if (paramtersSum < (votingInstance.GetPoliticSystem(PoliticSystem.Type.Autoritarism)).minPolSystemLevel)
            return PoliticSystem.Type.Democracy;
        else if (paramtersSum < (votingInstance.GetPoliticSystem(PoliticSystem.Type.Totalitarim)).minPolSystemLevel)
            return PoliticSystem.Type.Autoritarism;
        else return PoliticSystem.Type.Totalitarim;
    }

    /// <summary>
    /// Read politic system from countryData
    /// </summary>
    public void GetPoliticSystem()
    {
        // Captured before the DisableSystemAutochange check. When autochange is disabled the
        // method returns without any recalculation.
        PoliticSystem oldSystem = PoliticSystem;
        if (DisableSystemAutochange)
        {
            return;
        }

        VotingRules votingInstance = GlobalManager.Instance.voting;
        // Both sums use clamped component values, but the type is derived from the current value,
        // not the target.
        politicSystemValue.ParameterValue = EconomyControl.ParameterValueClamped + Control.ParameterValueClamped + Militarism.ParameterValueClamped;
        politicSystemValue.TargetValue = EconomyControl.TargetValueClamped + Control.TargetValueClamped + Militarism.TargetValueClamped;
        CurrentPoliticalSystem = GetPoliticSystemFromParametersSum(politicSystemValue.ParameterValue);

        // Only for a human player, after the start lag, and only when the system actually differs.
        // The popup is skipped in tutorials or without a UI root, while achievements are still
        // checked.
        if (IsHumanPlayer && (oldSystem != PoliticSystem) && (GlobalManager.Instance.timer.GetCurentTime() > DAYS_LAG_BEFORE_POLITIC_SYS_CHANGE))
        {
            if ((UnityUiRoot.Instance != null) && (UnityUiRoot.Instance.PopupWindow != null) && (GlobalManager.Instance.Scenario.isTutorial == false))
            {
                string mainText = LanguageManager.Instance.GetValue("POLITIC_SYTEM_CHANGE");
                string desc = PoliticSystem.specificSystemChangeDescription;

                UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(new Action(ShowSystemDescription), null, mainText, desc);
            }

            if (AchievementsManagerInstance != null)
            {
                AchievementsManagerInstance.CheckAchievement(AchievementsManagerInstance.SystemChangeAchievement);
                AchievementsManagerInstance.CheckAchievementsList(AchievementsManagerInstance.ChangeSystemFromToAchievements);
            }
        }
    }

    /// <summary>
    /// Show overview about current political system
    /// </summary>
    private void ShowSystemDescription()
    {
        // Yes-callback of the change popup. It does nothing when the UI root or its window is
        // missing.
        if ((UnityUiRoot.Instance != null) && (UnityUiRoot.Instance.SystemModificatorsWindow != null))
        {
            UnityUiRoot.Instance.SystemModificatorsWindow.ShowSystem(CurrentPoliticalSystem);
        }
    }
    #endregion INFOS

    #region CAN_DO
    public bool CanGiveProvince(string provinceId)
    {
        // A province not held cannot be given, and any non-capital can. The capital can be given
        // only when it is the last province; a player with three provinces cannot give its
        // capital.
        PlayerProvince p = Provinces.Find((prov) => { return prov.Prov.id == provinceId; });
        if (p == null)
            return false;
        if (p.InstanceOnMap != CapialProvince)
            return true;
        if (Provinces.Count == 1)
            return true;
        return false;
    }

    public bool CanTakeProvinces(string provinceId, GlobalPlayer provinceOwner)
    {
        // Systems without a core requirement may take any province. Otherwise the province must be
        // a core of this country.
        if (PoliticSystem.coreRequireToAnnexation == false)
        {
            return true;
        }

        if (Country.coreProvinces.Count > 0)
        {
            bool conditionResult = Country.ProvinceInCountryCore(provinceId);

            // A core province is still refused when it is the owner's capital and the owner holds
            // more than one province.
            if ((provinceOwner.Provinces.Count > 1) && (((provinceOwner.CapialProvince.Id == provinceId)) && (conditionResult == true)))
            {
                return false;
            }

            return conditionResult;
        }
        else
        {
            return false;
        }
    }

    public void AddUnownedProvince(Province province,bool isLoadGame = false)
    {
        // The province needs an existing container. Two modes follow, chosen by isLoadGame.
        if (province != null && province.ProvinceContainer != null)
        {
            PlayerProvince pProv = province.ProvinceContainer;
            PlayerProvince sameProvince = null;
            int index = Provinces.FindIndex(obj => obj.Prov.id == province.id);
            if (index >= 0 && index < Provinces.Count)
            {
                sameProvince = Provinces[index];
            }

            // While loading, a province already listed whose container has an owner is dropped
            // from this player's lists. A listed one without an owner is claimed, and an unlisted
            // one is added.
            if (isLoadGame)
            {
                if (sameProvince != null)
                {
                    if(pProv.Owner != null)
                    {
                        Provinces.RemoveAt(index);
                        ProvincesOnMap.Remove(pProv.InstanceOnMap);
                    }
                    else
                    {
                        pProv.Owner = this;
                    }

                }
                else
                {
                    AddPlayerProvince(pProv);
                    ProvincesOnMap.Add(pProv.InstanceOnMap);
                    pProv.Owner = this;
                }
            }
            else
            {
                // In a running game only a province not already held is loaded and added. Totals
                // are recounted, the grant is logged with -1 as the giving player, and listeners
                // are notified.
                if (sameProvince == null)
                {
                    pProv.Owner = this;
                    pProv.Load(province);

                    AddPlayerProvince(pProv);

                    ProvincesOnMap.Add(pProv.InstanceOnMap);

                    AfterChangeProvinceNumber();

                    CountriesProvider countries = GlobalManager.Instance.Countries;
                    CountriesProvider.GiveProvinceOperation operation = new CountriesProvider.GiveProvinceOperation(ID, -1, pProv.Prov.id);
                    countries.AddGiveProvinceOperation(operation);

                    if (OnProvinceGet != null)
                    {
                        OnProvinceGet(pProv);
                    }


                    countries.NotifyOnNewProvinceUnlocked(pProv);
                }
            }
        }
    }

    /// <summary>
    /// Give province without war
    /// </summary>
    public void GiveProvinceToOtherPlayer(GlobalPlayer other, PlayerProvince province,bool recalculateConnections = true,bool forceToGiveAll = false,bool checkAchievement = false,bool addGiveProvinceOperation = true)
    {
        // Moves a province to other. It is removed from this player and from the owner recorded on
        // the map, totals are recounted on all sides, and this player is dissolved when it is left
        // with nothing. Nothing happens without a receiver, a province or a map link.
        if (other == null || province == null)
            return;

        ProvinceOnMap mapProv = province.InstanceOnMap;
        if (mapProv.PlayerProv == null)
        {
            return;
        }

        // Removes every entry with this id, and any null entry, from this player's list.
        RemoveProvinceFromList(province);

        GlobalPlayer oldOwner = mapProv.PlayerProv.Owner;//do not use memory of pprovince, because it can be now sam as other
        if (oldOwner != null)
        {
            List<PlayerProvince> ops = oldOwner.Provinces;
            // The previous owner's list is purged backwards of this id and of null slots, and
            // matching map entries are dropped.
            for (int i = ops.Count - 1; i >= 0; i--)
            {
                PlayerProvince op = ops[i];
                if (op == null || op.Prov.id == province.Prov.id)
                {
                    if (op != null)
                    {
                        oldOwner.ProvincesOnMap.Remove(op.InstanceOnMap);
                    }
                    ops.RemoveAt(i);
                }
            }

            oldOwner.Provinces.Remove(province);
            oldOwner.ProvincesOnMap.Remove(mapProv);
            
            //This will recount gdp and population of player
            oldOwner.AfterChangeProvinceNumber();

            // If the previous owner is in an internal war and the opposing leader already lists
            // this province id, that war theatre is ended.
            War war = oldOwner.RunningWars.Find(opr=>opr.IsInternalWar);
            if (war != null)
            {
                GlobalPlayer enemy = (war.AttackersLider == oldOwner) ? war.DefendersLider : war.AttackersLider;
                if (enemy != null)
                {
                    PlayerProvince enemyOwnsProvince = enemy.Provinces.Find(obj => obj.Prov.id == province.Prov.id);
                    if (enemyOwnsProvince != null)//We can kill the war
                    {
                        war.EndTheatre();
                    }
                }
            }

            if (oldOwner.OnProvinceGive != null)
            {
                oldOwner.OnProvinceGive(province);
            }
        }

        if (other.OnProvinceGet != null)
        {
            other.OnProvinceGet(province);
        }

        // Strip rendering is switched off before the owner changes.
        mapProv.SetStripRenderer(false, false);
        province.Owner = other;

        //Counting gdp and population operation before changing owner
        //because of counting again this operation
        AfterChangeProvinceNumber();


        // A receiver with no provinces takes the incoming one as its capital, so it never holds
        // land without a capital.
        if (other.Provinces.Count == 0)
            other.CapialProvince = province.InstanceOnMap;

        other.AddPlayerProvince(province);             
        ProvinceOnMap otherP = other.ProvincesOnMap.Find((tprov) => { return tprov.Id == mapProv.Id; });
        if (otherP == null)
            other.ProvincesOnMap.Add(mapProv);


        other.AfterChangeProvinceNumber();
        if(other.IsHumanPlayer)
        {
            List<ProvinceBuildingProcess> buildingsQueue = province.BuildingProcessList;
            NotificationCenter notificationCenterInstance = GlobalManager.Instance.notificationCenter;
            foreach(ProvinceBuildingProcess process in buildingsQueue)
            {
                notificationCenterInstance.PushNotification(new ProvinceBuildingNotification(process));
            }
        }
        

        // The condition reduces to this player having no provinces left, or forceToGiveAll. In
        // that case a block leader ends all its wars, the player leaves or dissolves its block,
        // and it is removed from the countries list.
        if ((province.InstanceOnMap == capialProvince && Provinces.Count == 0) || (Provinces.Count == 0 || forceToGiveAll))
        {
            WarManager warManagerRef = GlobalManager.Instance.war;
            bool isLeaderOfBlock = (MemberOfBlock != null) && (MemberOfBlock.Leader == this);
            if (isLeaderOfBlock)
            {
                for (int i = RunningWars.Count - 1; i >= 0; i--)
                {
                    War war = RunningWars[i];
                    if (war != null)
                    {
                        GlobalPlayer enemy = (war.AttackersLider == this) ? war.DefendersLider : war.AttackersLider;
                        enemy.StopWarParticles();
                        war.WarEnd(true, true);
                        warManagerRef.EndWar(war);
                    }
                }
            }

            StopWarParticles();

            if (MemberOfBlock != null)
            {
                if (MemberOfBlock.Leader == this)
                {
                    GlobalManager.Instance.blocks.DestroyBlockAndRemoveMembers(MemberOfBlock);
                }
                else
                {
                    GlobalManager.Instance.blocks.LeavePlayerFromBlock(this, MemberOfBlock);
                }
            }
            GlobalManager.Instance.Countries.RemoveGlobalPlayer(this);

            //Counting gdp and population operation can be before this operation
            //because country will be destroy


            if ((other != null) && (checkAchievement) && (other.IsHumanPlayer) && (AchievementsManagerInstance != null))
            {
                // The destroy-country achievement is checked only when requested and the receiver
                // is human.
                AchievementsManagerInstance.CheckAchievement(AchievementsManagerInstance.DestroyOtherCountry);
            }
        }

        // Neighbour lists are recomputed for all countries, and land borders are flagged for the
        // relation manager.
        if (recalculateConnections)
        {
            /*
            here is a world context
            some neighbours can be changed after give operation, so we need to update it
            */

            GlobalManager.Instance.Countries.UpdateNeighbours();
            GlobalManager.Instance.relations.UpdateLandBorders = true;
        }

        // Core-province relations are refreshed for both sides after the transfer.
        GlobalManager.Instance.relations.UpdateRelationsAfterChangeCoreProvince(this);
        GlobalManager.Instance.relations.UpdateRelationsAfterChangeCoreProvince(other);

        // Unhappiness of the moved province is recalculated under its new owner.
        province.SetStaticUnheappy();
        province.UpdateProvinceUnhappy();

        if (addGiveProvinceOperation)
        {
            // The transfer is logged as an operation from this player's ID to the receiver's ID
            // for this province id.
            CountriesProvider countries = GlobalManager.Instance.Countries;
            CountriesProvider.GiveProvinceOperation operation = new CountriesProvider.GiveProvinceOperation(ID, other.ID, province.Prov.id);
            countries.AddGiveProvinceOperation(operation);
        }
    }

    private void StopWarParticles()
    {
        // Removes the war particle effect, if one exists, and clears the reference so the removal
        // is not repeated.
        if (WarParticleEffect != null)
        {
            ParticleManager.Instance.RemoveEffect(WarParticleEffect);
            WarParticleEffect = null;
        }
    }

    /// <summary>
    /// Recount population, gdp and some header metrics
    /// </summary>
    public void AfterChangeProvinceNumber()
    {
        //Count(GDP,population and resources)
        if (Provinces.Count > 0)
        {
            // With no provinces, the previous totals are left untouched. Otherwise they are
            // rebuilt, truncating each province's values, so GDP of 10.7 and 20.6 adds 10 and 20.
            Economy.GDP.ParameterValue = 0;
            Population.ParameterValue = 0;
            Economy.NaturalResources.ParameterValue = 0;
            for (int i = 0; i < Provinces.Count; i++)
            {
                PlayerProvince pp = Provinces[i];
                Economy.GDP.ParameterValue += (int)pp.GDP;
                Population.ParameterValue += (int)pp.Population;
                Economy.NaturalResources.ParameterValue += pp.Resources;
            }
            
        }
        // The rest runs even with zero provinces. Per-capita GDP, development level, resources,
        // army, militarism, achievements, core information and program effects are all refreshed.
        Economy.GDP.SetGDPPerCapita((float)Economy.GDP.ParameterValue / (float)Population.ParameterValue);
        Economy.EconomicDevelopment.CheckEdLevel();
        Economy.NaturalResources.UpdateResources();

        armyLocal.ArmyPower.CalculateValue();
        armyLocal.ArmyPower.CalculateModificators();
        armyLocal.ArmyCosts.CalculateModificators();

        Militarism.CalculateValue();

        if (IsHumanPlayer && (AchievementsManagerInstance != null))
        {
            AchievementsManagerInstance.CheckAchievementsList(AchievementsManagerInstance.PossessProvincesAchievements);
        }

        Country.UpdateCoreProvincesInfo();
        Country.UpdateOtherPlayersCoreProvincesInfo();

        Programs.UpdateEffectsOnProvinceChange();
    }

    /// <summary>
    /// Check if player has adjacent provinces to other player
    /// </summary>
    public bool HasAdjacentProvinces(GlobalPlayer otherPlayer)
    {
        // Answers from the lists built by UpdateNeighbours, so it is only as current as the last
        // call to that method.
        return NeighboursList.Contains(otherPlayer);
    }

    /// <summary>
    /// Get all provinces adjacent to targetPlayer
    /// </summary>
    /// <param name="targetPlayer">Player trying to find</param>
    /// <returns>List of adjacent provinces ot targetPlayer</returns>
    public List<PlayerProvince> GetProvincesAdjacentTo(GlobalPlayer targetPlayer)
    {
        // Returns the cached bordering provinces of targetPlayer from the last UpdateNeighbours
        // call.
        List<PlayerProvince> result;
        if (NeighboursDictionary.TryGetValue(targetPlayer, out result))
        {
            return result;
        }

        return EmptyProvincesList;
    }

    /// <summary>
    /// Extracted from GlobalPlayerMilitarism.CalcMilitaryPower
    /// </summary>
    public int GetMilitaryPower()
    {        
        // Inside a block the whole block's military power is returned instead of the player's own.
        if (MemberOfBlock != null)
        {
            return memberOfBlock.GetBlockMilitaryPower();
        }
        return (int)Army.ArmyPower;
    }

    public void SetSpyOperationModyfier(string name, int mod)
    {
        // Overwrites the modifier for the named operation, or creates it. An existing 5 set to 3
        // becomes 3.
        OperationSuccesModificator sOP = OperationSucessMods.Find((opr) =>
        {
            return opr.operationName == name;
        });

        if (sOP != null)
        {
            sOP.succesMod = mod;
        }
        else
        {
            OperationSuccesModificator newSp = new OperationSuccesModificator();
            newSp.operationName = name;
            newSp.succesMod = mod;
            OperationSucessMods.Add(newSp);
        }
    }
    public void ChangeSpyOperationModifier(string name, int mod)
    {
        // Adds to the modifier for the named operation, or creates it with mod. An existing 5
        // changed by 3 becomes 8.
        OperationSuccesModificator sOP = OperationSucessMods.Find((opr) => 
        {
            return opr.operationName == name;
        });

        if (sOP != null)
        {
            sOP.succesMod += mod;
        }
        else
        {
            OperationSuccesModificator newSp = new OperationSuccesModificator();
            newSp.operationName = name;
            newSp.succesMod = mod;
            OperationSucessMods.Add(newSp);

        }
    }

    /// <summary>
    /// Remove riot for current country
    /// </summary>
    public void RemoveRiot()
    {
        // Removes the riot player's AI, then the temporary player itself, and clears the
        // reference. Without a riot player nothing happens.
        if (RiotPlayer != null)
        {
            AIPlayer riotPlayerAiController = RiotPlayer.AIController;
            GlobalManager.Instance.AI.RemoveAI(riotPlayerAiController);
            GlobalManager.Instance.Countries.RemoveTemporaryGlobalPlayer(RiotPlayer);
            RiotPlayer = null;
        }
    }

    public void ApplyVotingResults(VotingRules.ParametersTypeForRevoke revokeType = VotingRules.ParametersTypeForRevoke.None)
    {
        VotingRules votingInstance = GlobalManager.Instance.voting;

        // Without either ban right, all three results are applied. BanParameter applies all but
        // the chosen parameter and reports the skip. BanElection with All ignores the whole vote;
        // otherwise all three apply.
        bool canRevokeOneParameter = CanRevokeOneParameterVotingResult;
        bool canRevokeAllParameters = CanRevokeAllVotingResult;
        if ((canRevokeOneParameter == false) && (canRevokeAllParameters == false))
        {
            EconomyControl.ApplyVotingResult();
            Control.ApplyVotingResult();
            Militarism.ApplyVotingResult();
        }
        else if (canRevokeOneParameter == true)
        {
            // Under BanParameter with Militarism, economy control and personal control are
            // applied, militarism is skipped, and PlayerIgnoredParameter is called.
            if (revokeType != VotingRules.ParametersTypeForRevoke.EconomyControl)
            {
                EconomyControl.ApplyVotingResult();
            }

            if (revokeType != VotingRules.ParametersTypeForRevoke.PersonalControl)
            {
                Control.ApplyVotingResult();
            }

            if (revokeType != VotingRules.ParametersTypeForRevoke.Militarism)
            {
                Militarism.ApplyVotingResult();
            }

            if (revokeType != VotingRules.ParametersTypeForRevoke.None)
            {
                votingInstance.PlayerIgnoredParameter(this);
            }
        }
        else if (revokeType == VotingRules.ParametersTypeForRevoke.All)
        {
            votingInstance.PlayerIgnoredVoting(this);
        }
        else
        {
            EconomyControl.ApplyVotingResult();
            Control.ApplyVotingResult();
            Militarism.ApplyVotingResult();
        }

        // The system is recomputed from the new values and the pending election reaction is
        // cleared.
        GetPoliticSystem();
        ShouldReactElections = false;
    }

    /// <summary>
    /// culture acceptance is only political effect
    /// </summary>
    public bool CheckIfCultureIsAcceptable(PlayerProvince province)
    {
        // A province is acceptable when its cultureID matches the id of any current culture of the
        // country.
        foreach (Culture us in Country.CurrentCultures)
        {
            if (us.id == province.Prov.cultureID)
            {
                return true;
            }
        }
        return false;
    }

    public List<PlayerProvince> GetProvincesWithUnacceptableCulture()
    {
        // Returns a new list on each call, possibly empty.
        List<PlayerProvince> tempList = new List<PlayerProvince>();
        foreach (PlayerProvince pr in Provinces)
        {
            if (!CheckIfCultureIsAcceptable(pr))
            {
                tempList.Add(pr);
            }
        }
        return tempList;
    }

    public void ChangeProvinceCultureToAcceptable(string provinceId)
    {
        // The new culture is the majority culture from GetCulture. It does not have to be in the
        // country's current cultures.
        PlayerProvince ppr = GetProvince(provinceId);
        if (ppr != null)
        {
            ppr.ChangeCulture(GetCulture());
        }
    }

    /// <summary>
    /// Returns total score points without taking actions 
    /// </summary>
    public int GetCalculatedScoreGrowth(UpperMenuElement tooltip = null)
    {
        // Adds up province score, stock exchange income, population growth, block integration
        // bonus and, for block leaders, other members' province score, then applies the rank
        // modifier.
        float timelineScoreMultiplier = GlobalManager.Instance.Countries.ScoreTimelineMultiplier;
        int totalScore = 0;

        BlockManager blocksManagerRef = GlobalManager.Instance.blocks;
        GameStartData othersInstances = GlobalManager.Instance.Data.others;

        //Score from provinces
        int scoreFromProvinces = GetScoreFromProvinces();
        // Province score already includes the timeline multiplier and is then scaled by
        // scorePointsMultiplier. 50 points with multiplier 1.5 give 75.
        scoreFromProvinces = Mathf.RoundToInt(scoreFromProvinces * othersInstances.scorePointsMultiplier);
        totalScore += scoreFromProvinces;

        //Score from Stock Exchange
        totalScore += Economy.StockExchange.EstimatedScoreIncome;

        //Score from population grow (Retreived from province buildings)
        int scoreFromPopulationGrowth = Mathf.RoundToInt((Population.TotalPopulationGrow * 100) * othersInstances.populationGrowthToScoreModifier);
        // Growth 0.015 becomes 1.5, times a modifier of 2 gives 3, and a timeline multiplier of
        // 1.2 gives 3.6, which is ceiled to 4.
        scoreFromPopulationGrowth = Mathf.CeilToInt(scoreFromPopulationGrowth * timelineScoreMultiplier);
        totalScore += scoreFromPopulationGrowth;

        //Score from block integration bonus
        int scoreFromBlockMembers = 0;
        float integrationBonus = ScorePoints.ScoreBlockIntegrationBonus;
        totalScore += Mathf.RoundToInt(integrationBonus);

        //Score from block provinces
        if ((memberOfBlock != null) && (memberOfBlock.Leader == this))
        {
            // Only the block leader collects score from the other members. Each member's province
            // score is multiplied and ceiled separately.
            foreach (var member in memberOfBlock.PlayersInBlock)
            {
                if (member != this)
                {
                    scoreFromBlockMembers += Mathf.CeilToInt(member.GetScoreFromProvinces() * blocksManagerRef.scorePointsMultiplierForBlockProvinces);
                }
            }
            totalScore += scoreFromBlockMembers;
        }

        //Modifiers from the node
        int rankModifier = 0;
        // The rank modifier is applied only to a positive total and can change its sign.
        if (totalScore > 0)
        {
            rankModifier = GlobalManager.Instance.RankingManager.GetScoreModifierByRank(CurrentScoreRank, totalScore);
            totalScore += rankModifier;
        }
        
        if(tooltip != null)
        {
            // Tooltip slots are ordered differently from the sums: provinces, stock exchange,
            // integration bonus, block members, population growth, rank modifier.
            tooltip.AddTooltipLine(0, scoreFromProvinces);
            tooltip.AddTooltipLine(1, Economy.StockExchange.EstimatedScoreIncome);
            tooltip.AddTooltipLine(2, Mathf.RoundToInt(integrationBonus));
            tooltip.AddTooltipLine(3, scoreFromBlockMembers);
            tooltip.AddTooltipLine(4, scoreFromPopulationGrowth);
            tooltip.AddTooltipLine(5, rankModifier);
        }
        
        return totalScore;        
    }

    /// <summary>
    /// Add province to core is player give other core province
    /// </summary>
    public void AddProvinceToCountryCore(PlayerProvince province)
    {
        // Adds the province id to the country's cores once. A null province or an existing core
        // changes nothing.
        if ((province != null) && (Country.ProvinceInCountryCore(province.Prov.id) == false))
        {
            Country.coreProvinces.Add(new Country.NameIndex(province.Prov.id));
        }
    }

    /// <summary>
    /// Removes every entry of the given province (and empty entries) from the list
    /// </summary>
    /// <param name="provinceToRemove">Prov. to remove</param>
    private void RemoveProvinceFromList(PlayerProvince provinceToRemove)
    {
        // Iterating from the end lets RemoveAt run without skipping the element that follows a
        // removed one.
        string idToSearch = provinceToRemove.Prov.id;
        for (int i = Provinces.Count - 1; i >= 0; i--)
        {
            PlayerProvince p = Provinces[i];
            if (p == null || p.Prov.id == idToSearch)
            {
                Provinces.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Calculate distance between player capitals. Capitals from player and otherPlayer from parameter
    /// </summary>
    private void CalculateDistances()
    {
        // The table is replaced on each call, so without a capital it stays empty and every lookup
        // returns 0.
        DistanceBetweenPlayers = new Dictionary<int, float>();
        if (CapialProvince == null)
        {
            return;
        }

        WorldBorders worldBordersRef = WorldBorders.Instance;
        Vector3 expandedLocalCapital = CapialProvince.Pos;
        float targetX = expandedLocalCapital.x;
        float targetZ = expandedLocalCapital.z;

        float worldWidth = worldBordersRef.WorldWidth;
        float westWorldBorderPosition = worldBordersRef.WestWorldBorder.position.x;
        float eastWorldBorderPosition = worldBordersRef.EastWorldBorder.position.x;

        List<GlobalPlayer> otherCountries = GlobalManager.Instance.Countries.Gplayers;

        for (int i = 0; i < otherCountries.Count; i++)
        {
            GlobalPlayer otherCountry = otherCountries[i];
            if (otherCountry.CapialProvince != null)
            {
                Vector3 expandedOtherCountryCapital = otherCountry.CapialProvince.Pos;

                float otherPlayerX = expandedOtherCountryCapital.x;
                float otherPlayerZ = expandedOtherCountryCapital.z;

                float xMax = Mathf.Max(targetX, otherPlayerX);
                float xMin = Mathf.Min(targetX, otherPlayerX);

                float xNormalDistance = xMax - xMin;
                // Horizontal distance may wrap around the world edges. With borders at 0 and 100
                // and capitals at 10 and 90, direct distance is 80 and wrapped distance is 10 + 10
                // = 20, so 20 is used.
                float xMapDistance = Mathf.Abs(Mathf.Abs(xMin - westWorldBorderPosition) + Mathf.Abs(xMax - eastWorldBorderPosition));

                float xMinDistance = Mathf.Min(xNormalDistance, xMapDistance);

                float zDistance = targetZ - otherPlayerZ;

                float res = (float)Math.Sqrt((xMinDistance * xMinDistance) + (zDistance * zDistance)); //Simple pathagoran theorem on screen

                // The loop includes this player too, whose own entry is 0. Duplicate ids keep the
                // first distance.
                if (DistanceBetweenPlayers.ContainsKey(otherCountry.ID) == false)
                {
                    DistanceBetweenPlayers.Add(otherCountry.ID, res);
                }
            }
        }
    }

    /// <summary>
    /// Returns distance you have calculated between capital cities of given players
    /// </summary>
    public float GetDistanceToCapital(GlobalPlayer otherPlayer)
    {
        // Returns 0 for itself, and also for any player with no stored distance, such as one
        // without a capital.
        if (otherPlayer == this)
        {
            return 0f;
        }
        float result;        
        DistanceBetweenPlayers.TryGetValue(otherPlayer.ID, out result);        
        return result;
    }

    /// <summary>
    /// Calls when provinve culture is changed
    /// </summary>
    public void NotifyProvinceCultureChanged(PlayerProvince playerProvince)
    {
        // Ignores null provinces and provinces owned by another player.
        if (playerProvince == null || playerProvince.Owner != this)
        {
            return;
        }
        if (OnProvinceCultureChanged != null)
        {
            OnProvinceCultureChanged(playerProvince);
        }
    }

    public int GetScoreFromProvinces()
    {
        // Sums the score of all provinces, multiplies by the timeline multiplier and rounds up. 45
        // points at 1.1 give 49.5, which becomes 50.
        int result = 0;
        for (int i = 0; i < Provinces.Count; i++)
        {
            PlayerProvince curProvince = Provinces[i];
            if ((curProvince != null) && (curProvince.Prov != null))
            {
                result += curProvince.Prov.scorePoints;
            }
        }

        result = Mathf.CeilToInt(result * GlobalManager.Instance.Countries.ScoreTimelineMultiplier);

        return result;
    }

    /// <summary>
    /// Performs contrry neighbours recalculate
    /// </summary>
    public void UpdateNeighbours()
    {
        //Czyszczenie tablic
        NeighboursList.Clear();
        // Rebuilds both neighbour collections from the current map ownership.
        NeighboursDictionary.Clear();

        for (int i = 0; i < ProvincesOnMap.Count; i++)
        {
            //sprawdzenie posiadań prowincji
            ProvinceOnMap mProv = ProvincesOnMap[i];
            // Runs backwards because null neighbours are removed from the map data while
            // iterating.
            for (int j = mProv.LandNeigbors.Count - 1; j >= 0; j--)
            {
                ProvinceOnMap pr = mProv.LandNeigbors[j];

                if (pr == null)
                {
                    Debug.Log("pusty sąsiad prowincji - " + mProv.Id);
                    mProv.LandNeigbors.RemoveAt(j);
                    continue;
                }

                GlobalPlayer neighbour = null;

                if (pr.PlayerProv != null)
                {
                    neighbour = pr.PlayerProv.Owner;
                }

                if (neighbour != null && neighbour != this)
                {

                    List<PlayerProvince> prov = null;
                    NeighboursDictionary.TryGetValue(neighbour, out prov);

                    if (prov == null)
                    {
                        prov = new List<PlayerProvince>();
                        prov.Add(pr.PlayerProv);
                        NeighboursDictionary.Add(neighbour, prov);

                    }
                    else
                    {
                        if (prov.Contains(pr.PlayerProv) == false)
                        {
                            prov.Add(pr.PlayerProv);
                        }
                    }

                    if (NeighboursList.Contains(neighbour) == false)
                    {
                        NeighboursList.Add(neighbour);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Check for land connection from capital. If other player conquers proper province, connection may be broken
    /// </summary>
    private void CheckProvincesConnectionToCapital()
    {
        // In each pass the capital is flagged, and every other province is flagged when an own
        // land neighbour is the capital or already flagged. After five passes every province
        // within five such steps of the capital is true.
        for (int i = 0; i < NUMBER_OF_NEIGHBOR_PROV_CHECK; i++)//FROM TEST OF RECURSION
        {
            foreach (ProvinceOnMap mapProv in ProvincesOnMap)
            {
                if (mapProv == capialProvince)
                {
                    mapProv.HaveLandConnectionToCapital = true;
                }
                else
                {
                    mapProv.HaveLandConnectionToCapital = CheckConnectionToCapital(mapProv);
                }
            }
        }
    }

    public void AddCalculatedPopulation()
    {
        // Population grows by compounding each province: 1000 with total growth 0.02 becomes 1020.
        // The total is rebuilt from truncated province values.
        Population.CalculatePopulationGrow();

        TotalUnhappy.UpdateUnhappy();//!

        Population.ParameterValue = 0;
        foreach (PlayerProvince p in Provinces)
        {
            p.Population = p.Population * (1 + Population.TotalPopulationGrow);
            Population.ParameterValue += (int)p.Population;
        }

        RefreshPoliticSystemParameters();

        // Warmonger decrease runs only while the warmonger value is positive.
        if (BadBoy.ParameterValue > 0)
        {
            BadBoy.WarmongerDecreaseUpdate();
        }
    }

    public void AddCalculatedActionPoints()
    {
        // Delta may be negative, so action points can fall. Income 5 and expenses 8 subtract 3.
        int actionPointsIncome = ActionPoints.GetActionPointsIncome(null);
        int actionPointsExpenses = ActionPoints.GetActionPointsExpenses(null);
        int delta = actionPointsIncome - actionPointsExpenses;

        //litle problem here. income sometimes is negative
        ActionPoints.ParameterValue += delta;
    }

    public void AddCalculatedScore()
    {
        // ScorePointsGrow recomputes GetCalculatedScoreGrowth with no tooltip.
        AddScorePoints(ScorePointsGrow);        
    }

    /// <summary>
    /// Check recursion, no land connection in this function is needed(land connection is set on start and every "give province")
    /// </summary>
    private bool CheckConnectionToCapital(ProvinceOnMap mapProv)
    {
        // Checks one hop only. The multi-pass loop in CheckProvincesConnectionToCapital spreads
        // the result further.
        foreach (ProvinceOnMap neighbor in mapProv.LandNeigbors)
        {
            if (neighbor == null)
            {
                continue;
            }

            if (neighbor.PlayerProv != null && neighbor.PlayerProv.Owner != null && neighbor.PlayerProv.Owner == this)
            {
                if(neighbor == capialProvince || neighbor.HaveLandConnectionToCapital)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Something has changed with the player. We need to update some resolution requirements, because something is False and should be True now
    /// </summary>
    public void UpdateResolutions()
    {
        // Called from the CurrentPoliticalSystem setter after each real change.
        ResolutionsManager resManager = GlobalManager.Instance.resolutionsManager;
        resManager.UpdateResolutionsForTarget(this);
    }

    /// <summary>
    /// Rounds half up instead of using Unity's standard Mathf.Round
    /// </summary>
    public static int Round(float value)
    {
        // Adds 0.5 and floors, so 2.5 becomes 3 and -2.5 becomes -2, whereas Mathf.Round rounds
        // 2.5 to 2.
        float valueToRound = value + 0.5f;

        return Mathf.FloorToInt(valueToRound);
    }

    public override string ToString()
    {
        // Produces the country name followed by the ID, such as "Name [3]", and falls back to
        // Unity's default without a country.
        if (country != null)
        {
            return string.Format("{0} [{1}]", country.interialName, ID.ToString());
        }
        return base.ToString();
    }

    #endregion CAN_DO
    //====== EXTENDED METHODS =====
    public IVotingParameter GetVotingParameter(VotingRules.ParametersTypeForRevoke type)
    {
        // Maps a revoke type to its parameter object. None and All have no single parameter and
        // give null.
        switch (type)
        {
            case global::VotingRules.ParametersTypeForRevoke.EconomyControl:
                return EconomyControl;
                
            case global::VotingRules.ParametersTypeForRevoke.PersonalControl:
                return Control;
                
            case global::VotingRules.ParametersTypeForRevoke.Militarism:
                return Militarism;
        }
        return null;
    }

    public void ClearNullEnemies()
    {
        // Both loops run backwards so removals do not skip entries.
        for (int i = InWarWith.Count - 1; i >= 0; i--)
        {
            if (InWarWith[i] == null)
            {
                InWarWith.RemoveAt(i);
            }
        }

        for (int i = RunningWars.Count - 1; i >= 0; i--)
        {
            // A war whose attacker or defender leader is gone is ended and removed.
            if (RunningWars[i] != null && (RunningWars[i].AttackersLider == null || RunningWars[i].DefendersLider == null))
            {
                RunningWars[i].WarEnd(false,true);
                GlobalManager.Instance.war.EndWar(RunningWars[i]);
                // This bounds check keeps RemoveAt from failing if WarEnd or EndWar have already
                // shrunk the list.
                if (i >= 0 && i < RunningWars.Count)
                {
                    RunningWars.RemoveAt(i);
                }
                
            }
        }
    }

    /// <summary>
    /// Side this player takes in a war, defaulting to None.
    /// </summary>
    public enum WarRole
    {
        None,
        Attacker,
        Defender,
        AttackerSupport,
        DefenderSupport
    }

    /// <summary>
    /// Per-operation success modifier. SetSpyOperationModyfier and ChangeSpyOperationModifier keep
    /// one entry per operation name.
    /// </summary>
    public class OperationSuccesModificator
    {
        public string operationName;
        public int succesMod;
    }
}
