/*
 * Drives an AI player's projects from ordered lists of ProjectSettings entries. On each handled
 * tick it first purges unique projects that were found unavailable on an earlier tick. It then
 * compares monthly action point income with expenses: a low surplus ends the most recently started
 * project, and a high enough ratio tries to start the first eligible entry not yet started. The
 * Set...Mode methods switch which pair of setup list and implemented list the tick works on. When
 * a start fails, HandleMissingParent reorders the active setup list so the parent project is tried
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ProjectHandler : ActionHandler
{
    /// <summary>
    /// One configurable entry: the project name looked up through the player's programs, and which
    /// political systems may use it. The same instances go into both setup and implemented lists,
    /// and Contains and Remove compare them by reference.
    /// </summary>
    [Serializable]
    public class ProjectSettings
    {
        [SerializeField]
        private bool showInEditor;

        [SerializeField]
        private string projectId = string.Empty;

        [SerializeField]
        private bool forDemocracy = true;

        [SerializeField]
        private bool forAuthoritarianism = true;

        [SerializeField]
        private bool forTotalitarianism = true;

        public string ProjectId
        {
            get { return projectId; }

            set { projectId = value; }
        }

        public bool ForDemocracy
        {
            get { return forDemocracy; }

            set { forDemocracy = value; }
        }

        public bool ForAuthoritarianism
        {
            get { return forAuthoritarianism; }

            set { forAuthoritarianism = value; }
        }

        public bool ForTotalitarianism
        {
            get { return forTotalitarianism; }

            set { forTotalitarianism = value; }
        }

        public bool ShowInEditor
        {
            get { return showInEditor; }

            set { showInEditor = value; }
        }

        /// <summary>
        /// Maps the player's political system type to the matching flag. Any type not listed in the
        /// switch yields false, so such a player skips every entry.
        /// </summary>
        public bool CheckIfForPoliticSystem(GlobalPlayer player)
        {
            switch (player.PoliticSystem.type)
            {
                case PoliticSystem.Type.Democracy:
                    return ForDemocracy;
                case PoliticSystem.Type.Autoritarism:
                    return ForAuthoritarianism;
                case PoliticSystem.Type.Totalitarim:
                    return ForTotalitarianism;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns ProjectId, so the entry prints as its project id.
        /// </summary>
        public override string ToString()
        {
            return ProjectId;
        }
    }

    /// <summary>
    /// Interval passed to the game timer's IsIntervalueHit; it gates whether HandleAction does any
    /// work.
    /// </summary>
    public int handlerInterval = 10;

    /// <summary>
    /// Minimum share of action point income left after expenses for a new project to be started,
    /// compared in SetAvailableOperations.
    /// </summary>
    public float minimalAPIncomePercentage = 0.2f;

    /// <summary>
    /// When the monthly action point surplus is at or below this value, the last implemented
    /// project is ended instead of a new one being started.
    /// </summary>
    public int minimalAPIncomeToCancelProject = 2;

    /// <summary>
    /// Setup lists for the default, HDI boost and resources boost modes. Each pairs with the
    /// implemented list of the same mode below.
    /// </summary>
    public List<ProjectSettings> projectsSetupList = new List<ProjectSettings>();

    public List<ProjectSettings> hdiBoostProjects = new List<ProjectSettings>();

    public List<ProjectSettings> resourcesBoostProjects = new List<ProjectSettings>();

    /// <summary>
    /// Last surplus and ratio computed by SetAvailableOperations; the handler only writes them.
    /// </summary>
    [SerializeField]
    private int debugMonthlyIncome;

    [SerializeField]
    private float debugAPIncomePercentage;

    /// <summary>
    /// Entries started by this handler in each mode, newest last. CancelLastProject relies on that
    /// order to end the most recent one.
    /// </summary>
    [SerializeField]
    private List<ProjectSettings> implementedProjects = new List<ProjectSettings>();

    [SerializeField]
    private List<ProjectSettings> implementedHdiProjects = new List<ProjectSettings>();

    [SerializeField]
    private List<ProjectSettings> implementedResourcesProjects = new List<ProjectSettings>();

    public ProjectHandler()
    {
        HandlerType = Type.ProjectHandler;
        handlerName = "Project Handler";
    }

    /// <summary>
    /// Point at one of the three setup lists and its matching implemented list, as chosen by
    /// Initialize and the Set...Mode methods. They alias the fields, so changes made through them
    /// change the fields.
    /// </summary>
    public List<ProjectSettings> ProjectsSetupList { get; private set; }

    public List<ProjectSettings> ImplementedProjectsList { get; private set; }

    protected Timer GameTimer { get; set; }

    protected bool ShouldHandle
    {
        get
        {
            return GameTimer.IsIntervalueHit(handlerInterval) &&
                CurrentPlayer != null &&
                PlayerProjectsManager != null;
        }
    }

    protected PlayerPrograms PlayerProjectsManager { get; set; }

    /// <summary>
    /// Project ids found unavailable as unique projects during a tick. They are purged from every
    /// list at the start of the next handled tick.
    /// </summary>
    private List<string> UnavailableUniqueProjectsToRemove { get; set; }

    /// <summary>
    /// Must run before HandleAction. It binds the player, timer and programs manager, starts in
    /// default mode and records already active default-list projects as implemented.
    /// </summary>
    public override void Initialize(AIPlayer aiPlayer)
    {
        SetAIPlayer(aiPlayer);

        ProjectsSetupList = projectsSetupList;
        ImplementedProjectsList = implementedProjects;

        if (GlobalManager.Instance != null)
        {
            GameTimer = GlobalManager.Instance.timer;
        }

        if (CurrentPlayer != null)
        {
            PlayerProjectsManager = CurrentPlayer.Programs;
        }

        UnavailableUniqueProjectsToRemove = new List<string>();
        // Only the default setup list is scanned here, because the lines above just selected
        // default mode.
        InitializeImplementedProjects();
    }

    /// <summary>
    /// Cancelling takes priority: when both flags are true, only the last project is ended this
    /// tick.
    /// </summary>
    public override void HandleAction()
    {
        if (ShouldHandle)
        {
            bool shouldCancelProject;
            bool shouldImplementNew;
            // Ids queued during one tick's walk are removed here, before the next walk begins.
            RemoveUnavailableUniqueProjects();
            SetAvailableOperations(out shouldCancelProject, out shouldImplementNew);

            if (shouldCancelProject)
            {
                CancelLastProject();
            }
            else if (shouldImplementNew)
            {
                HandleProjectImplementation();
            }
        }
    }

    /// <summary>
    /// Builds a new handler on its own GameObject with the same tuning. The three setup lists are
    /// passed by reference, so copies share them: reordering or purging in one handler shows in all
    /// of them.
    /// </summary>
    public override ActionHandler GetCopyFor(AIPlayer aiPlayer)
    {
        GameObject newInstanceObject = new GameObject();
        ProjectHandler handlerCopy = newInstanceObject.AddComponent<ProjectHandler>();
        handlerCopy.handlerInterval = handlerInterval;
        handlerCopy.projectsSetupList = projectsSetupList;
        handlerCopy.hdiBoostProjects = hdiBoostProjects;
        handlerCopy.resourcesBoostProjects = resourcesBoostProjects;
        handlerCopy.minimalAPIncomePercentage = minimalAPIncomePercentage;
        handlerCopy.minimalAPIncomeToCancelProject = minimalAPIncomeToCancelProject;
        handlerCopy.Initialize(aiPlayer);
        return handlerCopy;
    }

    /// <summary>
    /// Drops entries whose project is no longer active from all three implemented lists, whatever
    /// the current mode is.
    /// </summary>
    public void RecalculateImplementedProjects()
    {
        RecalculateImplementedProjects(implementedProjects);
        RecalculateImplementedProjects(implementedHdiProjects);
        RecalculateImplementedProjects(implementedResourcesProjects);
    }

    /// <summary>
    /// The mode methods swap the active pair. Implemented lists persist between modes, so returning
    /// to a mode resumes with what was started in it before.
    /// </summary>
    public void SetDefaultMode()
    {
        ImplementedProjectsList = implementedProjects;
        ProjectsSetupList = projectsSetupList;
    }

    public void SetHdiBoostMode()
    {
        ImplementedProjectsList = implementedHdiProjects;
        ProjectsSetupList = hdiBoostProjects;
    }

    public void SetResourcesBoostMode()
    {
        ImplementedProjectsList = implementedResourcesProjects;
        ProjectsSetupList = resourcesBoostProjects;
    }

    /// <summary>
    /// Walks the active setup list in order and skips entries for another political system and
    /// entries already implemented. It stops at the first entry whose project exists and is not an
    /// unavailable unique project, whether or not that project could be started. So an entry that
    /// cannot yet be afforded holds back all later ones. Money, action points and income are read
    /// once and reused for every entry.
    /// </summary>
    private void HandleProjectImplementation()
    {
        int currentActionPoints = CurrentPlayer.ActionPoints.ParameterValue;
        int currentMoney = CurrentPlayer.Economy.Money.ParameterValue;
        var settingsList = ProjectsSetupList;
        var implementedList = ImplementedProjectsList;
        int moneyIncome = CurrentPlayer.Economy.Money.GetMoneyBillanse();

        for (int index = 0; index < settingsList.Count; index++)
        {
            ProjectSettings currentProject = settingsList[index];
            if (!currentProject.CheckIfForPoliticSystem(CurrentPlayer))
            {
                continue;
            }

            if (!implementedList.Contains(currentProject))
            {
                // A false result means the entry had no project or was an unavailable unique
                // project, so the walk moves on to the next entry.
                bool implementingCurrentProject = ImplementSingleProject(currentProject, currentMoney, currentActionPoints, settingsList, index, moneyIncome);
                if (implementingCurrentProject)
                {
                    break;
                }
            }
        }
    }

    private void RemoveUnavailableUniqueProjects()
    {
        if (UnavailableUniqueProjectsToRemove.Count == 0)
        {
            return;
        }

        RemoveUnavailableUniqueProjects(projectsSetupList);
        RemoveUnavailableUniqueProjects(implementedProjects);
        RemoveUnavailableUniqueProjects(hdiBoostProjects);
        RemoveUnavailableUniqueProjects(implementedHdiProjects);
        RemoveUnavailableUniqueProjects(resourcesBoostProjects);
        RemoveUnavailableUniqueProjects(implementedResourcesProjects);
        UnavailableUniqueProjectsToRemove.Clear();
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries that are still to be visited.
    /// </summary>
    private void RemoveUnavailableUniqueProjects(List<ProjectSettings> settingsList)
    {
        for (int index = settingsList.Count - 1; index >= 0; index--)
        {
            ProjectSettings currentSettings = settingsList[index];
            if (UnavailableUniqueProjectsToRemove.Contains(currentSettings.ProjectId))
            {
                settingsList.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Returns whether the id resolved to a project, not whether the project was started. A project
    /// is started only when income after its maintenance stays positive and money, action points
    /// and natural resources each cover its cost.
    /// </summary>
    private bool ImplementSingleProject(ProjectSettings currentProject, int currentMoney, int currentActionPoints, List<ProjectSettings> settingsList, int currentIndex, int moneyIncome)
    {
        Project project = PlayerProjectsManager.GetProject(currentProject.ProjectId);
        bool isProjectSetupCorrect = project != null;
        if (isProjectSetupCorrect)
        {
            if (project.IsUnique)
            {
                bool isAvailable = GlobalManager.Instance.programs.IsUniqueProjectAvailable(project);
                if (!isAvailable)
                {
                    // Queued for RemoveUnavailableUniqueProjects; returning false lets the caller
                    // try the next entry.
                    UnavailableUniqueProjectsToRemove.Add(currentProject.ProjectId);
                    return false;
                }
            }

            int projectMaintance = project.GetProjectMoneyMaintance(CurrentPlayer);
            // Example: income 50 and maintenance 50 leave 0, so the project is skipped;
            // maintenance 49 leaves 1, and the project is considered.
            if (moneyIncome - projectMaintance > 0)
            {
                int projectMoneyCost = project.GetProjectMoneyCost(CurrentPlayer);
                int projectAPCost = project.GetProjectAPCost(CurrentPlayer);
                int projectResourcesCost = project.GetProjectResourcesCost(CurrentPlayer);
                int currentResourceAmount = CurrentPlayer.Economy.NaturalResources.AvailableResources;

                bool canAfford = currentMoney >= projectMoneyCost && currentActionPoints >= projectAPCost && currentResourceAmount >= projectResourcesCost;
                if (canAfford)
                {
                    bool isImplemented = PlayerProjectsManager.StartProject(project);
                    if (isImplemented)
                    {
                        ImplementedProjectsList.Add(currentProject);
                    }
                    else
                    {
                        // A failed start is handled as a possibly inactive parent project, whose
                        // entry is then placed ahead of this one.
                        HandleMissingParent(project, settingsList, currentProject, currentIndex);
                    }
                }
            }
        }
        return isProjectSetupCorrect;
    }

    /// <summary>
    /// Acts only when the parent exists and is not active: its entry is put at currentIndex,
    /// pushing the child back one place. Example with the parent absent: [A, C] with C at 1 becomes
    /// [A, P, C], so P is tried first on the next tick. A new parent entry copies the child's
    /// political system flags, so it is eligible wherever the child is.
    /// </summary>
    private void HandleMissingParent(Project project, List<ProjectSettings> settingsList, ProjectSettings currentProject, int currentIndex)
    {
        int parentId = project.ProjectParent;
        if (parentId >= 0)
        {
            Project parentProject = PlayerProjectsManager.GetProject(parentId);
            if (parentProject != null && parentProject.State != Program.ProgramState.Active)
            {
                // Entries are matched by comparing their ProjectId with the parent's Name.
                int parentIndex = settingsList.FindIndex(tmpSettings => tmpSettings.ProjectId == parentProject.Name);
                if (parentIndex < 0)
                {
                    ProjectSettings parentSettings = new ProjectSettings();
                    parentSettings.ProjectId = parentProject.Name;
                    parentSettings.ForAuthoritarianism = currentProject.ForAuthoritarianism;
                    parentSettings.ForDemocracy = currentProject.ForDemocracy;
                    parentSettings.ForTotalitarianism = currentProject.ForTotalitarianism;
                    settingsList.Insert(currentIndex, parentSettings);
                }
                else if (parentIndex != currentIndex)
                {
                    // Example with the parent later in the list: [C, X, P] with C at 0 becomes [P,
                    // C, X].
                    ProjectSettings parentSettings = settingsList[parentIndex];
                    settingsList.RemoveAt(parentIndex);
                    settingsList.Insert(currentIndex, parentSettings);
                }
            }
        }
    }

    /// <summary>
    /// Ends the newest entry of the active implemented list. If its project is missing or neither
    /// active nor implementing, nothing changes, and the same entry is tried again on the next
    /// cancel.
    /// </summary>
    private void CancelLastProject()
    {
        List<ProjectSettings> implementedList = ImplementedProjectsList;
        if (implementedList.Count == 0)
        {
            return;
        }

        var lastImplementedProject = implementedList[implementedList.Count - 1];
        Project project = PlayerProjectsManager.GetProject(lastImplementedProject.ProjectId);
        if (project != null && (project.IsProjectActive || project.State == Program.ProgramState.Inplementing))
        {
            PlayerProjectsManager.EndProject(project);
            implementedList.Remove(lastImplementedProject);
        }
    }

    /// <summary>
    /// Example: income 10 and expenses 7 give a surplus of 3 and a ratio of 0.3. With the defaults,
    /// 3 &gt; 2 means no cancel, and 0.3 ≥ 0.2 means a new project may start.
    /// </summary>
    private void SetAvailableOperations(out bool shouldCancelProject, out bool shouldImplementNew)
    {
        int maxAPPoints = CurrentPlayer.ActionPoints.GetActionPointsIncome(null);
        int currentAPConsumption = CurrentPlayer.ActionPoints.GetActionPointsExpenses(null);
        int apIncomeMonthly = maxAPPoints - currentAPConsumption;
        // This is float division, so zero income gives NaN or an infinity rather than an
        // exception.
        float ratio = (float)apIncomeMonthly / (float)maxAPPoints;
        debugMonthlyIncome = apIncomeMonthly;
        debugAPIncomePercentage = ratio;

        shouldCancelProject = apIncomeMonthly <= minimalAPIncomeToCancelProject;
        shouldImplementNew = ratio >= minimalAPIncomePercentage;
    }

    /// <summary>
    /// Adds every setup entry whose project is already active, so those entries are not started
    /// again and can be cancelled.
    /// </summary>
    private void InitializeImplementedProjects()
    {
        PlayerPrograms programsManager = CurrentPlayer.Programs;
        for (int index = 0; index < ProjectsSetupList.Count; index++)
        {
            ProjectSettings project = ProjectsSetupList[index];
            string projectId = project.ProjectId;
            if (programsManager.IsProjectActive(projectId))
            {
                ImplementedProjectsList.Add(project);
            }
        }
    }

    /// <summary>
    /// Walks backwards so removals do not skip entries.
    /// </summary>
    private void RecalculateImplementedProjects(List<ProjectSettings> currentList)
    {
        PlayerPrograms programsManager = CurrentPlayer.Programs;
        for (int index = currentList.Count - 1; index >= 0; index--)
        {
            string projectId = currentList[index].ProjectId;
            if (!programsManager.IsProjectActive(projectId))
            {
                currentList.RemoveAt(index);
            }
        }
    }
}
