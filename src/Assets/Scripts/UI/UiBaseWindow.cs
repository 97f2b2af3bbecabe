/*
 * Base component for game UI windows: it shows and hides a main panel and refreshes the window's
 * content on a shared GUI timer loop. Show sends every window type except ElementOnScreen to the
 * windows manager's queue, and shows ElementOnScreen windows at once through ShowWindow. On
 * startup, Awake runs OnSpawn if the UI root already exists, otherwise Start runs it. Start then
 * waits for the global timer, registers Tick, calls OnStart, applies the global font and falls
 * back to this GameObject as the panel. Subclasses change behaviour through the virtual hooks
 * (OnSpawn, OnStart, OnBeforeShowWindow, OnBeforeHideWindow, OnGuiUpdate, the sound methods),
 * while Tick refreshes the content only while the panel is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiBaseWindow : UiElementToSpawn, ITick {

    /// <summary>
    /// Show checks only for ElementOnScreen, which it shows directly; any other value goes through
    /// WindowsManager.AddWindowToShow.
    /// </summary>
    public enum WindowsType
    {
        ElementOnScreen,
        InfoPopup,
        MainWindow,
        ImportantMainWindow,

    }
    public enum CanvasPlacement
    {
        DEFAULT,
        FULLSCREEEN,
        OVERLAY,
    }

    [SerializeField]
    private WindowsType windowType = WindowsType.ElementOnScreen;

    [SerializeField]
    private CanvasPlacement placementType = CanvasPlacement.DEFAULT;
    [SerializeField]
    protected int displayPriority = 0;
    [SerializeField]
    protected bool pauseGameOnShow = false;
    [SerializeField]
    private bool dontQueueOtherWindowWhenVisible = false;
    /// <summary>
    /// The object that ShowWindow, HideWindow and the Temporary methods activate or deactivate; if
    /// none is assigned, Start sets it to this window's own GameObject.
    /// </summary>
    [SerializeField]
    protected GameObject mainPanel;
    [SerializeField]
    private bool alowToShowAsSecondWindow = false;

    /// <summary>
    /// Added to mainPanel's local x position in Awake, only on mobile during a tutorial scenario.
    /// </summary>
    [SerializeField]
    private float mobileTutorialXOffset = 0f;

    private UiWindowTitile windowTitle;

    /// <summary>
    /// Stored by ShowWindow and run once by HideWindow, which then clears it; when it is null,
    /// HideWindow closes through the windows manager instead.
    /// </summary>
    protected System.Action actionOnWindowClose;

    /// <summary>
    /// Start registers with this loop type and OnDestroy releases with it, so both calls always use
    /// the same loop.
    /// </summary>
    static TimerLoop.Type timerLoopType = TimerLoop.Type.GuiUpdate;

    protected bool isPauseGame = false;
    /// <summary>
    /// The timer's paused state, recorded when ShowWindow runs; ShouldUnpauseGame reads it.
    /// </summary>
    protected bool gameWasPaused = false;

    /// <summary>
    /// Set when Awake has already called OnSpawn, so Start does not call it a second time.
    /// </summary>
    private bool wasSpawned;

    [SerializeField]
    protected bool canBeHiddenByShortcut = true;

    [SerializeField]
    protected bool checkForHumanPlayer = true;

	/// <summary>
	/// When false, Start never registers this window with the timer, so the timer loop does not
	/// call Tick.
	/// </summary>
	[SerializeField]
	private bool isLiveUpdate = true;

    protected UnityEngine.UI.ScrollRect[] scrollRects;

    public SoundsManager CurrentSoundsManager
    {
        get
        {
            return GlobalManager.Instance.SoundManager;
        }
    }


    public int DisplayPriority {
        get {
            return this.displayPriority;
        }
    }

    /// <summary>
    /// Reads only the panel's own activeSelf flag, not whether its parents are active; with no
    /// panel assigned it reports visible.
    /// </summary>
    public bool IsWindowVisible {
        get {
            if (this.mainPanel != null) {
                return this.mainPanel.activeSelf;
            }
			return true;
        }
    }

	private GameObject MainPanel {
		get {
			return this.mainPanel;
		}
		set {
			this.mainPanel = value;
		}
	}

	protected bool IsLiveUpdate {
		get {
			return this.isLiveUpdate;
		}
	}

	protected GlobalPlayer HumanPlayer {
		get {
			return this.PlayerInfo.HumanPlayer;
		}
	}

	public UiTooltip CurrTooltip {
		get {
			return UiTooltip.Instance;
		}
	}

	public PlayerInfoProvider PlayerInfo {
		get {
			return GlobalManager.Instance.PlayerInfo;
		}
	}

	/// <summary>
	/// Passes checkForHumanPlayer on to PlayerInfo.GetPlayer to choose which player is returned.
	/// </summary>
	public GlobalPlayer CurrentPlayer {
		get {
			return this.PlayerInfo.GetPlayer(this.checkForHumanPlayer);
		}
	}


	public WindowsType WindowType {
		get {
			return this.windowType;
		}
	}


    public bool PauseGameOnShow {
        get {
            return this.pauseGameOnShow;
        }
    }

    public bool DontQueueOtherWindowWhenVisible {
        get {
            return this.dontQueueOtherWindowWhenVisible;
        }
    }

    public CanvasPlacement PlacementType {
        get {
            return this.placementType;
        }
    }
    
    public bool CanBeHiddenByShortcut {
        get {
            return this.canBeHiddenByShortcut;
        }
    }

    /// <summary>
    /// True only if the window pauses on show and the game was not already paused when ShowWindow
    /// ran; for example, if the timer was paused before opening, it returns false and closing
    /// leaves the game paused.
    /// </summary>
    public bool ShouldUnpauseGame {
        get {
            if (!this.PauseGameOnShow)
                return false;
            return !this.gameWasPaused;
        }
    }

    public UiWindowTitile WindowTitle {
        get { return windowTitle; }
        set { windowTitle = value; }
    }

    public bool AlowToShowAsSecondWindow {
        get {
            return this.alowToShowAsSecondWindow;
        }
    }

    /// <summary>
    /// Called once per instance, from Awake when UnityUiRoot exists at that moment, otherwise from
    /// Start.
    /// </summary>
    public virtual void OnSpawn()
    {
        
    }

    virtual protected void Awake()
    {
        if (UnityUiRoot.Instance != null)
        {
            this.wasSpawned = true;
            this.OnSpawn();
        }

        LoadTutorialButtons();
        LoadWindowSounds();
        LoadButtonsSounds();

        GlobalManager gm = GlobalManager.Instance;
        // Each part of the chain is checked, so the offset is skipped while GlobalManager, the
        // panel or the scenario is missing.
        if (gm != null && gm.IsRunningOnMobile() && mainPanel != null && gm.Scenario != null && gm.Scenario.isTutorial)
        {
            // The offset is added to the current position, not assigned to it.
            mainPanel.transform.localPosition += Vector3.right * mobileTutorialXOffset;
        }
    }

    /// <summary>
    /// Does nothing if GlobalManager or its sound manager is not available yet when Awake runs.
    /// </summary>
    virtual protected void LoadButtonsSounds()
    {
        if (GlobalManager.Instance != null && GlobalManager.Instance.SoundManager != null)
        {
            SoundsManager soundsManager = GlobalManager.Instance.SoundManager;
            soundsManager.AddSoundToAllButtons(this.gameObject);
            soundsManager.AddSoundToAllToggles(this.gameObject);
            soundsManager.AddSoundToAllSliders(this.gameObject);
        }
    }

    virtual protected void LoadWindowSounds()
    {
        return;
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine; it polls once per fixed update until
    /// GlobalManager and its timer exist.
    /// </summary>
    IEnumerator Start()
    {
        if (!this.wasSpawned)
            this.OnSpawn();

        while (GlobalManager.Instance == null || GlobalManager.Instance.timer == null)
        {
            yield return new WaitForFixedUpdate();
        }

        if (this.IsLiveUpdate)
            GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);

        this.OnStart();

        this.SetupFonts(this.transform);

        // The default panel is set after OnStart, so an OnStart override still sees the serialized
        // value, which may be null.
        if (this.mainPanel == null)
        {
            this.mainPanel = gameObject;
        }

        // The true argument also collects scroll views under inactive children, so hidden tabs get
        // the same sensitivity.
        this.scrollRects = this.GetComponentsInChildren<UnityEngine.UI.ScrollRect>(true);
        if (scrollRects.Length > 0 && UnityUiRoot.Instance != null)
        {
            float scrollSensitivity = UnityUiRoot.Instance.WindowsManager.ScrollSensivity;
            for (int i = 0; i < scrollRects.Length; i++)
            {
                this.scrollRects[i].scrollSensitivity = scrollSensitivity;
            }
        }
        
    }

    /// <summary>
    /// Releases from the timer only if the GlobalManager and its timer still exist during teardown.
    /// </summary>
    virtual protected void OnDestroy()
    {
		if (GlobalManager.Instance != null && GlobalManager.Instance.timer != null) {
        	GlobalManager.Instance.timer.ReleaseObjectToUpdate(this, timerLoopType);
		}
    }
    

    public void ToggleWindow()
    {
        if (this.IsWindowVisible)
        {
            this.HideWindow();
        }
        else
        {
            this.Show();
        }
    }

    public virtual void Show()
    {
        if (this.windowType != WindowsType.ElementOnScreen)
        {
            UnityUiRoot.Instance.WindowsManager.AddWindowToShow(this);
        }
        else
        {
            this.ShowWindow(null);
        }

    }


    /// <summary>
    /// The order is: record the pause state, store the callback, run the hook and sound, refresh
    /// the content with OnGuiUpdate, and only then activate the panel, so the first visible frame
    /// already shows current data; any open circle menus are closed after that.
    /// </summary>
    public virtual void ShowWindow(System.Action onWindowClose = null)
    {
        
        gameWasPaused = GlobalManager.Instance.timer.IsPaused;
        actionOnWindowClose = onWindowClose;

        this.OnBeforeShowWindow();
        this.ShowWindowSound();

        this.OnGuiUpdate();

        this.MainPanel.SetActive(true);
		UiCircleMenu.HideAllMenus();

    }

    /// <summary>
    /// The hook and close sound run before the panel is deactivated; after that, either the stored
    /// callback is consumed or the windows manager is told that this window closed.
    /// </summary>
    public virtual void HideWindow()
    {
        this.OnBeforeHideWindow();
        this.HideWindowSound();

        this.MainPanel.SetActive(false);

        if (actionOnWindowClose != null)
        {
            actionOnWindowClose();
            actionOnWindowClose = null;
            
        }
        else
        {
            if(this != UnityUiRoot.Instance.PopupWindow)
            {
                UnityUiRoot.Instance.WindowsManager.CloseCurrentWindow(this);
            }
            else
            {
                UnityUiRoot.Instance.WindowsManager.CloseCurrentWindow(this);
            }
        }


    }
    


    /// <summary>
    /// Views registered through AddUiViews stay in this list; Tick updates them in the order they
    /// were added.
    /// </summary>
    private List<UiBasicView> uiViews = new List<UiBasicView>();
    public void AddUiViews(UiBasicView item)
    {
        this.uiViews.Add(item);
    }

    /// <summary>
    /// Called by the timer loop; while the panel is inactive, neither OnGuiUpdate nor any view
    /// update runs.
    /// </summary>
    public void Tick()
    {
        if (IsWindowVisible)
        {
            this.OnGuiUpdate();

            for (int i = 0; i < this.uiViews.Count; i++)
            {
                UiBasicView item = this.uiViews[i];
                item.UpdateMe();
                item.UpdateTooltip();
            }
        }
    }
    

    /// <summary>
    /// Switches the panel on without hooks, sounds, callback handling or the windows manager;
    /// TemporaryHide is the matching way to switch it off.
    /// </summary>
    public void TemporaryShow()
    {
        this.MainPanel.SetActive(true);
    }

    public void TemporaryHide()
    {
        this.MainPanel.SetActive(false);
    }

    virtual protected void OnStart()
    {

    }

    virtual protected void OnBeforeShowWindow()
    {

    }

    virtual protected void OnBeforeHideWindow()
    {
    }

    virtual protected void ShowWindowSound()
    {
        if (CurrentSoundsManager != null)
        {
            CurrentSoundsManager.PlaySound(CurrentSoundsManager.DefaultOpenWindow);
        }
    }

    virtual protected void HideWindowSound()
    {
        if (CurrentSoundsManager != null)
        {
            CurrentSoundsManager.PlaySound(CurrentSoundsManager.DefaultCloseWindow);
        }
    }

    virtual protected void OnGuiUpdate() {        
    }


    /// <summary>
    /// Walks the whole hierarchy depth-first, inactive objects included, and gives every Text the
    /// global GUI font and material.
    /// </summary>
    protected void SetupFonts(Transform currentTransform)
    {
        Font toApplyFount = GlobalManager.Instance.guiFont;
        Material toApplyMaterial = GlobalManager.Instance.guiFontMaterial;

        UnityEngine.UI.Text[] components = currentTransform.GetComponents<UnityEngine.UI.Text>();
        foreach (UnityEngine.UI.Text item in components)
        {
            item.font = toApplyFount;
            item.material = toApplyMaterial;
        }

        for (int i = 0; i < currentTransform.childCount; i++)
        {
            this.SetupFonts (currentTransform.GetChild(i));
        }
    }

    public void CheckAndSetLabel(UnityEngine.UI.Text label, int value)
    {
        if (this.CheckLabel(label, value))
        {
            label.text = value.ToString();
        }
    }


    /// <summary>
    /// Any non-zero value, negative ones too, activates the label's parent and returns true; zero
    /// hides the parent and returns false, and the caller then leaves the text unchanged.
    /// </summary>
    public bool CheckLabel(UnityEngine.UI.Text label, int value)
    {
        GameObject labelParent = label.transform.parent.gameObject;
        if (value != 0)
        {
            if (!labelParent.activeSelf)
                labelParent.SetActive(true);

            return true;
        }
        else
        {
            if (labelParent.activeSelf)
                labelParent.SetActive(false);
        }

        return false;
    }

    /// <summary>
    /// In refund mode the negated value is shown, for example needed 5 gives "-5"; at zero the
    /// label's parent is hidden and the text is not written.
    /// </summary>
    public void SetupLabel(UnityEngine.UI.Text label, int needed, bool refund = false )
    {
        
        bool canDisplay = CheckLabel(label, needed);

        if (canDisplay)
        {
            if (!refund)
                label.text = needed.ToString();
            else
                label.text = string.Format("{0}", -needed);
        }
    }

    /// <summary>
    /// Have is capped at needed for display: have 8 and needed 5 gives "5/5" in white, have 3 and
    /// needed 5 gives "3/5" in red. In refund mode the plain needed value is always written in
    /// white, though CheckLabel still hides the parent when needed is zero.
    /// </summary>
    public void SetupSuppliesLabel(UnityEngine.UI.Text label, int needed, int have, bool refund = false)
    {
        int have2 = Mathf.Min(have, needed);
        bool canDisplay = CheckLabel(label, needed);

        if(!refund)
        {
            if (canDisplay)
            {

                if (needed <= have)
                {
                    label.color = Color.white;
                }
                else
                {
                    label.color = Color.red;
                }
                label.text = string.Format("{0}/{1}", have2.ToString(), needed.ToString());
            }
        }
        else
        {
            label.color = Color.white;
            label.text = string.Format("{0}", needed);
        }
    }

    
    /// <summary>
    /// The true argument includes inactive children, so tutorial buttons on hidden sub-panels also
    /// load their references in Awake.
    /// </summary>
    private void LoadTutorialButtons()
    {
        UiTutorialButton[] childButtons = this.GetComponentsInChildren<UiTutorialButton>(true);

        for (int i = 0; i < childButtons.Length; i++)
        {
            childButtons[i].LoadReferences();
        }
    }



}
