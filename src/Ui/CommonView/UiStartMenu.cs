/*
 * Builds the main menu at startup. Outside the editor on desktop it applies the resolution, and on
 * mobile it rescales the canvas. It then spawns the save, confirm, options, tooltip, credits and
 * language-select windows as children of this object. A coroutine waits for the game saver and
 * refreshes its entries, while FixedUpdate shows the continue and load buttons only if at least
 * one save entry exists. On the first run the language window is shown and the menu root stays
 * hidden until ShowMenu turns it back on. The public methods are button handlers that open
 * windows, start or load a game, or quit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UiStartMenu : UiBasicView
{
    [SerializeField]
    private Button continueButton;
    [SerializeField]
    private Button loadButton;
    [SerializeField]
    private Button quitButton;
    [SerializeField]
    private GameObject menuRoot;

    [SerializeField]
    private UiSaveWindow saveWindowPrefab;

    [SerializeField]
    private UiPopup confirmPopupPrefab;

    [SerializeField]
    private UiOptionsWindow optionsWindowPrefab;

    [SerializeField]
    private UiTooltip tooltipPrefab;

    [SerializeField]
    private UiBaseWindow creditsWindowPrefab;

    [SerializeField]
    private UiFirstRunLanguageSelect languageSelectWindowPrefab;

    [SerializeField]
    [Space]
    private float mobileScale = 0.6f;

    [SerializeField]
    private float mobileScaleButtonHeights = 40f;

    [SerializeField]
    private GridLayoutGroup mobileMenuButtons;

    [SerializeField]
    private GameObject achivemntButton;

    [SerializeField]
    [Space]
    private GameObject movieSlot;

    [SerializeField]
    private GameObject movieRenderSlot;
    [SerializeField]
    private string pathToMenuMovie = "file:///17106763_2.wmv";

    private GameSaver gameSaver;

    private UiBaseWindow creditsWindow;

    private UiFirstRunLanguageSelect languageSelectWindow;

    private IEnumerator corutione;

    /// <summary>
    /// Overrides the base Awake with no work; all setup is done in Start.
    /// </summary>
    protected override void Awake()
    {
    }

    // Use this for initialization
    protected void Start()
    {
        if (!Application.isEditor && GlobalManager.Instance != null &&
            !GlobalManager.Instance.IsRunningOnMobile())
        {
            GraphicsManager.Instance.ApplyResolution();
        }

        MobileGuiScaling();
        SetupFonts(transform, false);

        // Taken here so FixedUpdate can start polling; RefreshSaves assigns it again once the
        // saver is known to exist.
        this.gameSaver = GlobalManager.Instance.saver;

        // Fix for bug, lets spawn save window here
        GameObject prefabToSpawn = this.GetPrefab(this.saveWindowPrefab);

        // Each window is instantiated from the desktop or mobile prefab that GetPrefab chose, then
        // reparented under this menu by AfterSpawnObject.
        GameObject saveWindow = Instantiate(prefabToSpawn);

        this.AfterSpawnObject(saveWindow.transform);

        prefabToSpawn = this.GetPrefab(this.confirmPopupPrefab);

        GameObject confirmWindow = Instantiate(prefabToSpawn);

        this.AfterSpawnObject(confirmWindow.transform);

        prefabToSpawn = this.GetPrefab(this.optionsWindowPrefab);

        GameObject optionObj = Instantiate(prefabToSpawn);

        this.AfterSpawnObject(optionObj.transform);

        // The tooltip is spawned straight from its prefab, with no mobile alternative lookup.
        GameObject tooltipObj = Instantiate(this.tooltipPrefab.gameObject);

        this.AfterSpawnObject(tooltipObj.transform);

        prefabToSpawn = GetPrefab(this.creditsWindowPrefab);

        GameObject creditsWindowobject = Instantiate(prefabToSpawn);

        // Fetched as UiCreditsWindow but kept in a UiBaseWindow field, since ShowCredits only
        // needs Show.
        this.creditsWindow = creditsWindowobject.GetComponent
            <UiCreditsWindow>();

        this.AfterSpawnObject(this.creditsWindow.transform);

        prefabToSpawn = this.GetPrefab(languageSelectWindowPrefab);

        GameObject langSelectObj = Instantiate(prefabToSpawn);

        this.languageSelectWindow = langSelectObj.GetComponent
            <UiFirstRunLanguageSelect>();

        this.AfterSpawnObject(this.languageSelectWindow.transform);

        // Kept in a field so OnDestroy can stop this same enumerator.
        this.corutione = this.RefreshSaves();

        StartCoroutine(this.corutione);

        if (this.languageSelectWindow != null &&
            GlobalManager.Instance.IsFirstTimeGame("FIRST_RUN"))
        {
            // The first-run flag is ended before the window is shown, so later launches skip the
            // language selection.
            GlobalManager.Instance.EndFirstTimeGame("FIRST_RUN");
            this.languageSelectWindow.Show();

            // Gives the language window a reference back to this menu; the menu root hidden below
            // can be restored through ShowMenu.
            this.languageSelectWindow.StartMenu = this;

            this.menuRoot.SetActive(false);
        }

        if (!GlobalManager.Instance.IsRunningOnMobile() &&
            this.achivemntButton != null)
        {
            // The achievements button is kept only on mobile builds.
            this.achivemntButton.SetActive(false);
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer
            && this.quitButton != null)
        {
            // No quit button on iPhone; QuitGame does nothing there either.
            this.quitButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Get mobile prefab if avaiable fi we run on mobile.
    /// </summary>
    /// <returns>Correct spawable prefab.</returns>
    /// <param name="basePrefab">Base prefab.</param>
    private GameObject GetPrefab(UiElementToSpawn basePrefab)
    {
        // On desktop the base prefab is always used. On mobile the alternative is used when one is
        // assigned, and the base prefab otherwise.
        if (!GlobalManager.Instance.IsRunningOnMobile())
        {
            return basePrefab.gameObject;
        }
        else
        {
            if (basePrefab.AlternativeMobilePrefab != null)
            {
                return basePrefab.AlternativeMobilePrefab.gameObject;
            }
            else
            {
                return basePrefab.gameObject;
            }
        }
    }

    /// <summary>
    /// Setups the after object spawn.
    /// </summary>
    /// <param name="trans">Newlywly spawned object.</param>
    private void AfterSpawnObject(Transform trans)
    {
        // Should use setup scaling
        trans.SetParent(transform);
        trans.localScale = Vector3.one;
        // Reset after reparenting so the window sits at the menu's origin at unit scale, whatever
        // transform it had as a prefab.
        trans.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Scale menu for mobiles.
    /// </summary>
    private void MobileGuiScaling()
    {
        if (GlobalManager.Instance.IsRunningOnMobile())
        {
            CanvasScaler scaler = GetComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;

            // On phones the reference height is multiplied by mobileScale, e.g. 1000 × 0.6 gives
            // 600, while other mobile devices keep the full height. Shrink takes the smaller of
            // the width and height ratios, so a lower reference height can only keep the scale
            // factor or raise it.
            float moduleToMakeSmaller = GameLayout.Instance.RunOnMobilePhone ?
                this.mobileScale : 1f;

            scaler.referenceResolution = new Vector2(
                GameLayout.Instance.DynamicMobileScaleW,
                GameLayout.Instance.DynamicMobileScaleH * moduleToMakeSmaller);
            scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;

            // Only the button row height is overridden; the cell width stays as authored.
            this.mobileMenuButtons.cellSize = new Vector2(
                this.mobileMenuButtons.cellSize.x, this.mobileScaleButtonHeights);
        }
    }

    public void ShowMenu()
    {
        this.menuRoot.SetActive(true);
    }

    /// <summary>
    /// Refreshes and shows avaliable saves.
    /// </summary>
    /// <returns></returns>
    IEnumerator RefreshSaves()
    {
        // Waits one frame at a time until both the manager and its saver exist, so the check below
        // always passes once the loop ends.
        while (GlobalManager.Instance == null ||
            GlobalManager.Instance.saver == null)
        {
            yield return new WaitForEndOfFrame();
        }

        if (GlobalManager.Instance != null && GlobalManager.Instance.saver != null)
        {
            this.gameSaver = GlobalManager.Instance.saver;
            this.gameSaver.RefreshSaves();
        }
    }

    /// <summary>
    /// Unity fixed update.
    /// </summary>
    protected void FixedUpdate()
    {
        if (this.gameSaver != null)
        {
            // Checked on every physics step, so the buttons appear or vanish as soon as the entry
            // count crosses zero.
            bool active = this.gameSaver.Entries.Count > 0;
            this.continueButton.gameObject.SetActive(active);
            this.loadButton.gameObject.SetActive(active);
        }
    }

    private void OnDestroy()
    {
        this.StopCoroutine(this.corutione);
    }

    /// <summary>
    /// Handles the continue game button click.
    /// </summary>
    public void ContinueGame()
    {
        // The entry list is refreshed before loading, so the load works from the current entries;
        // the menu is then hidden behind the waiting screen.
        GlobalManager.Instance.saver.RefreshSaves();

        UiWaitingScreen.Instance.Show();

        gameObject.SetActive(false);
        GlobalManager.Instance.saver.LoadedLastesSavedGame();
    }


    /// <summary>
    /// Starts the new game.
    /// </summary>
    public void StartNewGame()
    {
        GlobalManager glManager = GlobalManager.Instance;

        if (glManager != null && glManager.SoundManager != null)
        {
            var sndManager = glManager.SoundManager;
            sndManager.PlaySound(sndManager.StartMenuButtonSound);
        }

        UiWaitingScreen.Instance.Show();

        // Same order as ContinueGame: the waiting screen is shown, then the menu is switched off,
        // then the scene change starts.
        gameObject.SetActive(false);

        LoadingManager.Instance.GoToGameScene();
    }

    /// <summary>
    /// Loads the game.
    /// </summary>
    public void LoadGame()
    {
        UnityUiRoot.Instance.SaveWindow.ShowLoadWindow();
    }

    /// <summary>
    /// Shows the options window.
    /// </summary>
    public void ShowOptions()
    {
        UnityUiRoot.Instance.OptionsWindow.Show();
    }

    /// <summary>
    /// Shows the credits window.
    /// </summary>
    public void ShowCredits()
    {
        this.creditsWindow.Show();
    }


    /// <summary>
    /// Shows the achievements.
    /// </summary>
    public void ShowAchievements()
    {
        if (AchievementsManager.Instance != null)
        {
            AchievementsManager.Instance.ShowAllAchievements();
        }
    }

    /// <summary>
    /// Shows the leaderboards.
    /// </summary>
    public void ShowLeaderboards()
    {
        if (LeaderboardsManager.Instance != null)
        {
            LeaderboardsManager.Instance.ShowLeaderboarsGui();
        }
    }

    public void ResetAchievements()
    {
        if (AchievementsManager.Instance != null)
        {
            AchievementsManager.Instance.ResetAllAchievements();
        }
    }

    /// <summary>
    /// Quits the game.
    /// </summary>
    public void QuitGame()
    {
        // Application.Quit is skipped on iPhone, matching the hidden quit button.
        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Application.Quit();
        }
    }
}
