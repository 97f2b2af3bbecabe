/*
 * Tracks one player's nuclear capability: a warhead stock, queued warhead builds, an attack
 * cooldown and at most one attack in preparation, plus the maintenance and resource totals derived
 * from warhead counts. HandleBuildingTasks advances everything once per call, finishing or
 * dropping builds and then either counting down the cooldown or advancing the preparation. The
 * whole capability is gated by IsNuclearPotentialActive, which InitializeNuclearPotential and
 * OnProjectChange derive from whether the required projects named by the shared warheads manager
 * are all active. Per-war opponent data is created lazily and cached in WarsDictionary. State is
 * saved through GetObjectData and the serialization constructor, or copied from another instance
 * by LoadValues, and listeners follow changes through the public events.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Runtime.Serialization;

[Serializable]
public class PlayerNuclearPotential : BaseParameter
{
    /// <summary>
    /// Only BaseMaintenance is defined; its integer value indexes StaticModificator in
    /// OnAfterModifiersCreated, and the same enum serves as both ParameterFields and ModifierTypes.
    /// </summary>
    public enum NuclearPotentialFields
    {
        BaseMaintenance
    }

    public event Action<WarheadBuildingTask> OnNewTaskAdded;
    public event Action<WarheadBuildingTask> OnTaskRemoved;
    public event Action<bool> OnNuclearPotentialStateChange;
    public event Action<int, float> OnCooldownChanged;
    public event Action<NuclearAttackBase, float> OnNuclearPreparationProgressChanged;
    public event Action<int> OnWarheadsNumberChanged;

#region Serialization
    private const string WARHEADS_NUMBER = "WARHEADS_NUMBER";
    private const string BASE_MAINTENANCE_COST = "BASE_MAINTENANCE_COST";
    private const string LAST_TIME_WHEN_ATTACKED = "LAST_TIME_WHEN_ATTACKED";
    private const string MAINTENANCE_COST_MODIFIER = "MAINTENANCE_COST_MODIFIER";
    private const string WARHEADS_RESOURCES_COST = "WARHEADS_RESOURCES_COST";
    private const string ATTACK_PROBABILITY_MODIFIER = "ATTACK_PROBABILITY_MODIFIER";
    private const string DEFENCE_PROBABILITY_MODIFIER = "DEFENCE_PROBABILITY_MODIFIER";
    private const string CURRENT_ATTACK_COOLDOWN = "CURRENT_ATTACK_COOLDOWN";
    private const string IS_NUCLEAR_POTENTIAL_ACTIVE = "IS_NUCLEAR_POTENTIAL_ACTIVE";
    private const string BUILDING_TASKS_COUNT = "BUILDING_TASKS_COUNT";
    private const string WARHEAD_TASK = "WARHEAD_TASK_{0}";
    /// <summary>
    /// Restores fields in the order they were saved. NuclearManager and the per-warhead costs are
    /// not assigned on this path, so the IsNuclearPotentialActive setter updates no manager and
    /// only raises its event, and the WarheadsNumber setter's cost side effects use zero
    /// per-warhead values.
    /// </summary>
    public PlayerNuclearPotential(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        IsNuclearPotentialActive = info.GetBoolean(IS_NUCLEAR_POTENTIAL_ACTIVE);
        // Assigning through the setter also adjusts the maintenance and resource totals, which is
        // why those totals are read afterwards: the stored values overwrite whatever the setter
        // derived.
        WarheadsNumber = (int)info.GetValue(WARHEADS_NUMBER, typeof(int));
        BaseWarheadsMaintenanceCost = (int)info.GetValue(BASE_MAINTENANCE_COST, typeof(int));
        LastTimeWhenAttacked = (int)info.GetValue(LAST_TIME_WHEN_ATTACKED, typeof(int));
        WarheadsMaintenanceCostModifier = info.GetSingle(MAINTENANCE_COST_MODIFIER);
        WarheadsResourcesCost = (int)info.GetValue(WARHEADS_RESOURCES_COST, typeof(int));
        AttackProbabilityModifier = info.GetSingle(ATTACK_PROBABILITY_MODIFIER);
        DefenceProbabilityModifier = info.GetSingle(DEFENCE_PROBABILITY_MODIFIER);
        CurrentAttackCooldown = (int)info.GetValue(CURRENT_ATTACK_COOLDOWN, typeof(int));
        // Tasks are read back by index from 0 to count-1, using the same index suffix SerializeMe
        // wrote, so the list order survives a save and load.
        int countOfTasks = (int)info.GetValue(BUILDING_TASKS_COUNT, typeof(int));
        BuildingTasks = new List<WarheadBuildingTask>();
        for(int i=0; i<countOfTasks; i++)
        {
            WarheadBuildingTask currentTask = new WarheadBuildingTask();
            currentTask.DeserializeMe(i, info);
            BuildingTasks.Add(currentTask);
        }
    }
    /// <summary>
    /// Mirrors the serialization constructor key for key; every key read there must be written
    /// here, since SerializationInfo throws when a requested key is absent.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(WARHEADS_NUMBER, WarheadsNumber);
        info.AddValue(BASE_MAINTENANCE_COST, BaseWarheadsMaintenanceCost);
        info.AddValue(LAST_TIME_WHEN_ATTACKED, LastTimeWhenAttacked);
        info.AddValue(MAINTENANCE_COST_MODIFIER, WarheadsMaintenanceCostModifier);
        info.AddValue(WARHEADS_RESOURCES_COST, WarheadsResourcesCost);
        info.AddValue(ATTACK_PROBABILITY_MODIFIER, AttackProbabilityModifier);
        info.AddValue(DEFENCE_PROBABILITY_MODIFIER, DefenceProbabilityModifier);
        info.AddValue(CURRENT_ATTACK_COOLDOWN, CurrentAttackCooldown);
        info.AddValue(IS_NUCLEAR_POTENTIAL_ACTIVE, IsNuclearPotentialActive);
        // The count is written first so the constructor knows how many indexed task entries to
        // read.
        int countOfTasks = BuildingTasks.Count;
        info.AddValue(BUILDING_TASKS_COUNT, countOfTasks);
        for(int i=0; i<countOfTasks; i++)
        {
            WarheadBuildingTask currentTask = BuildingTasks[i];
            currentTask.SerializeMe(i, info);
        }
    }
#endregion

    [SerializeField]
    private int warheadsNumber;
    /// <summary>
    /// The stock of finished warheads; the private setter keeps the maintenance and resource totals
    /// in step with it.
    /// </summary>
    public int WarheadsNumber
    {
        get
        {
            return warheadsNumber;
        }
        private set
        {
            // Example: going from 10 to 15 warheads with SingleWarheadMaintenanceCost 2 gives
            // valueDiff 5, adds 10 to the base maintenance and adds 5 times ResourcesPerWarhead to
            // the resource cost. Lowering the count subtracts in the same way.
            int valueDiff = value - warheadsNumber;
            warheadsNumber = value;
            BaseWarheadsMaintenanceCost += SingleWarheadMaintenanceCost * valueDiff;
            AddWarheadsResourcesCost(valueDiff);
            if (OnWarheadsNumberChanged != null)
            {
                OnWarheadsNumberChanged(warheadsNumber);
            }
        }
    }
    [SerializeField]
    private int costPerWarhead;

    [SerializeField]
    private int warheadsMaintenanceCost;
    /// <summary>
    /// Base maintenance before the percentage modifier; every write passes through SetModifierValue
    /// with the BaseMaintenance modifier picked in OnAfterModifiersCreated.
    /// </summary>
    public int BaseWarheadsMaintenanceCost
    {
        get
        {
            return warheadsMaintenanceCost;
        }
        private set
        {
            warheadsMaintenanceCost = SetModifierValue(value, BaseMaintenanceModifier);
        }
    }
    /// <summary>
    /// Effective maintenance is the base plus the base scaled by the modifier, rounded. Example:
    /// base 100 and modifier 0.25 give 100 + 25 = 125; a modifier of 0 leaves the base unchanged.
    /// </summary>
    public int WarheadsMaintenanceCost
    {
        get
        {
            int addToBase = Mathf.RoundToInt(BaseWarheadsMaintenanceCost * WarheadsMaintenanceCostModifier);
            return BaseWarheadsMaintenanceCost + addToBase;
        }
        private set
        {
        }
    }
    /// <summary>
    /// last day when player was attacked, starts at -1
    /// </summary>
    private int lastTimeWhenAttacked = -1;
    public int LastTimeWhenAttacked
    {
        get
        {
            return lastTimeWhenAttacked;
        }
        set
        {
            lastTimeWhenAttacked = value;
        }
    }
    public float WarheadsMaintenanceCostModifier
    {
        get;
        set;
    }
    private int warheadsResourcesCost;
    /// <summary>
    /// Resources tied up in warheads, counting both queued builds and finished warheads.
    /// BuildWarheads adds a task's amount, RemoveBuildingTaskFromList subtracts it, and a completed
    /// task's warheads add it back through the WarheadsNumber setter.
    /// </summary>
    public int WarheadsResourcesCost
    {
        get
        {
            return warheadsResourcesCost;
        }
        private set
        {
            warheadsResourcesCost = value;
        }
    }
    /// <summary>
    /// Write-only in practice: the getter always yields 0, and each assignment adds its value to
    /// the global environment damage.
    /// </summary>
    public float AddEnvironmentDamage
    {
        private get
        {
            return 0.0f;
        }
        set
        {
            GlobalManager.Instance.CurrentEnvironment.CurrentEnvironmentDamage += value;
        }
    }

    [SerializeField]
    private float attackProbabilityModifier;
    public float AttackProbabilityModifier
    {
        get
        {
            return attackProbabilityModifier;
        }
        set
        {
            attackProbabilityModifier = value;
        }
    }
    [SerializeField]
    private float defenceProbabilityModifier;
    public float DefenceProbabilityModifier
    {
        get
        {
            return defenceProbabilityModifier;
        }
        set
        {
            defenceProbabilityModifier = value;
        }
    }
    public int SingleWarheadMaintenanceCost
    {
        get;
        private set;
    }
    public int CostToBuildSingleWarhead
    {
        get;
        private set;
    }
    public int ResourcesPerWarhead
    {
        get;
        private set;
    }
    public int TimeToBuildWarhead
    {
        get;
        private set;
    }
    public NuclearWarheadsManager NuclearManager
    {
        get;
        private set;
    }
    public int CurrentAttackCooldown
    {
        get;
        private set;
    }
    public NuclearAttackBase CurrentNuclearAttackPreparation
    {
        get;
        private set;
    }
    private bool isNuclearPotentialActive;
    /// <summary>
    /// Reads false while DeactivateNuclearPotential is set, whatever the stored flag holds.
    /// </summary>
    public bool IsNuclearPotentialActive
    {
        get
        {
            if(DeactivateNuclearPotential)
            {
                return false;
            }
            return isNuclearPotentialActive;
        }
        private set
        {
            // Each assignment, even of an unchanged value, queues the owner with the warheads
            // manager, asks it to update player states and raises OnNuclearPotentialStateChange.
            isNuclearPotentialActive = value;
            if(NuclearManager!=null)
            {
                NuclearManager.PlayersWithStateChange.Add(Owner);
                NuclearManager.UpdatePlayersState();
            }
            NotifyStateChange();
        }
    }
    /// <summary>
    /// Required projects that exist in the owner's programs but are not active; the potential is
    /// active only while this list is empty.
    /// </summary>
    private List<Project> missingProject = new List<Project>();
    public List<Project> MissingProjects
    {
        get
        {
            return missingProject;
        }
    }
    public override Type ParameterFields
    {
        get
        {
            return typeof(NuclearPotentialFields);
        }
    }
    public override Type ModifierTypes
    {
        get
        {
            return typeof(NuclearPotentialFields);
        }
    }
    /// <summary>
    /// Scales the stock by a fraction. With 10 warheads, assigning 0.3 adds RoundToInt(3.0) = 3 for
    /// a total of 13, and a negative fraction removes warheads. Like AddEnvironmentDamage, its
    /// getter always returns 0.
    /// </summary>
    public float AddNuclearWarheadsPercent
    {
        private get
        {
            return 0.0f;
        }
        set
        {
            int warheadsNumber = Mathf.RoundToInt(WarheadsNumber * value); 
            WarheadsNumber += warheadsNumber;
        }
    }

    private bool deactivateNuclearPotential = false;
    public bool DeactivateNuclearPotential
    {
        get
        {
            return deactivateNuclearPotential;
        }
        set
        {
            deactivateNuclearPotential = value;
            // Reassigning the stored flag to itself runs the setter's manager update and state
            // event, so listeners see the getter's new result.
            IsNuclearPotentialActive = isNuclearPotentialActive;
        }
    }
    public List<WarheadBuildingTask> BuildingTasks
    {
        get;
        private set;
    }
    private int CooldownPerAttack
    {
        get;
        set;
    }

	/// <summary>
	/// Copies per-warhead costs, build time and attack cooldown from the global warheads manager.
	/// When GlobalManager.Instance is null, these stay at zero and WarsDictionary stays null.
	/// </summary>
	public PlayerNuclearPotential(ParameterProvider.ParameterMappingType propertyMapping, GlobalPlayer owner)
        :base(propertyMapping, owner)
	{
        BuildingTasks = new List<WarheadBuildingTask>();
        if(GlobalManager.Instance!=null)
        {
            NuclearManager = GlobalManager.Instance.WarheadsManager;
            SingleWarheadMaintenanceCost = NuclearManager.MoneyMaintenancePerWarhead;
            ResourcesPerWarhead = NuclearManager.ResourcesPerWarhead;
            CostToBuildSingleWarhead = NuclearManager.MoneyToBuildWarhead;
            TimeToBuildWarhead = NuclearManager.TimeToBuildWarhead;
            WarsDictionary = new Dictionary<War, NuclearAttackOpponent>();
            CooldownPerAttack = NuclearManager.CooldownBetweenAttacks;
        }
    }

    private ParameterModifier BaseMaintenanceModifier
    {
        get;
        set;
    }

    private Dictionary<War, NuclearAttackOpponent> WarsDictionary
    {
        get;
        set;
    }

    /// <summary>
    /// Event for start of new day
    /// </summary>
	public void HandleBuildingTasks()
	{
        // Nothing advances while inactive, so queued builds, cooldown and preparation all pause.
        if(!IsNuclearPotentialActive)
        {
            return;
        }
        // Iterates backwards because finished or cancelled tasks are removed by index during the
        // loop.
        for(int i=BuildingTasks.Count-1; i>=0; i--)
        {
            WarheadBuildingTask currentTask = BuildingTasks[i];
            currentTask.ContinueBuilding();
            if(currentTask.CancelNow)
            {
                RemoveBuildingTaskFromList(currentTask, i);
            }
            else if(currentTask.IsDone)
            {
                // Removal subtracts the task's resource cost and the WarheadsNumber setter adds it
                // back as finished warheads, so completion leaves the resource total unchanged
                // while maintenance rises.
                RemoveBuildingTaskFromList(currentTask, i);
                    WarheadsNumber += currentTask.Amount;
            }
        }
        // Cooldown takes precedence: a prepared attack advances only on calls where the cooldown
        // is already zero.
        if(CurrentAttackCooldown>0)
        {
            HandleCooldown();
        }
        else if(CurrentNuclearAttackPreparation!=null)
        {
            HandlePreparation();
        }
    }

    /// <summary>
    /// Available only when active, with no cooldown left and no attack currently being prepared.
    /// </summary>
    public bool IsNuclearAttackAvailableToUse()
    {
        if (!IsNuclearPotentialActive) 
            return false;

        return CurrentAttackCooldown <= 0 && CurrentNuclearAttackPreparation == null;
    }

    public void BuildWarheads(int amount)
    {
        if(!IsNuclearPotentialActive)
        {
            return;
        }
        // The amount is capped by what the available natural resources can cover. Example: 50
        // available and ResourcesPerWarhead 20 give 50 / 20 = 2, so a request for 5 queues 2, and
        // a negative request queues none.
        int availableResources = Owner.Economy.NaturalResources.AvailableResources;
        int resourcesNeededToBuildAll = availableResources / ResourcesPerWarhead;
        int validAmount = Mathf.Clamp(amount, 0, resourcesNeededToBuildAll);
        if(validAmount>0)
        {
            // The task starts with its full build time as days left. Money is charged at once for
            // the whole batch, while the resources are only recorded in WarheadsResourcesCost.
            WarheadBuildingTask currentTask = new WarheadBuildingTask(Owner,TimeToBuildWarhead, 
                TimeToBuildWarhead, validAmount, false);
            Owner.Economy.Money.ParameterValue -= validAmount * CostToBuildSingleWarhead;
            BuildingTasks.Add(currentTask);
            AddWarheadsResourcesCost(validAmount);
            if (OnNewTaskAdded!=null)
            {
                OnNewTaskAdded(currentTask);
            }
            if(Owner!=null&&Owner.IsHumanPlayer)
            {
                GlobalManager.Instance.notificationCenter.PushNotification(new WarheadNotification(currentTask));
            }
        }
    }

    public void RemoveWarheads(int number)
    {
        if(!IsNuclearPotentialActive)
        {
            return;
        }
        if(number>0)
        {
            // Removes at most the current stock: asking for 8 with 5 held removes 5. Zero or
            // negative requests change nothing.
            int validNumber = Mathf.Clamp(number, 0, WarheadsNumber);
            WarheadsNumber -= validNumber;
        }
    }

    /// <summary>
    /// Returns null for missing, finished, internal or terror wars and for wars whose theatre has
    /// not been started. An opponent is created and cached only when the owner takes part;
    /// otherwise an uncached war yields null.
    /// </summary>
    public NuclearAttackOpponent GetNuclearOpponent(War playerWar)
    {
        if(playerWar==null||playerWar.TheatreFinish||playerWar.IsInternalWar||playerWar.IsTerrorWar)
        {
            return null;
        }
        if(playerWar.Theatre==null || playerWar.Theatre.TheatreState != TheatreOfWar.State.WasStarted)
        {
            return null;
        }
        NuclearAttackOpponent opponent = null;
        if(!WarsDictionary.TryGetValue(playerWar, out opponent) &&
            playerWar.CountryParticipateInThisWar(Owner))
        {
            List<NuclearAttackBase>  attackList = CreateAvailableAttacks(playerWar); 
            opponent = new NuclearAttackOpponent(Owner, playerWar, NuclearManager.ConditionsList, attackList); 
            WarsDictionary.Add(playerWar, opponent);
        }
        return opponent;
    }

    public void UpdateConditions()
    {
        foreach(NuclearAttackOpponent opponent in WarsDictionary.Values)
        {
            opponent.RecalculateConditions();
        }
    }

	/// <summary>
	/// Unlike GetNuclearOpponent, this applies no war checks and caches an opponent for any war it
	/// is given. A cached war returns the opponent's own list rather than a new copy.
	/// </summary>
	public List<NuclearAttackBase> GetAvailableAttacks(War playerWar)
	{
        List<NuclearAttackBase> attacksCopy;
        NuclearAttackOpponent opponent = null;
        if(!WarsDictionary.TryGetValue(playerWar, out opponent))
        {
            attacksCopy = CreateAvailableAttacks(playerWar);
            NuclearAttackOpponent newOpponent = new NuclearAttackOpponent(Owner, playerWar, NuclearManager.ConditionsList, attacksCopy); 
            WarsDictionary.Add(playerWar, newOpponent);
        }
        else
        {
            attacksCopy = opponent.AvailableAttacks;
        }
        return attacksCopy;
	}

    public void SetAttackPreparation(NuclearAttackBase newAttack)
    {
        // Ignored while inactive, while another attack is being prepared, or when the attack lacks
        // a target or a running war.
        if(!IsNuclearPotentialActive||CurrentNuclearAttackPreparation!=null||newAttack.TargetPlayer==null||
        newAttack.CurrentWar==null||newAttack.CurrentWar.TheatreFinish)
        {
            return;
        }
        LoadAttackPreparation(newAttack);
    }

    /// <summary>
    /// Skips the checks of SetAttackPreparation and advances the new attack by one preparation step
    /// immediately, before notifying.
    /// </summary>
    public void LoadAttackPreparation(NuclearAttackBase attack)
    {
        CurrentNuclearAttackPreparation = attack; 
        HandlePreparation();
        NotifyAttackPreparationChanged();
    }

    /// <summary>
    /// Clears the preparation when it targets forTarget itself or any player in forTarget's block.
    /// </summary>
    public void ClearAttackPreparation(GlobalPlayer forTarget)
    {
        if(CurrentNuclearAttackPreparation==null)
        {
            return;
        }
        GlobalPlayer attackTarget = CurrentNuclearAttackPreparation.TargetPlayer;
        if(attackTarget==forTarget)
        {
            ClearAttackPreparation();
        }
        else
        {
            List<GlobalPlayer> blockList = forTarget.PlayersInBlock;
            foreach(GlobalPlayer player in blockList)
            {
                if(player==attackTarget)
                {
                    ClearAttackPreparation();
                    break;
                }
            }
        }
    }

    public void ClearAttackPreparation()
    {
        CurrentNuclearAttackPreparation =null;
        NotifyAttackPreparationChanged();
    }

    public void SetPotentialOnCooldown()
    {
        if(!IsNuclearPotentialActive)
        {
            return;
        }
        // Restarts the cooldown at the full per-attack length; HandleBuildingTasks then lowers it
        // by one per call.
        CurrentAttackCooldown = CooldownPerAttack;
        NotifyCooldowns();
    }

    /// <summary>
    /// Needs NuclearManager and the owner's programs, and subscribes OnProjectChange, which Dispose
    /// removes again. Starting warheads come from the country's own value when
    /// overwritePointsSettings is set, otherwise from the scenario default. Setting them also sets
    /// the derived costs.
    /// </summary>
    public void InitializeNuclearPotential()
    {
        List<string> requiredProjects = NuclearManager.RequiredProjects;
        PlayerPrograms programs = Owner.Programs;
        programs.OnProjectChange += OnProjectChange;
        foreach(string projectName in requiredProjects)
        {
            Project project = programs.GetProject(projectName);
            if(project!=null&&!(project.IsProjectActive))
            {
                MissingProjects.Add(project);
            }
        }
        IsNuclearPotentialActive = MissingProjects.Count==0;
        Country country = Owner.Country;
        int startingWarheads = country.overwritePointsSettings ? country.warheadsOnStartup : GlobalManager.Instance.Scenario.startingWarheads;
        WarheadsNumber = startingWarheads;
    }

    /// <summary>
    /// Copies state from a player definition's potential. The activity flag is set before the
    /// warhead count, and the cost totals set afterwards replace what the WarheadsNumber setter
    /// derived.
    /// </summary>
    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);
        PlayerNuclearPotential sourcePotential = playerSource.NuclearPotential;
        IsNuclearPotentialActive = sourcePotential.IsNuclearPotentialActive;
        WarheadsNumber = sourcePotential.WarheadsNumber;
        BaseWarheadsMaintenanceCost = sourcePotential.BaseWarheadsMaintenanceCost;
        LastTimeWhenAttacked = sourcePotential.LastTimeWhenAttacked;
        WarheadsMaintenanceCostModifier = sourcePotential.WarheadsMaintenanceCostModifier;
        WarheadsResourcesCost = sourcePotential.WarheadsResourcesCost;
        CurrentAttackCooldown = sourcePotential.CurrentAttackCooldown;
        if(BuildingTasks!=null)
        {
            BuildingTasks.Clear();
        }
        else
        {
            BuildingTasks = new List<WarheadBuildingTask>();
        }
        // Tasks are rebuilt as new instances owned by this player. Each one raises the same task
        // event and human-player notification as a new build.
        foreach(WarheadBuildingTask sourceTask in sourcePotential.BuildingTasks)
        {
            if(sourceTask!=null)
            {
                WarheadBuildingTask currentTask = new WarheadBuildingTask(Owner, sourceTask.BuildingTime,
                    sourceTask.DaysLeft, sourceTask.Amount, sourceTask.CancelNow);
                BuildingTasks.Add(currentTask);
                if(OnNewTaskAdded!=null)
                {
                    OnNewTaskAdded(currentTask);
                }
                if(Owner.IsHumanPlayer)
                {
                    GlobalManager.Instance.notificationCenter.PushNotification(new WarheadNotification(currentTask));
                }
            }
        }
        NotifyAttackPreparationChanged();
        NotifyCooldowns();
        NotifyStateChange();
    }

    /// <summary>
    /// Replays OnProjectChange for every required project that exists, which recomputes
    /// MissingProjects and the active state.
    /// </summary>
    public void RefreshUnlockedProject()
    {
        PlayerPrograms programs = Owner.Programs;
        List<string> requiredProjects = NuclearManager.RequiredProjects;
        foreach(string projectName in requiredProjects)
        {
            Project project = programs.GetProject(projectName);
            if(project!=null)
            {
                OnProjectChange(project);
            }
        }
    }

    public bool IsProjectRequired(Project currentProject)
    {
        List<string> requiredProjects = NuclearManager.RequiredProjects;
        return requiredProjects.Contains(currentProject.Name);
    }

    public List<WarheadBuildingTask> GetBuildingTasks()
    {
        return BuildingTasks;
    }

    public void Dispose()
    {
        if(Owner.Programs!=null)
        {
            Owner.Programs.OnProjectChange -= OnProjectChange;
        }
    }

    public void NotifyAfterLoad()
    {
        NotifyAttackPreparationChanged();
        NotifyCooldowns();
    }

    private void NotifyStateChange()
    {
        if(OnNuclearPotentialStateChange!=null)
        {
            OnNuclearPotentialStateChange(IsNuclearPotentialActive);
        }
    }

    /// <summary>
    /// Projects outside the required list are ignored. Losing any required project deactivates the
    /// potential, drops every queued task and sets the stock to 0, which removes the matching
    /// maintenance and resource totals through the setter.
    /// </summary>
    private void OnProjectChange(Project currentProject)
    {
        List<string> requiredProjects = NuclearManager.RequiredProjects;
        bool isProjectRequired = requiredProjects.Contains(currentProject.Name);
        if(!isProjectRequired)
        {
            return;
        }
        if(!currentProject.IsProjectActive)
        {
            if(!MissingProjects.Contains(currentProject))
            {
                MissingProjects.Add(currentProject);
            }
        }
        else
        {
            MissingProjects.Remove(currentProject);
        }
        IsNuclearPotentialActive = MissingProjects.Count==0;
        if(!IsNuclearPotentialActive)
        {
            for(int i=BuildingTasks.Count-1; i>=0; i--)
            {
                WarheadBuildingTask currentTask = BuildingTasks[i];
                RemoveBuildingTaskFromList(currentTask, i);
            }
            WarheadsNumber = 0;
        }
    }

    /// <summary>
    /// Delegates the per-call step to the attack itself, then reports its progress.
    /// </summary>
    private void HandlePreparation()
    {
        if(CurrentNuclearAttackPreparation!=null)
        {
            CurrentNuclearAttackPreparation.HandlePreparation();
            NotifyAttackPreparationChanged();
        }
    }

    private void AddWarheadsResourcesCost(int numberOfWarheads)
    {
        int addResources = numberOfWarheads * ResourcesPerWarhead;
        WarheadsResourcesCost += addResources;
    }

    private void HandleCooldown()
    {
        CurrentAttackCooldown--;
        NotifyCooldowns();
    }

    private void NotifyCooldowns()
    {
        if(OnCooldownChanged!=null)
        {
            // Reports the days left and the fraction of the cooldown still remaining: 3 days of a
            // 10-day cooldown gives 0.3.
            OnCooldownChanged(CurrentAttackCooldown, (float)CurrentAttackCooldown/(float)CooldownPerAttack);
        }
    }

    private void NotifyAttackPreparationChanged()
    {
        if(OnNuclearPreparationProgressChanged!=null)
        {
            if(CurrentNuclearAttackPreparation==null)
            {
                OnNuclearPreparationProgressChanged(null, 0.0f);
            }
            else
            {
                // Progress is DaysToActivation divided by PreparationTime; with no attack,
                // listeners receive null and 0.
                OnNuclearPreparationProgressChanged(CurrentNuclearAttackPreparation, (float)CurrentNuclearAttackPreparation.DaysToActivation/(float)CurrentNuclearAttackPreparation.PreparationTime);
            }

        }
    }

    private List<NuclearAttackBase> CreateAvailableAttacks(War playerWar)
    {
        // The target is the defenders' leader when the owner leads the attackers, and the
        // attackers' leader in every other case.
        GlobalPlayer currentLider = playerWar.AttackersLider == Owner?playerWar.DefendersLider:playerWar.AttackersLider;
        // Every attack in the fresh copy gets this owner, war and target before it is cached in an
        // opponent.
        List<NuclearAttackBase> attackList = NuclearManager.GetNuclearAttacksCopy(Owner);
        foreach(NuclearAttackBase attack in attackList)
        {
            attack.AttackerPlayer = Owner;
            attack.CurrentWar = playerWar;
            attack.TargetPlayer = currentLider;
        }
        return attackList;
    }

    protected override void OnAfterModifiersCreated()
    {
        BaseMaintenanceModifier = StaticModificator[(int)NuclearPotentialFields.BaseMaintenance];
    }

    /// <summary>
    /// Listeners are told before the task leaves the list, and the task's amount is also taken off
    /// the resource total.
    /// </summary>
    private void RemoveBuildingTaskFromList(WarheadBuildingTask currentTask, int index)
    {
        if(OnTaskRemoved!=null)
        {
            OnTaskRemoved(currentTask);
        }
        AddWarheadsResourcesCost(-currentTask.Amount);
        BuildingTasks.RemoveAt(index);
    }

    /// <summary>
    /// One queued batch of warheads counting down from its build time; PlayerNuclearPotential
    /// advances it once per HandleBuildingTasks call.
    /// </summary>
    public class WarheadBuildingTask : ICustomSerializable
    {
        private int buildingTime;
        public int BuildingTime
        {
            get
            {
                return buildingTime;
            }
            private set
            {
                buildingTime = value;
            }
        }

        private int daysLeft;
        public int DaysLeft
        {
            get
            {
                return daysLeft;
            }
            private set
            {
                daysLeft = value;
                // Progress is recomputed on every change of days left.
                CalculateProgress();
            }
        }

        private int amount;
        public int Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
            }
        }

        public float CurrentProgress
        {
            get;
            private set;
        }
        public bool CancelNow
        {
            get;
            set;
        }
        /// <summary>
        /// Done once days left reaches zero, so a task created with zero build time is done
        /// immediately.
        /// </summary>
        public bool IsDone
        {
            get
            {
                return daysLeft<=0;
            }
        }

        private const string BUILDING_TIME = "WARHEAD_TIME_{0}";
        private const string DAYS_LEFT = "WARHEAD_DAYS_LEFT_{0}";
        private const string AMOUNT = "WARHEAD_AMOUNT_{0}";
        private const string CANCEL_NOW = "WARHEAD_CANCEL_NOW_{0}";
        /// <summary>
        /// Reads the same index-suffixed keys that SerializeMe writes; with index 3 the amount key
        /// becomes WARHEAD_AMOUNT_3. Owner is not stored and stays unset.
        /// </summary>
        public void DeserializeMe(int index, SerializationInfo info)
        {
            string postfix = index.ToString();
            BuildingTime = info.GetInt32(String.Format(BUILDING_TIME, postfix));
            DaysLeft = info.GetInt32(String.Format(DAYS_LEFT, postfix));
            Amount = info.GetInt32(String.Format(AMOUNT, postfix));
            CancelNow = info.GetBoolean(String.Format(CANCEL_NOW, postfix));
            CalculateProgress();
        }


        public void SerializeMe(int index, SerializationInfo info)
        {
            string postfix = index.ToString();
            info.AddValue(String.Format(BUILDING_TIME, postfix), BuildingTime);
            info.AddValue(String.Format(DAYS_LEFT, postfix), DaysLeft);
            info.AddValue(String.Format(AMOUNT, postfix), Amount);
            info.AddValue(String.Format(CANCEL_NOW, postfix), CancelNow);
        }

        public GlobalPlayer Owner
        {
            get;
            set;
        }

        /// <summary>
        /// Only for serialization purpose.
        /// </summary>
        public WarheadBuildingTask()
        {
        }

        public WarheadBuildingTask(GlobalPlayer owner, int buildingTime, int currentDaysLeft
            , int warheadsAmount, bool cancel = false)
        {
            CancelNow = cancel;
            // Build time is set first because the DaysLeft setter computes progress from it. Build
            // time is clamped to be non-negative, and days left to the range 0 to BuildingTime, so
            // a build time of 10 with 15 days left starts at 10.
            BuildingTime = Mathf.Clamp(buildingTime, 0, int.MaxValue);
            DaysLeft = Mathf.Clamp(currentDaysLeft, 0, BuildingTime);
            Amount = warheadsAmount;
            Owner = owner;
        }

        public void ContinueBuilding()
        {
            DaysLeft -= 1;
        }

        /// <summary>
        /// Example: build time 10 with 4 days left gives 1 - 0.4 = 0.6. With zero build time the
        /// progress is left unchanged.
        /// </summary>
        private void CalculateProgress()
        {
            if(BuildingTime>0)
            {
                CurrentProgress = 1.0f - (float)DaysLeft/(float)BuildingTime;
            }
        }
    }
}
