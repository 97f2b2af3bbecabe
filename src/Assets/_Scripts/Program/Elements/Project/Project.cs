/*
 * Wraps one project definition as a playable program and tracks one player's copy of it through
 * Ready, Inplementing, Active and Cooldown. Most data getters read the shared ProjectDefinition,
 * unless its SetupTool override flag for that value is set. A copy is built per player with the
 * copy constructor, then FillProjectsDependencies links it to that player's other projects.
 * HaveResources gates a start. OnStart, OnActivation, OnEnd and OnCooldownEnd then move the state,
 * apply and revert effects, lock and unlock child projects, and add or remove the project's
 * maintenance on the owner's economy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static ParameterProvider;

public class Project : Program
{
    /// <summary>
    /// Shared by reference: the copy constructor assigns the same definition object to every
    /// per-player copy.
    /// </summary>
    protected ProjectDefinition definition;

    const string elementTypeName = "Project";
    /// <summary>
    /// Raised only through the State setter; SetState changes the state without raising it.
    /// </summary>
    public event Action<ProgramState> OnStateChange;

    protected ProgramState state;
    protected GlobalPlayer owner;
    /// <summary>
    /// Cleared to null on activation and again when cooldown ends.
    /// </summary>
    protected ProgramInProcess runningProject;

    public ProjectDefinition Definition
    {
        get
        {
            return this.definition;
        }
    }
        
    public override int Pid
    {
        get { return Definition.Pid; }
    }

    public List<string> RequiredProjectsNames
    {
        get { return this.definition.requiredProjects; }
    }
    public List<string> ForbiddenProjectsNames
    {
        get { return this.definition.forbiddenProjects; }
    }
    /// <summary>
    /// Projects this one forbids, resolved from ForbiddenProjectsNames by FillProjectsDependencies.
    /// </summary>
    public List<Project> ForbiddenProjectsList { get; private set; }
    /// <summary>
    /// Back-links: projects whose forbidden list names this one. They are filled by those projects'
    /// FillProjectsDependencies calls, not by this project's.
    /// </summary>
    public List<Project> ForbiddenByProjectsList { get; private set; }
    /// <summary>
    /// Back-links: projects that list this one as required. IsRequiredByOtherProject checks them
    /// before the project may be disabled.
    /// </summary>
    public List<Project> RequiredByProjectsList { get; private set; }
    public List<Project> RequiredProjectsList { get; private set; }

    public bool IsParentHidden{ get; set;}

    /// <summary>
    /// Like most getters below, this returns the SetupTool value when its copy flag is set and the
    /// definition value otherwise, so Definition.SetupTool must be assigned before any of them is
    /// read.
    /// </summary>
    public string DisplayName
    {
        get
        {
            if (SetupTool.copyDisplayName)
            {
                return SetupTool.displayName;
            }
            return Definition.displayName;
        }
    }

    public override string Name
    {
        get
        {
            if (SetupTool.copyName)
            {
                return SetupTool.name;
            }
            return Definition.name;
        }
    }

    public override string Description
    {
        get
        {
            if (SetupTool.copyDescription)
            {
                return SetupTool.description;
            }
            return Definition.description;
        }
    }

    public string ShortDescription
    {
        get
        {
            if (SetupTool.copyShortDescription)
            {
                return SetupTool.shortDescription;
            }
            return Definition.shortDescription;
        }
    }

    /// <summary>
    /// Has no SetupTool override. OnActivation passes an empty value to the popup as null.
    /// </summary>
    public string NoEffectText
    {
        get
        {
            return Definition.noEffectsDescription;
        }
    }

    public override string ElementTypeName
    {
        get
        {
            return elementTypeName;
        }
    }

    public bool UpdateCostAfterProvinceAction
    {
        get { return Definition.updateCostAfterProvinceAction; }
    }

    public override Texture Icon
    {
        get
        {
            if (SetupTool.copyIcon)
            {
                return SetupTool.icon;
            }
            return Definition.icon;
        }
    }

    public override Sprite IconSprite
    {
        get
        {
            if(SetupTool.copyIconSprite)
            {
                return SetupTool.iconSprite;
            }
            return Definition.iconSprite;
        }
    }

    public override int InplementationTime
    {
        get
        {
            if (SetupTool.copyInplementationTime)
            {
                return SetupTool.inplementationTime;
            }
            return Definition.inplementationTime;
        }
    }

    public override int ColdownTime
    {
        get
        {
            if (SetupTool.copyCooldownTime)
            {
                return SetupTool.cooldownTime;
            }
            return Definition.cooldownTime;
        }
    }

    public override int InplementationMoney
    {
        get
        {
            if (SetupTool.copyInplementationMoney)
            {
                return SetupTool.inplementationMoney;
            }
            return Definition.inplementationMoney;
        }
    }

    public override int InplementationAP
    {
        get
        {
            if (SetupTool.copyInplementationAP)
            {
                return SetupTool.inplementationAP;
            }
            return Definition.inplementationAP;
        }
    }

    public override int MaintenceMoney
    {
        get
        {
            if (SetupTool.copyMaintanceMoney)
            {
                return SetupTool.maintanceMoney;
            }
            return Definition.maintanceMoney;
        }
    }

    public override int MaintenceAP
    {
        get
        {
            if (SetupTool.copyMaintanceAp)
            {
                return SetupTool.maintanceAP;
            }
            return Definition.maintanceAP;
        }
    }

    /// <summary>
    /// This flag and the population and GDP flags below are shared by money, AP and resource costs;
    /// only the per-unit rates differ between money and resources.
    /// </summary>
    public bool ScaleCostToCountrySize
    {
        get
        {
            if (SetupTool.copyScaleCostToProvinceNr)
            {
                return SetupTool.scaleCostToProvinceNr;
            }
            return Definition.scaleCostToProvinceNr;
        }
    }

    public float ScaleCostToProvinceNr
    {
        get
        {
            if (SetupTool.copyCostPerProvince)
            {
                return SetupTool.costPerProvince;
            }
            return Definition.costPerProvince;
        }
    }

    /// <summary>
    /// The resource per-unit rates have no SetupTool override and are read only when isResources is
    /// true in the maintenance scale methods.
    /// </summary>
    public float ScaleResourceCostToProvinceNr
    {
        get
        {
            return Definition.resourcesCostPerProvince;
        }
    }

    public float ScaleResourceCostToPopulation
    {
        get
        {
            return Definition.resourcesCostPerPopulation;
        }
    }

    public float ScaleResourceCostToGDP
    {
        get
        {
            return Definition.resourcesCostPerGdp;
        }
    }

    public bool ScaleCostToCountryPopulation
    {
        get
        {
            if (SetupTool.copyScaleCostToPopulation)
            {
                return SetupTool.scaleCostToPopulation;
            }
            return Definition.scaleCostToPopulation;
        }
    }

    public float ScaleCostToPopulation
    {
        get
        {
            if (SetupTool.copyCostPerPopulationPopulationMember)
            {
                return SetupTool.costPerPopulationPopulationMember;
            }
            return Definition.costPerPopulationPopulationMember;
        }
    }

    public bool ScaleCostToGDP
    {
        get
        {
            if (SetupTool.copyScaleCountryGdp)
            {
                return SetupTool.scaleCountryGdp;
            }
            return Definition.scaleCountryGdp;
        }
    }

    public float GdpCostScale
    {
        get
        {
            if (SetupTool.copyCostPerGdp)
            {
                return SetupTool.costPerGdp;
            }
            return Definition.costPerGdp;
        }
    }

    public bool ScaleImplementationToGdp
    {
        get
        {
            if (SetupTool.copyScaleImplementationToGdp)
            {
                return SetupTool.scaleImplementationToGdp;
            }
            return Definition.scaleImplementationToGdp;
        }
    }

    public float ImplementationScalePerGdp
    {
        get
        {
            if (SetupTool.copyImplementationScalePerGdp)
            {
                return SetupTool.implementationScalePerGdp;
            }
            return Definition.implementationScalePerGdp;
        }
    }

    public bool ScaleImplementationToPopulation
    {
        get
        {
            if (SetupTool.copyScaleImplementationToPopulation)
            {
                return SetupTool.scaleImplementationToPopulation;
            }
            return Definition.scaleImplementationToPopulation;
        }
    }

    public float ImplementationScalePerPopulation
    {
        get
        {
            if (SetupTool.copyImplementationScalePerPopulation)
            {
                return SetupTool.implementationScalePerPopulation;
            }
            return Definition.implementationScalePerPopulation;
        }
    }

    public bool ScaleImplementationToProvinceNumber
    {
        get
        {
            if (SetupTool.copyScaleImplementationToProvinceNumber)
            {
                return SetupTool.scaleImplementationToProvinceNumber;
            }
            return Definition.scaleImplementationToProvinceNumber;
        }
    }

    public float ImplementationScalePerProvince
    {
        get
        {
            if (SetupTool.copyImplementationScalePerProvince)
            {
                return SetupTool.implementationScalePerProvince;
            }
            return Definition.implementationScalePerProvince;
        }
    }

    /// <summary>
    /// Per-instance effect copies, filled only by the copy constructor. Effects below is the shared
    /// definition list.
    /// </summary>
    public List<EffectValue> OwnEffects { get { return ownEffects; }  }

    public override List<EffectValue> Effects
    {
        get
        {
            return this.Definition.effects;
        }
    }

    public bool IsProjectActive
    {
        get
        {
            return this.state == ProgramState.Active;
        }
    }

    public bool IsProjectReadyToActivation
    {
        get
        {
            return this.state == ProgramState.Ready;
        }
    }

    /// <summary>
    /// A pid, or -1 when the project has no parent.
    /// </summary>
    public int ProjectParent
    {
        get { return projectParent; }
        set { projectParent = value; }
    }

    public List<int> ProjectChilds
    {
        get { return projectChilds; }
        set { projectChilds = value; }
    }

    /// <summary>
    /// Setting through this property notifies OnStateChange listeners with the new state.
    /// </summary>
    public ProgramState State
    {
        get { return state; }
        set
        {
            state = value;
            if (OnStateChange != null)
            {
                OnStateChange(state);
            }
        }
    }

    /// <summary>
    /// Sets the state without raising OnStateChange.
    /// </summary>
    public void SetState(ProgramState cstate)
    {
        state = cstate;
    }

    /// <summary>
    /// Always true; assignments are ignored.
    /// </summary>
    public override bool StayForever
    {
        get
        {
            return true;
        }
        set
        {
        }
    }

    public override bool IsProject
    {
        get
        {
            return true;
        }
    }

    public bool IsUnique
    {
        get
        {
            return Definition.isUnique;
        }
    }

    public bool HaveChilds
    {
        get
        {
            return ProjectChilds.Count > 0;
        }
    }

    public bool Unlock
    {
        get
        {
            return unlock;
        }
        set
        {
            unlock = value;
        }
    }

    /// <summary>
    /// A definition with isCancelDisabled always reports false, whatever value was last set.
    /// </summary>
    public bool CanBeEnded
    {
        get
        {
            if (definition.isCancelDisabled)
            {
                return false;
            }
            return canBeEnded;
        }
        set
        {
            canBeEnded = value;
        }
    }

    public GlobalPlayer Owner
    {
        get
        {
            return owner;
        }
        set
        {
            owner = value;
        }
    }

    /// <summary>
    /// Dereferences owner, so it needs an owner; the definition-only constructor leaves owner
    /// unset.
    /// </summary>
    public PlayerPrograms ProgramsOwner
    {
        get
        {
            return owner.Programs;
        }
    }

    public ProgramInProcess RunningProject
    {
        get
        {
            return runningProject;
        }
        set
        {
            runningProject = value;
        }
    }

    public virtual int RequiredHDILevel
    {
        get
        {
            return definition.requiredHDILevel;
        }
    }

    /// <summary>
    /// Answers from the distinct ParameterMapping list built by HandleEffectsMapping from the
    /// definition's effects.
    /// </summary>
    public bool IsEffectAvailable(ParameterMappingType mapping)
    {
        return this.EffectsMapping.Contains(mapping); 
    }

    protected List<ParameterMappingType> EffectsMapping { get { return effectsMapping; } }
    List<EffectValue> ownEffects = new List<EffectValue>();

    /// <summary>
    /// -1 means no parent; the parent lookups below test for a value of 0 or more.
    /// </summary>
    protected int projectParent = -1;
    protected List<int> projectChilds = new List<int>();
    public virtual float ResourcesCost
    {
        get
        {
            return definition.resourcesCost;
        }
    }

    /// <summary>
    /// Can project be unlocked
    /// </summary>
    protected bool unlock = true;
    /// <summary>
    /// Cleared on a parent when a child activates and recomputed by CheckPosiblesOfEnding when a
    /// child ends.
    /// </summary>
    protected bool canBeEnded = true;

    public ProjectDefinitionSetupTool SetupTool
    {
        get
        {
            return Definition.SetupTool;
        }
    }

    /// <summary>
    /// Builds the template instance from a definition: no owner, no own effect copies, empty
    /// dependency lists, and hidden state taken from the definition.
    /// </summary>
    public Project(ProjectDefinition definition)
    {
        this.definition = definition;

        RequiredProjectsList = new List<Project>();
        ForbiddenProjectsList = new List<Project>();
        ForbiddenByProjectsList = new List<Project>();
        RequiredByProjectsList = new List<Project>();

        IsHiden = definition.isHidden;
        HandleEffectsMapping();
    }

    /// <summary>
    /// Builds a player's copy of a template project. It shares the definition, copies the parent
    /// pid and child pids, starts in Ready, and deep-copies each definition effect with GetCopy so
    /// per-player effect state stays separate. The dependency lists stay empty until
    /// FillProjectsDependencies runs.
    /// </summary>
    public Project(GlobalPlayer player, Project project)
    {
        owner = player;
        definition = project.definition;
        DescriptionKey = definition.descriptionKey;
        
        projectParent = project.projectParent;
        projectChilds.AddRange(project.ProjectChilds);

        state = ProgramState.Ready;

        IsParentHidden = project.IsParentHidden;

        RequiredProjectsList = new List<Project>();
        ForbiddenProjectsList = new List<Project>();
        ForbiddenByProjectsList = new List<Project>();
        RequiredByProjectsList = new List<Project>();

        HandleEffectsMapping();

        foreach (EffectValue e in project.Effects)
        {
            EffectValue effect = e.GetCopy();
            this.OwnEffects.Add(effect);
        }
    }

    /// <summary>
    /// Hold the exact amounts added to the owner's economy on activation, so OnEnd and
    /// UpdateProjectMaintenance subtract the same values they added.
    /// </summary>
    public int CurrentMaintenanceMoney { get; set; }
    public int CurrentMaintenanceAP { get; set; }

    /// <summary>
    /// Requires a free slot, enough AP, the HDI level, resources, every required project active, no
    /// forbidden project running and no project forbidding this one running. The &amp;&amp; chain
    /// short-circuits, so later checks are skipped once one fails.
    /// </summary>
    public override bool HaveResources(GlobalPlayer gp, GlobalPlayer otherPlayer = null)
    {
        bool result = true;
        result = CheckImplementationSlots(gp) && CheckActionPoints(gp) == result && CheckHDILevel(gp) && CheckResources(gp) && CheckRequiredProjects() && CheckForbiddenProjects(gp) && !IsProjectForbidden();
        return result;
    }

    public bool CheckActionPoints(GlobalPlayer player)
    {
        return player.ActionPoints.ParameterValue >= GetProjectAPCost(player);
    }

    public bool CheckHDILevel(GlobalPlayer player)
    {
        return player.Economy.HDI.HdiLevel >= this.RequiredHDILevel;
    }

    /// <summary>
    /// Passes only while at least one implementation slot is free, e.g. 3 total with 2 in use
    /// leaves 1.
    /// </summary>
    public bool CheckImplementationSlots(GlobalPlayer player)
    {
        PlayerPrograms playerPrograms = player.Programs;
        return playerPrograms.TotalProjectImplementationSlots - playerPrograms.ProjectImplementationSlotsInUse > 0;
    }

    public bool CheckRequiredProjects()
    {
        foreach(Project reqP in this.RequiredProjectsList)
        {
            if (!reqP.IsProjectActive)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Checks the reverse direction from CheckForbiddenProjects. Together they make a forbid rule
    /// block both projects whenever the other is Active or Inplementing.
    /// </summary>
    public bool IsProjectForbidden()
    {
        foreach (Project forbiddenP in this.ForbiddenByProjectsList)
        {
            if (forbiddenP.IsProjectActive ||  forbiddenP.State == ProgramState.Inplementing)
                return true;
        }

        return false;
    }

    public bool IsRequiredByOtherProject()
    {
        foreach (Project requiredP in this.RequiredByProjectsList)
        {
            if (requiredP.IsProjectActive || requiredP.State == ProgramState.Inplementing)
                return true;
        }

        return false;
    }

    public bool CheckForbiddenProjects(GlobalPlayer player)
    {
        foreach (Project forbiddenP in this.ForbiddenProjectsList)
        {
            if (forbiddenP.IsProjectActive || forbiddenP.State == ProgramState.Inplementing)
                return false;
        }

        return true;
    }

    /// <summary>
    /// A zero base resource cost skips the scaled computation entirely, so scaling flags cannot
    /// make such a project need resources.
    /// </summary>
    public bool CheckResources(GlobalPlayer player)
    {
        if (ResourcesCost == 0)
        {
            return true;
        }

        return player.Economy.NaturalResources.AvailableResources >= GetProjectResourcesCost(player);
    }

    /// <summary>
    /// Pids that do not resolve in the given programs are skipped.
    /// </summary>
    public void LockAferStart(PlayerPrograms programs)
    {
        foreach (int childPid in ProjectChilds)
        {
            Project program = programs.GetProject(childPid);
            if (program != null)
            {
                program.unlock = false;
            }
        }
    }

    /// <summary>
    /// Resolves dependency names against one player's programs and registers this project in each
    /// target's back-link list.
    /// </summary>
    public void FillProjectsDependencies(PlayerPrograms playerPrograms)
    {
        FillProjectsList(this.RequiredProjectsNames, this.RequiredProjectsList, playerPrograms);
        FillProjectsList(this.ForbiddenProjectsNames, this.ForbiddenProjectsList, playerPrograms, true);
    }

    List<ParameterMappingType> effectsMapping = new List<ParameterMappingType>();

    /// <summary>
    /// Builds a list of distinct ParameterMapping values from the definition's effects; it runs in
    /// both constructors after the definition is assigned.
    /// </summary>
    void HandleEffectsMapping()
    {
        EffectsMapping.Clear();
        foreach (EffectValue effect in Effects)
        {
            ParameterMappingType type = effect.ParameterMapping;
            if (!this.EffectsMapping.Contains(type))
            {
                this.EffectsMapping.Add(type);
            }
        }
    }

    /// <summary>
    /// Names that do not resolve are skipped. The fill list is cleared first but the back-link
    /// lists on other projects are only appended to, so each call adds this project to them again.
    /// </summary>
    void FillProjectsList(List<string> projectNamesList, List<Project> projectsListToFill, PlayerPrograms playerPrograms, bool addToForbiddenByList = false)
    {
        projectsListToFill.Clear();
        foreach (string projectName in projectNamesList)
        {
            Project project = playerPrograms.GetProject(projectName);
            if (project != null)
            {
                projectsListToFill.Add(project);
                if (addToForbiddenByList)
                {
                    project.ForbiddenByProjectsList.Add(this);
                }
                else
                {
                    project.RequiredByProjectsList.Add(this);
                }
                
            }
        }
    }


    /// <summary>
    /// Sums provinces × rate, population × rate and GDP × rate for each enabled implementation
    /// scale. For example, 4 provinces at 0.5 with no other scale gives 2.
    /// </summary>
    private float ScaleImplementationMod(GlobalPlayer gp)
    {
        bool scaleExists = false;
        float mod = 0;

        if (ScaleImplementationToProvinceNumber)
        {
            mod += gp.Provinces.Count * ImplementationScalePerProvince;
            scaleExists = true;
        }

        if (ScaleImplementationToPopulation)
        {
            mod += gp.Population.ParameterValue * ImplementationScalePerPopulation;
            scaleExists = true;
        }

        if (ScaleImplementationToGdp)
        {
            mod += gp.Economy.GDP.ParameterValue * ImplementationScalePerGdp;
            scaleExists = true;
        }

        // The default 1 applies only when no scale is enabled; enabled scales whose terms total 0
        // still give 0.
        if (!scaleExists)
        {
            mod = 1;
        }
        return mod;
    }

    /// <summary>
    /// Returns 0 when its flag is off, so GetMaintenanceCostAfterScale adds nothing for this term.
    /// For example, 6 provinces at 0.5 gives 3. The population and GDP versions below follow the
    /// same pattern.
    /// </summary>
    public float GetMaintenanceProvinceScaleMod(GlobalPlayer gp, bool isResources = false)
    {
        if (ScaleCostToCountrySize)
        {
            var prvCount = gp.Provinces.Count;
            var prvScale = !isResources ? ScaleCostToProvinceNr : ScaleResourceCostToProvinceNr;
            return prvCount * prvScale;
        }
        return 0.0f;
    }

    public float GetMaintenanceGDPScaleMod(GlobalPlayer gp, bool isResources = false)
    {
        if (ScaleCostToGDP)
        {
            var gdp = gp.Economy.GDP.ParameterValue;
            var gdpScale = !isResources ? GdpCostScale : ScaleResourceCostToGDP;
            return gdp * gdpScale;
        }

        return 0.0f;
    }

    public float GetMaintenancePopulationScaleMod(GlobalPlayer gp, bool isResources = false)
    {
        if (ScaleCostToCountryPopulation)
        {
            var population = gp.Population.ParameterValue;
            var populationMod = !isResources ? ScaleCostToPopulation : ScaleResourceCostToPopulation;
            return population * populationMod;
        }
        return 0.0f;
    }

    private float ScaleMod(GlobalPlayer gp, bool isResources)
    {
        bool scaleExists = false;
        float mod = 0;

        if (ScaleCostToCountrySize)
        {
            if (!isResources)
            {
                mod += gp.Provinces.Count * ScaleCostToProvinceNr;
            }
            else
            {
                mod += gp.Provinces.Count * ScaleResourceCostToProvinceNr;
            }
            scaleExists = true;
        }

        if (ScaleCostToCountryPopulation)
        {
            if (!isResources)
            {
                mod += gp.Population.ParameterValue * ScaleCostToPopulation;
            }
            else
            {
                mod += gp.Population.ParameterValue * ScaleResourceCostToPopulation;
            }
           
            scaleExists = true;
        }

        if (ScaleCostToGDP)
        {
            if (!isResources)
            {
                mod += gp.Economy.GDP.ParameterValue * GdpCostScale;
            }
            else
            {
                mod += gp.Economy.GDP.ParameterValue * ScaleResourceCostToGDP;
            }
            scaleExists = true;
        }

        if (!scaleExists)
        {
            mod = 1;
        }

        return mod;
    }

    /// <summary>
    /// Rounds up the scaled cost: 100 money with a mod of 2 gives 200; with no scale enabled the
    /// mod is 1 and the cost stays 100.
    /// </summary>
    public int GetProjectMoneyCost(GlobalPlayer gp)
    {
        return Mathf.CeilToInt(InplementationMoney * ScaleImplementationMod(gp));
    }

    /// <summary>
    /// Rounded up, then capped at the global action point limit. For example, 3 AP with a mod of
    /// 1.5 gives 4.5, which becomes 5 unless the limit is lower.
    /// </summary>
    public int GetProjectAPCost(GlobalPlayer gp)
    {
        var val = Mathf.CeilToInt(InplementationAP * ScaleImplementationMod(gp));
        return Mathf.Min(GlobalManager.Instance.Data.others.actionPointsLimit, val);
    }

    /// <summary>
    /// Unscaled maintenance is returned as is; any enabled scale switches to the per-term sum
    /// below.
    /// </summary>
    public int GetProjectMoneyMaintance(GlobalPlayer gp)
    {
        if (ScaleCostToCountryPopulation || ScaleCostToCountrySize || ScaleCostToGDP)
        {
            return GetMaintenanceCostAfterScale(gp, MaintenceMoney);
        }
        else
        {
            return MaintenceMoney;
        }
    }

    /// <summary>
    /// Rounds up each term separately before summing. For example, base 5 with population 1000 at
    /// 0.01 gives 50, and 3 provinces at 0.5 gives ceil(7.5) = 8. With GDP off that adds 0, for a
    /// total of 58. Terms whose flag is off contribute 0, unlike the implementation mod, which
    /// falls back to 1.
    /// </summary>
    protected int GetMaintenanceCostAfterScale(GlobalPlayer gp, float baseValue, bool isResource = false)
    {      
        int butgetPop = Mathf.CeilToInt(GetMaintenancePopulationScaleMod(gp, isResource) * baseValue);
        int budgetPrv = Mathf.CeilToInt(GetMaintenanceProvinceScaleMod(gp, isResource) * baseValue);
        int budgetGDP = Mathf.CeilToInt(GetMaintenanceGDPScaleMod(gp, isResource) * baseValue);
        int calucatedBudget = butgetPop + budgetPrv + budgetGDP;

        return calucatedBudget;
    }

    /// <summary>
    /// Uses the resource per-unit rates but the shared scaling flags; without scaling, the base
    /// cost is rounded up.
    /// </summary>
    public int GetProjectResourcesCost(GlobalPlayer gp)
    {
        if (ScaleCostToCountryPopulation || ScaleCostToCountrySize || ScaleCostToGDP)
        {
            return GetMaintenanceCostAfterScale(gp, ResourcesCost, true);
        }
        else
        {
            return Mathf.CeilToInt(ResourcesCost);
        }
    }

    public int GetProjectAPMaintance(GlobalPlayer gp)
    {
        if (ScaleCostToCountryPopulation || ScaleCostToCountrySize || ScaleCostToGDP)
        {
            return GetMaintenanceCostAfterScale(gp, MaintenceAP);
        }
        else
        {
            return MaintenceAP;
        }
    }

    /// <summary>
    /// Returns null for a parentless project or one whose parent pid does not resolve.
    /// </summary>
    public Project GetParentProject()
    {
        if (this.projectParent >= 0)
        {
            Project parent = this.ProgramsOwner.GetProject(this.projectParent);
            return parent;
        }

        return null;
    }

    /// <summary>
    /// A parentless project counts as having an active parent; a parent pid that does not resolve
    /// gives false.
    /// </summary>
    public bool HaveActiveParent()
    {
        if (this.projectParent >= 0)
        {
            Project parent = this.ProgramsOwner.GetProject(this.projectParent);
            if (parent != null && parent.State == ProgramState.Active)
                return true;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Called on a parent when a child ends. The parent may end only once no child is Active;
    /// Inplementing children do not block it.
    /// </summary>
    public void CheckPosiblesOfEnding()
    {
        bool canBeEnded = true;
        foreach (int childPid in ProjectChilds)
        {
            Project childP = this.ProgramsOwner.GetProject(childPid);
            if (childP.State == ProgramState.Active)
            {
                canBeEnded = false;
            }
        }

        this.canBeEnded = canBeEnded;
    }

    #region Project methods
    /// <summary>
    /// Entry to implementation: the base start runs first, then the state switches through the
    /// setter so listeners are notified.
    /// </summary>
    public override void OnStart(ProgramInProcess process, bool isLoading = false)
    {
        base.OnStart(process);

        State = ProgramState.Inplementing;
    }

    /// <summary>
    /// Completes implementation. It sets Active, creates effect instances and maintenance in
    /// AfterActivity, then starts the effects, registers unique projects and shows the human
    /// player's popup. It always returns true.
    /// </summary>
    public override bool OnActivation(ProgramInProcess process, bool ignoreProbability = false, bool isLoadGame = false)
    {
        State = ProgramState.Active;
        runningProject = null;

        AfterActivity(process.Owner);
        ApplyEffects(process.Owner, false, isLoadGame);

        // Registered under the owner field rather than process.Owner.
        if (IsUnique)
        {
            GlobalManager.Instance.programs.UniqueProjectImplemented(owner, this);
        }

        if (process.Owner.IsHumanPlayer)
        {
            string information = LanguageManager.Instance.GetValue("PROJECT_IMPLEMENTED_INFO");
            UiPopup popup = UnityUiRoot.Instance.PopupWindow;
            popup.SetupProject(this);
            if (this.Effects.Count > 0)
            {
                // The popup receives null instead of an empty no-effect text.
                string projectNoEffect = NoEffectText != string.Empty ? NoEffectText : null;
                popup.SetupEffects(this.Effects, process.Owner, projectNoEffect);
            }

            popup.SetupOpenSound(GlobalManager.Instance.SoundManager.ProjectImplementSound);
            popup.ShowOkPopup(null, information, DisplayName, UiPopupSetupManager.PopupType.empty, true, IconSprite);
        }

        return true;
    }

    /// <summary>
    /// When activating as a startup project, effects flagged DontActivateAaStartingProject are
    /// skipped; otherwise every own effect starts. While loading a game, effects that
    /// ForbiddenEffectsOnLoad marks as double are still started but with applyEffectValue false.
    /// </summary>
    public void ApplyEffects(GlobalPlayer owner, bool activateAsStartupProject = false, bool isLoadGame = false)
    {
        foreach (EffectValue effect in OwnEffects)
        {
            bool isEffectForbidden = isLoadGame && ForbiddenEffectsOnLoad.IsDoubleEffectForbidden(effect);
            if (activateAsStartupProject && !effect.DontActivateAaStartingProject)
            {
                effect.ApplyStart(owner,applyEffectValue: !isEffectForbidden);
            }
            else if (activateAsStartupProject && effect.DontActivateAaStartingProject)
            {
                continue;
            }
            else
            {
                effect.ApplyStart(owner,applyEffectValue: !isEffectForbidden);
            }
        }
    }

    /// <summary>
    /// Runs before ApplyEffects on activation. It creates each effect, stops an active parent from
    /// being ended, unlocks the children and adds this project's maintenance to the owner's totals.
    /// </summary>
    public void AfterActivity(GlobalPlayer owner)
    {

        foreach (EffectValue effect in OwnEffects)
        {
            effect.AppyCreate(owner, null, 0, this, null, DisplayName, null, null, null, this);
        }

        // With projectParent at -1 the lookup result decides; only a found, Active parent is
        // changed.
        var parentProject = ProgramsOwner.GetProject(projectParent);
        if (parentProject != null && parentProject.State == ProgramState.Active)
        {
            parentProject.canBeEnded = false;
        }
        canBeEnded = true;

        foreach (int childPid in ProjectChilds)
        {
            Project childP = ProgramsOwner.GetProject(childPid);
            childP.unlock = true;
        }
        // Stored so the same amounts can be subtracted later even if provinces, population or GDP
        // change in between.
        CurrentMaintenanceMoney = GetProjectMoneyMaintance(owner);
        CurrentMaintenanceAP = GetProjectAPMaintance(owner);

        owner.Economy.ProjectMoneyCost += CurrentMaintenanceMoney;
        owner.Economy.ProjectAPCost += CurrentMaintenanceAP;
    }

    /// <summary>
    /// Reverses activation: it reverts the effects, enters Cooldown, lets the parent re-evaluate
    /// whether it can end, relocks the children and removes the stored maintenance.
    /// </summary>
    public override void OnEnd(ProgramInProcess process)
    {
        ApplyRevertEffects(process.Owner);
        State = ProgramState.Cooldown;

        // State is already Cooldown here, so this project no longer counts as an Active child in
        // the parent's check.
        Project parentProject = ProgramsOwner.GetProject(projectParent);
        if (parentProject != null)
        {
            parentProject.CheckPosiblesOfEnding();
        }



        foreach (int childPoject in ProjectChilds)
        {
            Project childP = ProgramsOwner.GetProject(childPoject);
            childP.unlock = false;
        }

        // Subtracts the stored values, not freshly computed ones, so the totals return to what
        // they were before activation.
        owner.Economy.ProjectMoneyCost -= CurrentMaintenanceMoney;
        owner.Economy.ProjectAPCost -= CurrentMaintenanceAP;

    }

    public void ApplyEnd(GlobalPlayer projectOwner)
    {
        foreach (EffectValue effect in OwnEffects)
        {
            effect.ApplyEnd(projectOwner, null);
        }
    }

    /// <summary>
    /// Replaces the stored maintenance with a fresh computation for the current country size. The
    /// old values are removed before the new ones are added, so the totals never count this project
    /// twice. Inactive projects are left alone.
    /// </summary>
    public void UpdateProjectMaintenance()
    {
        if (IsProjectActive)
        {
            owner.Economy.ProjectMoneyCost -= CurrentMaintenanceMoney;
            owner.Economy.ProjectAPCost -= CurrentMaintenanceAP;

            CurrentMaintenanceMoney = GetProjectMoneyMaintance(owner);
            CurrentMaintenanceAP = GetProjectAPMaintance(owner);

            owner.Economy.ProjectMoneyCost += CurrentMaintenanceMoney;
            owner.Economy.ProjectAPCost += CurrentMaintenanceAP;
        }
    }


    /// <summary>
    /// The variant used by OnEnd; ApplyEnd above passes an explicit null second argument instead.
    /// </summary>
    public void ApplyRevertEffects(GlobalPlayer owner)
    {
        foreach (EffectValue effect in OwnEffects)
        {
            effect.ApplyEnd(owner);
        }
    }

    /// <summary>
    /// Returns the project to Ready. It unlocks the project only when it has no parent or its
    /// parent is still Active, so a child of an ended parent stays locked.
    /// </summary>
    public override void OnCooldownEnd(ProgramInProcess process)
    {
        base.OnCooldownEnd(process);
        runningProject = null;
        State = ProgramState.Ready;
        if (projectParent >= 0)
        {
            Project parentProject = ProgramsOwner.GetProject(projectParent);
            if (parentProject != null && parentProject.State == ProgramState.Active)
            {
                unlock = true;
            }
        }
        else
        {
            unlock = true;
        }
    }

    /// <summary>
    /// False when this pid is not among the owner's programs, when any child is Active or
    /// Inplementing, or when an Active or Inplementing project requires this one. Children are
    /// checked first, and the required-by scan runs only if they pass.
    /// </summary>
    public bool ProjectCanBeDisabled(GlobalPlayer player)
    {
        bool canBeDisabled = true;
        Project project = ProgramsOwner.GetProject(Pid);
        if (project == null)
        {
            return false;
        }
        if (ProjectChilds != null && ProjectChilds.Count > 0)
        {
            foreach (int childP in ProjectChilds)
            {
                Project child = ProgramsOwner.GetProject(childP);
                if (child != null)
                {
                    if (child.state == Program.ProgramState.Active || child.state == Program.ProgramState.Inplementing)
                    {
                        canBeDisabled = false;
                        break;
                    }
                }
            }
        }
        if (canBeDisabled)
        {
            canBeDisabled = !IsRequiredByOtherProject();
        }       
        return canBeDisabled;
    }

    /// <summary>
    /// Without a resolvable parent, only the uniqueness check decides. With one, the parent must
    /// also be Active in the owner's programs; otherwise the result stays false.
    /// </summary>
    public bool ProjectIsAvailableToStart(GlobalPlayer player)
    {
        Project parentProject = ProgramsOwner.GetProject(projectParent);
        bool isAvailable = false;
        if (parentProject == null)
        {
            isAvailable = IsUniqueProjectAvailable();      
        }
        else
        {
            Project runningProject = Owner.Programs.GetProject(parentProject.Pid);
            if (runningProject != null && runningProject.State == ProgramState.Active)
            {
                isAvailable = IsUniqueProjectAvailable();
            }
        }

        return isAvailable;
    }

    /// <summary>
    /// Delegates to the global programs registry, which decides whether a unique project can still
    /// be taken.
    /// </summary>
    public bool IsUniqueProjectAvailable()
    {
        return GlobalManager.Instance.programs.IsUniqueProjectAvailable(this);
    }

    public override string ToString()
    {
        return string.Format("ID: {0}", Name);
    }

    #endregion

}
