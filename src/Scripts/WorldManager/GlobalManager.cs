/*
 * Acts as the persistent root of a game session and keeps itself in a static singleton.
 * CustomAwake builds the services that do not depend on the scenario once: parameters, scenarios,
 * GUI editor, resolutions, notifications, sound and tutorials. SetScenarioManagers then builds the
 * per-scenario managers from the current Scenario's prefabs, and every created object is parented
 * under this one. LoadingManager reports scene changes through SceneWasLoadTo, which sets
 * gameStage and either prepares the country choice or restores a save and calls StartActualGame.
 * Switching scenario takes two calls: SetScenario records a target, then ChangeScenario rebuilds
 * the managers and resets world state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Realpolitiks.Separatism;

public class GlobalManager : MonoBehaviour
{
    /// <summary>
    /// Dev options
    /// </summary>
    public bool isSimulateRunningOnMobile = false;

    /// <summary>
    /// Language Fonts
    /// </summary>
    public Font guiFont = null;
    public Material guiFontMaterial = null;
    public TMPro.TMP_FontAsset defaultProvinceFontAsset = null;
    public TMPro.TMP_SpriteAsset defaultSpritesInTextAtlas = null;

    /// <summary>
    /// Picked in CustomAwake: the current language's province font when it has one, otherwise
    /// defaultProvinceFontAsset. Outside code reads it only through ProvinceFontAsset.
    /// </summary>
    private TMPro.TMP_FontAsset provinceFontAsset = null; // CURRENT Language Font
    //atlas used in dynamic text stings, when the normal scale is not scale for this atlas
    private TMPro.TMP_SpriteAsset spritesInTextAtlas = null;// CURRENT Language 
    /// <summary>
    /// Scale applied to the sprite atlas when the current language does not declare its own
    /// SpritesInTextScale.
    /// </summary>
    public float defaultSpritesInTextScale = 2.8f;

    public TMPro.TMP_FontAsset ProvinceFontAsset { get { return provinceFontAsset; } }
    public TMPro.TMP_SpriteAsset SpritesInTextAtlas { get { return spritesInTextAtlas; } }

    /// <summary>
    /// Managers - they can create and destory there objects during gameplay
    /// </summary>
    public GameObject dataPrafab;
    [HideInInspector] public GameData data;

    /// <summary>
    /// Scnenarious
    /// </summary>
    public GameObject[] scenariousPrafab = null;
    /// <summary>
    /// Filled in CustomAwake in the same order as scenariousPrafab, so index i here is the instance
    /// of prefab i. currScenario and targetScenario index into this array.
    /// </summary>
    [HideInInspector] public Scenario[] scenarious = null;

    [SerializeField]
    private GameObject soundManager = null;
    /// <summary>
    /// Stays null when the soundManager prefab is not assigned; CustomAwake logs a warning in that
    /// case. SceneWasLoadTo and StartActualGame test it for null before their ambient sound calls.
    /// </summary>
    public SoundsManager SoundManager { get; private set; }

    /// <summary>
    /// Prafabs exist only on start
    /// </summary>
    public GlobalPlayer gPlayerPrefab = null;
    public ProvinceName provinceNamePrefab;
    public NewProvinceWidget mapProvinceNamePrefab;

    /// <summary>
    /// Utility
    /// </summary>
    public GameObject guiEditorPrafab;
    [HideInInspector] public GUILayoutEditor guiEditor;
    public Timer timer;

    public CameraController camSelector;

    /// <summary>
    /// Menus
    /// </summary>
    public StartMenu startMenu;

    /// <summary>
    /// Notications
    /// </summary>
    public GameObject notificationCenterPrefab;
    [HideInInspector] public NotificationCenter notificationCenter;

    /// <summary>
    /// Saver
    /// </summary>
    public GameSaver saver;

    public Modificators modificators;

    /// <summary>
    /// Financline instrumetns managers
    /// Destroyable with scenario change
    /// </summary>
    StockExchangeManager stockExchange;
    public StockExchangeManager StockExchange { get { return stockExchange; } }

    /// <summary>
    /// Nuclear warheads
    /// </summary>
    public NuclearWarheadsManager WarheadsManager { get; private set; }

    /// <summary>
    /// The current environment levels
    /// </summary>
    public EnvironmentManager CurrentEnvironment { get; private set; }

    /// <summary>
    /// Relation Manager
    /// </summary>
    [HideInInspector] public RelationManager relations;

    /// <summary>
    /// Global Funding manager
    /// </summary>
    public GlobalFundingManager FundingManager { get; private set; }

    /// <summary>
    /// Global Buildings manager
    /// </summary>
    public BuildingsManager Buildings { get; private set; }

    /// <summary>
    /// High Tech PROJECTS managers
    /// </summary>
    public GameObject programsPrafab;
    [HideInInspector] public ProgramManager programs;

    /// <summary>
    /// Balance managers
    /// </summary>
    [HideInInspector] public BlockManager blocks;
    [HideInInspector] public WorldEconomy economy;
    [HideInInspector] public VotingRules voting;

    /// <summary>
    /// Conflicts
    /// </summary>
    [HideInInspector] public WarManager war;
    [HideInInspector] public RiotManager riot;
    /// <summary>
    /// Rebuilt by SetScenarioManagers from the scenario's TerrorismManager prefab list.
    /// GetTerrorismManger searches it by UniqueId.
    /// </summary>
    [HideInInspector] public List<TerrorismManager> terrorism;
   
    /// <summary>
    /// Events
    /// </summary>
    [HideInInspector] public EventManager events;

    /// <summary>
    /// Tasks
    /// </summary>
    [HideInInspector] public TaskManager tasks;

    /// <summary>
    /// AI
    /// </summary>
    public GameObject AIPrafab;
    [HideInInspector] public AIManager AI;


    /// <summary>
    /// Resolutions system
    /// </summary>
    public ScoreRankingManager RankingManager { get; private set; }

    [Space]
    public GameObject resolutionsManagerPrafab;
    [HideInInspector] public ResolutionsManager resolutionsManager;

    /// <summary>
    /// Tutorial System
    /// </summary>
    [Space]
    public GameObject tutorialsPrefab = null;
    public GameObject tutorialsPrefabForMobile = null;
    /// <summary>
    /// Left unassigned when tutorialsPrefab is not set.
    /// </summary>
    [HideInInspector] public TutorialManager tutorials;
    [Space]
    [SerializeField]
    private ParameterProvider parametersProvider = null;

    [SerializeField]
    private GameObject languageManager = null;
    public GameScene mainMenuScene;
    public GameScene gameScene;
    public GameScene emptyScene;


    public enum GameStage { mainMenu, loadingGame, chooseCountry, actualyGame, emptyLoadScene}
    [HideInInspector] public GameStage gameStage;
    private string curGameScene;
    private int curScene;

    /// <summary>
    /// Index into scenarious of the active scenario, read by the Scenario property. It changes only
    /// in ChangeScenario.
    /// </summary>
    private int currScenario = 0;
    // for ChangeScenario()
    private int targetScenario = 0;
    /// <summary>
    /// Stays null until SetScenario finds a matching scenario. StartActualGame compares it with
    /// Scenario.id to decide whether to call ChangeScenario.
    /// </summary>
    private string targetScenarioId = null;

    public ParameterProvider ParametersProvider { get { return parametersProvider; } set { parametersProvider = value; } }

    #region AUTOSAVE_SETTINGS
    /// <summary>
    /// PlayerPrefs key holding the chosen index into autosaveSettingsList.
    /// </summary>
    const string AUTOSAVE_SETTINGS_INDEX = "AUTOSAVE_SETTINGS";
    [SerializeField]
    private string autosaveFileName = "Autosave";
    public bool enableAutosave = true;
	public int autoSaveDuration = 60;

    [SerializeField]
    private List<AutosaveSettings> autosaveSettingsList = new List<AutosaveSettings>();
    public List<AutosaveSettings> AutosaveSettingsList { get { return autosaveSettingsList; } }
    /// <summary>
    /// Null until LoadAutosaveSetting finds a valid stored index, or until ChangeAutosaveSettings
    /// picks entry 0.
    /// </summary>
    public AutosaveSettings CurrentAutosaveSettings { get; set; }
    public int CurrentAutosaveIndex { get; set; }
    #endregion
    #region SHOW_ONLY
    [SerializeField]
    private PlayerInfoProvider playerInfo = null;
    [SerializeField]
    private GameObject eventStarter = null;
    [SerializeField]
    private UiWaitingScreen waitingScreen = null;

    [SerializeField]
    private CheatManager cheats = null;
    public CheatManager Cheats { get { return cheats; } }
    [SerializeField]
    private DemoOptions demoOptions = null;
    public DemoOptions DemoOptions { get { return demoOptions; } }

    private GlobalPlayer player;
    private WorldDataProvider worldData;
    CountriesProvider countries; // all countries

    /// <summary>
    /// Assigned at the start of CustomAwake. Any instance that already exists has its GameObject
    /// destroyed first.
    /// </summary>
    private static GlobalManager instance = null;
    [SerializeField]
    private bool enableDebugLog = true;
    public bool EnableDebugLog { get { return enableDebugLog; } }
    public TerrorismManagerSaver TerrorismSaver { get; set; }

    /// <summary>
    /// Returns null rather than reading past the end when currScenario is not below
    /// scenarious.Length. For example, with an empty scenario list, index 0 and length 0 give null.
    /// </summary>
    public Scenario Scenario { get { if (currScenario < scenarious.Length) { return scenarious[currScenario]; } else { return null; } } }
    public GameData Data { get { return data; } }
    public WorldDataProvider WorldData { get { return worldData; } }
    public CountriesProvider Countries { get { return countries; } }
    public PlayerInfoProvider PlayerInfo { get { return playerInfo; } }
    public GlobalPlayer Player { get { return player; } } // current player, witch player is referenced to the country to whicherelation the player belongs
    public static GlobalManager Instance { get { return instance; } }
    #endregion

    public SeparatismManager Separatism { get; private set; }


    /// <summary>
    /// All setup is deferred to a coroutine so it can wait for LoadingManager. Until that coroutine
    /// finishes, the managers and Instance-dependent fields may still be unset for other
    /// components.
    /// </summary>
    void Awake()
    {
        StartCoroutine(CustomAwake());
    }
    
    private IEnumerator CustomAwake()
    {
        // destroy duplicate
        if (Instance != null)
            DestroyImmediate(Instance.gameObject);

        instance = this;

        // Polls once per frame until the LoadingManager singleton exists. Nothing below runs
        // before then, including DontDestroyOnLoad.
        while (LoadingManager.Instance == null)
        {
            yield return new WaitForEndOfFrame();
        }

        // Keeps this object alive across scene loads, and with it every manager parented here by
        // SetAsChild.
        DontDestroyOnLoad(this);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;

        // On a real or simulated mobile device, vsync is turned off so that the 30 fps target
        // takes effect.
        if (IsRunningOnMobile())
        {
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 30;
        }

        // Restores the autosave choice from PlayerPrefs before the saver is created.
        LoadAutosaveSetting();

        saver = new GameSaver(timer,Application.dataPath, autosaveFileName);
        // Debug logging stays on only when running inside the Windows or macOS editor.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
            enableDebugLog = false;

        if (terrorism == null)
        {
            terrorism = new List<TerrorismManager>();
        }

        TerrorismSaver = new TerrorismManagerSaver();

        GameObject _go = null;

        // Parameter Provider
        ParametersProvider = Instantiate(parametersProvider);
        ParametersProvider.LoadLocalization();
        SetAsChild(ParametersProvider.transform);

        //Scenario Prefab
        Language currLanguage = LanguageManager.Instance.GetCurrLanguage();
        if (currLanguage.ProvinceFontAsset != null)
            provinceFontAsset = currLanguage.ProvinceFontAsset;
        else
            provinceFontAsset = defaultProvinceFontAsset;

        spritesInTextAtlas = defaultSpritesInTextAtlas;

        // The same default atlas is scaled either way: by the language's own scale when it
        // declares one, otherwise by defaultSpritesInTextScale (2.8 unless changed in the
        // inspector).
        if (currLanguage.SpritesInTextHaveScale == true)
        {
            currLanguage.ScaleFontAsset(spritesInTextAtlas, currLanguage.SpritesInTextScale);
        }
        else
        {
            currLanguage.ScaleFontAsset(spritesInTextAtlas, defaultSpritesInTextScale);
        }
          

        // One Scenario is instantiated per prefab, in order, so currScenario 0 starts on the first
        // prefab.
        scenarious = new Scenario[scenariousPrafab.Length];

        for (int i = 0; i < scenariousPrafab.Length; i++)
        {
            _go = Instantiate(scenariousPrafab[i]);
            scenarious[i] = _go.GetComponent<Scenario>();
            SetAsChild(_go.transform);
        }

        // GUI Layout Editor
        _go = Instantiate(guiEditorPrafab);
        guiEditor = _go.GetComponent<GUILayoutEditor>();
        SetAsChild(_go.transform);

        //Resolutions Manager so player can change the game screen resultion
        _go = Instantiate(resolutionsManagerPrafab);
        resolutionsManager = _go.GetComponent<ResolutionsManager>();
        resolutionsManager.OnStart();
        SetAsChild(_go.transform);

        //INotification Center - information about order give to the player
        _go = Instantiate(notificationCenterPrefab);
        notificationCenter = _go.GetComponent<NotificationCenter>();
        SetAsChild(_go.transform);

        if (soundManager != null)
        {
            _go = Instantiate(soundManager);
            SoundManager = _go.GetComponent<SoundsManager>();
            SetAsChild(_go.transform);
        }
        else
            Debug.LogWarningFormat("Sound Manager prefab not set in {0} [GlobalManager]", name);

        // Tutorial System
        if (tutorialsPrefab != null)
        {
            GameObject tutorialPrefab = tutorialsPrefab;
            if(IsRunningOnMobile() == true && tutorialsPrefabForMobile != null)
            {
                tutorialPrefab = tutorialsPrefabForMobile;
            }
            _go = Instantiate(tutorialPrefab);
            tutorials = _go.GetComponent<TutorialManager>();
            SetAsChild(_go.transform);
        }

        //Event Which starts the game
        if (eventStarter != null)
        {
            _go = Instantiate(eventStarter);
            SetAsChild(_go.transform);
        }


        // Must come after the scenarios are instantiated, because SetScenarioManagers reads
        // Scenario, which is scenarious[currScenario].
        SetScenarioManagers();

        // Created after the scenario managers exist, with this manager passed in.
        worldData = new WorldDataProvider(this);

        // administrative thing which represents the worldState of the AI and the player himselfs countries
        countries = new CountriesProvider();
    }

    /// <summary>
    /// Empties and drops the world data, country and relation holders when this persistent object
    /// is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        worldData.Clear();
        worldData = null;

        countries.Clear();
        countries = null;
        relations.Clear();
        relations = null;
    }

    /// <summary>
    /// Parenting under this object means DontDestroyOnLoad also carries the child across scenes.
    /// Because it sets the parent property, the child keeps its world position.
    /// </summary>
    void SetAsChild(Transform trans)
    {
        trans.parent = transform;
    }

    public TerrorismManager GetTerrorismManger(string id)
    {
        // Linear search that returns null when no manager has the given id.
        return terrorism.Find(obj => obj.UniqueId == id);
    }

    /// <summary>
    /// True on an Android or iPhone player, or when isSimulateRunningOnMobile is set, so desktop
    /// builds can exercise the mobile paths.
    /// </summary>
    public bool IsRunningOnMobile()
    {
        bool state = true;
        return IsRunningOnMobileStatic() || (isSimulateRunningOnMobile == state);
    }

    /// <summary>
    /// Static check for callers without an instance; it looks only at the real platform and ignores
    /// the simulate flag.
    /// </summary>
    public static bool IsRunningOnMobileStatic()
    {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    /// <summary>
    /// Each manager follows the same pattern: destroy the previous copy if there is one,
    /// instantiate the current Scenario's prefab, then parent it here. Managers that take part in a
    /// timer loop are released from it first, so the timer stops updating the object being
    /// destroyed. Destroy takes effect at the end of the frame, so old and new copies briefly exist
    /// side by side.
    /// </summary>
    void SetScenarioManagers()
    {
        GameObject _go = null;

        //Ai game data - in oreder to be more faster
        if (data != null)
            Destroy(data.gameObject);
        _go = Instantiate(Scenario.gameData.gameObject);
        data = _go.GetComponent<GameData>();
        SetAsChild(_go.transform);


        //High Tech Projects
        if (programs != null)
            Destroy(programs.gameObject);
        _go = Instantiate(Scenario.ProgramProjectManger.gameObject);
        programs = _go.GetComponent<ProgramManager>();
        SetAsChild(_go.transform);
        // The program manager starts before the scenario's own OnStart runs.
        programs.OnStart();
        Scenario.OnStart();

        //AI
        if (AI != null)
            Destroy(AI.gameObject);
        // AI is optional per scenario. StartActualGame checks AI before initializing it.
        if (Scenario.AiManager != null)
        {
            _go = Instantiate(Scenario.AiManager);
            AI = _go.GetComponent<AIManager>();
            AI.CurrScenario = Scenario;
            SetAsChild(_go.transform);
        }

        //Realtions
        if (relations != null)
            Destroy(relations.gameObject);
        _go = Instantiate(Scenario.RelationManager);
        relations = _go.GetComponent<RelationManager>();
        SetAsChild(_go.transform);

        //Blocs
        if (blocks != null)
        {
            // The bloc manager is taken out of its timer loop before destruction; the same is done
            // for economy, events, tasks and terrorism below.
            timer.ReleaseObjectToUpdate(blocks, BlockManager.timerLoopType);
            Destroy(blocks.gameObject);
        }
        _go = Instantiate(Scenario.BlockManager);
        blocks = _go.GetComponent<BlockManager>();
        SetAsChild(_go.transform);

        //Economy
        if (economy != null)
        {
            timer.ReleaseObjectToUpdate(economy, WorldEconomy.timerLoopType);
            Destroy(economy.gameObject);
        }
                
        _go = Instantiate(Scenario.WorldEconomy);
        economy = _go.GetComponent<WorldEconomy>();
        SetAsChild(_go.transform);

        //Voting
        if (voting != null)
            Destroy(voting.gameObject);
        _go = Instantiate(Scenario.VotingRules);
        voting = _go.GetComponent<VotingRules>();
        SetAsChild(_go.transform);

        //War
        if (war != null)
            Destroy(war.gameObject);
        _go = Instantiate(Scenario.WarManager);
        war = _go.GetComponent<WarManager>();
        SetAsChild(_go.transform);

        //Riot
        if (riot != null)
            Destroy(riot.gameObject);
        _go = Instantiate(Scenario.RiotManager);
        riot = _go.GetComponent<RiotManager>();
        SetAsChild(_go.transform);

        //Funds
        if(FundingManager != null)
            Destroy(FundingManager.gameObject);
        _go = Instantiate(Scenario.GlobalFundingManagerPrefab);
        FundingManager = _go.GetComponent<GlobalFundingManager>();
        SetAsChild(_go.transform);

        //Buildings
        if (Buildings != null)
            Destroy(Buildings.gameObject);
        _go = Instantiate(Scenario.BuildingsManagerPrefab);
        Buildings = _go.GetComponent<BuildingsManager>();
        SetAsChild(_go.transform);


        // Terrorism 
        for (int i = 0; i < terrorism.Count; i++)
        {
            TerrorismManager man = terrorism[i];
            if(man != null)
            {
                timer.ReleaseObjectToUpdate(man,TerrorismManager.timerLoopType);
                Destroy(man.gameObject);
            }
        }
        terrorism.Clear();

        List<GameObject> woArr = Scenario.TerrorismManager;
        for (int i = 0; i < woArr.Count; i++)
        {
            _go = Instantiate(woArr[i]);
            TerrorismManager man = _go.GetComponent<TerrorismManager>();
            terrorism.Add(man);
            SetAsChild(_go.transform);
        }

        //Events
        if (events != null)
        {
            timer.ReleaseObjectToUpdate(events, EventManager.timerLoopType);
            Destroy(events.gameObject);
        }
        _go = Instantiate(Scenario.EventManager);
        events = _go.GetComponent<EventManager>();
        SetAsChild(_go.transform);

        //Tasks
        if (tasks != null)
        {
            timer.ReleaseObjectToUpdate(tasks, TaskManager.timerLoopType);
            Destroy(tasks.gameObject);
        }
        _go = Instantiate(Scenario.TaskManager);
        tasks = _go.GetComponent<TaskManager>();
        SetAsChild(_go.transform);

        //ASSETS
        {
            if (stockExchange != null)
            {
                // The stock exchange gets its own release call before destruction. The
                // StockExchange property returns this same field.
                StockExchange.ReleaseManager();
                Destroy(stockExchange.gameObject);
            }
            _go = Instantiate(Scenario.StockExchange);
            stockExchange = _go.GetComponent<StockExchangeManager>();
            stockExchange.OnStart();
            SetAsChild(_go.transform);
        }

        //WARHEADS
        {
            if (WarheadsManager != null)
            {
                // The manager is disposed and detached from this transform before its deferred
                // destruction, and then the property is cleared. Environment and separatism below
                // follow the same sequence.
                WarheadsManager.DisposeManager();
                WarheadsManager.transform.SetParent(null);
                Destroy(WarheadsManager.gameObject);
                WarheadsManager = null;
            }

            _go = Instantiate(Scenario.WarheadsManager);
            WarheadsManager = _go.GetComponent<NuclearWarheadsManager>();
            SetAsChild(_go.transform);
        }

        //ENVIRONMENT
        {
            if (CurrentEnvironment != null)
            {
                CurrentEnvironment.ReleaseManager();
                CurrentEnvironment.transform.SetParent(null);
                Destroy(CurrentEnvironment.gameObject);
                CurrentEnvironment = null;
            }

            _go = Instantiate(Scenario.EnvironmentManagerPrefab);
            CurrentEnvironment = _go.GetComponent<EnvironmentManager>();
            SetAsChild(_go.transform);
        }

        //SCORE
        {
            if (RankingManager != null)
            {
                RankingManager.transform.SetParent(null);
                // The ranking manager is removed from the DailyUpdate timer loop before it is
                // destroyed.
                timer.ReleaseObjectToUpdate(RankingManager, TimerLoop.Type.DailyUpdate);
                Destroy(RankingManager.gameObject);
                RankingManager = null;
            }

            _go = Instantiate(Scenario.ScoreRankingManagerPrefab);
            RankingManager = _go.GetComponent<ScoreRankingManager>();
            SetAsChild(_go.transform);

        }

        //SEPARATISM
        {
            if (Separatism != null)
            {
                Separatism.ReleaseManager();
                Separatism.transform.SetParent(null);
                Destroy(Separatism.gameObject);
                Separatism = null;
            }

            // Separatism is optional. When the scenario has none, the property stays null and
            // StartActualGame skips its initialization.
            if (Scenario.Separatism != null)
            {
                // Instantiating a component reference returns the cloned component directly, so no
                // GetComponent call is needed.
                Separatism = Instantiate(Scenario.Separatism);
                SetAsChild(Separatism.transform);
                //Not a List of managers so don't have to add here
            }
        }
    }

    /// <summary>
    /// Called when LoadingManager finishes a scene load. The stage decides which of four paths
    /// runs; any other stage changes nothing except the ambient sound reset at the end.
    /// </summary>
    public void SceneWasLoadTo(LoadingManager.ScenesLoadState stage, GameSaver.SaveEntry saveToLoad = null, string loadScenarioId = null)
    {
        if (stage == LoadingManager.ScenesLoadState.MainMenu)
        {
            StartCoroutine(StartMenuMusic());

            gameStage = GameStage.mainMenu;
            // Forces a garbage collection after returning to the menu, while no gameplay is
            // running.
            System.GC.Collect();
        }
        else if (stage == LoadingManager.ScenesLoadState.NewGameChooseCountry)
        {
            gameStage = GameStage.chooseCountry;
            // The argument tells the saver whether this session comes from a save: false for a new
            // game, true in the LoadGame branch.
            saver.NewGame(false);
            StartCoroutine(UpdateProvinces());
            // A scenario switch happens only when an id is passed. SetScenario ignores unknown
            // ids, fake scenarios and the current scenario. In those cases the target is
            // unchanged, and ChangeScenario returns at once when the target equals the current
            // index.
            if (loadScenarioId != null)
            {
                SetScenario(loadScenarioId);
                ChangeScenario();
            }
        }
        else if (stage == LoadingManager.ScenesLoadState.LoadGame)
        {
            gameStage = GameStage.loadingGame;
            saver.NewGame(true);
            // The save is restored first. Then StartActualGame(true) runs, which skips separatism
            // initialization and first-day events for loaded games.
            saver.LoadGameAfterSceneChange(saveToLoad);
            StartCoroutine(FixMusicVol());
            StartActualGame(true);
            StartCoroutine(UpdateProvinces());
        }
        else if (stage == LoadingManager.ScenesLoadState.EmptyLoadScene)
        {
            // The empty scene is only a transit stop: it goes straight on to the game scene,
            // carrying the save when one is given.
            if (saveToLoad != null)
                LoadingManager.Instance.GoToGameSceneAndLoad(saveToLoad);
            else
                LoadingManager.Instance.GoToGameScene();
        }

        var sManager = Instance.SoundManager;
        // Resets the ambient sound to an empty name, except after a load that reached actualyGame.
        // In that case StartActualGame has just started NormalAmbientSound, and this call would
        // replace it.
        if(sManager != null && !(stage == LoadingManager.ScenesLoadState.LoadGame && gameStage == GameStage.actualyGame))
        {
            sManager.PlayAmbitentSound(string.Empty, true);
        }
    }

    /// <summary>
    /// Waits one real-time second, unaffected by timeScale, then re-applies the current music
    /// volume.
    /// </summary>
    private IEnumerator FixMusicVol()
    {
        yield return new WaitForSecondsRealtime(1.0f);
        SoundManager.SetMusicVolume(SoundManager.GetMusicVolume());
    }

    /// <summary>
    /// Waits half a real-time second before refreshing map icons, and does nothing if the world
    /// data or its map view is missing.
    /// </summary>
    IEnumerator UpdateProvinces()
    {
        yield return new WaitForSecondsRealtime(0.5f);

        if(WorldData != null && WorldData.MapContextView != null)
        {
            WorldData.MapContextView.UpdateIconsOnMap(true);
        }
    }

    private IEnumerator StartMenuMusic()
    {
        yield return new WaitForEndOfFrame();

        // Polls every frame until the sound manager, its playlist and its audio instance exist and
        // the playlist is active, then switches to menu music.
        while(SoundManager == null
            || SoundManager.Playlist == null
            || SoundManager.Playlist.isActiveAndEnabled == false
            || SoundManager.MasterAudioInstance == null
            || SoundManager.Playlist == null)
        {
            yield return new WaitForEndOfFrame();
        }

        SoundManager.SwitchToMenuMusic();
    }

    /// <summary>
    /// PlayerPrefs keys used with IsFirstTimeGame, SetFirstTimeGame and EndFirstTimeGame.
    /// </summary>
    public const string FIRST_TIME = "FIRST_TIME";
    public const string FIRST_RUN = "FIRST_RUN";
    /// <summary>
    /// On quit, both flags are written as 0, so IsFirstTimeGame returns false for them on the next
    /// launch unless SetFirstTimeGame sets them to 1 again.
    /// </summary>
    void OnApplicationQuit()
    {
        EndFirstTimeGame(FIRST_TIME);
        EndFirstTimeGame(FIRST_RUN);
        AnalyticsFields.ApplicationQuitEvent();
    }

    /// <summary>
    /// Only when the app pauses during real gameplay on a real or simulated mobile device does it
    /// trigger an instant autosave. It then waits 2 seconds on iPhone and 5 seconds elsewhere so
    /// the save can progress in the background.
    /// </summary>
    IEnumerator OnApplicationPause(bool pause)
    {
        if (saver != null)
        {
            if (gameStage == GameStage.actualyGame)
            {
                if (IsRunningOnMobile() == true && pause)
                {
                    saver.InstantAutoSaveGame();
                    //Give some time for the save in the bacground
                    if(Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        yield return new WaitForSeconds(2F);
                    }
                    else
                    {
                        //I dont know anythong about saving on android but to make it more save lets give 5 sec
                        yield return new WaitForSeconds(5F);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps a single human player: the previous player loses IsHumanPlayer and the new one gains
    /// it. Passing the current player changes nothing.
    /// </summary>
    public void SetMainPlayer(GlobalPlayer gp)
    {
        if(gp != player)
        {
            if(player != null)
            {
                player.IsHumanPlayer = false;
            }

            player = gp;
            player.IsHumanPlayer = true;
        }
    }

    /// <summary>
    /// Steps through the list with wraparound. With 3 entries, index 2 and side +1 gives 0, and
    /// index 0 and side -1 gives 2. When nothing is selected yet, it picks entry 0 without stepping
    /// and without writing PlayerPrefs.
    /// </summary>
    private void ChangeAutosaveSettings(int side)
    {
        if (AutosaveSettingsList.Count <= 0) return;
        if(CurrentAutosaveSettings == null)
        {
            CurrentAutosaveIndex = 0;
            CurrentAutosaveSettings = AutosaveSettingsList[CurrentAutosaveIndex];
        }
        else
        {
            if (side > 0)
            {
                CurrentAutosaveIndex++;
                if (CurrentAutosaveIndex >= AutosaveSettingsList.Count) CurrentAutosaveIndex = 0;
            }
            else
            {
                CurrentAutosaveIndex--;
                if (CurrentAutosaveIndex < 0) CurrentAutosaveIndex = AutosaveSettingsList.Count - 1;
            }
            CurrentAutosaveSettings = AutosaveSettingsList[CurrentAutosaveIndex];
            PlayerPrefs.SetInt(AUTOSAVE_SETTINGS_INDEX, CurrentAutosaveIndex);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Load AutosaveIndex from PlayerPrefabs
    /// </summary>
    public void LoadAutosaveSetting()
    {
        // A missing key, for example on the first launch or after the prefs are cleared, stores
        // index 0.
        if (!PlayerPrefs.HasKey(AUTOSAVE_SETTINGS_INDEX))
        {
            //not saved Autosave Config => After reset the player prefs or first start of the game
            CurrentAutosaveIndex = 0;
            PlayerPrefs.SetInt(AUTOSAVE_SETTINGS_INDEX, CurrentAutosaveIndex);
        }
        else
        {
            CurrentAutosaveIndex = PlayerPrefs.GetInt(AUTOSAVE_SETTINGS_INDEX);
        }

        // A stored index outside the list, for example after the list shrank, leaves
        // CurrentAutosaveSettings as it was, which is null at startup.
        if (AutosaveSettingsList.Count > 0 && CurrentAutosaveIndex >= 0 && CurrentAutosaveIndex < AutosaveSettingsList.Count)
            CurrentAutosaveSettings = AutosaveSettingsList[CurrentAutosaveIndex];
    }

    public void NextAutosaveSettings()
    {
        ChangeAutosaveSettings(1);
    }

    public void PreviousAutosaveSettings()
    {
        ChangeAutosaveSettings(-1);
    }

    /// <summary>
    /// Records the first scenario whose id matches, provided it is not fake and not already
    /// current. Nothing changes when no scenario qualifies. Only ChangeScenario applies the target.
    /// </summary>
    public void SetScenario(string id)
    {
        for (int i = 0; i < scenarious.Length; i++)
        {
            Scenario scen = scenarious[i];
            if (scen.isFakeSceneario == false /*don't change to fake secenario*/
                && scen.id == id && 
                Scenario != scen /*not already current*/)
            {
                targetScenarioId = id;
                targetScenario = i;
                break;
            }
        }
    }

    #region SHOW_ONLY
    /// <summary>
    /// Starts play for the chosen player. When the demo options forbid the player's country in a
    /// non-tutorial scenario, it returns before anything is initialized.
    /// </summary>
    public void StartActualGame(bool isLoadGame = false)
    {
        // Demo restricitons
        if (!Scenario.isTutorial && !DemoOptions.IsCountryAvailable(Player.Country.id, Scenario.id)) return;

        // Also runs when targetScenarioId is still null. ChangeScenario then returns early if the
        // target index equals the current one.
        if (targetScenarioId != Scenario.id) ChangeScenario();

        AnalyticsFields.NotifyNewGameStart(Instance);

        // The warheads and environment are initialized on every start, whether new or loaded.
        WarheadsManager.InitializeManager();
        CurrentEnvironment.OnStart();

        Instance.StockExchange.OpenDefaultStock(isLoadGame);

        if (AI != null)
            AI.InitializeAI(Scenario, Countries, isLoadGame);

        for (int i = 0; i < terrorism.Count; i++)
        {
            terrorism[i].TryToActivate(Player);
        }

        if (UnityUiRoot.Instance != null)
            UnityUiRoot.Instance.SpawnActualGameGUI();

        if (Separatism != null && !isLoadGame)
        {
            Separatism.InitManager(false);
        }

        //Nofications center does not saved 
        if (notificationCenter != null)
            notificationCenter.NotifyAfterLoad();

        // Moves the camera selection to the player's capital; the second argument is 0.5.
        camSelector.SelectProvince(Player.CapialProvince, 0.5f);

        //Nuclear
        Player.NuclearPotential.NotifyAfterLoad();
        CurrentEnvironment.ActivateCurrentStateAfterLoad();

        //Tasks
        if (tasks != null)
            tasks.CreateAdditionalTasks();

        //Buildings
        if (Buildings != null)
            Buildings.SpawnMenu();

        System.GC.Collect();

        // The timer starts before the scenario's start effects run and before gameStage becomes
        // actualyGame.
        timer.Run();
        //Make all effect instantly from day 0
        Scenario.RunStartEffects();
        gameStage = GameStage.actualyGame;

        camSelector.SetTarget(Player.CapialProvince.Pos);

        SoundManager.SwitchToPeaceGamplayMusic();
        //Settings for the score rank - granular sort - + and sorting - start 0
        Countries.SimpleSortScoreRank();
        
        //Trigger events which should happen on first turne
        if(isLoadGame == false)
        {
            // First-day events run only for new games, because a loaded game has already passed
            // day one.
            events.TriggerFirstDayEvents();
        }

        var sManager = Instance.SoundManager;
        if (sManager != null)
        {
            sManager.PlayAmbitentSound(sManager.NormalAmbientSound, true);
        }

        AnalyticsFields.OnCountryChange(Player.Country.id);
    }

    /// <summary>
    /// Does nothing when the target index equals the current one. Otherwise it rebuilds every
    /// scenario manager and then resets the world, countries, relations, blocs, events, ranking and
    /// funding for the new scenario.
    /// </summary>
    public void ChangeScenario()
    {
        if (currScenario == targetScenario) return;
        currScenario = targetScenario;

        SetScenarioManagers();


        WorldData.ClearScenario();
        // These initializations must follow SetScenarioManagers, because they act on the freshly
        // created managers.
        WarheadsManager.InitializeManager();
        CurrentEnvironment.OnStart();
        Countries.ClearScenario();
        relations.ClearScenario();
        blocks.ClearScenario();
        events.StartNew();
        RankingManager.StartNewManager(true);
        FundingManager.OnStart();

        //The Map-context should change to default
        WorldData.MapContextView.SetContext(MapContextView.ContexView.POLITIC);

        // old player reference is broken, so we should set a new one
        GlobalPlayer stats = Countries.GetPlayerFromId(Countries.SerializedHummanPlayerID);
        if(stats != null)
        {
            Instance.SetMainPlayer(stats);
        }

        //ENVIRONMENT set Borders
        if (WorldBorders.Instance != null)
            WorldBorders.Instance.SetNorthBorderLevel(Scenario.northBorderLimit);


        System.GC.Collect();
    }

    /// <summary>
    /// A missing key stores 0 and returns true for this one call. A stored 1 returns true, and any
    /// other value returns false. So the first query on a fresh install is true, and later ones are
    /// false until SetFirstTimeGame writes 1.
    /// </summary>
    public bool IsFirstTimeGame(string firstTimeKey)
    {
        bool bFirstTime = true;
        if (PlayerPrefs.HasKey(firstTimeKey) == false)
        {
            PlayerPrefs.SetInt(firstTimeKey, 0);
            bFirstTime = true;
        }
        else
        {
            if (PlayerPrefs.GetInt(firstTimeKey) == 1)
            {
                bFirstTime = true;
            }
            else
            {
                bFirstTime = false;
            }
        }

        return bFirstTime;
    }

    public void SetFirstTimeGame(string firstTimeKey)
    {
        // Marks the key so that IsFirstTimeGame returns true until EndFirstTimeGame writes 0.
        PlayerPrefs.SetInt(firstTimeKey, 1);
    }

    public void EndFirstTimeGame(string firstTimeKey)
    {
        PlayerPrefs.SetInt(firstTimeKey, 0);
    }
    #endregion
}
