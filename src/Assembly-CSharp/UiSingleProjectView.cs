/*
 * Displays one project as a UI row or card: its cost, upkeep, implementation or cooldown time, HDI
 * and project requirements, and its effects. It also tints the background by program state and
 * owns a collapsible tree of child views. LoadProject fills the view from a live Project, using
 * the human player's values, or from a ProjectDefinition, using raw definition numbers. UpdateMe
 * and SetState then restyle it per state, and GUIUpdate refreshes time, upkeep and cost. Clicks
 * open confirm popups that start or end the project through the human player's programs, or open
 * information popups. Awake must run before ToggleChildViews or LoadMaintenanceIconsList, because
 * it creates ChildViews and fills the maintenance icon list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UiSingleProjectView : UiBasicView
{
    #region design variables

    [SerializeField]
    private RectTransform mainPanel = null;

    [SerializeField]
    protected Text projectNameLabel = null;

    [SerializeField]
    protected Image projectIcon = null;

    [SerializeField]
    private Text moneyCostLabel = null;

    [SerializeField]
    private Text actionPointsCostLabel = null;

    [SerializeField]
    private Text resourcesCostLabel = null;

    [SerializeField]
    private Text timeLabel;

    [SerializeField]
    protected Text timeDescriptionLabel = null;

    [SerializeField]
    private Text hdiRequiredLabel = null;

    [SerializeField]
    private Text maintanceMoneyLabel = null;

    [SerializeField]
    private Text maintanceApLabel = null;

    [SerializeField]
    protected GameObject effectsRegion = null;

    [SerializeField]
    private GameObject costsRegion = null;

    [SerializeField]
    private GameObject maintanceRegion = null;

    [SerializeField]
    private GameObject requirementsRegion = null;

    [SerializeField]
    private GameObject timeRegion = null;

    [SerializeField]
    protected GameObject projectEffectPrefab = null;

    [SerializeField]
    private VerticalLayoutGroup layoutGroup;

    [SerializeField]
    private Image backgroundImage;

    [SerializeField]
    private Color readyColor;

    [SerializeField]
    private Color disabledColor;

    [SerializeField]
    private Color activeColor;

    [SerializeField]
    private GameObject toggleTreeButton;

    [SerializeField]
    private GameObject treeVisibleIcon;

    [SerializeField]
    private GameObject treeHiddenIcon;

    [SerializeField]
    private UiRequiredProjectIcon requiredProjectPrefab = null;

    [SerializeField]
    private GameObject canBeDisabledIcon;

    [SerializeField]
    private GameObject uniqueProjectObject = null;

    /// <summary>
    /// When true, LoadProject and SetState hide the tree toggle button, SetState never expands or
    /// collapses the child views, and clicks on a project required by another one open the
    /// fullscreen constraints window.
    /// </summary>
    [SerializeField]
    private bool isOnFullscreenMode = false;
    #endregion

    #region public variables

    //key for implementation time descrioption
    [SerializeField]
    protected string implementationTimeKey = string.Empty;

    //key for cooldown time descrioption
    [SerializeField]
    protected string cooldownTimeKey = string.Empty;

    /// <summary>
    /// Left padding added per tree depth level; with the default 10, a project at depth 3 is
    /// indented by 30.
    /// </summary>
    [SerializeField]
    private int indentation = 10;

    /// <summary>
    /// Raised at the end of OnButtonClickAction with the human player's copy of the project,
    /// whichever popup branch ran, including when no popup was shown.
    /// </summary>
    public virtual event Action<Project> OnProjectClick;

    /// <summary>
    /// Set by CreateEffects from the last player-resources effect on "ImportExportResources"; a
    /// negative value means the effects consume natural resources, and CheckEffectResources
    /// compares it with the stock.
    /// </summary>
    public int ResourcesRequiredByEffects { get; private set; }

    /// <summary>
    /// Set to true by both LoadProject overloads without touching the child objects or icons;
    /// ToggleChildViews keeps it in step with the children afterwards.
    /// </summary>
    public bool TreeVisible { get; private set; }

    /// <summary>
    /// Child elements in tree structure
    /// </summary>
    public List<UiSingleProjectView> ChildViews { get; private set; }
    #endregion

    #region public properties

    public RectTransform MainPanel
    {
        get { return mainPanel; }
    }

    /// <summary>
    /// Project descriped in this View
    /// </summary>
    public Project CurrentProject { get; protected set; }

    protected Image BackgroundImage
    {
        get { return backgroundImage; }
    }

    protected Color ReadyColor
    {
        get { return readyColor; }
    }

    protected Color DisabledColor
    {
        get { return disabledColor; }
    }

    protected Color ActiveColor
    {
        get { return activeColor; }
    }

    public bool IsOnFullscreenMode
    {
        get { return isOnFullscreenMode; }
        set { isOnFullscreenMode = value; }
    }

    /// <summary>
    /// Maintenance icons, useful when countermeasures
    /// are on screen and we want to change localized text
    /// </summary>
    protected List<UiProjectMaintenanceIcon> MaintenanceIconsList
    {
        get { return maintenanceIconsList; }
    }
    #endregion

    #region private variables

    /// <summary>
    /// Effect views currently parented under effectsRegion; CreateEffects destroys and rebuilds
    /// them on each load.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected List<UiProjectEffectView> effectViewsList = new List<UiProjectEffectView>();

    /// <summary>
    /// Required-project icons; the Project overload of LoadProject clears and rebuilds them, the
    /// definition overload only resizes them to the definition's count.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private List<GameObject> requiredProjectsViewsList = new List<GameObject>();

    /// <summary>
    /// Forbidden-project icons, handled the same way as the required ones but never marked as
    /// missing.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private List<GameObject> forbiddenProjectsViewsList = new List<GameObject>();

    [HideInInspector]
    [SerializeField]
    protected List<GameObject> effectsViewsList = new List<GameObject>();

    /// <summary>
    /// Language key of the popup text shown when CheckEffectResources fails.
    /// </summary>
    [SerializeField]
    private string missingResourcesKey = "PROJECT_MISSING_RESOURCES_POPUP";

    /// <summary>
    /// Filled once in Awake from child components, inactive ones included.
    /// </summary>
    private List<UiProjectMaintenanceIcon> maintenanceIconsList = new List<UiProjectMaintenanceIcon>();
    #endregion

    #region methods

    /// <summary>
    /// Load presented project to view (basic method)
    /// </summary>
    /// <param name="currentProject">Project to view</param>
    public virtual void LoadProject(Project currentProject)
    {
        // A null project leaves the view showing whatever it showed before.
        if (currentProject == null)
        {
            return;
        }
        // All costs and upkeep below are computed for the human player, not for the player this
        // view may belong to.
        var player = PlayerInfo.HumanPlayer;

        // Must be set before SetRequirements, CreateRequiredProjects and CreateEffects, which read
        // CurrentProject.
        CurrentProject = currentProject;
        LanguageManager lm = LanguageManager.Instance;

        projectNameLabel.text = currentProject.DisplayName;
        projectIcon.sprite = currentProject.IconSprite;
        SetCost(currentProject.GetProjectMoneyCost(player), currentProject.GetProjectAPCost(player));

        SetMaintance(currentProject.GetProjectMoneyMaintance(player),
            currentProject.GetProjectAPMaintance(player), currentProject.GetProjectResourcesCost(player), false);

        // With includeZero false, a zero implementation time hides the whole time region.
        SetTime(currentProject.InplementationTime, false);

        // Both lists are cleared first because the list overload of CreateRequiredProjects only
        // appends icons.
        ClearObjectsList(requiredProjectsViewsList);
        ClearObjectsList(forbiddenProjectsViewsList);
        CreateRequiredProjects(CurrentProject.RequiredProjectsList, false);
        CreateRequiredProjects(CurrentProject.ForbiddenProjectsList, true);
        SetRequirements(currentProject.RequiredHDILevel);

        uniqueProjectObject.SetActive(CurrentProject.IsUnique);

        if (layoutGroup != null)
        {
            // Tree depth turns into indentation, e.g. depth 2 times 10 gives 20 units of left
            // padding.
            layoutGroup.padding.left = indentation * currentProject.Definition.DepthInTree;
        }

        if (IsOnFullscreenMode)
        {
            toggleTreeButton.SetActive(false);
        }
        else
        {
            // Outside fullscreen, the toggle appears only for projects that have children.
            toggleTreeButton.SetActive(currentProject.HaveChilds);
        }

        TreeVisible = true;

        // Effects are built last, after CurrentProject is assigned, since each effect view is
        // loaded against it.
        CreateEffects(currentProject.OwnEffects);

        HandleCanBeDisabledIcon();
    }

    /// <summary>
    /// Load presented project to view (overloaded method for project definition)
    /// </summary>
    /// <param name="currentProject">Project definition to view</param>
    public virtual void LoadProject(ProjectDefinition currentProject)
    {
        // This overload never assigns CurrentProject, so it keeps the previously loaded project,
        // or null.
        if (currentProject == null)
        {
            return;
        }

        projectNameLabel.text = currentProject.name;
        projectIcon.sprite = currentProject.iconSprite;

        // Raw definition numbers are shown, not the per-player values used by the Project
        // overload.
        SetCost(currentProject.inplementationMoney, currentProject.inplementationAP);

        // The resources cost is cast to int, dropping any fractional part, e.g. 7.9 shows as 7.
        SetMaintance(currentProject.maintanceMoney, currentProject.maintanceAP, (int)currentProject.resourcesCost, false);
        SetTime(currentProject.inplementationTime, false);

        // Icons are only created or destroyed to match the counts; none is loaded with a project,
        // so they are placeholders.
        CreateRequiredProjects(currentProject.requiredProjects.Count, requiredProjectsViewsList.Count, false);
        CreateRequiredProjects(currentProject.forbiddenProjects.Count, forbiddenProjectsViewsList.Count, true);
        // The three-argument form takes the counts directly, because CurrentProject does not
        // describe this definition.
        SetRequirements(currentProject.requiredHDILevel, currentProject.forbiddenProjects.Count, currentProject.requiredProjects.Count);

        uniqueProjectObject.SetActive(currentProject.isUnique);
        // loadValues false creates one effect view per effect without filling it.
        CreateEffects(currentProject.effects, false);
        toggleTreeButton.SetActive(false);

        TreeVisible = true;
    }

    /// <summary>
    /// Updating cancelable icon
    /// </summary>
    protected virtual void HandleCanBeDisabledIcon()
    {
        // Without the icon or a loaded project there is nothing to update.
        if (canBeDisabledIcon == null || CurrentProject == null)
        {
            return;
        }

        // The icon means "can be cancelled": the project is active, its definition allows
        // cancelling, it can be ended, and no other project depends on it.
        bool state = CurrentProject.IsProjectActive && !CurrentProject.Definition.isCancelDisabled;
        state = state && CurrentProject.CanBeEnded && !CurrentProject.IsRequiredByOtherProject();

        // SetActive is called only on a change of state.
        if (canBeDisabledIcon.activeSelf != state)
        {
            canBeDisabledIcon.SetActive(state);
        }
    }

    /// <summary>
    /// Creates or removes required project icons to match the given count
    /// </summary>
    /// <param name="count">Projects count</param>
    /// <param name="currentViewsCount">Current views count</param>
    /// <param name="forbidden">If projects are forbidden</param>
    private void CreateRequiredProjects(int count, int currentViewsCount, bool forbidden)
    {
        // The difference decides the work; e.g. count 3 with 1 existing view creates 2, and count
        // 1 with 4 views destroys indices 3, 2 and 1.
        int CurrentCount = count - currentViewsCount;

        List<GameObject> viewsList;
        if (forbidden)
        {
            viewsList = forbiddenProjectsViewsList;
        }
        else
        {
            viewsList = requiredProjectsViewsList;
        }

        if (CurrentCount == 0)
        {
            return;
        }

        if (CurrentCount > 0)
        {
            for (int i = 0; i < CurrentCount; i++)
            {
                // Instantiating the prefab's component clones its whole object and returns the
                // cloned component.
                var tmpGO = GameObject.Instantiate(requiredProjectPrefab);
                tmpGO.SetForbidden = forbidden;
                tmpGO.transform.SetParent(requirementsRegion.transform);
                tmpGO.transform.localScale = Vector3.one;

                viewsList.Add(tmpGO.gameObject);
            }
        }
        else
        {
            for (int i = viewsList.Count - 1; i >= count; i--)
            {
                // Removal runs from the end so RemoveAt never shifts an index still to be visited.
                GameObject.DestroyImmediate(viewsList[i], true);
                viewsList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Appends one loaded icon per project, so callers clear the matching list first; required
    /// icons are marked missing while their project is not active.
    /// </summary>
    private void CreateRequiredProjects(List<Project> projectsList, bool forbidden)
    {
        LanguageManager lm = LanguageManager.Instance;
        foreach (var updatedProject in projectsList)
        {
            var tmpGO = GameObject.Instantiate(requiredProjectPrefab);
            tmpGO.LoadProject(updatedProject);
            tmpGO.SetForbidden = forbidden;
            tmpGO.transform.SetParent(requirementsRegion.transform);
            tmpGO.transform.localScale = Vector3.one;

            if (forbidden)
            {
                tmpGO.SetIsMissing = false;
                forbiddenProjectsViewsList.Add(tmpGO.gameObject);
            }
            else
            {
                tmpGO.SetIsMissing = !updatedProject.IsProjectActive;
                requiredProjectsViewsList.Add(tmpGO.gameObject);
            }
        }
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not skip entries; entries that Unity already destroyed
    /// compare equal to null and are only removed from the list.
    /// </summary>
    private void ClearObjectsList(List<GameObject> objectsList)
    {
        for (int i = objectsList.Count - 1; i >= 0; i--)
        {
            GameObject tmpObject = objectsList[i];
            if (tmpObject == null)
            {
                objectsList.RemoveAt(i);
            }
            else
            {
                GameObject.DestroyImmediate(tmpObject, true);
                objectsList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// For Gui elements update
    /// </summary>
    public virtual void GUIUpdate()
    {
        // Expects CurrentProject to be loaded; it is read without a null check.
        ProgramInProcess program = CurrentProject.RunningProject;
        if (CurrentProject.State == Program.ProgramState.Cooldown)
        {
            // In cooldown the time shown is the running program's days left until it is ready
            // again.
            if (program != null)
            {
                var daysToBeReady = program.GetDaysToBeReady();
                SetTime(daysToBeReady, false);
            }
        }
        else if (CurrentProject.State == Program.ProgramState.Ready)
        {
            // A ready project shows the implementation time computed by its owner's programs.
            if (program != null && program.Owner != null)
            {
                var daysToBeReady = program.Owner.Programs.GetProjectImplementationTime(CurrentProject);
                SetTime(daysToBeReady, false);
            }
        }
        else
        {
            // Any other state passes 0, which hides the time region.
            SetTime(0, false);
        }

        GlobalPlayer human = PlayerInfo.HumanPlayer;
        // Upkeep is refreshed only while active or ready; asActive true shows the resources label
        // as a plain required number instead of "have/needed".
        if (CurrentProject.State == Program.ProgramState.Active ||
            CurrentProject.State == Program.ProgramState.Ready)
        {
            SetMaintance(CurrentProject.CurrentMaintenanceMoney, CurrentProject.CurrentMaintenanceAP,
                CurrentProject.GetProjectResourcesCost(human), true);
        }

        // Cost is shown only while the project can be started; otherwise zeros hide the cost
        // region.
        if (CurrentProject.State == Program.ProgramState.Ready)
        {
            SetCost(CurrentProject.GetProjectMoneyCost(human), CurrentProject.GetProjectAPCost(human));
        }
        else
        {
            SetCost(0, 0);
        }
    }

    /// <summary>
    /// Action on project click
    /// </summary>
    public virtual void OnButtonClickAction()
    {
        // Clicks before any project is loaded are ignored.
        if (CurrentProject == null)
        {
            return;
        }

        var programs = GlobalManager.Instance.programs;
        GlobalPlayer human = PlayerInfo.HumanPlayer;
        // The human player's own instance is looked up by Pid, so the checks below reflect that
        // player's state.
        Project playerProject = human.Programs.GetProject(CurrentProject.Pid);

        // Deactivation takes precedence: an active project that can be ended and disabled only
        // offers the end-confirmation popup.
        if (playerProject.IsProjectActive && playerProject.CanBeEnded && playerProject.ProjectCanBeDisabled(human))
        {
            UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(EndProject, null,
                LanguageManager.Instance.GetValue("PROJECT_DEACTIVATION_CONFIRM"),
                CurrentProject.DisplayName,
                UiPopupSetupManager.PopupType.empty,
                true,
                playerProject.IconSprite);
        }
        else if (playerProject.Unlock && playerProject.IsProjectReadyToActivation)
        {
            //stop we have no effect resources!
            if (!CheckEffectResources())
            {
                // The effect-resource check runs before the slot check, so a project lacking
                // resources never reaches the slot popup.
                ShowMissingEffectResourcesPopup();
                return;
            }

            //descision left
            if (human.Programs.AvailableSlots > 0)
            {
                // With a free slot but too few resources for the project itself, no popup is
                // shown.
                if (CurrentProject.HaveResources(human))
                {
                    UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(StartProject, null,
                        LanguageManager.Instance.GetValue("PROJECT_IMPLEMNT_CONFIRM"),
                        CurrentProject.DisplayName,
                        UiPopupSetupManager.PopupType.empty,
                        true,
                        playerProject.IconSprite);
                }
            }
            else
            {
                LanguageManager lm = LanguageManager.Instance;
                var projectsAsset = GlobalManager.Instance.Scenario.projectsAsset.NationalProjects;

                //simple popup - no slot for active program
                string title = lm.GetValue(projectsAsset.MissingSlotsTilteKey);
                // Both texts are language keys taken from the scenario's national projects asset.
                string text = lm.GetValue(projectsAsset.MissingSlotsPopupText);

                // Placeholders: {0} gets free slots clamped at 0, {1} the total; e.g. -1 free of 3
                // reads as 0 and 3.
                text = string.Format(text, Mathf.Max(human.Programs.AvailableSlots, 0), human.Programs.TotalProjectImplementationSlots);
                UnityUiRoot.Instance.PopupWindow.ShowOkPopup(onPressAction: null,
                    title: title,
                    text: text,
                    type: UiPopupSetupManager.PopupType.projectNoSlot,
                    pauseGame: true,
                    icon: projectsAsset.SlotIconOnPopup);
            }
        }
        else if (playerProject.IsRequiredByOtherProject())
        {
            // A project others depend on cannot be turned off, so its constraints window is shown
            // instead.
            var projectConstraintsWindow = IsOnFullscreenMode ? UnityUiRoot.Instance.ProjectConstraintsWindowFullscreen : UnityUiRoot.Instance.ProjectConstraintsWindow;

            projectConstraintsWindow.ShowProjectRequirements(playerProject);
        }
        else if (playerProject.State == Program.ProgramState.Inplementing)
        {
            ShowAlreadyImplementingPopup(playerProject);
        }

        if (OnProjectClick != null && playerProject != null)
        {
            OnProjectClick(playerProject);
        }
    }

    /// <summary>
    /// Popup callback; acts on CurrentProject, not on the looked-up player instance.
    /// </summary>
    private void StartProject()
    {
        PlayerInfo.HumanPlayer.Programs.StartProject(CurrentProject);
    }

    private void EndProject()
    {
        PlayerInfo.HumanPlayer.Programs.EndProject(CurrentProject);
    }

    /// <summary>
    /// Flips the current tree state, e.g. an expanded tree collapses.
    /// </summary>
    public virtual void OnToggleButtonClick()
    {
        ToggleChildViews(!TreeVisible);
    }

    /// <summary>
    /// Expects Awake to have created ChildViews.
    /// </summary>
    public virtual void ToggleChildViews(bool setActiveState)
    {
        foreach (var childView in ChildViews)
        {
            childView.gameObject.SetActive(setActiveState);
            if (setActiveState == false)
            {
                // Collapsing recurses, so grandchildren are hidden too; expanding reveals only
                // direct children, which stay collapsed themselves.
                childView.ToggleChildViews(setActiveState);
            }
        }
        TreeVisible = setActiveState;

        // Exactly one of the two icons is shown, matching TreeVisible.
        treeVisibleIcon.SetActive(TreeVisible);
        treeHiddenIcon.SetActive(!TreeVisible);
    }

    /// <summary>
    /// Called when any project change 
    /// </summary>
    /// <param name="project">Project that is changed</param>
    public void OnProjectChange(Project project)
    {
        // Null changes are ignored.
        if (project == null)
        {
            return;
        }

        // Refreshes when the changed project is this one, its parent, or its child, matched by Pid
        // in either direction.
        if (project == CurrentProject ||
            project.ProjectChilds.Contains(CurrentProject.Pid) ||
            CurrentProject.ProjectChilds.Contains(project.Pid))
        {
            UpdateMe();
        }
    }

    /// <summary>
    /// The text's {0} placeholder receives the project's Name.
    /// </summary>
    protected void ShowAlreadyImplementingPopup(Project playerProject)
    {
        //for already active
        LanguageManager lm = LanguageManager.Instance;
        var projectsAsset = GlobalManager.Instance.Scenario.projectsAsset.NationalProjects;

        string title = lm.GetValue(projectsAsset.AlreadyImplementingTitleKey);
        string text = lm.GetValue(projectsAsset.AlreadyImplementingTextKey);
        text = string.Format(text, playerProject.Name);

        UnityUiRoot.Instance.PopupWindow.ShowOkPopup(onPressAction: null,
            title: title,
            text: text,
            type: UiPopupSetupManager.PopupType.projestJustRunning,
            pauseGame: true,
            icon: playerProject.IconSprite);
    }

    /// <summary>
    /// The title comes straight from the definition's displayName, without a language lookup.
    /// </summary>
    protected void ShowMissingEffectResourcesPopup()
    {
        UnityUiRoot.Instance.PopupWindow.ShowOkPopup(onPressAction: null,
            title: CurrentProject.Definition.displayName,
            text: LanguageManager.Instance.GetValue(missingResourcesKey),
            type: UiPopupSetupManager.PopupType.projectNoResources,
            pauseGame: true,
            icon: null);
    }

    /// <summary>
    /// Rebuilds every effect view from scratch; loadValues false creates the views without filling
    /// them.
    /// </summary>
    protected void CreateEffects(List<EffectValue> effectsList, bool loadValues = true)
    {
        //clear list
        for (int i = effectViewsList.Count - 1; i >= 0; i--)
        {
            // Clearing runs backwards and drops entries Unity already destroyed before destroying
            // the rest.
            var tmpEffect = effectViewsList[i];
            if (tmpEffect == null)
            {
                effectViewsList.RemoveAt(i);
            }
            else
            {
                tmpEffect.transform.SetParent(null);
                GameObject.DestroyImmediate(tmpEffect.gameObject, true);
                effectViewsList.RemoveAt(i);
            }
        }

        effectViewsList.Clear();
        // Reset before the rescan below, so a project without a resources effect leaves it at 0.
        ResourcesRequiredByEffects = 0;

        //handle empty effects list
        bool hasEffect = true;
        // A list counts as having effects only if at least one entry is not on the invisible list.
        if (effectsList == null || effectsList.Count == 0)
        {
            hasEffect = false;
        }
        else
        {
            //find at least one valid effect
            var effects = effectsList.FindAll(tmpEffect => !UiEffectIcon.EffectIsOnInvisibleList(tmpEffect));
            // Once one effect is visible, all effects get views, including invisible ones; those
            // are hidden after LoadEffect returns false.
            hasEffect = effects != null && effects.Count > 0;
        }

        if (hasEffect)
        {
            //create regular effect list
            foreach (var effect in effectsList)
            {
                // Every effect is scanned for a resources requirement, whether or not its view
                // shows.
                HandleResourcesEffect(effect);
                var currentGameObject = GetNewEffectView();
                bool state = true;
                if (currentGameObject != null)
                {
                    if (loadValues)
                    {
                        state = currentGameObject.LoadEffect(effect, CurrentProject, false);
                    }

                    effectViewsList.Add(currentGameObject);
                }

                // state stays true when values are not loaded, so those views remain visible but
                // unfilled.
                if (!state)
                {
                    currentGameObject.gameObject.SetActive(false);
                }
            }
        }
        else if (effectViewsList.Count == 0)
        {
            //add no effect placeholder
            var projectEffectView = GetNewEffectView();
            // Placeholder row showing the project's NoEffectText when no visible effect exists.
            if (projectEffectView != null)
            {
                projectEffectView.LoadEffectStright(CurrentProject.NoEffectText, string.Empty);
                effectViewsList.Add(projectEffectView);
            }
        }
    }

    /// <summary>
    /// Creates one effect view under effectsRegion; the returned component may be null if the
    /// prefab lacks it, which callers check.
    /// </summary>
    private UiProjectEffectView GetNewEffectView()
    {
        var tmpProjectEffectGO = GameObject.Instantiate(projectEffectPrefab);
        tmpProjectEffectGO.transform.SetParent(effectsRegion.transform);
        // SetParent keeps world position by default, which can change local scale, so the scale is
        // reset to one.
        tmpProjectEffectGO.transform.localScale = Vector3.one;

        // On mobile, the root image and its first child's image stop catching raycasts, so taps
        // pass through to the elements underneath.
        if (GlobalManager.Instance.IsRunningOnMobile())
        {
            var image = tmpProjectEffectGO.GetComponent<Image>();
            if (image != null)
            {
                image.raycastTarget = false;
            }

            if (tmpProjectEffectGO.transform.childCount > 0)
            {
                image = tmpProjectEffectGO.transform.GetChild(0).GetComponent<Image>();
                if (image != null)
                {
                    image.raycastTarget = false;
                }
            }
        }

        return tmpProjectEffectGO.GetComponent<UiProjectEffectView>();
    }

    /// <summary>
    /// Matches only a player-resources effect on the "ImportExportResources" parameter.
    /// </summary>
    private bool HandleResourcesEffect(EffectValue effect)
    {
        if (effect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_RESOURCES &&
            effect.ParameterToModify == "ImportExportResources")//player define this variable name
        {
            // The value is truncated toward zero, e.g. -12.7 becomes -12; a later matching effect
            // overwrites an earlier one.
            ResourcesRequiredByEffects = (int)effect.CurrentValue;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Locked projects always render as Disable; otherwise a running program's state is preferred
    /// over the project's own state.
    /// </summary>
    public override void UpdateMe()
    {
        if (CurrentProject == null)
        {
            return;
        }

        if (CurrentProject.Unlock)
        {
            if (CurrentProject.RunningProject != null)
            {
                SetState(CurrentProject.RunningProject.State);
            }
            else
            {
                SetState(CurrentProject.State);
            }
        }
        else
        {
            SetState(Program.ProgramState.Disable);
        }
    }

    /// <summary>
    /// Chooses the background color, which regions show, and the time key per state, then syncs the
    /// child tree and the cancel icon.
    /// </summary>
    protected virtual void SetState(Program.ProgramState state)
    {
        if (CurrentProject == null)
        {
            return;
        }

        ProgramInProcess runningProject = CurrentProject.RunningProject;
        GlobalPlayer human = PlayerInfo.HumanPlayer;

        // Child views are expanded only for Active; every other state collapses them.
        bool visibleRegions = false;
        string timeKey = implementationTimeKey;

        switch (state)
        {
            // Ready updates only color and time; cost and upkeep stay as they were last set.
            case Program.ProgramState.Ready:
                BackgroundImage.color = ReadyColor;
                var programs = PlayerInfo.HumanPlayer.Programs;
                SetTime(human.Programs.GetProjectImplementationTime(CurrentProject), false);

                break;
            // A locked project shows its full cost, upkeep and implementation time.
            case Program.ProgramState.Disable:
                BackgroundImage.color = DisabledColor;

                SetTime(human.Programs.GetProjectImplementationTime(CurrentProject), false);
                SetCost(CurrentProject.GetProjectMoneyCost(human), CurrentProject.GetProjectAPCost(human));

                SetMaintance(CurrentProject.GetProjectMoneyMaintance(human), CurrentProject.GetProjectAPMaintance(human),
                    CurrentProject.GetProjectResourcesCost(human), false);

                break;
            // Zeros hide cost, upkeep and the HDI label; the requirements region stays visible if
            // there are required or forbidden projects.
            case Program.ProgramState.Cooldown:
                BackgroundImage.color = DisabledColor;

                SetCost(0, 0);
                SetMaintance(0, 0, 0, false);
                SetRequirements(0);
                timeKey = cooldownTimeKey;

                if (runningProject != null)
                {
                    var daysToReady = runningProject.GetDaysToBeReady();
                    SetTime(daysToReady, false);
                }

                break;
            // includeZero true keeps the time shown even when 0 days are left.
            case Program.ProgramState.Inplementing:
                BackgroundImage.color = ReadyColor;

                SetCost(0, 0);
                SetMaintance(0, 0, 0, false);
                SetRequirements(0);

                if (runningProject != null)
                {
                    var daysToReady = runningProject.GetDaysToBeReady();
                    SetTime(daysToReady, true);
                }

                break;
            // Only Active passes asActive true, so resources show as a plain number.
            case Program.ProgramState.Active:
                BackgroundImage.color = ActiveColor;

                SetCost(0, 0);
                SetTime(0, false);

                visibleRegions = true;

                SetMaintance(CurrentProject.CurrentMaintenanceMoney, CurrentProject.CurrentMaintenanceAP,
                    CurrentProject.GetProjectResourcesCost(human), true);

                break;
        }

        // Only Cooldown switches the description to the cooldown key.
        if (timeDescriptionLabel != null)
        {
            timeDescriptionLabel.text = LanguageManager.Instance.GetValue(timeKey);
        }

        // E.g. moving from Active to Cooldown hides all child views outside fullscreen.
        if (!IsOnFullscreenMode)
        {
            if (visibleRegions != TreeVisible)
            {
                ToggleChildViews(visibleRegions);
            }
        }
        else
        {
            if (toggleTreeButton.activeSelf)
            {
                toggleTreeButton.SetActive(false);
            }
        }

        HandleCanBeDisabledIcon();
    }

    /// <summary>
    /// Checks if player has missing parameters required by non market effects
    /// </summary>
    /// <returns></returns>
    protected bool CheckEffectResources()
    {
        //no missing natural resources
        if (ResourcesRequiredByEffects >= 0)
        {
            // A value of zero or more means the effects demand no natural resources.
            return true;
        }

        // E.g. 10 available and -12 required gives -2, so the check fails.
        return (CurrentPlayer.Economy.NaturalResources.AvailableResources + ResourcesRequiredByEffects) >= 0;
    }

    /// <summary>
    /// Reads the counts from CurrentProject, so it needs a loaded project.
    /// </summary>
    protected void SetRequirements(int hdi)
    {
        SetRequirements(hdi, CurrentProject.ForbiddenProjectsList.Count, CurrentProject.RequiredProjectsList.Count);
    }

    /// <summary>
    /// The region shows if HDI is nonzero or any forbidden or required project exists.
    /// </summary>
    protected void SetRequirements(int hdi, int forbiddenCount, int requiredCount)
    {
        bool state = SetupSuppliesLabel(hdiRequiredLabel, hdi, CurrentPlayer.Economy.HDI.HdiLevel, false);
        state = state || forbiddenCount > 0 || requiredCount > 0;
        if (requirementsRegion.activeSelf != state)
        {
            requirementsRegion.SetActive(state);
        }
    }

    /// <summary>
    /// The cost region is hidden only when both money and AP are zero; it is toggled only when its
    /// state differs.
    /// </summary>
    protected void SetCost(int money, int ap)
    {
        bool stateMoney = SetupSuppliesLabel(moneyCostLabel, money, CurrentPlayer.Economy.Money.ParameterValue, false);
        bool stateAP = SetupSuppliesLabel(actionPointsCostLabel, ap, CurrentPlayer.ActionPoints.ParameterValue, false);

        bool removeBlock = !stateMoney && !stateAP;
        if (costsRegion.activeSelf == removeBlock)
        {
            costsRegion.SetActive(!removeBlock);
        }
    }

    /// <summary>
    /// Money and AP upkeep show plain numbers, while resources show "have/needed" against the
    /// available stock unless asActive is true.
    /// </summary>
    protected void SetMaintance(int money, int ap, int resources, bool asActive)
    {
        int currentResources = CurrentPlayer.Economy.NaturalResources.AvailableResources;

        bool stateMoney = SetLabelState(maintanceMoneyLabel, money);
        bool stateAP = SetLabelState(maintanceApLabel, ap);
        bool stateRes = SetupSuppliesLabel(resourcesCostLabel, resources, currentResources, asActive);

        bool removeBlock = !stateMoney && !stateAP && !stateRes;
        if (maintanceRegion.activeSelf == removeBlock)
        {
            maintanceRegion.SetActive(!removeBlock);
        }
    }

    /// <summary>
    /// The time region follows its label's visibility.
    /// </summary>
    protected void SetTime(int days, bool includeZero = false)
    {
        bool state = SetLabelState(timeLabel, days, includeZero);
        if (timeRegion.activeSelf != state)
        {
            timeRegion.SetActive(state);
        }
    }

    /// <summary>
    /// Toggles the label's parent; e.g. 0 hides it, 0 with includeZero shows "0", and -3 shows
    /// regardless; text is written only while shown.
    /// </summary>
    protected bool SetLabelState(Text label, int value, bool includeZero = false)
    {
        var targetGameObject = label.transform.parent.gameObject;
        bool state = value != 0;

        if (includeZero && value >= 0)
        {
            state = true;
        }

        if (targetGameObject.activeSelf != state)
        {
            targetGameObject.SetActive(state);
        }

        if (state)
        {
            label.text = value.ToString();
        }

        return state;
    }

    /// <summary>
    /// Set modifier values and color with parent state update
    /// </summary>
    /// <param name="label">Label</param>
    /// <param name="needed">Needed</param>
    /// <param name="have">Have</param>
    /// <param name="isActive">Is option active?</param>
    /// <param name="refund">Also is refund</param>
    /// <returns>Returns true if update was done </returns>
    public bool SetupSuppliesLabel(Text label, int needed, int have, bool isActive, bool refund = false)
    {
        // Shows at most what is needed, e.g. have 80 and needed 50 gives 50/50.
        int currentValue = Mathf.Min(have, needed);
        bool state = CheckLabel(label, needed);

        bool parentState = needed != 0;

        if (!refund)
        {
            if (state)
            {
                //not enought resources
                if (needed <= have)
                {
                    // White when affordable; red otherwise, e.g. have 30 and needed 50 gives red
                    // "30/50".
                    label.color = Color.white;
                }
                else
                {
                    label.color = Color.red;
                }

                // When inactive, a negative stock displays as 0, e.g. have -5 and needed 50 gives
                // "0/50".
                if (!isActive)
                {
                    if (have < 0)
                    {
                        currentValue = 0;
                    }

                    label.text = string.Format("{0}/{1}", currentValue.ToString(), needed.ToString());
                }
                else
                {
                    label.color = Color.white;
                    label.text = needed.ToString();
                }
            }
        }
        else//refund
        {
            label.color = Color.white;
            label.text = string.Format("{0}", needed);
        }

        return parentState;
    }

    /// <summary>
    /// Shows the label's parent only for a nonzero value and reports the result; a zero hides it
    /// without touching the text.
    /// </summary>
    public bool CheckLabel(Text label, int value)
    {
        var targetGameObject = label.transform.parent.gameObject;

        if (value != 0)
        {
            if (!targetGameObject.activeSelf)
            {
                targetGameObject.SetActive(true);
            }

            return true;
        }
        else
        {
            if (targetGameObject.activeSelf)
            {
                targetGameObject.SetActive(false);
            }

            return false;
        }
    }

    /// <summary>
    /// Assigns CurrentProject to each cached icon, so it needs Awake to have filled the list and a
    /// project to be loaded.
    /// </summary>
    protected void LoadMaintenanceIconsList()
    {
        for (int i = 0; i < MaintenanceIconsList.Count; i++)
        {
            MaintenanceIconsList[i].CurrentProject = CurrentProject;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        ChildViews = new List<UiSingleProjectView>();
        // Passing true includes icons on inactive children.
        MaintenanceIconsList.AddRange(transform.GetComponentsInChildren<UiProjectMaintenanceIcon>(true));
    }
    #endregion
}
