/*
 * Keeps one persistent object that moves the game between the main menu, the game scene and an
 * empty loading scene, showing a waiting screen during each async load and fading it out when the
 * scene arrives. Public GoTo methods set flags first: whether to load a save, a scenario id, or a
 * return to the menu. The sceneLoaded callback then reads those flags to tell GlobalManager which
 * state to enter. The empty scene is a staging step, and on a return to the menu it reloads
 * languages and chains straight into the menu load. Autosaves run as a coroutine so a saving frame
 * is drawn before the save happens.
 */
using System.Collections;
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
    private static LoadingManager instance = null;

    /// <summary>
    /// Passed to GlobalManager.SceneWasLoadTo so it knows which scene arrived and for what purpose.
    /// </summary>
    public enum ScenesLoadState
    {
        MainMenu,
        NewGameChooseCountry,
        LoadGame,
        EmptyLoadScene
    }

    /// <summary>
    /// Time set in the Unity's Editor setup. In seconds.
    /// </summary>
    [Space]
    [SerializeField]
    float normalSpashFadeoutTime = 1.0f;

    /// <summary>
    /// Time set in the Unity's Editor setup. In seconds.
    /// </summary>
    [SerializeField]
    float longSpashFadeoutTime = 2.0f;

    [SerializeField]
    UiWaitingScreen guiRoot;

    [SerializeField]
    string mainMenuSceneName;

    [SerializeField]
    string gameSceneName;

    [SerializeField]
    string emptyLoadingSceneName;

    [SerializeField]
    GameObject languageManager;

    [SerializeField]
    GameObject achivementManagerPrefab;


    bool wasCreated = false;
    bool loadSaveAfterSceneChange = false;
    GameSaver.SaveEntry saveToLoad;
    string scenarioToDefaultLoad = null;
    bool backToMainMenu = false;

    AsyncOperation asyncOperation = null;

    public static LoadingManager Instance { get { return instance; } }
    GlobalManager GManager { get { return GlobalManager.Instance; } }

    [Space]
    [SerializeField]
    string demoText;
    public string DemoText { get { return demoText; } }
    [SerializeField]
    string versionText;
    public string VersionText { get { return versionText; } }

    void Awake()
    {
        // A second copy, such as one in a scene loaded again, destroys itself at once, so the
        // first instance and its single sceneLoaded subscription remain.
        if (Instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);

            // This entry is created once and later filled through Copy, so the GoTo methods never
            // swap the object itself.
            saveToLoad = new GameSaver.SaveEntry(string.Empty);

            // Marks the surviving instance, so only it unsubscribes in OnDestroy, since a
            // destroyed duplicate never subscribed.
            wasCreated = true;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += LevelWasLoaded;

            var managerGo = Instantiate(languageManager);
            managerGo.transform.SetParent(transform);
        }
    }

    void Start()
    {
        // Showing the screen and immediately starting the long fade makes it cover the first scene
        // as a splash.
        ShowGui();
        HideGui(longSpashFadeoutTime);

        if (achivementManagerPrefab != null)
        {
            var manager = Instantiate(achivementManagerPrefab);
            manager.transform.SetParent(transform);
        }
    }

    void OnDestroy()
    {
        if (wasCreated)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= LevelWasLoaded;
        }
    }

    void LevelWasLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode loadMode)
    {
        if (scene.name == mainMenuSceneName)
        {
            GManager.SceneWasLoadTo(ScenesLoadState.MainMenu);
            HideGui(longSpashFadeoutTime);
        }
        else if (scene.name == gameSceneName)
        {
            // The flag keeps whatever the last GoTo call set, because GoToMenuScene does not reset
            // it.
            if (!loadSaveAfterSceneChange)
            {
                GManager.SceneWasLoadTo(ScenesLoadState.NewGameChooseCountry, null, scenarioToDefaultLoad);
            }
            else
            {
                GManager.SceneWasLoadTo(ScenesLoadState.LoadGame, saveToLoad);
            }
            // The scenario id is used once, so a later plain game load starts without it.
            scenarioToDefaultLoad = null;
            HideGui(normalSpashFadeoutTime);
        }
        else if (scene.name == emptyLoadingSceneName)
        {
            // backToMainMenu wins over the save flag, and it is cleared before GoToMenuScene so
            // the next empty-scene load does not return to the menu again.
            if (backToMainMenu)
            {
                backToMainMenu = false;
                LanguageManager.Instance.ReloadLanguages();
                GoToMenuScene();
            }
            else if (!loadSaveAfterSceneChange)
            {
                GManager.SceneWasLoadTo(ScenesLoadState.EmptyLoadScene);
            }
            else
            {
                GManager.SceneWasLoadTo(ScenesLoadState.EmptyLoadScene, saveToLoad);
            }
        }
    }

    public void GoToMenuScene()
    {
        AnalyticsFields.OnCountryChange(string.Empty);
        LoadScene(mainMenuSceneName);
    }

    public void GoToGameScene()
    {
        loadSaveAfterSceneChange = false;
        LoadScene(gameSceneName);
    }

    public void GoToGameSceneAndLoad(GameSaver.SaveEntry save)
    {
        loadSaveAfterSceneChange = true;
        // The entry is copied into the held one rather than keeping the caller's reference.
        saveToLoad.Copy(save);
        LoadScene(gameSceneName);
    }

    public void GoToEmptyLoadingScene(GameSaver.SaveEntry save)
    {
        loadSaveAfterSceneChange = true;
        saveToLoad.Copy(save);
        LoadScene(emptyLoadingSceneName);
    }

    public void GoToChooseScenarioMenu(Scenario choosenScenario)
    {
        loadSaveAfterSceneChange = false;
        // This loads the empty scene, not the game scene, and the id is handed on only when the
        // game scene loads later.
        scenarioToDefaultLoad = choosenScenario.id;
        LoadScene(emptyLoadingSceneName);
    }

    public void ReloadMainMenu()
    {
        loadSaveAfterSceneChange = false;
        backToMainMenu = true;
        LoadScene(emptyLoadingSceneName);
    }

    void LoadScene(string sceneName)
    {
        // Asking for the scene that is already active does nothing: no waiting screen and no
        // sceneLoaded callback, so any flags the caller just set stay pending.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != sceneName)
        {
            ShowGui();
            asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
        }
    }

    void ShowGui()
    {
        guiRoot.Show();
    }

    void HideGui(float time)
    {
        guiRoot.FadeOut(time);
    }

    public void StarAutoSave(GameSaver.SaveEntry save, System.Action<GameSaver.SaveEntry> onEnd = null)
    {
        StartCoroutine(AutoSave(save, onEnd));
    }

    IEnumerator AutoSave(GameSaver.SaveEntry save, System.Action<GameSaver.SaveEntry> onEnd)
    {
        var currCam = GlobalManager.Instance.camSelector;
        var uiRoot = UnityUiRoot.Instance;
        if (currCam != null)
        {
            currCam.EndDragBothAxis();
        }
        if (uiRoot.AutosSavingFrame != null)
        {
            uiRoot.AutosSavingFrame.ShowWindow(null);
        }
        // Two end-of-frame waits let the saving frame and the stopped camera drag render before
        // SaveGame runs.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        GlobalManager.Instance.saver.SaveGame(save);

        if (uiRoot.AutosSavingFrame != null)
        {
            uiRoot.AutosSavingFrame.HideWindow();
        }
        // onEnd receives the same entry that was passed in.
        onEnd?.Invoke(save);
    }
}
