/*
 * Shows tutorial and info-hint content page by page. On spawn it subscribes to the tutorial
 * manager's two change events and keeps the latest tutorial and hint. The tutorial takes
 * precedence when loading, and the tab toggles appear only when both exist, so the player can
 * switch between them. Loading a container shows the window, fills the title and page, resets the
 * scroll and minimise state and sets the close and don't-show controls; a null container hides the
 * window. Each frame the window is anchored top-right while the fullscreen project window is
 * visible and top-left otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UiTutorialWindow : UiBaseWindow
{
    [Header("Tutorial info")]
    [SerializeField] private Text tutorialNameLabel;
    [SerializeField] private Image tutorialImage;
    [SerializeField] private TextMeshProUGUI tutorialText;
    [SerializeField] private Toggle dontShowToggle;
    [SerializeField] private GameObject displayTextRoot;
    [SerializeField] private GameObject navigationPanelRoot;
    [SerializeField] private Toggle minimalizeToggle;

    [Header("Navigation settings")]
    [SerializeField] private Button closeButton;
    [SerializeField] private Button nextButton;
    [SerializeField] private Button previousButton;

    [Header("Tabs settings")]
    [SerializeField] private GameObject tabsPanel;
    [SerializeField] private Toggle tasksToggle;
    [SerializeField] private Toggle tutorialsToggle;

    [SerializeField] private Scrollbar scrollbar;

    private RectTransform rectTrans;
    private Toggle CurrentToggle { get; set; }
    private TutorialManager CurrentTutorialManager { get; set; }
    private TutorialContainer CurrentHintInfo { get; set; }
    private TutorialContainer CurrentTutorialInfo { get; set; }
    private TutorialContainer CurrentTutorialContainer { get; set; }
    /// <summary>
    /// True when a hint or a tutorial is held, whichever one is currently displayed.
    /// </summary>
    public bool HaveAnyData
    {
        get { return CurrentHintInfo != null || CurrentTutorialInfo != null; }
    }

    public override void OnSpawn()
    {
        base.OnSpawn();
        UnityUiRoot.Instance.TutorialWindow = this;
        rectTrans = GetComponent<RectTransform>();
        CurrentTutorialManager = GlobalManager.Instance.tutorials;
        if (CurrentTutorialManager != null)
        {
            // Removing before adding keeps a single subscription if OnSpawn runs more than once.
            CurrentTutorialManager.OnInfoHintChange -= this.OnInfoHintChange;
            CurrentTutorialManager.OnInfoHintChange += this.OnInfoHintChange;

            CurrentTutorialManager.OnTutorialHintChange -= this.OnTutorialHintChange;
            CurrentTutorialManager.OnTutorialHintChange += this.OnTutorialHintChange;
        }

        GlobalManager gManager = GlobalManager.Instance;
        // The text uses the global font and sprite atlas when they are set.
        if (gManager.ProvinceFontAsset != null)
        {
            tutorialText.font = gManager.ProvinceFontAsset;
        }
        if (gManager.SpritesInTextAtlas != null)
        {
            tutorialText.spriteAsset = gManager.SpritesInTextAtlas;
        }
    }

    public void OnNextPageClick()
    {
        if (CurrentTutorialContainer != null)
        {
            LoadCurrentPage(CurrentTutorialContainer.GetNextPage());
        }
    }

    public void OnPreviousPageClick()
    {
        if (CurrentTutorialContainer != null)
        {
            LoadCurrentPage(CurrentTutorialContainer.GetPreviousPage());
        }
    }

    public void OnToggleValueChange()
    {
        // The tutorials tab shows the tutorial; any other toggle state shows the hint.
        if (tutorialsToggle.isOn)
        {
            LoadTutorialData(CurrentTutorialInfo);
        }
        else
        {
            LoadTutorialData(CurrentHintInfo);
        }
    }

    public void OnCloseButtonClick()
    {
        // Closing discards the hint and tells the manager to clear it, then falls back to the
        // tutorial; if there is none, the window hides.
        if (CurrentHintInfo != null)
        {
            CurrentHintInfo = null;
            CurrentTutorialManager.ClearInfoHint();
        }
        LoadTutorialData(CurrentTutorialInfo);
        UpdateTogglePanel();
    }

    public void OnMinimalizeWindow(bool showMini)
    {
        displayTextRoot.SetActive(!showMini);
        navigationPanelRoot.SetActive(!showMini);
    }

    public void LoadTutorialData(TutorialContainer tutorialToLoad)
    {
        if (tutorialToLoad != null)
        {
            if (!IsWindowVisible)
            {
                Show();
            }

            CurrentTutorialContainer = tutorialToLoad;
            tutorialNameLabel.text = tutorialToLoad.TutorialTitle;
            // The close button and the don't-show toggle are shown only for containers not flagged
            // as tutorial hints.
            bool isDontShowEnabled = !tutorialToLoad.IsTutorialHint;

            LoadCurrentPage(CurrentTutorialContainer.CurrentPage);
            closeButton.gameObject.SetActive(isDontShowEnabled);

            scrollbar.value = 1;

            // Loading new data always expands a minimised window and scrolls back to the top.
            OnMinimalizeWindow(false);
            minimalizeToggle.isOn = false;

            dontShowToggle.gameObject.SetActive(isDontShowEnabled);
            if (isDontShowEnabled)
            {
                dontShowToggle.isOn = tutorialToLoad.DontShow;
            }
        }
        else
        {
            HideWindow();
        }
    }

    private void LoadCurrentPage(TutorialPage currentPage)
    {
        if (CurrentTutorialContainer == null)
            return;

        // If the container has no current page, it advances to the next one; if that is also null,
        // the window hides.
        if (currentPage == null)
        {
            currentPage = CurrentTutorialContainer.GetNextPage();
        }

        if (currentPage == null)
        {
            this.HideWindow();
            return;
        }

        tutorialText.SetText(currentPage.PageText);
        tutorialImage.sprite = currentPage.PageSprite;

        scrollbar.value = 1;
        // Previous is enabled only when the index is above 1, and next only while it is below
        // PagesCount. With 3 pages, index 1 allows only next and index 3 allows only previous.
        ActiveateButton(previousButton, CurrentTutorialContainer.CurrentPageIndex > 1);
        ActiveateButton(nextButton, CurrentTutorialContainer.CurrentPageIndex < CurrentTutorialContainer.PagesCount);
    }

    void ActiveateButton(Button button, bool state)
    {
        if (state)
        {
            button.interactable = true;
        }
        else
        {
            button.interactable = false;
        }
    }

    public void OnDontShowToggleChange()
    {
        // The don't-show choice is stored on the hint only; with no hint held, the toggle changes
        // nothing.
        if (CurrentHintInfo != null)
        {
            CurrentHintInfo.DontShow = dontShowToggle.isOn;
        }
    }

    private void OnTutorialHintChange(TutorialContainer newTutorial)
    {
        CurrentTutorialInfo = newTutorial;
        LoadFirstOrSecond(CurrentTutorialInfo, CurrentHintInfo);
        UpdateTogglePanel();
    }

    private void OnInfoHintChange(TutorialContainer newHint)
    {
        CurrentHintInfo = newHint;
        LoadFirstOrSecond(CurrentTutorialInfo, CurrentHintInfo);
        UpdateTogglePanel();
    }

    private void LoadFirstOrSecond(TutorialContainer first, TutorialContainer second)
    {
        // The choice goes by the stored fields. Both callers pass those same fields, so the
        // tutorial wins over the hint, and having neither hides the window.
        if (CurrentTutorialInfo != null)
        {
            LoadTutorialData(first);
        }
        else if (CurrentHintInfo != null)
        {
            LoadTutorialData(second);
        }
        else
        {
            LoadTutorialData(null);
        }
    }

    private void UpdateTogglePanel()
    {
        // Tabs make sense only when there is both a hint and a tutorial to switch between.
        bool enableTabPanel = CurrentHintInfo != null && CurrentTutorialInfo != null;
        SetObjectActive(tabsPanel, enableTabPanel);
    }

    protected void SetObjectActive(GameObject currentObject, bool isActive)
    {
        // A missing object is ignored, and SetActive is skipped when the state already matches.
        if (currentObject != null && currentObject.activeSelf != isActive)
        {
            currentObject.SetActive(isActive);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes from the manager's events so it stops holding and calling this destroyed
        // window; the null checks cover the manager already being gone.
        if (GlobalManager.Instance != null && GlobalManager.Instance.tutorials != null)
        {
            TutorialManager tMgr = GlobalManager.Instance.tutorials;
            tMgr.OnInfoHintChange -= this.OnInfoHintChange;
            tMgr.OnTutorialHintChange -= this.OnTutorialHintChange;
        }
    }

    private void Update()
    {
        // This runs every frame, so the anchors and pivot follow the fullscreen window's
        // visibility without any event.
        if (UnityUiRoot.Instance.ProjectFullscreenWindow.IsWindowVisible)
        {
            Vector2 pivot = new Vector2(1, 1);
            rectTrans.anchorMin = pivot;
            rectTrans.anchorMax = pivot;
            rectTrans.pivot = pivot;
        }
        else
        {
            Vector2 pivot = new Vector2(0, 1);
            rectTrans.anchorMin = pivot;
            rectTrans.anchorMax = pivot;
            rectTrans.pivot = pivot;
        }
    }
}
