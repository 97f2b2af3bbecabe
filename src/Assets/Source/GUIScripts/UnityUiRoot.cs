/*
 * Serves as the static entry point to the game's UI. Awake stores the instance and instantiates up
 * to three canvases from optional prefabs (the main spawner canvas, a fullscreen canvas and an
 * overlay canvas), keeping each one's CanvasScaler so SetGuiScale can rescale all of them
 * together. Start then applies mobile scaling, binds the province-on-map canvas to the selector
 * camera and asks the main canvas for its first GUI stage; SpawnActualGameGUI requests the second
 * stage later. Most properties are plain get/set slots holding window references that other code
 * reaches through UnityUiRoot.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class UnityUiRoot : MonoBehaviour
{
    public const int OK_POPUP_DEPTH = 1000;
    public const int EVENT_WINDOW_DEPTH = 900;

    [SerializeField]
    private Canvas provinceOnMapCanvas;
    TouchInputModule touchInput;
    [SerializeField]
    private UiSpawner unityUiMainCanvasPrefab;
    [SerializeField]
    private UiFullscreenRoot secondaryCanvasPrefab;
    [SerializeField]
    private Canvas masterCanvasPrefab;
    /// <summary>
    /// Scalers of the main, fullscreen and overlay canvases, captured in Awake. Each stays null
    /// when its prefab is unassigned, except firstCanvas, which Start can fill from this object.
    /// </summary>
    private CanvasScaler firstCanvas;
    private CanvasScaler secondCanvas;
    private CanvasScaler thirthCanvas;


    public Color unableToActivateProjectsColor;
    #region properties
    public Canvas ProvinceOnMapCanvas
    {
        get
        {
            return provinceOnMapCanvas;
        }
    }

    public CanvasScaler FirstCanvas
    {
        get
        {
            return firstCanvas;
        }
    }

    public CanvasScaler SecondCanvas
    {
        get
        {
            return secondCanvas;
        }
    }

    public CanvasScaler ThirthCanvas
    {
        get
        {
            return thirthCanvas;
        }
    }


    private UiFullscreenRoot uiFullscreenCanvas;
    public UiFullscreenRoot UiFullscreenCanvas
    {
        get
        {
            return uiFullscreenCanvas;
        }
    }

    public Canvas OverlayCanvas
    {
        get; private set;
    }

    private UiSpawner unityUiMainCanvas;
    public UiSpawner UnityUiMainCanvas
    {
        get
        {
            return unityUiMainCanvas;
        }
    }

    /// <summary>
    /// Inspector-visible field; Awake replaces it only when the main canvas carries a
    /// UiWindowsManager, otherwise the assigned value stays.
    /// </summary>
    public UiWindowsManager windowsManager;
    public UiWindowsManager WindowsManager
    {
        get
        {
            return windowsManager;
        }
    }

    RectTransform rectTransform;
    public RectTransform RectTransform
    {
        get
        {
            return rectTransform;
        }
    }

    #endregion

    #region main window and other stuff
    /// <summary>
    /// Set in Awake, so it is null until this component has awakened, and a later Awake of another
    /// instance overwrites it.
    /// </summary>
    private static UnityUiRoot instance;
    public static UnityUiRoot Instance
    {
        get
        {
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    #endregion
    #region windows

    private UiEventWindow eventWindow;
    public UiEventWindow EventWindow
    {
        get
        {
            return eventWindow;
        }
        set
        {
            eventWindow = value;
        }
    }

    private UiProgramInplementWindow programWindow;
    public UiProgramInplementWindow ProgramWindow
    {
        get
        {
            return programWindow;
        }
        set
        {
            programWindow = value;
        }
    }

    private UiBlockIntegrationWindow blockWindow;
    public UiBlockIntegrationWindow BlockWindow
    {
        get
        {
            return blockWindow;
        }
        set
        {
            blockWindow = value;
        }
    }

    private UiMilitaryUnitWindow militaryUnitWindow;
    public UiMilitaryUnitWindow MilitaryUnitWindow
    {
        get
        {
            return militaryUnitWindow;
        }
        set
        {
            militaryUnitWindow = value;
        }
    }


    public UiProvinceBuildingWindow ProvinceBuildingWindow { get; set; }

    private UiStockExchangeWindow stockExchangeWindow;
    public UiStockExchangeWindow StockExchangeWindow
    {
        get
        {
            return stockExchangeWindow;
        }
        set
        {
            stockExchangeWindow = value;
        }
    }

    private UiStockExchangedCountrySelectView stockExchangeSelectCountry;
    public UiStockExchangedCountrySelectView StockExchangeSelectCountry
    {
        get
        {
            return stockExchangeSelectCountry;
        }
        set
        {
            stockExchangeSelectCountry = value;
        }
    }

    UiPopup popupWindow;
    public UiPopup PopupWindow
    {
        get
        {
            return popupWindow;
        }
        set
        {
            popupWindow = value;
        }
    }

    public UiResolutionConfirmPopup ResolutionConfirmPopup { get; set; }
    public UiTooltip Tooltip { get; set; }
    public UIContextViewMenu ContextViewMenu { get; set; }
    public UiStatisticsWindow WindowStatistics { get; set; }
    public UiProjectsWindow ProjectsWindow { get; set; }
    public UiScoreRankingEndGame ScoreRankEndgameWindow { get; set; }
    public UiChooseCountriesConfirm ChooseCountriesConfirm { get; set; }
    public UiRunningTheatreView RunningTheatreWindow { get; set; }
    public UiCreateTheatreWindow CreateTheatreWindow { get; set; }
    public UiVotingWindow VotingWindow { get; set; }
    public UiMilitaryUnitBuyWindow UnitBuyWindow { get; set; }
    public UiNuclearWindow NuclearWindow { get; set; }
    public UiFundingWindow FundingWindow { get; set; }
    public UiCountriesSelectorWindow CountriesSelector { get; set; }

   
    public UiPayDebtWindow PayDabtWindow { get; set; }
    public UiDeclatrateWarWindow DeclarateWarWindow { get; set; }
    public UiProvinceLiberationWindow ProvinceLiberation { get; set; }
    public UiBlockJoinWindow BlockJoiWindow { get; set; }
    public UiTaskWindow TaskWindow { get; set; }
    public UiUnitedNationWindow UnityNationsWindow { get; set; }
    public UiPeaceNegotiationWindow PeaceNegotiationWindow { get; set; }
    public UiPeaceNegotiationProvinceMenu PeaceNegotiationProvinceMenu { get; set; }
    public UiProjectConstraintsWindow ProjectConstraintsWindow { get; set; }
    public UiProjectsWindowDetails ProjectFullscreenWindow { get; set; }
    public UiProjectConstraintsWindow ProjectConstraintsWindowFullscreen { get; set; }
    public UiNuclearAttackResultWindow NuclearAttackResultWindow { get; set; }
    public UiScoreRankingWindow RankingWindow { get; set; }
    public UiChooseCountryMenu ChooseCountryMenu { get; set; }
    public UiSaveWindow SaveWindow { get; set; }
    public UiPauseMenu PauseMenu { get; set; }
    public UiBackgroundBlend BackgroundBlend { get; set; }
    public UiPopupTaskComplete TaskCompletPopup { get; set; }
    public UiSystemModificatorsWindow SystemModificatorsWindow { get; set; }
    public UiOptionsWindow OptionsWindow { get; set; }
    public UiTutorialWindow TutorialWindow { get; set; }
    public UiLobbingResultWindow LobbingResultWindow { get; set; }
    public UiJoinToBockDuringWar JoinToBockDuringWar { get; set; }
    public UiCircleMenuRoot StartCircleRoot { get; set; }
    public UiCircleMenu StartCircleMenu { get; set; }
    public UiCircleMenu BuildingInProvinceCircularMenu { get; set; }
    public UiCircleDeclarateWar CircleDeclarateWarWindow { get; set; }
    public UiAutosSavingFrame AutosSavingFrame { get; set; }
    public UiSeparatismWindow SeparatismWindow { get; set; }
    public UiProvincesList SideMenuProvincesList { get; set; }
    #endregion
    void Awake()
    {
        // The instance is published first, before any canvases are created.
        instance = this;
        rectTransform = GetComponent<RectTransform>();
        // Each prefab is optional; a missing one leaves its canvas and scaler null.
        if (unityUiMainCanvasPrefab != null)
        {
            unityUiMainCanvas = Instantiate(unityUiMainCanvasPrefab);
            firstCanvas = unityUiMainCanvas.GetComponent<CanvasScaler>();
        }
        if (secondaryCanvasPrefab != null)
        {
            uiFullscreenCanvas = Instantiate(secondaryCanvasPrefab);
            secondCanvas = uiFullscreenCanvas.GetComponent<CanvasScaler>();
        }
        if (masterCanvasPrefab != null)
        {
            OverlayCanvas = Instantiate(masterCanvasPrefab);
            thirthCanvas = OverlayCanvas.GetComponent<CanvasScaler>();
        }
        if (unityUiMainCanvas != null)
        {
            // A manager found on the main canvas wins over one assigned in the Inspector; if none
            // is found the assigned one is kept.
            var wm = unityUiMainCanvas.GetComponent<UiWindowsManager>();
            if (wm != null)
            {
                windowsManager = wm;
            }
        }
    }

    public void MoveToOverlayCanvas(GameObject gameObject)
    {
        // Does nothing when either the object or the overlay canvas is missing. The scale reset
        // offsets SetParent keeping world scale.
        if (gameObject !=null && OverlayCanvas != null)
        {
            gameObject.transform.SetParent(OverlayCanvas.transform);
            gameObject.transform.localScale = Vector3.one;
        }
    }

    public void MoveWindowToFullscreenCanvas(GameObject gameObject)
    {
        // Requires a non-null object and the fullscreen canvas created in Awake from
        // secondaryCanvasPrefab.
        gameObject.transform.SetParent(uiFullscreenCanvas.transform);
        gameObject.transform.localScale = Vector3.one;
    }
    void Start()
    {
        // With no main canvas prefab, the scaler on this object becomes the main scaler, so
        // SetGuiScale still has a target.
        if (firstCanvas == null)
        {
            firstCanvas = gameObject.GetComponent<CanvasScaler>();
        }

        // Mobile scaling needs both singletons to exist and runs only on mobile; on other
        // platforms the scalers keep their prefab settings.
        if (GameLayout.Instance != null && GlobalManager.Instance != null && GlobalManager.Instance.IsRunningOnMobile())
        {
            SetGuiScale(GameLayout.Instance.DynamicMobileScaleW, GameLayout.Instance.DynamicMobileScaleH);
        }
        if (provinceOnMapCanvas != null)
        {
            if (GlobalManager.Instance.camSelector != null)
            {
                // Puts the canvas in front of the selector camera at a plane distance of one unit;
                // planeDistance only matters for a canvas that renders in Screen Space - Camera
                // mode.
                provinceOnMapCanvas.worldCamera = GlobalManager.Instance.camSelector.Cam;
                provinceOnMapCanvas.planeDistance = 1;
            }
        }

        if (unityUiMainCanvas != null)
        {
            // Start runs after every Awake, so the spawner created in Awake exists here when its
            // prefab was set.
            unityUiMainCanvas.SpawnFirstStageGui();
        }
    }

    public void SpawnActualGameGUI()
    {
        // Second GUI stage; relies on unityUiMainCanvas having been created in Awake.
        unityUiMainCanvas.SpawnSecondStageGui();
    }

    public void TryShowCircularMenu(bool hideMenuBefore = true)
    {
        var gm = GlobalManager.Instance;
        // Opens a menu only during the actual game, with a player selected and no window shown by
        // the windows manager.
        if (gm.gameStage == GlobalManager.GameStage.actualyGame && gm.camSelector.SelectedPlayer != null && !WindowsManager.WindowIsVisible)
        {
            // The choice of menu depends on whether the selected player is the local human player.
            var isHumanPlayer = gm.camSelector.SelectedPlayer == gm.Player;
            ShowCircularMenu(hideMenuBefore, isHumanPlayer);
        }
    }

    private void ShowCircularMenu( bool hideBeforeOpen, bool isHumanPlayer)
    {
        // Stops when there is no selector camera or the background blend is showing;
        // BackgroundBlend must already be assigned.
        if (GlobalManager.Instance.camSelector == null || BackgroundBlend.IsWindowVisible)
        {
            return;
        }
        // Stops when the click or touch landed on UI, so map menus do not open under windows.
        if (GlobalManager.Instance.camSelector.IsUIHit)
        {
            return;
        }
        if (hideBeforeOpen)
        {
            UiCircleMenu.HideAllMenus();
        }
        // The building menu is hidden even when hideBeforeOpen is false, so it reopens at the new
        // position instead of staying at the old one.
        BuildingInProvinceCircularMenu.HideMenu();
        // Screen coordinates of the pointer, where the chosen menu is shown.
        var pos = Input.mousePosition;
        if (!isHumanPlayer)
        {
            StartCircleMenu.ShowMenu(pos);
        }
        else
        {
            BuildingInProvinceCircularMenu.ShowMenu(pos);
        }
    }
    public void SetGuiScale(float scaleW, float scaleH)
    {
        // Negative sizes are clamped to zero; for example, SetGuiScale(1920, -5) gives a reference
        // resolution of (1920, 0). All existing scalers get the same settings, while their match
        // factor is left unchanged.
        scaleW = Mathf.Max(0, scaleW);
        scaleH = Mathf.Max(0, scaleH);
        if (firstCanvas != null)
        {
            firstCanvas.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            firstCanvas.referenceResolution = new Vector2(scaleW, scaleH);
            firstCanvas.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        }

        if (secondCanvas != null)
        {
            secondCanvas.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            secondCanvas.referenceResolution = new Vector2(scaleW, scaleH);
            secondCanvas.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        }
        if (thirthCanvas != null)
        {
            thirthCanvas.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            thirthCanvas.referenceResolution = new Vector2(scaleW, scaleH);
            thirthCanvas.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
        }
    }



}
