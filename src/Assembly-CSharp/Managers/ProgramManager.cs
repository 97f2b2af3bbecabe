/*
 * Holds the program, spy operation and project definitions, and is the entry point that UI and AI
 * code call to look them up, open confirmation popups and start or end them for a player. OnStart
 * must run first: it creates the unique-project registry and assigns each program and spy
 * operation the Pid that the int-based getters search by. The Show*Window methods check
 * eligibility, load the shared program window and pass it a callback that acts only if resources
 * sufficed when the window opened. The actual state change always goes through the player's
 * Programs component. Unique projects are recorded per definition, so only the first player to
 * implement one claims it and listeners hear of it once.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using System;

//! Manager Class for Programs in game
public class ProgramManager : MonoBehaviour, iSaver
{
    /// <summary>
    /// Public id ranges; within this class only SpyOpertionOffset below is applied.
    /// </summary>
    public const int ProjectStartOffset = 2000;
    public const int ProjectMaxPerCategory = 500;

    /// <summary>
    /// Added to a spy operation's Type in OnStart to form its Pid, keeping spy Pids apart from
    /// program Pids, which equal Type directly; e.g. Type 3 gives spy Pid 1503 but program Pid 3.
    /// </summary>
    public const int SpyOpertionOffset = 1500;

    [SerializeField]
    private Sprite noEffectInProjectIcon;

    /// <summary>
    /// Exposed read-only through the property below; nothing in this class evaluates it.
    /// </summary>
    [SerializeField] // AnimationCurve is serializable since Unity 5.
    private AnimationCurve projectImplementationTimeModifierToHDI = new AnimationCurve();
    public AnimationCurve ProjectImplementationTimeModifierToHDI { get { return projectImplementationTimeModifierToHDI; } }

    //!Needed if mod controler want to make diferent procentage of dissmist refund refund
    public float programDissmistRefungMultiply = 1f;

    /// <summary>
    /// Like the multiplier above, each defaults to 1 so the refund is unchanged, with separate
    /// factors for projects being implemented, active projects and unit build programs; none is
    /// read within this class.
    /// </summary>
    public float projectInplementDissmistRefundMultiply = 1f;

    public float projectActiveDissmisRefungMultiply = 1f;

    public float unitBuildProgramDissmistRefundMultiply = 1f;

    [SerializeField]
    private string spyOperationFailedTitleKey = "SPY_OPERATION_FAIL";
    public string SpyOperationFailedTitleKey { get { return spyOperationFailedTitleKey; } }

    [SerializeField]
    private string playerSpyOperationFailMessageKey = "SPY_OPERATION_PLAYER_FAIL";
    public string PlayerSpyOperationFailMessageKey { get { return playerSpyOperationFailMessageKey; } }

    [SerializeField]
    private string spyOperationFailAgainstPlayerMessageKey = "SPY_OPERATION_AGAINST_HUMAN_FAIL";
    public string SpyOperationFailAgainstPlayerMessageKey { get { return spyOperationFailAgainstPlayerMessageKey; } }

    // number of day untill AI stop starting new Spy Mission
    [SerializeField]
    private int latestDayToStartSpyByAI = 100;
    /// <summary>
    /// The setter lets other code move the cutoff at runtime.
    /// </summary>
    public int LatestDayToStartSpyByAI { get { return latestDayToStartSpyByAI; } set { latestDayToStartSpyByAI = value; } }

    /// <summary>
    /// Any Pid stored in the serialized data is overwritten in OnStart, so lookups rely on the
    /// Type-derived value.
    /// </summary>
    [HideInInspector][SerializeField]
    private List<Program> programs = new List<Program>();
    public int BaseImplementationSlots { get; set; }
    public List<Program> Programs
    {
        get { return programs; }
    }

    [HideInInspector][SerializeField]
    private List<SpyOperation> spyOperations = new List<SpyOperation>();
    public List<SpyOperation> SpyOperations
    {
        get { return spyOperations; }
        // Replacing the list after OnStart leaves the new entries with whatever Pid they carry,
        // since Pids are assigned only in OnStart.
        set { spyOperations = value; }
    }

    /// <summary>
    /// Not serialized, unlike the two lists above, so GetProject and GetProjectFromName find
    /// nothing until entries are added to it.
    /// </summary>
    private List<Project> projects = new List<Project>();
    public List<Project> Projects
    {
        get { return projects; }
    }

    // additional percentage needed to complete a mission in a culturally dissimilar province
    public int additionalPercentageForCulture = 10;

    /// <summary>
    /// Raised from UniqueProjectImplemented only for the first player to implement a given unique
    /// definition.
    /// </summary>
    public event Action<ProjectDefinition, GlobalPlayer> OnUniqueProjectImplemented;
    /// <summary>
    /// Maps a unique project definition to the player who implemented it first. It stays null until
    /// OnStart, so the unique-project methods throw if called earlier.
    /// </summary>
    public Dictionary<ProjectDefinition, GlobalPlayer> UniqueProjects { get; set; }

    [Header("SpyDisableStock HACK [mantis request 0005988]")]
    [SerializeField]
    private string spyDisableStockSuccessKey = string.Empty;
    public string SpyDisableStockSuccessKey { get { return spyDisableStockSuccessKey; } }

    [SerializeField]
    private string spyDisableStockFailKey = string.Empty;
    public string SpyDisableStockFailKey { get { return spyDisableStockFailKey; } }

    #region Project Servise Method

    public Sprite NoEffectInProjectIcon { get { return noEffectInProjectIcon; } }

    /// <summary>
    /// Must run before any Pid-based lookup, because Pids are assigned here.
    /// </summary>
    public void OnStart()
    {
        UniqueProjects = new Dictionary<ProjectDefinition, GlobalPlayer>();

        for (int i = 0; i < programs.Count; i++)
        {
            Program prog = programs[i];
            prog.LoadLocalization();
            // The Pid equals the enum value, so GetProgram(int) and GetProgram(ProgramType) return
            // the same entry for matching values.
            prog.Pid = (int)programs[i].Type;
        }

        for (int j = 0; j < spyOperations.Count; j++)
        {
            spyOperations[j].LoadLocalization();
            spyOperations[j].Pid = SpyOpertionOffset + (int)spyOperations[j].Type;
        }
    }

    /// <summary>
    /// First come, first served: a later player implementing the same unique definition neither
    /// replaces the recorded owner nor raises the event again.
    /// </summary>
    public void UniqueProjectImplemented(GlobalPlayer player, Project project)
    {
        if (!project.IsUnique)
            return;

        GlobalPlayer inDict;
        UniqueProjects.TryGetValue(project.Definition, out inDict);
        // The definition is already claimed, so this returns before Add, which would otherwise
        // throw on the duplicate key.
        if (inDict != null)
        {
            return;
        }

        UniqueProjects.Add(project.Definition, player);
        if (OnUniqueProjectImplemented != null)
            OnUniqueProjectImplemented(project.Definition, player);


    }

    /// <summary>
    /// Non-unique projects are always available; a unique one is available only while no player is
    /// recorded for its definition.
    /// </summary>
    public bool IsUniqueProjectAvailable(Project project)
    {
        if (!project.IsUnique)
            return true;

        GlobalPlayer inDict;
        UniqueProjects.TryGetValue(project.Definition, out inDict);
        return inDict == null;
    }

    #endregion


    #region Getters

    public Program GetProgram(Program.ProgramType programType)
    {
        // List.Find returns the first match, or null when no program has this type.
        return programs.Find((Program currentProgram) => { return currentProgram.Type == programType; });
    }

    public Program GetProgram(int pid)
    {
        return programs.Find((Program currentProgram) => { return currentProgram.Pid == pid; });
    }

    public SpyOperation GetSpyOperation(int pid)
    {
        // Callers pass the id without the offset. Passing a full spy Pid, e.g. 1503, searches for
        // 3003 and returns null.
        pid += SpyOpertionOffset; // pid of spy operations before saving is withou offset 
        return spyOperations.Find((SpyOperation currentOperation) => { return currentOperation.Pid == pid; });
    }

    public SpyOperation GetSpyOperation(Program.ProgramType type)
    {
        return spyOperations.Find((SpyOperation currentOperation) => { return currentOperation.Type == type; });
    }

    public Project GetProject(int pid)
    {
        return Projects.Find((Project currentProject) => { return currentProject.Pid == pid; });
    }

    public Project GetProjectFromName(string id)
    {
        return Projects.Find((Project currentProject) => { return currentProject.Name == id; });
    }

    public ProgramInProcess GetRunningProgram(GlobalPlayer player, GlobalPlayer otherPlayer, int pid)
    {
        return player.Programs.GetRunningProgram(pid, otherPlayer);
    }

    public ProgramInProcess GetRunningProgram(GlobalPlayer player, int pid)
    {
        return player.Programs.GetRunningProgram(pid);
    }

    public bool IsProgramRuning(GlobalPlayer player,GlobalPlayer other, int pid)
    {
        return player.Programs.IsProgramRuning(other, pid);
    }

    public bool IsProgramRuning(GlobalPlayer player, int pid)
    {
        return player.Programs.IsProgramRuning(pid);
    }

    /// <summary>
    /// The chance of success is the complement of the failure chance; e.g. a 30 failure chance
    /// gives 70, and an unknown pid gives 0.
    /// </summary>
    public int GetSpyOperationChance(int pid, GlobalPlayer player)
    {
        SpyOperation spy = GetSpyOperation(pid);
        if (spy != null)
        {
            return 100 - spy.GetChanceToFailUseByPlayer(player);
        }
        return 0;
    }

    #endregion

    #region Start Programs

    //! Called from (Asset AI) Monobehaviour by name to start project
    //! Use for start programs form assets
    public void ImplementProject(GlobalPlayer player, string projectName)
    {
        // Matches Name by exact, case-sensitive string equality.
        Project project = GetProjectFromName(projectName);
        // If no project has that name, nothing is started.
        if (NullCheck.IsNull(project, string.Format("Project with name \"{0}\" set for {1} does not exist.", projectName, player.Country.interialName)))
        {
            return;
        }

        player.Programs.StartProject(project);
    }

    public void ShowProgramWindow(GlobalPlayer playerWhoWantStart, GlobalPlayer otherPlayer, Program.ProgramType type,
        bool isOnFullscreen = false)
    {
        // A player cannot target itself; a null target is still allowed through to the eligibility
        // check.
        if (playerWhoWantStart == null || playerWhoWantStart == otherPlayer)
        {
            return;
        }
        // The province is captured when the window opens, so confirming later uses it even if the
        // selection has changed since.
        PlayerProvince province = GlobalManager.Instance.camSelector.SelectedPlayerProvince;
        Program program = GetProgram(type);

        if (playerWhoWantStart.Programs.CanImplementProgram(otherPlayer, program))
        {
            bool allow = program.HaveResources(playerWhoWantStart, otherPlayer);
            UiProgramInplementWindow window = UnityUiRoot.Instance.ProgramWindow;
            window.LoadProgram(playerWhoWantStart, otherPlayer, program);
            // allow is computed once when the popup opens; the callback does not recheck resources
            // at confirmation.
            window.ShowProgramPopup(allow, delegate
            {
                if (allow)
                {
                    playerWhoWantStart.Programs.ImplementProgram(program, otherPlayer, province);
                }
            }, null);

        }
    }

    public void ShowSpyOperationWindow(GlobalPlayer playerWhoWantStart, GlobalPlayer otherPlayer,
        Program.ProgramType tp)
        
    {
		if (playerWhoWantStart == null  || playerWhoWantStart == otherPlayer)
		{
			return;
		}

        PlayerProvince province = GlobalManager.Instance.camSelector.SelectedPlayerProvince;


		SpyOperation spy = GetSpyOperation(tp);

		if (playerWhoWantStart.Programs.CanImplementSpyOperation(otherPlayer, spy))
        {
            bool allow = spy.HaveResources(playerWhoWantStart, otherPlayer);
        
            // Unlike the program window, the spy window is given the selected province at load
            // time as well.
            UnityUiRoot.Instance.ProgramWindow.LoadSpyOperation(playerWhoWantStart, otherPlayer, spy, province);
            UnityUiRoot.Instance.ProgramWindow.ShowProgramPopup(allow, delegate
            {
                if (allow)
                {
                   playerWhoWantStart.Programs.ImplementProgram(spy, otherPlayer, province);
                }
            }, null);
        }
    }

	public void DismistPorgram(ProgramInProcess process)
	{
		// With no owner there is no Programs component to dismiss from, so the refund popup is not
		// shown.
		if (process == null || process.Owner == null)
		{
			return;
		}
		Program p = process.CurrentProgram;

		UnityUiRoot.Instance.ProgramWindow.LoadProgramRefund(process.Owner, process.OtherPlayer, p, process.SelectedProvince);
		UnityUiRoot.Instance.ProgramWindow.ShowRefundPopup(delegate
		{
			// The other player is passed so the owner's Programs can tell which run of this
			// program to dismiss.
			process.Owner.Programs.DismistProgram(p, process.OtherPlayer);
		}, null);
	}
	
    public void ShowProjektWindow(GlobalPlayer playerWhoWantStart, int pid, bool showOnFullscreenMode = false)
    {
        if (playerWhoWantStart == null)
        {
            return;
        }
        Project project = playerWhoWantStart.Programs.GetProject(pid);
        // Only projects ready for activation open the popup; otherwise the call does nothing.
        if(project != null && project.IsProjectReadyToActivation)
        {
            bool allow = project.HaveResources(playerWhoWantStart);
            UiProgramInplementWindow window = UnityUiRoot.Instance.ProgramWindow;
            window.LoadProject(playerWhoWantStart, project);
            window.ShowProjectPopup(allow, delegate
            {
                if(allow)
                {
                    playerWhoWantStart.Programs.StartProject(project);
                }
            }, null);
        }
    }

    public void ShowProjektEndWindow(GlobalPlayer playerWhoWantStart, int pid, bool showOnFullscreenMode = false)
    {
        if (playerWhoWantStart == null)
        {
            return;
        }

        Project project = playerWhoWantStart.Programs.GetProject(pid);
        // Only an active project can be ended; the refund window is shown before EndProject runs
        // on confirmation.
        if (project != null && project.IsProjectActive)
        {
            UiProgramInplementWindow window = UnityUiRoot.Instance.ProgramWindow;
            window.LoadProjectRefund(playerWhoWantStart, project, false);
            window.ShowRefundProjectPopup(delegate
            {
                playerWhoWantStart.Programs.EndProject(project);
            }, null);
        }
    }

    /// <summary>
    /// Resolves the type to its definition and defers to ImplementHiddenProgram.
    /// </summary>
    public void ImplememntHiddenProgram(GlobalPlayer playerA, GlobalPlayer playerB,Program.ProgramType programType)
    {
        Program program = GetProgram(programType);
        ImplementHiddenProgram(playerA, playerB, program);
    }

    public void ImplementHiddenProgram(GlobalPlayer owner,GlobalPlayer otherPlayer, Program program)
    {
        // Only programs flagged hidden start here, with no province and the extra true argument;
        // an unknown or visible program is ignored.
        if(program != null && program.IsHiden)
        {
            owner.Programs.ImplementProgram(program, otherPlayer, null, true);
        }
    }
    #endregion

    public SpyOperation GetSpyOperationByName(string operationId)
    {
        // Matches on the string ProgramId, not on the numeric Pid.
        SpyOperation found = SpyOperations.Find((SpyOperation currentSpyOperation) => { return currentSpyOperation.ProgramId == operationId; });
        return found;
    }

    #region iSaver implementation

    //! Called before start new game to reset everithing to its initial state
    public void StartNew()
    {
        
    }

    public void SaveState(BinaryWriter bw)
    {
    }

    public void LoadState(BinaryReader br)
    {
    }

    #endregion
}
