/*
 * Tracks one player's national projects and running programs. It builds a per-player Project copy
 * of each project in the global ProgramManager list, and each frame it moves running
 * ProgramInProcess entries through implementing, active and cooldown states. It also counts used
 * implementation slots against a total made of base, additional and score slots. Programs start
 * through ImplementProgram or StartProject, which charge money and action points, and stop through
 * DismistProgram, EndProject or EndProjectTree, which may refund costs. Saving writes project
 * states and running programs under indexed keys; LoadValues and LoadValuesSecondPass then apply
 * the read data to live projects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class PlayerPrograms : BaseParameter
{
    /// <summary>
    /// The order of these values matters: OnAfterModifiersCreated reads StaticModificator[0] as the
    /// base-slot modifier and StaticModificator[1] as the score-slot modifier, which matches 0 and
    /// 1 here.
    /// </summary>
    public enum Modifiers
    {
        BASE_SLOTS = 0,
        SLOTS_FOR_SCORE
    }

    #region Save keys
    //If you change.. ADD! Do not delete! (or make sure that all players have 0 of that program, or set different programSaveVersion in save file). String added should not be the same as any existing one.
    private const string PROJECTS_COUNT = "PROJECTS_COUNT";
    /// <summary>
    /// The {0} is filled with the list index. A save with 3 projects writes PROJECTS_COUNT = 3 plus
    /// PROJECT_INFO_0 to PROJECT_INFO_2, and loading reads the count first and then exactly that
    /// many keys.
    /// </summary>
    private const string PROJECT_INFO = "PROJECT_INFO_{0}";

    private const string PROGRAMS_COUNT = "PROGRAMS_COUNT";
    /// <summary>
    /// Running programs use the same count-plus-indexed-key layout as projects, under
    /// PROGRAMS_COUNT and PROGRAM_PROCESS_0, PROGRAM_PROCESS_1, and so on.
    /// </summary>
    private const string PROGRAM_PROCESS = "PROGRAM_PROCESS_{0}";

    /// <summary>
    /// Only these three slot counters are saved. BaseProjectImplementationSlots has no key and
    /// comes from ProgramManager in the main constructor.
    /// </summary>
    private const string ADDITIONAL_SLOTS = "ADDITIONAL_SLOTS";
    private const string SLOTS_IN_USE = "SLOTS_IN_USE";
    private const string SCORE_SLOTS = "SCORE_SLOTS";
    #endregion


    /// <summary>
    /// Holds every program or project that is currently implementing, active or in cooldown, and
    /// Update walks it each frame. It is not serialized as a field; SaveRunningPrograms writes it
    /// entry by entry.
    /// </summary>
    [NonSerialized]
    private List<ProgramInProcess> runningPrograms = new List<ProgramInProcess>();
    /// <summary>
    /// We need to store it in a field - as Dictionary enumeration is slow (but still faster than linear) and it is needed to be enumerated multiple time per frame, for large amounts of unique projects (EU4 has over 220 of them).
    /// Project object could change after loading the game.
    /// </summary>
    [NonSerialized]
    private List<Project> projects = new List<Project>();
    /// <summary>
    /// Name lookup for the same Project objects held in projects. Both are filled together in the
    /// main constructor and cleared together in ClearReferences. Only the main constructor creates
    /// this dictionary.
    /// </summary>
    [NonSerialized]
    private Dictionary<string, Project> projectsDictionary;

    /// <summary>
    /// Removals are collected here and applied after Update's loop, so runningPrograms is not
    /// shrunk while it is being indexed. Entries enqueued by DismistProgram or AddProgramToRemove
    /// leave the list at the end of the next Update.
    /// </summary>
    [NonSerialized]
    private Queue<ProgramInProcess> programsToRemove = new Queue<ProgramInProcess>();

    /// <summary>
    /// Putting NonSerialized on the backing field keeps subscriber delegates out of the serialized
    /// data for this object.
    /// </summary>
    [field: NonSerialized]
    public event Action<Project> OnProjectChange;
    [field: NonSerialized]
    public event Action<Program> OnProgramChange;

    /// <summary>
    /// Returns the live list, not a copy, so any change a caller makes is seen by Update and by
    /// saving.
    /// </summary>
    public List<ProgramInProcess> RunningPrograms
    {
        get { return runningPrograms; }
    }

    public List<Project> Projects
    {
        get { return projects; }
    }

    public Dictionary<string, Project> ProjectsDictionary
    {
        get
        {
            return projectsDictionary;
        }
        private set
        {
            projectsDictionary = value;
        }
    }

    #region ProjectImplementationSlots
    private int additionalProjectImplementationSlots;
    private int projectImplementationScoreSlots;
    private int projectImplementationSlotsInUse;

    /// <summary>
    /// Set once in the main constructor from ProgramManager.BaseImplementationSlots.
    /// </summary>
    public int BaseProjectImplementationSlots { get; private set; }
    
    /// <summary>
    /// Goes up when a project or an industry program starts, and down when it finishes implementing
    /// or is dismissed.
    /// </summary>
    public int ProjectImplementationSlotsInUse
    {
        get { return projectImplementationSlotsInUse; }
    }

    public int AdditionalProjectImplementationSlots
    {
        get { return additionalProjectImplementationSlots; }
        set { additionalProjectImplementationSlots = value; }
    }

    /// <summary>
    /// Assigning a project name activates that project at once through UnlockProjectOnStart with
    /// ignoreIfImplemented true, so a project that is already Active is not applied again. The
    /// private getter returns no stored value.
    /// </summary>
    public string ImplementProject
    {
        private get { return string.Empty; }
        set { UnlockProjectOnStart(value, true); }
    }

    /// <summary>
    /// Sum of the three slot sources. For example, base 2, additional 1 and score 1 give 4 slots;
    /// with 3 in use, AvailableSlots is 1. The setter ignores its value.
    /// </summary>
    public int TotalProjectImplementationSlots
    {
        get
        {
            return BaseProjectImplementationSlots + AdditionalProjectImplementationSlots + ProjectImplementationScoreSlots;
        }
        private set
        {
        }
    }

    public int ProjectImplementationScoreSlots
    {
        get { return projectImplementationScoreSlots; }
        private set { projectImplementationScoreSlots = value; }
    }
    #endregion

    /// <summary>
    /// Nothing clamps this value, so if the in-use count exceeds the total, the result is negative.
    /// </summary>
    public int AvailableSlots
    {
        get { return TotalProjectImplementationSlots - ProjectImplementationSlotsInUse; }
    }
    /// <summary>
    /// Raw ProjectInfo records read by the deserialization constructor. LoadValues on a live
    /// instance reads them from playerSource.Programs and applies them to real Project objects.
    /// </summary>
    [NonSerialized]
    private List<ProjectInfo> deserializedProjects = new List<ProjectInfo>();
    public List<ProjectInfo> DeserializedProjects
    {
        get
        {
            return deserializedProjects;
        }
        private set
        {
            deserializedProjects = value;
        }
    }
    /// <summary>
    /// Both modifiers are assigned in OnAfterModifiersCreated. ScoreSlotsModifier converts raw
    /// values passed to SetProjectImplementationSlotsForScore.
    /// </summary>
    private ParameterModifier BaseSlotsModifier { get; set; }
    public ParameterModifier ScoreSlotsModifier { get; private set; }

    public override Type ModifierTypes { get { return typeof(Modifiers); } }

    public LanguageManager Localizer { get; private set; }

    #region Unique Project Popup Localization Text
    private string UniqueProjectPopupTitle { get; set; }
    private string UniqueProjectSomeoneElseKey { get; set; }
    private string UniqueProjectSuccessKey { get; set; }
    #endregion

    public PlayerPrograms(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) : base(mappingType, owner)
    {
        // Without a GlobalManager the constructor stops here. Only the field initializers have
        // run, so ProjectsDictionary stays null, there is no unique-project subscription and no
        // localization.
        if (GlobalManager.Instance == null)
        {
            return;
        }

        ProjectsDictionary = new Dictionary<string, Project>();
        ProgramManager progMan = GlobalManager.Instance.programs;
        // The manager's event keeps a reference to this object until ReleaseManager unsubscribes
        // it.
        progMan.OnUniqueProjectImplemented += OnUniqueAlreadyImplemented;
        BaseProjectImplementationSlots = progMan.BaseImplementationSlots;
        projectImplementationSlotsInUse = 0;

        LoadLocalization();

        // Each global project gets a per-player Project copy with its localization loaded. A name
        // that is already in the dictionary is skipped, so the first project with a given name
        // wins.
        for (int i = 0; i < progMan.Projects.Count; ++i)
        {
            Project tmp = progMan.Projects[i];
            Project project;
            string key = tmp.Name;
            if (!ProjectsDictionary.TryGetValue(key, out project))
            {
                project = new Project(Owner, tmp);
                project.LoadLocalization();
                Projects.Add(project);
                ProjectsDictionary.Add(project.Name, project);
            }
        }

        // This runs as a second loop because LockAferStart and FillProjectsDependencies both
        // receive this object, and its Projects and ProjectsDictionary are only complete once the
        // first loop has finished.
        for (int i = 0; i < Projects.Count; ++i)
        {
            Project item = Projects[i];
            item.LockAferStart(this);
            item.FillProjectsDependencies(this);
        }
    }

    /// <summary>
    /// Reads only the raw saved data; no Project objects are built here. The data is applied to a
    /// live instance later, through LoadValues.
    /// </summary>
    public PlayerPrograms(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        LoadProjects(info);
        LoadRunningPrograms(info);

        AdditionalProjectImplementationSlots = (int)info.GetValue(ADDITIONAL_SLOTS, typeof(int));
        ProjectImplementationScoreSlots = (int)info.GetValue(SCORE_SLOTS, typeof(int));
        projectImplementationSlotsInUse = (int)info.GetValue(SLOTS_IN_USE, typeof(int));
    }

    public void ClearReferences()
    {
        for (int i = 0; i < Projects.Count; ++i)
        {
            Projects[i] = null;
        }

        Projects.Clear();

        ProjectsDictionary.Clear();
    }

    public void Update()
    {
        int i = 0;
        // The time is read once, so every program in this pass is compared against the same
        // moment.
        int time = GlobalManager.Instance.timer.GetCurentTime();

        // Achievement checks run only for a human owner, and only when an achievements manager
        // exists.
        bool localPlayerOwns = (Owner != null) && (Owner.IsHumanPlayer) && (AchievementsManagerInstance != null);
        bool checkActiveProjects = false;
        bool checkUniqueProjects = false;

        for (i = 0; i < runningPrograms.Count; ++i)
        {
            ProgramInProcess program = runningPrograms[i];
            bool isIndustryProgram = program.CurrentProgram.IsIndustryProgram;

            switch (program.State)
            {
                // The comparison is strict. With TimeWhenActive 100, time 100 still runs
                // OnInplementationStep, and activation happens at 101. Only projects and industry
                // programs release their slot and leave the running list here; other programs stay
                // in it.
                case Program.ProgramState.Inplementing:
                    {
                        // Implementation time in past - move program to active.
                        if (time > program.TimeWhenActive)
                        {
                            program.OnActivation(false, false, false);
                            if (program.CurrentProgram.IsProject || isIndustryProgram)
                            {
                                projectImplementationSlotsInUse--;
                                programsToRemove.Enqueue(program);
                                NotifyStockExchange(program.CurrentProgram);
                                NotifyProjectChange(program.CurrentProgram);
                                checkActiveProjects = true;

                                if (program.CurrentProgram.IsProject)
                                {
                                    Project currentProject = program.CurrentProgram as Project;
                                    if (currentProject != null && currentProject.IsUnique)
                                    {
                                        checkUniqueProjects = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            program.OnInplementationStep();
                        }
                        break;
                    }
                case Program.ProgramState.Active:
                    {
                        // StayForever programs are never ended here. Other programs end once time
                        // passes TimeWhenEnd; until then OnNeutralize runs every frame.
                        if (!program.CurrentProgram.StayForever)
                        {
                            // Time to move program to cooldown.
                            if (time > program.TimeWhenEnd)
                            {
                                program.OnEnd();
                            }
                            //Still active.
                            else
                            {
                                program.OnNeutralize();
                            }
                        }
                        break;
                    }
                case Program.ProgramState.Cooldown:
                    {
                        // Uses >= rather than >, so a cooldown ending at 200 finishes when time is
                        // exactly 200. A finished entry is queued for removal, and only projects
                        // notify listeners.
                        if (time >= program.TimeWhenCooldownEnd)
                        {
                            program.OnCooldownEnd();
                            programsToRemove.Enqueue(program);
                            if (program.CurrentProgram.IsProject)
                            {
                                NotifyProjectChange(program.CurrentProgram);
                            }
                        }
                        else
                        {
                            program.OnCooldownStep();
                        }
                        break;
                    }
                default: break;
            }
        }

        // The achievement lists are checked once per Update, not once per finished program.
        if (localPlayerOwns && checkActiveProjects)
        {
            AchievementsManagerInstance.CheckAchievementsList<AchievementActiveProjects>(AchievementsManagerInstance.ActiveProjectsAchievements);

            if (checkUniqueProjects)
            {
                AchievementsManagerInstance.CheckAchievementsList<AchievementUniqueProjectsCount>(AchievementsManagerInstance.UniqueProjectsCountAchievements);
            }
        }

        while (programsToRemove.Count > 0)
        {
            ProgramInProcess prog = programsToRemove.Dequeue();
            // An industry program is removed as the first running entry with the same Type rather
            // than by reference. Other entries are removed by reference, and List.Remove does
            // nothing for an entry that is already gone.
            if (prog.CurrentProgram.IsIndustryProgram)
            {
                var programType = prog.CurrentProgram.Type;
                int index = RunningPrograms.FindIndex((ProgramInProcess obj) => obj.CurrentProgram.Type == programType);
                if (index >= 0 && RunningPrograms.Count > 0)
                {
                    RunningPrograms.RemoveAt(index);
                }
            }
            else
            {
                runningPrograms.Remove(prog);
            }
        }

        // Called at the end of every Update, but it only does work on the last day of the month.
        UpdateActiveProjectsMaintenance();
    }

    /// <summary>
    /// Drops pending removals and running entries without calling their end or cooldown callbacks
    /// and without changing the slot counts.
    /// </summary>
    public void Clear()
    {
        programsToRemove.Clear();
        runningPrograms.Clear();
    }

    public void UpdateEffectsOnProvinceChange()
    {
        for (int i = 0; i < projects.Count; ++i)
        {
            Project project = projects[i];
            // Only active projects flagged UpdateCostAfterProvinceAction are recomputed. An effect
            // is touched only when its recalculated value differs from CurrentValue.
            if (project.IsProjectActive && project.UpdateCostAfterProvinceAction)
            {
                for (int j = 0; j < project.OwnEffects.Count; ++j)
                {
                    EffectValue effect = project.OwnEffects[j];
                    float currentValue = effect.CalculateCurrentValue(Owner);
                    if (currentValue != effect.CurrentValue)
                    {
                        // ApplyEnd runs before CurrentValue is replaced, so it still sees the old
                        // value. Then ApplyStart applies the new value.
                        effect.ApplyEnd(Owner, null);
                        effect.CurrentValue = currentValue;
                        effect.ApplyStart(Owner, null, null, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Like the other GetRunningProgram overloads, this scans the list linearly and returns the
    /// first match or null.
    /// </summary>
    public ProgramInProcess GetRunningProgram(int pid, GlobalPlayer otherPlayer)
    {
        return runningPrograms.Find(prog => prog.Pid == pid && prog.OtherPlayer == otherPlayer);
    }

    public ProgramInProcess GetRunningProgram(int pid)
    {
        return runningPrograms.Find(prog => prog.Pid == pid);
    }

    /// <summary>
    /// The default target of null matches only entries that have no other player.
    /// </summary>
    public ProgramInProcess GetRunningProgram(Program.ProgramType programType, GlobalPlayer target = null)
    {
        return runningPrograms.Find(program => program != null && program.CurrentProgram.Type == programType && program.OtherPlayer == target);
    }

    public bool IsProgramRunning(GlobalPlayer target, Program.ProgramType type)
    {
        return GetRunningProgram(type, target) != null;
    }

    public bool IsProgramRuning(GlobalPlayer other, int pid)
    {
        return GetRunningProgram(pid, other) != null;
    }

    public bool IsProgramRuning(int pid)
    {
        return GetRunningProgram(pid) != null;
    }

    public Project GetProject(int pid)
    {
        // A linear scan by Pid, whereas GetProject(string) uses the dictionary; both return null
        // when nothing matches.
        return projects.Find(proj => proj.Pid == pid);
    }

    public bool IsProjectActive(int pid)
    {
        Project project = GetProject(pid);
        return project != null && project.IsProjectActive;
    }

    public Project GetProject(string id)
    {
        Project result;
        ProjectsDictionary.TryGetValue(id, out result);
        return result;
    }

    public bool IsProjectActive(string id)
    {
        Project project = GetProject(id);
        if (project != null)
        {
            return project.IsProjectActive;
        }
        return false;
    }

    public bool IsProjectImplementing(string id)
    {
        Project project = GetProject(id);
        if (project != null)
        {
            // Checks the per-player Project's own State, not the entries in the running list.
            return project.State == Program.ProgramState.Inplementing;
        }

        return false;
    }

    /// <summary>
    /// Rejects a null program, a program of the same type already running against the same player,
    /// or a shortfall in action points. Only action points are compared here.
    /// </summary>
    public bool CanImplementProgram(GlobalPlayer other, Program program)
    {
        if (program == null)
        {
            return false;
        }

        if (IsProgramRunning(other, program.Type))
        {
            return false;
        }

        if (!HaveResources(program, other))
        {
            return false;
        }

        return true;
    }

    public bool CanImplementSpyOperation(GlobalPlayer other, SpyOperation spy)
    {
        if (spy != null)
        {
            // The spy operation is asked first, with its type passed as an int, before the shared
            // running-program and action-point checks.
            if (!spy.CanBeImplement(Owner, other, (int)spy.Type))
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        if (IsProgramRunning(other, spy.Type))
        {
            return false;
        }

        if (!HaveResources(spy, other))
        {
            return false;
        }

        return true;
    }

    public bool HaveResources(Program program, GlobalPlayer targetPlayer)
    {
        return Owner.ActionPoints.ParameterValue >= program.GetOperationCostAp(Owner, targetPlayer);
    }

    public bool HaveResources(Program program)
    {
        // Same comparison as above, but it prices the program with the owner as its own target.
        return Owner.ActionPoints.ParameterValue >= program.GetOperationCostAp(Owner, Owner);
    }

    public void ImplementProgram(Program program, GlobalPlayer otherPlayer = null, PlayerProvince province = null, bool ignoreCosts = false, int customDuration = -1)
    {
        // Unless CanBeStartedMultipleTimes is set, a second start with the same Pid against the
        // same other player is ignored.
        if (!program.CanBeStartedMultipleTimes && GetRunningProgram(program.Pid, otherPlayer) != null)
        {
            return;
        }

        //Industry program may be running only once. If once already started, then ignore this op.
        if (program.IsIndustryProgram)
        {
            if (runningPrograms.Find(rProg => rProg.CurrentProgram.IsIndustryProgram) != null)
            {
                return;
            }
        }

        ProgramInProcess processProgram = new ProgramInProcess(program, Owner, otherPlayer, province);
        // The default of -1 is passed through to ProgramInProcess unchanged.
        processProgram.CustomDuration = customDuration;

        // Costs are deducted before OnStart, and ignoreCosts is also passed to OnStart. Whether
        // the funds suffice is checked in CanImplementProgram, not here.
        if (!ignoreCosts)
        {
            Owner.Economy.Money.ParameterValue -= program.GetOperationCostMoney(Owner, otherPlayer);
            Owner.ActionPoints.ParameterValue -= program.GetOperationCostAp(Owner, otherPlayer);
        }

        processProgram.OnStart(ignoreCosts);

        runningPrograms.Add(processProgram);

        // Only industry programs take a slot here; projects take theirs in StartProject.
        if (program.IsIndustryProgram)
        {
            projectImplementationSlotsInUse++;
        }

        if (OnProgramChange != null)
        {
            OnProgramChange(program);
        }
    }

    public void ImplementHiddenProgram(GlobalPlayer otherPlayer, Program program)
    {
        // Runs only programs flagged IsHiden, with no province.
        if (program != null && program.IsHiden)
        {
            ImplementProgram(program, otherPlayer, null);
        }
    }

    public void ImplememntHiddenProgram(GlobalPlayer otherPlayer, Program.ProgramType programType)
    {
        // Looks up the global program by type, then starts it through ImplementHiddenProgram.
        Program p = GlobalManager.Instance.programs.GetProgram(programType);
        if (p != null)
        {
            ImplementHiddenProgram(otherPlayer, p);
        }
    }

    public void DismistProgram(Program targetProgram, GlobalPlayer otherPlayer)
    {
        if (targetProgram == null)
        {
            return;
        }

        // An industry program is matched by Type whatever its target. Any other program is matched
        // by Pid and by the other player.
        bool resetInplemetationSlots = targetProgram.IsIndustryProgram;
        ProgramInProcess programProcess = null;
        if (!resetInplemetationSlots)
        {
            programProcess = runningPrograms.Find(program => program.CurrentProgram.Pid == targetProgram.Pid && program.OtherPlayer == otherPlayer);
        }
        else
        {
            programProcess = runningPrograms.Find(program => program.CurrentProgram.Type == targetProgram.Type);
        }

        if (programProcess != null)
        {
            // For a program that does not stay forever, a non-industry entry is queued for removal
            // and an industry entry releases its slot. A permanent program instead gets OnEnd and
            // releases a slot if it is a project or an industry program.
            if (!targetProgram.StayForever)
            {
                if (!resetInplemetationSlots)
                {
                    programsToRemove.Enqueue(programProcess);
                }
                if (resetInplemetationSlots)
                {
                    projectImplementationSlotsInUse--;
                }
            }
            else
            {
                programProcess.OnEnd();

                if (targetProgram.IsProject || resetInplemetationSlots)
                {
                    projectImplementationSlotsInUse--;
                }
            }
            //Return part of action points and money.
            if (targetProgram.IsProject == false)
            {
                float refundMultiplier = GlobalManager.Instance.programs.programDissmistRefungMultiply;
                Owner.Economy.Money.ParameterValue += (int)(targetProgram.GetOperationCostMoney(Owner, otherPlayer) * refundMultiplier);
                Owner.ActionPoints.ParameterValue += (int)(targetProgram.GetOperationCostAp(Owner, otherPlayer) * refundMultiplier);
            }
            else
            {
                Project p = (Project)programProcess.CurrentProgram;
                float refundMultiplier = GlobalManager.Instance.programs.projectInplementDissmistRefundMultiply;
                Owner.Economy.Money.ParameterValue += (int)(p.GetProjectMoneyCost(Owner) * refundMultiplier);
                Owner.ActionPoints.ParameterValue += (int)(p.GetProjectAPCost(Owner) * refundMultiplier);
            }
            // The entry is removed at once, so any copy queued above finds nothing to remove in
            // the next Update.
            programProcess.OnCooldownEnd();
            NotifyProjectChange(programProcess.CurrentProgram);
            runningPrograms.Remove(programProcess);
        }
    }

    public void AddProgramToRemove(ProgramInProcess runningProgram)
    {
        if (runningProgram != null)
        {
            // A queued entry leaves the running list at the end of the next Update.
            programsToRemove.Enqueue(runningProgram);
        }
    }

    public void VerifyProjectLog(string projectId)
    {
        // Only logs warnings and changes no state. For an active project, it warns for each
        // forbidding project that is also active and for each required project that is not active.
        Project project = GetProject(projectId);
        if (project != null && project.IsProjectActive)
        {
            string country = Owner.Country.id;

            List<string> projectsActiveList = GetProjectNamesFromList(project.ForbiddenByProjectsList, true);

            DrawLogProjects(projectId, "[{0}] project [{1}] implemented with forbidden project [{2}]", projectsActiveList);

            List<string> projectsInactiveList = GetProjectNamesFromList(project.RequiredProjectsList, false);

            DrawLogProjects(projectId, "[{0}] project [{1}] implemented without  project [{2}]", projectsInactiveList);
        }
    }

    private void UpdateActiveProjectsMaintenance(bool force = false)
    {
        GlobalManager gm = GlobalManager.Instance;
        Timer timer = gm.timer;
        // Runs on the last day of each month, or whenever force is set, as the load path does.
        // Province-dependent effects are refreshed before maintenance is updated.
        if (timer.CurrDayIsLastInTheMonth || force)
        {
            UpdateEffectsOnProvinceChange();
            for (int i = 0; i < Projects.Count; ++i)
            {
                Projects[i].UpdateProjectMaintenance();
            }
        }
    }

    private void DrawLogProjects(string projectId, string textFormat, List<string> projectsList)
    {
        string country = Owner.Country.interialName;
        foreach (var projectName in projectsList)
        {
            // Writes one warning per name, with country, project id and project name filling {0},
            // {1} and {2}.
            UnityEngine.Debug.LogWarningFormat(textFormat, country, projectId, projectName);
        }
    }

    private List<string> GetProjectNamesFromList(List<Project> projectsList, bool active)
    {
        List<string> result = new List<string>();
        foreach (Project p in projectsList)
        {
            // Keeps the projects whose active flag equals the active argument.
            if (p.IsProjectActive == active)
            {
                result.Add(p.Definition.name);
            }
        }
        return result;
    }

    public void UnlockProjectOnStart(string projectId, bool ignoreIfImplemented = false)
    {
        // Resolves the global project by name, then finds the per-player copy by its Pid.
        Project definition = GlobalManager.Instance.programs.GetProjectFromName(projectId);
        if (definition != null)
        {
            Project p = GetProject(definition.Pid);
            if (p != null)
            {
                // Activates the project directly: it charges no cost, takes no slot and adds no
                // running entry. With ignoreIfImplemented false, a project that is already Active
                // gets its effects applied again.
                if (!ignoreIfImplemented || p.State != Program.ProgramState.Active)
                {
                    p.State = Program.ProgramState.Active;
                    p.AfterActivity(Owner);
                    p.ApplyEffects(Owner, true, false);
                    NotifyProjectChange(p);
                }
            }
        }
    }

    public int GetProjectImplementationTime(Program project)
    {
        if (project.IsProject)
        {
            // The HDI curve gives the fraction of time to remove. With InplementationTime 30 and a
            // curve value of 0.2, RoundToInt(6) = 6 is removed, giving 24. A value of 1.5 would
            // give -15, which the clamp raises to 0.
            float mod = GlobalManager.Instance.programs.ProjectImplementationTimeModifierToHDI.Evaluate(Owner.Economy.HDI.HdiLevel);
            int time = project.InplementationTime;
            int timeToSubstract = UnityEngine.Mathf.RoundToInt(time * mod);
            time -= timeToSubstract;
            time = UnityEngine.Mathf.Clamp(time, 0, int.MaxValue);
            return time;
        }

        // Anything that is not a project keeps its raw implementation time.
        return project.InplementationTime;
    }

    public bool StartProject(Project projectToActive)
    {
        Project project = GetProject(projectToActive.Pid);
        bool result = false;
        if (project != null)
        {
            // The result starts as the current active flag, so an already active project returns
            // true even if nothing starts.
            result = project.IsProjectActive;
            if (project.IsProjectReadyToActivation)
            {
                // A project starts only when it is ready and either has an active parent or is an
                // industry program. Starting takes a slot, links RunningProject, charges money and
                // action points, calls OnStart and adds the entry to the running list.
                if (project.HaveActiveParent() || project.IsIndustryProgram)
                {
                    ProgramInProcess progInPro = new ProgramInProcess(project, Owner, null, null);
                    projectImplementationSlotsInUse++;
                    project.RunningProject = progInPro;
                    Owner.Economy.Money.ParameterValue -= project.GetProjectMoneyCost(Owner);
                    Owner.ActionPoints.ParameterValue -= project.GetProjectAPCost(Owner);
                    progInPro.OnStart(false);
                    runningPrograms.Add(progInPro);
                    result = true;
                    if (OnProjectChange != null)
                    {
                        OnProjectChange(project);
                    }
                }

            }
        }
        return result;
    }

    public void EndProjectTree(string projectName)
    {
        Project project = GetProject(projectName);
        if (project != null)
        {
            EndProjectTree(project.Pid);
        }
    }

    public void EndProjectTree(int projectPid)
    {
        Project parentProject = GetProject(projectPid);

        // Runs before the active check, so entries still implementing are dismissed even when the
        // project itself is inactive. A null project does nothing there.
        CloseRunningProjects(parentProject);

        if (parentProject == null || !parentProject.IsProjectActive)
        {
            return;
        }

        // Recursion is depth-first, so every child tree ends before its parent, and the recursion
        // is as deep as the project tree.
        foreach (var childsPid in parentProject.ProjectChilds)
        {
            EndProjectTree(childsPid);
        }

        EndProject(parentProject);
    }

    public void EndProject(Project runningProject)
    {
        Project _proj = GetProject(runningProject.Pid);
        if (_proj != null && _proj.IsProjectActive)
        {
            // Ending an active project creates a new running entry and calls OnEnd on it; adding
            // it to the list lets Update carry it through cooldown. The project's definition is
            // then removed from ProgramManager.UniqueProjects if it is present.
            ProgramInProcess program = new ProgramInProcess(_proj, Owner, null, null);
            _proj.RunningProject = program;
            program.OnEnd();
            runningPrograms.Add(program);
            Owner.Economy.StockExchange.CloseStockExchangeIfProjectsMissing();
            NotifyProjectChange(_proj);

            GlobalPlayer dummyPlayer;
            if (GlobalManager.Instance.programs.UniqueProjects.TryGetValue(_proj.Definition, out dummyPlayer))
            {
                GlobalManager.Instance.programs.UniqueProjects.Remove(_proj.Definition);
            }
        }
    }

    public void SetProjectImplementationSlotsForScore(int newValue)
    {
        // The raw value is converted through the score modifier, and the stored result feeds
        // TotalProjectImplementationSlots.
        ProjectImplementationScoreSlots = SetModifierValue(newValue, ScoreSlotsModifier);
    }

    public void ReleaseManager()
    {
        if (GlobalManager.Instance != null)
        {
            // Undoes the subscription made in the main constructor. The null check lets this run
            // after the manager is gone.
            GlobalManager.Instance.programs.OnUniqueProjectImplemented -= OnUniqueAlreadyImplemented;
        }
    }

    protected override void OnAfterModifiersCreated()
    {
        BaseSlotsModifier = StaticModificator[0];
        ScoreSlotsModifier = StaticModificator[1];
        // The score-slot modifier starts at 0 and only changes through
        // SetProjectImplementationSlotsForScore.
        SetModifierValue(0, ScoreSlotsModifier);
    }

    /// <summary>
    /// Collects projects found Active with a RunningProject during LoadDeserializedProjects.
    /// ClearRunningProjectsAfterLoad unlinks those whose running entry no longer exists.
    /// </summary>
    List<ProgramInProcess> ProcessListToCleanAfterLoad { get; set; }

    #region Serialization
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // The keys written here must match the ones the deserialization constructor reads.
        base.GetObjectData(info, context);

        SaveProjects(info);
        SaveRunningPrograms(info);

        info.AddValue(ADDITIONAL_SLOTS, AdditionalProjectImplementationSlots);
        info.AddValue(SCORE_SLOTS, ProjectImplementationScoreSlots);
        info.AddValue(SLOTS_IN_USE, ProjectImplementationSlotsInUse);
    }

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        // Order matters. The first project pass runs first, then the running list is replaced, and
        // then the stale-link cleanup uses the list that the first pass collected. Slot counters
        // are copied last.
        base.LoadValues(playerSource);

        PlayerPrograms programs = playerSource.Programs;
        LoadDeserializedProjects(programs.DeserializedProjects, false);
        LoadDeserializedPrograms(programs.RunningPrograms);
        ClearRunningProjectsAfterLoad();

        AdditionalProjectImplementationSlots = programs.AdditionalProjectImplementationSlots;
        ProjectImplementationScoreSlots = programs.ProjectImplementationScoreSlots;
        projectImplementationSlotsInUse = programs.ProjectImplementationSlotsInUse;
    }

    public void LoadValuesSecondPass(GlobalPlayerDefinition playerSource)
    {
        PlayerPrograms programs = playerSource.Programs;
        // Handles only the UpdateCostAfterProvinceAction projects that the first pass skipped; the
        // flag splits projects between the two passes.
        LoadDeserializedProjects(programs.DeserializedProjects, true);
    }

    private void LoadDeserializedProjects(List<ProjectInfo> infoList, bool second)
    {
        // Recreated on each call, so the second pass replaces the list collected by the first.
        ProcessListToCleanAfterLoad = new List<ProgramInProcess>();
        foreach (var info in infoList)
        {
            Project project = GetProject(info.ProjectName);
            if (project == null)
            {
                continue;
            }

            if ((!second && project.UpdateCostAfterProvinceAction) || (second && !project.UpdateCostAfterProvinceAction))
            {
                continue;
            }

            // If the save says Active and the live project is not, the project is activated and
            // its effects applied. If it is active and the save says Ready or Disable, ApplyEnd
            // runs. In every case State is then overwritten with the saved value, including
            // Inplementing or Cooldown, which apply no effects here.
            Program.ProgramState newState = info.State;
            bool toDisable = newState == Program.ProgramState.Ready || newState == Program.ProgramState.Disable;
            if (newState == Program.ProgramState.Active && !project.IsProjectActive)
            {
                project.State = Program.ProgramState.Active;
                project.AfterActivity(Owner);
                project.ApplyEffects(Owner, true, false);
                NotifyProjectChange(project);
            }
            else if (project.IsProjectActive && toDisable)
            {
                project.ApplyEnd(Owner);
                NotifyProjectChange(project);
            }
            project.State = newState;

            if (project.State == Program.ProgramState.Active
                && project.RunningProject != null)
            {
                ProcessListToCleanAfterLoad.Add(project.RunningProject);
            }

        }
        // Forced, so maintenance and province-dependent effects are recomputed right after loading
        // instead of at month end.
        UpdateActiveProjectsMaintenance(true);
    }

    private void ClearRunningProjectsAfterLoad()
    {
        // Null until LoadDeserializedProjects has run at least once.
        if (ProcessListToCleanAfterLoad == null)
        {
            return;
        }

        for (int i = 0; i < ProcessListToCleanAfterLoad.Count; ++i)
        {
            var prog = ProcessListToCleanAfterLoad[i];
            // Looks for a running entry of the same type whose other player is Owner; if there is
            // none, the project's RunningProject link is cleared.
            ProgramInProcess programInPerogress = GetRunningProgram(prog.CurrentProgram.Type, Owner);
            if (programInPerogress == null)
            {
                Project tmpProject = (Project)prog.CurrentProgram;
                tmpProject.RunningProject = null;
            }
        }

        ProcessListToCleanAfterLoad.Clear();
    }

    private void LoadDeserializedPrograms(List<ProgramInProcess> processList)
    {
        // Walks backwards so RemoveAt does not shift entries that are still to be visited. Each
        // removed entry is flagged with RemoveNotification first.
        for (int i = RunningPrograms.Count - 1; i >= 0; --i)
        {
            RunningPrograms[i].RemoveNotification = true;
            RunningPrograms.RemoveAt(i);
        }
        // Each loaded entry is rebound to the owner, has its effects copied and is restarted with
        // the load flag, then added to the list. Project entries also copy their state into the
        // Project and link RunningProject. Active entries are re-activated.
        foreach (ProgramInProcess program in processList)
        {
            program.LoadAfterDeserialization(Owner);
            program.CopyEffects();
            program.CurrentProgram.OnStart(program, true);
            RunningPrograms.Add(program);

            Program p = program.CurrentProgram;
            if (p.IsProject)
            {
                Project tmpProj = (Project)p;
                tmpProj.State = program.State;
                tmpProj.RunningProject = program;
            }

            if (program.State == Program.ProgramState.Active)
            {
                program.OnActivation(true, true, true);
            }
        }
    }

    private void LoadRunningPrograms(SerializationInfo info)
    {
        // SerializationInfo.GetValue throws a SerializationException if a key is missing, so the
        // count must match the indexed keys that were written.
        int count = (int)info.GetValue(PROGRAMS_COUNT, typeof(int));
        runningPrograms.Clear();
        for (int i = 0; i < count; ++i)
        {
            ProgramInProcess program = (ProgramInProcess)info.GetValue(String.Format(PROGRAM_PROCESS, i.ToString()), typeof(ProgramInProcess));
            RunningPrograms.Add(program);
        }
    }

    private void LoadProjects(SerializationInfo info)
    {
        int count = (int)info.GetValue(PROJECTS_COUNT, typeof(int));
        DeserializedProjects.Clear();
        for (int i = 0; i < count; ++i)
        {
            ProjectInfo pinfo = (ProjectInfo)info.GetValue(String.Format(PROJECT_INFO, i.ToString()), typeof(ProjectInfo));
            DeserializedProjects.Add(pinfo);
        }
    }

    private void SaveRunningPrograms(SerializationInfo info)
    {
        int count = RunningPrograms.Count;
        info.AddValue(PROGRAMS_COUNT, count);
        for (int i = 0; i < count; ++i)
        {
            ProgramInProcess program = RunningPrograms[i];
            info.AddValue(String.Format(PROGRAM_PROCESS, i.ToString()), program);
        }
    }

    private void SaveProjects(SerializationInfo info)
    {
        // Saves only the name, state and maintenance money and action points for each project. The
        // per-player Project objects are rebuilt from ProgramManager on load.
        int count = Projects.Count;
        info.AddValue(PROJECTS_COUNT, count);
        for (int i = 0; i < count; ++i)
        {
            Project project = Projects[i];
            ProjectInfo pinfo = new ProjectInfo(project.Name, project.State, project.CurrentMaintenanceMoney, project.CurrentMaintenanceAP);
            info.AddValue(String.Format(PROJECT_INFO, i.ToString()), pinfo);
        }
    }

    /// <summary>
    /// A plain record for one project's saved state. Its key constants must match between
    /// GetObjectData and the serialization constructor.
    /// </summary>
    [Serializable]
    public class ProjectInfo : ISerializable
    {
        private const string PROJECT_NAME = "PROJECT_NAME";
        private const string PROJECT_STATE = "PROJECT_STATE";
        private const string PROJECT_MAINTENANCE_MONEY = "PROJECT_MAINTENANCE_MONEY";
        private const string PROJECT_MAINTENANCE_AP = "PROJECT_MAINTENANCE_AP";

        public string ProjectName { get; private set; }
        public Program.ProgramState State { get; private set; }
        public int CurrentMaintenanceMoney { get; private set; }
        public int CurrentMaintenanceAP { get; private set; }

        public ProjectInfo(string projectName, Program.ProgramState state, int currentMaintenanceMoney, int currentMaintenanceAP)
        {
            ProjectName = projectName;
            State = state;
            CurrentMaintenanceMoney = currentMaintenanceMoney;
            CurrentMaintenanceAP = currentMaintenanceAP;
        }

        public ProjectInfo(SerializationInfo info, StreamingContext context)
        {
            ProjectName = info.GetString(PROJECT_NAME);
            State = (Program.ProgramState)info.GetValue(PROJECT_STATE, typeof(Program.ProgramState));
            CurrentMaintenanceMoney = info.GetInt32(PROJECT_MAINTENANCE_MONEY);
            CurrentMaintenanceAP = info.GetInt32(PROJECT_MAINTENANCE_AP);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(PROJECT_NAME, ProjectName);
            info.AddValue(PROJECT_STATE, State);
            info.AddValue(PROJECT_MAINTENANCE_MONEY, CurrentMaintenanceMoney);
            info.AddValue(PROJECT_MAINTENANCE_AP, CurrentMaintenanceAP);
        }
    }
    #endregion

    #region Unique Projects
    private void OnUniqueAlreadyImplemented(ProjectDefinition uniqueDefinition, GlobalPlayer player)
    {
        bool isLocalPlayer = (GlobalManager.Instance.Player == Owner);
        string message;
        string projectInterialName = Localizer.GetValue(uniqueDefinition.displayNameLocKey);
        string playerName = Localizer.GetValue(player.Country.localzationKey);
        UiPopup popup = UnityUiRoot.Instance.PopupWindow;

        // Nothing needs doing when the owner is the player who implemented the project.
        if (player == Owner)
        {
            return;
        }
        // Only the first matching entry is dismissed. DismistProgram removes that entry from
        // RunningPrograms, and the break stops the loop from continuing over the changed list.
        for (int i = 0; i < RunningPrograms.Count; ++i)
        {
            ProgramInProcess currentProgram = RunningPrograms[i];
            if (currentProgram.CurrentProgram.IsProject)
            {
                Project project = (currentProgram.CurrentProgram as Project);
                if (project.IsUnique && project.Definition == uniqueDefinition)
                {
                    DismistProgram(currentProgram.CurrentProgram, currentProgram.OtherPlayer);
                    break;
                }
            }
        }

        // The popup is shown only when this object's owner is the local player. The player name
        // fills {0} and the project name fills {1}.
        if (isLocalPlayer)
        {
            message = string.Format(UniqueProjectSomeoneElseKey, playerName, projectInterialName);
            popup.ShowOkPopup(null, UniqueProjectPopupTitle, message, UiPopupSetupManager.PopupType.uniqueProjectOther, true, uniqueDefinition.iconSprite, null);
        }
    }
    #endregion

    private void NotifyProjectChange(Program program)
    {
        // A null program is ignored. Projects go to OnProjectChange, and other programs go to
        // OnProgramChange.
        if (program != null)
        {
            if (program.IsProject)
            {
                NotifyProjectChange(program as Project);
            }
            else if (OnProgramChange != null)
            {
                OnProgramChange.Invoke(program);
            }
        }
    }

    private void NotifyProjectChange(Project project)
    {
        if (OnProjectChange != null && project != null)
        {
            OnProjectChange(project);
        }
    }

    private void NotifyStockExchange(Program currentProgram)
    {
        PlayerStockExchange es = Owner.Economy.StockExchange;
        // The window is refreshed only for a human owner whose exchange is closed, when the
        // program's name is one of the exchange's required projects and the window is visible.
        if (Owner.IsHumanPlayer && !es.IsStockExchangeOpen && es.StockManager.RequiredProjects.Contains(currentProgram.Name))
        {
            UiStockExchangeWindow seWindow = UnityUiRoot.Instance.StockExchangeWindow;
            if (seWindow.IsWindowVisible)
            {
                seWindow.UpdateViews();
            }
        }
    }

    public void CloseRunningProjects(Project projectToDisable)
    {
        if (projectToDisable != null)
        {
            // Walks backwards because DismistProgram removes entries from RunningPrograms during
            // the loop. Only entries still implementing, with the same ProgramId, are dismissed.
            for (int i = RunningPrograms.Count - 1; i >= 0; --i)
            {
                ProgramInProcess running = RunningPrograms[i];
                if (running.State == Program.ProgramState.Inplementing
                    && running.CurrentProgram.ProgramId == projectToDisable.ProgramId)
                {
                    DismistProgram(running.CurrentProgram, running.OtherPlayer);
                }
            }
        }
    }

    private void LoadLocalization()
    {
        // Localized popup text is read once at construction and stored. OnUniqueAlreadyImplemented
        // later uses the stored strings.
        Localizer = LanguageManager.Instance;
        NationalProjectsList list = GlobalManager.Instance.Scenario.projectsAsset.NationalProjects;
        UniqueProjectPopupTitle = Localizer.GetValue(list.UniqueProjectPopupTitle);
        UniqueProjectSomeoneElseKey = Localizer.GetValue(list.UniqueProjectImplementedByOther);
        UniqueProjectSuccessKey = Localizer.GetValue(list.UniqueProjectImplementedSuccess);
    }
}
