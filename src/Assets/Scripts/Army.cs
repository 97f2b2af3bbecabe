/*
 * Tracks one player's military: how many units of each type it has, its army power and upkeep
 * parameters, and its timed recruitment tasks. BuildUnit charges the costs at once and queues a
 * BuildUnitTask. UpdateArmy turns expired tasks into units, refunds the resources reserved for
 * them, and recalculates power and upkeep. The add, dismiss and kill routines change unit counts
 * together with ArmyPower.ParameterValue, ArmyCosts.ParameterValue and the transport count. State
 * is kept in three ways: as ISerializable key/value pairs, as a positional binary stream through
 * SaveState/LoadState, or by copying from a player definition in LoadValues.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Klasa opisująca armię danego gracza i jednostki w niej zawarte.
/// </summary>
[Serializable]
public class Army : iSaver, ISerializable
{
    /// <summary>
    /// Key names for SerializationInfo. The ones containing {0} are formatted with an index, so
    /// each unit or task gets its own key.
    /// </summary>
    private const string UNITS_COUNT= "UNITS_COUNT";
    private const string ARMY_UNIT = "ARMY_UNIT_{0}";
    private const string TASK_COUNT = "TASK_COUNT";
    private const string UNIT_TASK = "UNIT_TASK_{0}";

    /// <summary>
    /// ArmyPower.ParameterValue is the current unit count that is checked against TotalPowerLimit.
    /// ArmyCosts.ParameterValue is the summed maintainPrice of all units.
    /// </summary>
    [SerializeField]
    private PlayerArmyPower armyPower;
    [SerializeField]
    private PlayerArmyCosts armyCosts;
    
    [NonSerialized]
    private GlobalPlayer playerOwner;
    /// <summary>
    /// Holds the same ArmyUnit objects as unitsList, keyed by definition. The constructor and
    /// LoadValues fill both together so that lookups and indexed iteration see the same units.
    /// </summary>
    private Dictionary<MilitaryUnit, ArmyUnit> units = new Dictionary<MilitaryUnit, ArmyUnit>();
    private List<ArmyUnit> unitsList = new List<ArmyUnit>();
    private List<BuildUnitTask> runingBuildTasks = new List<BuildUnitTask>();
    /// <summary>
    /// Removals are deferred through this queue. UpdateArmy iterates runingBuildTasks by index, and
    /// DismistUnitBuildTask also only enqueues. Queued tasks leave the list at the end of the next
    /// UpdateArmy.
    /// </summary>
    private Queue<BuildUnitTask> tasksToRemove = new Queue<BuildUnitTask>();

    /// <summary>
    /// Tworzy armię gracza.
    /// </summary>
    /// <param name="gp">Właściciel armii.</param>
    public Army(GlobalPlayer gp, ParameterProvider parametersProvider)
    {
        playerOwner = gp;
        // Creates one ArmyUnit for every unit definition in the global data, so GetUnit finds
        // every known type from the start.
        foreach (var u in GlobalManager.Instance.Data.units)
        {
            var n = new ArmyUnit(this, u);
            units.Add(u, n);
            unitsList.Add(n);
        }

        // Both parameter objects come from the provider for this player and are cast to their
        // concrete classes. Later code depends on the mapping types returning these classes.
        armyPower = (PlayerArmyPower)parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_ARMY_POWER, gp, BaseParameter.ValueType.CUSTOM_CLASS);
        armyCosts = (PlayerArmyCosts)parametersProvider.GetParameter(ParameterProvider.ParameterMappingType.PLAYER_ARMY_COSTS, gp, BaseParameter.ValueType.CUSTOM_CLASS);
    }

    #region ISerializable methods

    /// <summary>
    /// Deserializuje armię.
    /// </summary>
    public Army(SerializationInfo info, StreamingContext context)
    {
        //Odczytaj listę jednostek
        var unitCount = info.GetInt32(UNITS_COUNT);
        // Each unit reads its own indexed keys. A unit whose definition no longer resolves is
        // skipped, which leaves it out of Units.
        for (int i = 0; i < unitCount; i++)
        {
            var unit = new ArmyUnit();
            unit.DeserializeMe(i, info);

            var unitDeff = unit.UnitDeff;
            if (unitDeff != null)
            {
                this.Units.Add(unitDeff, unit);
            }
        }

        var taskCount = info.GetInt32(TASK_COUNT);
        // Tasks are read the same way. A task whose unit definition cannot be resolved is dropped
        // instead of being added to the running list.
        for (int i = 0; i < taskCount; i++)
        {
            var task = new BuildUnitTask();
            task.DeserializeMe(i, info);

            if (task.unitDeff != null)
            {
                runingBuildTasks.Add(task);
            }
        }
    }

    /// <summary>
    /// Shortcuts to global singletons, read on every access.
    /// </summary>
    private NotificationCenter GameNotifications { get { return GlobalManager.Instance.notificationCenter; } }
    private GlobalPlayer HumanPlayer { get { return GlobalManager.Instance.Player; } }
    #endregion

    #region Public properties
    public PlayerArmyPower ArmyPower { get { return armyPower; }  set { armyPower = value; } }
    public PlayerArmyCosts ArmyCosts { get {return armyCosts; } set { armyCosts = value; } }

    /// <summary>
    /// Właściciel tej armii.
    /// </summary>
    public GlobalPlayer PlayerOwner { get { return playerOwner; } }
    /// <summary>
    /// Słownik jednostek wchodzących w skład armi z liczbą takich jednostek gracza.
    /// </summary>
    public Dictionary<MilitaryUnit, ArmyUnit> Units { get { return units; } private set { units = value; } }

    /// <summary>
    /// True while at least one recruitment task is still listed, including tasks queued for removal
    /// but not yet drained.
    /// </summary>
    public bool BuildTaskIsRunning { get { return runingBuildTasks.Count > 0; } }

    public List<ArmyUnit> UnitsList { get { return unitsList; } }

    #endregion

    #region Nowa gra

    /// <summary>
    /// Serializuje armię.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        //Zapisz listę jednostek
        var unitCount = Units.Count;
        // The count is written first, so the reading constructor knows how many indexed entries to
        // read. Units get indices 0..n-1 in dictionary enumeration order.
        info.AddValue(UNITS_COUNT, unitCount);
        var unitID = 0;
        foreach (var unit in this.Units.Values)
        {
            unit.SerializeMe(unitID, info);
            unitID++;
        }

        var taskCount = runingBuildTasks.Count;
        info.AddValue(TASK_COUNT, taskCount);
        for (int i = 0; i < taskCount; i++)
        {
            var task = runingBuildTasks[i];
            task.SerializeMe(i, info);
        }
    }



    /// <summary>
    /// Replaces this army's contents with those of a definition's army. The source's ArmyUnit
    /// objects are re-parented to this army rather than copied. Running tasks keep their timing,
    /// but their build program is rebuilt for this owner's costs.
    /// </summary>
    public void LoadValues(GlobalPlayerDefinition sourcePlayer)
    {
        var sArmy = sourcePlayer.Army;
        Units.Clear();
        UnitsList.Clear();
        runingBuildTasks.Clear();

        var sunits = sArmy.Units;
        foreach (var unit in sunits.Values)
        {
            unit.Army = this;
            Units.Add(unit.UnitDeff, unit);
            UnitsList.Add(unit);
        }

        var stasks = sArmy.runingBuildTasks;
        foreach (var task in stasks)
        {
            if (task.unitDeff != null)
            {
                // Only tasks with a resolved definition are kept, and each gets a fresh Program
                // from GetUnitProgram.
                task.buildProgram = GetUnitProgram(task.unitDeff, task.number);
                runingBuildTasks.Add(task);
            }
        }

        //make sure that units added later will be initialised
        var newUnits = GlobalManager.Instance.Data.units;
        // Any unit definition that the source army lacks gets an empty ArmyUnit, so both
        // collections cover every known definition.
        foreach (var nu in newUnits)
        {
            ArmyUnit unit;
            if (!Units.TryGetValue(nu, out unit))
            {
                unit = new ArmyUnit(this, nu);
                Units.Add(nu, unit);
                UnitsList.Add(unit);
            }
        }
    }

    /// <summary>
    /// Returns null for a definition that is not in the dictionary. Most callers check for this and
    /// treat it as zero or as no-op.
    /// </summary>
    public ArmyUnit GetUnit(MilitaryUnit militaryUnit)
    {
        ArmyUnit u = null;

        units.TryGetValue(militaryUnit, out u);

        return u;
    }

    /// <summary>
    /// Sum of units across all listed tasks. MaxUnitsToBuy uses it so that queued recruits count
    /// against the power limit.
    /// </summary>
    public int GetUnitNumberInBuild()
    {
        var numberInBuild = 0;
        foreach (var task in runingBuildTasks)
        {
            numberInBuild += task.number;
        }
        return numberInBuild;
    }

    /// <summary>
    /// Seeds the army from the country's starting list, matched by unit id. Limits are switched off
    /// around each AddUnit, so starting units can exceed TotalPowerLimit.
    /// </summary>
    public void StartNew()
    {
        foreach (var unit in units.Values)
        {
            var selectedUnit = playerOwner.Country.army.Find(su => su.unitID == unit.UnitDeff.id);

            ArmyPower.SetIgnoreLimits(true);
            if (selectedUnit != null)
            {
                AddUnit(unit.UnitDeff, selectedUnit.number);
            }
            ArmyPower.SetIgnoreLimits(false);
        }
    }

    /// <summary>
    /// Writes fields positionally with no keys, so LoadState must read them in the same order and
    /// with the same types. ArmyUpkeepMod is read back as a float, and the other parameter values
    /// as Int32.
    /// </summary>
    public void SaveState(BinaryWriter bw)
    {
        bw.Write(ArmyPower.ArmyDemilitarisationLose);
        bw.Write(ArmyPower.DemilitarisationEndDay);
        bw.Write(ArmyPower.ParameterValue);
        bw.Write(ArmyPower.PowerLimit);
        bw.Write(ArmyPower.ArmyLimitMod);
        bw.Write(ArmyCosts.ParameterValue);
        bw.Write(ArmyCosts.ArmyUpkeepMod);


        // Units are written without a count, in dictionary order. LoadState relies on the same set
        // of units, in the same order, being present when it reads.
        foreach (var armyUnit in units.Values)
        {
            armyUnit.SaveState(bw);
        }

        bw.Write(runingBuildTasks.Count);
        foreach (var buildUnitTask in runingBuildTasks)
        {
            buildUnitTask.SaveState(bw);
        }
    }

    /// <summary>
    /// Reads back exactly what SaveState wrote. The power limit is passed through
    /// ReloadArmyPowerLimit instead of being assigned.
    /// </summary>
    public void LoadState(BinaryReader br)
    {
        ArmyPower.ArmyDemilitarisationLose = br.ReadInt32();
        ArmyPower.DemilitarisationEndDay = br.ReadInt32();
        ArmyPower.ParameterValue = br.ReadInt32();
        ArmyPower.ReloadArmyPowerLimit(br.ReadInt32());
        ArmyPower.ArmyLimitMod = br.ReadInt32();

        ArmyCosts.ParameterValue = br.ReadInt32();
        ArmyCosts.ArmyUpkeepMod = br.ReadSingle();

        foreach (var armyUnit in units.Values)
        {
            armyUnit.LoadState(br);
        }

        int taskCount = br.ReadInt32();
        // Loaded tasks are appended to runingBuildTasks, which is not cleared here.
        for (int i = 0; i < taskCount; i++)
        {
            BuildUnitTask buildUnitTask = new BuildUnitTask();
            buildUnitTask.LoadState(br);
            runingBuildTasks.Add(buildUnitTask);
        }
    }
    #endregion

    #region Gameplay

    /// <summary>
    /// Returns the live list rather than a copy, so changes made by the caller affect this army.
    /// </summary>
    public List<BuildUnitTask> GetRunningTasks()
    {
        return runingBuildTasks;
    }

    /// <summary>
    /// zwraca liczbę wszystkich jednostek danego typu
    /// </summary>
    /// <param name="munit">typ jednostki</param>
    public int GetUnitNumber(MilitaryUnit munit)
    {
        var unit = GetUnit(munit);
        if (unit != null)
        {
            return unit.Number;
        }

        return 0;
    }

    /// <summary>
    /// zwraca liczbę dostepnych jednostek danego typu
    /// </summary>
    /// <param name="munit">typ jednostki</param>
    public int GetAvailableUnitsNumber(MilitaryUnit munit)
    {
        var unit = GetUnit(munit);
        if (unit != null)
        {
            return unit.AviableNumber;
        }

        return 0;
    }

    /// <summary>
    /// Zwiększa modyfikator ataku jednostki o podaną wartość.
    /// </summary>
    public bool SetUnitMod(string unitId, int attackVal)
    {
        // The unit is resolved from a string id first. The method returns false when this army
        // holds no ArmyUnit for that definition.
        var milUnit = GlobalManager.Instance.WorldData.GetUnit(unitId);
        var unit = GetUnit(milUnit);

        if (unit != null)
        {
            unit.AttackMod += attackVal;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Completes every task whose endDay has been reached. It adds the units with limits ignored,
    /// because their slots were already reserved by MaxUnitsToBuy, and it returns the reserved
    /// resources. Afterwards it removes finished tasks and recalculates power and upkeep.
    /// </summary>
    public void UpdateArmy()
    {
        var gManager = GlobalManager.Instance;

        for (int i = 0; i < runingBuildTasks.Count; i++)
        {
            if (GlobalManager.Instance.timer.GetCurentTime() >= runingBuildTasks[i].endDay) 
            {
                var currTask = runingBuildTasks[i];
                var unitDef = currTask.unitDeff;
                var number = currTask.number;
                // The third argument true bypasses TotalPowerLimit, so a finished task is never
                // trimmed even if the limit has dropped since the task was queued.
                AddUnit(unitDef, number, true);
                if (playerOwner == HumanPlayer)
                {
                    var hint = new HintNotification(GameNotifications.HintsLocalizationKeys.NewUnit, runingBuildTasks[i].unitDeff.interialName, runingBuildTasks[i].number.ToString());
                    GameNotifications.PushNotification(hint);
                }

                // BuildUnit recorded number × resourcesCost as used. Adding the negative amount
                // here releases it. For example, 4 units at 10 resources each release 40.
                var resoursesToRefund = number * unitDef.resourcesCost * (-1);
                PlayerOwner.Economy.NaturalResources.AddResourcesUsedByUnits(resoursesToRefund);

                tasksToRemove.Enqueue(currTask);
            }
        }

        // Removal happens only after the index loop, so the loop does not skip entries. This drain
        // also removes tasks queued earlier by DismistUnitBuildTask.
        while (tasksToRemove.Count > 0)
        {
            BuildUnitTask task = tasksToRemove.Dequeue();
            runingBuildTasks.Remove(task);
        }

        ArmyPower.CalculateValue();
        ArmyPower.CalculateModificators();
        ArmyCosts.CalculateModificators();
    }

    /// <summary>
    /// Anuluje budowę jednostki i zwalnia zasoby
    /// </summary>
    public void DismistUnitBuildTask(MilitaryUnit munit)
    {
        // Acts on the first task for that unit id. Only the reserved resources are released here.
        // The task's number becomes 0, so GetUnitNumberInBuild no longer counts it, and it stays
        // in the list until UpdateArmy drains the queue.
        var task = runingBuildTasks.Find(bt => bt.unitDeff.id == munit.id);
        if (task != null)
        {
            PlayerOwner.Economy.NaturalResources.AddResourcesUsedByUnits(-task.unitDeff.resourcesCost * task.number);
            task.number = 0;

            if (task.number <= 0)
            {
                tasksToRemove.Enqueue(task);
            }
        }
    }

    /// <summary>
    /// zwraca typy i liczbe jednostek w zadaniach budowania
    /// </summary>
    public Dictionary<string, int> GetUnitsBeingBuilt()
    {
        // Adds up tasks by unit id, so two tasks for the same type show up as one total.
        var res = new Dictionary<string, int>();
        foreach (var task in runingBuildTasks)
        {
            var id = task.unitDeff.id;
            if (res.ContainsKey(id))
            {
                res[id] += task.number;
            }
            else
            {
                res.Add(id, task.number);
            }
        }
        return res;
    }

    public BuildUnitTask BuildUnit(MilitaryUnit militaryUnit, int amount)
    {
        // The requested amount is limited to what MaxUnitsToBuy allows. For example, a request for
        // 10 with a maximum of 6 gives 6, and a negative request gives 0.
        var modifiedAmount = Mathf.Clamp(amount, 0, MaxUnitsToBuy(militaryUnit)); 
        BuildUnitTask newTask = null;

        //Calculate cost
        int costMoney = modifiedAmount * militaryUnit.GetRecruitmentCost(PlayerOwner);
        int costAp = modifiedAmount * militaryUnit.recruitmentAPPrice;
        int costRes = modifiedAmount * militaryUnit.resourcesCost;

        // make sure there are enough resources to build
        var enoughResources = costRes == 0 || !(playerOwner.Economy.NaturalResources.AvailableResources < costRes);

        //Start build if possible
        if (modifiedAmount > 0 &&
           playerOwner.ActionPoints.ParameterValue >= costAp &&
           enoughResources)
        {
            //Create new build task
            newTask = new BuildUnitTask();
            // The duration comes from GetUnitRecruitmentTime, so the HDI-based reduction is fixed
            // when the task starts.
            newTask.startDay = GlobalManager.Instance.timer.GetCurentTime();
            newTask.endDay = newTask.startDay + GetUnitRecruitmentTime(militaryUnit);
            newTask.unitDeff = militaryUnit;
            newTask.number = modifiedAmount;
            newTask.buildProgram = GetUnitProgram(militaryUnit, modifiedAmount);

            runingBuildTasks.Add(newTask);

            //decrease points
            playerOwner.Economy.Money.ParameterValue -= costMoney;
            playerOwner.ActionPoints.ParameterValue -= costAp;
            playerOwner.Economy.NaturalResources.AddResourcesUsedByUnits(costRes);
        }

        return newTask;
    }

    /// <summary>
    /// Builds a Program whose effects are negative amounts scaled by units. Money and action points
    /// are first multiplied by the global multiplier and truncated per unit. For example, a cost of
    /// 50 with a multiplier of 0.5 for 4 units gives -25 × 4 = -100.
    /// </summary>
    private Program GetUnitProgram(MilitaryUnit militaryUnit, int unitsNr)
    {
        Program p = new Program();
        p.IconSprite = militaryUnit.UnitSprite;
        p.Description = string.Format("{0} {1}", unitsNr.ToString(), militaryUnit.interialName);
        var refundMultiply = GlobalManager.Instance.programs.unitBuildProgramDissmistRefundMultiply;
        //Add money effect
        EffectValue ef1 = new EffectValue();
        ef1.ParameterMapping = ParameterProvider.ParameterMappingType.PLAYER_MONEY;
        ef1.Value = -1 * (int)(militaryUnit.GetRecruitmentCost(PlayerOwner) * refundMultiply) * unitsNr;
        p.Effects.Add(ef1);

        EffectValue ef2 = new EffectValue();
        ef2.ParameterMapping = ParameterProvider.ParameterMappingType.PLAYER_ACTION_POINTS;
        ef2.Value = -1 * (int)(militaryUnit.recruitmentAPPrice * refundMultiply) * unitsNr;
        p.Effects.Add(ef2);

        // The resource effect is added only for types that cost resources, and it is not scaled by
        // the multiplier.
        if(militaryUnit.resourcesCost != 0) 
        {
            var ef3 = new EffectValue();
            ef3.ParameterMapping = ParameterProvider.ParameterMappingType.PLAYER_RESOURCES;
            ef3.Value = -1 * militaryUnit.resourcesCost * unitsNr;
            p.Effects.Add(ef3);
        }

        return p;
    }

    public int GetUnitRecruitmentTime(MilitaryUnit unit)
    {
        // The reduction fraction is evaluated from the owner's HDI level. For example, a base time
        // of 30 with a fraction of 0.2 gives 30 - 6 = 24. A fraction above 1 would make the result
        // negative, so it is clamped to 0.
        var reductionMod = GlobalManager.Instance.war.UnitRecruitmentTimeModifierToHDI.Evaluate(PlayerOwner.Economy.HDI.HdiLevel);
        var unitBaseTime = unit.recruitmentTime;
        var reduceTime = Mathf.RoundToInt(reductionMod * unitBaseTime);
        unitBaseTime -= reduceTime;
        unitBaseTime = Mathf.Clamp(unitBaseTime, 0, int.MaxValue);

        return unitBaseTime;
    }

    /// <summary>
    /// Zmniejsza wielkość armi dla obecnych wartości limitu dla gracza.
    /// </summary>
    public void ClampArmyToLimit()
    {
        // This is the excess over the limit and its ratio to the limit. For example, power 120
        // with limit 100 gives an excess of 20 and a ratio of 0.2, so a non-transport unit with 50
        // available loses floor(10) = 10.
        int maxArmySacrifice = ArmyPower.ParameterValue - ArmyPower.TotalPowerLimit;
        float sacrifice = (float)maxArmySacrifice / ArmyPower.TotalPowerLimit;

        var unitsToDismist = new List<ArmyUnit>();
        foreach (var unit in Units.Values) // Try smaller sacrifice
        {
            // Every unit that is visited is added, including transport units. Units after an early
            // break are never added, so the round-robin pass below only covers the units reached
            // here.
            unitsToDismist.Add(unit);

            if (ArmyPower.ParameterValue > ArmyPower.TotalPowerLimit && !unit.UnitDeff.isTransportUnit)
            {
                var unitSacrifice = Mathf.FloorToInt(unit.AviableNumber * (sacrifice));
                unitSacrifice = Mathf.Clamp(unitSacrifice, 0, maxArmySacrifice);
                DismistUnit(unit.UnitDeff, unitSacrifice);
                maxArmySacrifice -= unitSacrifice;
            }
            if (maxArmySacrifice <= 0) { break; }
        }

        var unitNr = unitsToDismist.Count;

        if (unitNr <= 0) { return; }

        var unitAdressor = 0;
        var tryCount = 0;
        var maxTry = 100;

        // The fallback removes one unit at a time, cycling through the collected list until power
        // fits the limit. It stops after 100 removals. It uses DismistUnitDirect, which can take
        // units that are not available, and it never runs when the limit is 0 or below.
        while (ArmyPower.TotalPowerLimit > 0 && ArmyPower.ParameterValue > ArmyPower.TotalPowerLimit)
        {
            var unitToDismis = unitsToDismist[unitAdressor++];
            DismistUnitDirect(unitToDismis, 1);

            if (unitAdressor >= unitNr)
            {
                unitAdressor = 0;
            }

            tryCount++;
            if (tryCount >= maxTry) { break; }
        }

    }

    /// <summary>
    /// Zmniejsza wielkość armi przez efekt demilitaryzacji
    /// </summary>
    public void DemilitarisationArmyAdd(float losePercent, bool isTermporaryChange)
    {
        // The loss is stored as a negative amount of the limit before demilitarisation. For
        // example, a limit of 200 with losePercent 0.1 gives -20. A temporary loss also gets an
        // end day; a permanent one does not.
        if (isTermporaryChange)
        {
            var armyLoseTemp = (int)(ArmyPower.TotalPowerLimitWithoutDemilitaryzation * losePercent);
            ArmyPower.ArmyDemilitarisationLoseTemporary = -armyLoseTemp;
            ArmyPower.DemilitarisationEndDay = GlobalManager.Instance.timer.GetCurentTime() + GlobalManager.Instance.war.demilitarisationDuration;
        }
        else
        {
            var armyLose = (int)(ArmyPower.TotalPowerLimitWithoutDemilitaryzation * losePercent);
            ArmyPower.ArmyDemilitarisationLose = -armyLose;
        }

        // The excess is measured against TotalPowerLimit as ArmyPower now reports it. Each pass
        // takes ceil(Number × losePercent) from every non-transport unit, capped by the remaining
        // excess. For example, 45 units at 0.1 gives 5. There are at most 100 passes.
        var maxArmySacrifice = Mathf.Max(0, ArmyPower.ParameterValue - ArmyPower.TotalPowerLimit);
        var tryCount = 0;
        while (maxArmySacrifice > 0)
        {
            foreach (var unit in Units.Values)
            {
                if (maxArmySacrifice <= 0) { break; }
                if (ArmyPower.ParameterValue > ArmyPower.TotalPowerLimit && !unit.UnitDeff.isTransportUnit)
                {
                    var unitSacrifice = Mathf.CeilToInt(unit.Number * (losePercent));
                    unitSacrifice = Mathf.Clamp(unitSacrifice, 0, maxArmySacrifice);
                    // The actual number removed, which may be less than requested, is what gets
                    // subtracted from the remaining excess.
                    unitSacrifice = DismistUnitDirect(unit, unitSacrifice);
                    maxArmySacrifice -= unitSacrifice;
                }
            }

            tryCount++;
            if (tryCount >= 100) { break; }
        }
    }

    /// <summary>
    /// Redukuje permenentnie siłe armi
    /// </summary>
    /// <param name="percentage">Część jednostek do zniszczenia.</param>
    public void AnnihilateArmyUnits(float percentage)
    {
        // Each type loses ceil(Number × percentage), capped at Number. For example, 7 units at 0.5
        // lose 4. KillUnits leaves AviableNumber alone, so it is reduced here.
        foreach (var unit in Units.Values)
        {
            var unitsNumber = unit.Number;
            var unitSacrifice = Mathf.CeilToInt(unitsNumber * (percentage));
            unitSacrifice = Mathf.Clamp(unitSacrifice, 0, unitsNumber);
            KillUnits(unit.UnitDeff, unitSacrifice);
            unit.AviableNumber -= unitSacrifice;
        }
    }

    public void DemilitarisationArmyRevert(float revertPercentage)
    {
        DemilitarisationArmyRevert();
    }

    /// <summary>
    /// Only the permanent loss is reset. A temporary loss and its end day are left as they are.
    /// </summary>
    public void DemilitarisationArmyRevert()
    {
        ArmyPower.ArmyDemilitarisationLose = 0;
    }

    public void ShowUnitWindow(MilitaryUnit mUnit)
    {
        var milUnit = mUnit as MilitaryUnit;
        if (milUnit == null) { return; }

        var unit = GetUnit(milUnit);

        var gManager = GlobalManager.Instance;
        var milUnitWindow = UnityUiRoot.Instance.MilitaryUnitWindow;
        milUnitWindow.CurrUnit = unit;

        // Both flags are computed when the window opens. The lock check in the buy callback runs
        // at click time.
        bool canBuy = ArmyPower.ParameterValue < ArmyPower.TotalPowerLimit;
        bool canDiscard = unit.AviableNumber > 0;

        milUnitWindow.buyButton.gameObject.SetActive(canBuy);
        milUnitWindow.discardButton.gameObject.SetActive(canDiscard);

        bool unitIsLocked = false;

        milUnitWindow.ShowWindow(
            () =>
            {
                unitIsLocked = !PlayerOwner.Militarism.IsUnitUnlocked(milUnit);
                if(!unitIsLocked && canBuy)
                {
                    ShowBuyWindow(unit, unit.Number);
                }
            },
            () =>
            {
                if (canDiscard)
                    ShowDiscardWindow(unit, unit.AviableNumber);
            });
    }

    public int MaxUnitsToBuy(MilitaryUnit mUnit)
    {
        // Four caps apply. The first is headroom, meaning the limit minus current power minus
        // units in build. The second is action points divided by the AP price, and the third is
        // resources divided by the resource cost. The final value is the AP cap, clamped between 0
        // and the resource cap, and then limited to the headroom. For example, headroom 15, 30 AP
        // at a price of 4 gives 7, and 50 resources at a cost of 10 gives 5, so the result is 5.
        int maxUnitRecruit = Mathf.Max(0, ArmyPower.TotalPowerLimit - ArmyPower);
        maxUnitRecruit -= GetUnitNumberInBuild();

        int maxUnitRecruitBaseOnMoney = maxUnitRecruit;
        if (mUnit.recruitmentAPPrice > 0 && mUnit.recruitmentAPPrice != 0)
            maxUnitRecruitBaseOnMoney = playerOwner.ActionPoints.ParameterValue / mUnit.recruitmentAPPrice;

        var maxUnitRecruitBaseOnRes = maxUnitRecruitBaseOnMoney;
        // The resource cap is computed only when the type has both a positive AP price and a
        // resource cost.
        if (mUnit.recruitmentAPPrice > 0 && mUnit.resourcesCost != 0)
        {
            maxUnitRecruitBaseOnRes = PlayerOwner.Economy.NaturalResources.AvailableResources / mUnit.resourcesCost;
            maxUnitRecruitBaseOnRes = Mathf.Clamp(maxUnitRecruitBaseOnRes, 0, int.MaxValue);
        }

        maxUnitRecruitBaseOnMoney = Mathf.Clamp(maxUnitRecruitBaseOnMoney, 0, maxUnitRecruitBaseOnRes);
        return maxUnitRecruitBaseOnMoney > maxUnitRecruit ? maxUnitRecruit : maxUnitRecruitBaseOnMoney;
    }

    /// <summary>
    /// Otwiera okno zakupu jednostek.
    /// </summary>
    private void ShowBuyWindow(ArmyUnit armyUnit, int unitNr)
    {
        UiMilitaryUnitBuyWindow milUnitBuyWindow = UnityUiRoot.Instance.UnitBuyWindow;
        milUnitBuyWindow.ShowBuyWindow(this, armyUnit, UiMilitaryUnitBuyWindow.MilitaryUnitWindowType.buyUnitWindow);
    }

    /// <summary>
    /// Otwiera okno zwalniania jednostek.
    /// </summary>
    private void ShowDiscardWindow(ArmyUnit armyUnit, int unitNr)
    {
        UiMilitaryUnitBuyWindow milUnitBuyWindow = UnityUiRoot.Instance.UnitBuyWindow;
        milUnitBuyWindow.ShowBuyWindow(this, armyUnit, UiMilitaryUnitBuyWindow.MilitaryUnitWindowType.discardUnitWindow);
    }

    /// <summary>
    /// Dodaje określoną jednostkę do armii w liczbie 'nr'.
    /// </summary>
    /// <param name="munit">Jednostka do dodania.</param>
    /// <param name="nr">Liczba jednostek do dodania.</param>
    public void AddUnit(MilitaryUnit munit, int nr)
    {
        // Follows the ArmyPower.IgnoreLimits flag, which StartNew switches on while it seeds the
        // starting army.
        AddUnit(munit, nr, ArmyPower.IgnoreLimits);
    }

    /// <summary>
    /// Zmienia liczbę dostępnych jednostek danego typu o podaną wartość.
    /// </summary>
    public void TheatreTransfer(MilitaryUnit militaryUnit, int amount)
    {
        var unit = GetUnit(militaryUnit);

        if (unit != null)
        {
            // Moves units between available and committed. The new available count stays within
            // 0..Number. For example, 8 available out of 10 with +5 gives 10.
            var newAmount = Mathf.Clamp(unit.AviableNumber + amount, 0, unit.Number);
            var diff = newAmount - unit.AviableNumber;
            unit.AviableNumber += diff;
        }
    }

    /// <summary>
    /// Lowers Number, power, upkeep and the transport count, but leaves AviableNumber unchanged.
    /// Callers adjust that themselves.
    /// </summary>
    public void KillUnits(MilitaryUnit militaryUnit, int amount)
    {
        var unit = GetUnit(militaryUnit);
        if (unit != null)
        {
            var realAmount = Mathf.Clamp(amount, 0, unit.Number);
            ArmyCosts.ParameterValue -= militaryUnit.maintainPrice * realAmount;
            ArmyPower.ParameterValue -= realAmount;
            unit.Number -= realAmount;

            // War exhaustion grows with losses relative to the limit. For example, 5 units lost
            // with a limit of 200 gives 2.5 × the global modifier, rounded to an integer.
            var warExhaustionGain = ((float)realAmount / ArmyPower.TotalPowerLimit) * 100f * GlobalManager.Instance.war.warEuxhautionUnitLoseMod;
            PlayerOwner.WarExhaustion.ParameterValue += Mathf.RoundToInt(warExhaustionGain);

            if (militaryUnit.isTransportUnit)
            {
                ArmyPower.TransportUnitNr -= realAmount;
            }
        }
    }

    /// <summary>
    /// Zwalnia określoną jednostkę z armii w liczbie 'nr'.
    /// </summary>
    /// <param name="munit">Jednostka do zwolnienia.</param>
    /// <param name="nr">Liczba jednostek do zwolnienia.</param>
    public void DismistUnit(MilitaryUnit munit, int nr)
    {
        var unit = GetUnit(munit);
        if (unit != null)
        {
            // The amount is capped by both Number and AviableNumber, so this can only remove units
            // that are not committed.
            var realAmount = Mathf.Clamp(nr, 0, unit.Number);
            realAmount = Mathf.Clamp(realAmount, 0, unit.AviableNumber);
            if (realAmount > 0)
            {
                ArmyPower.ParameterValue -= realAmount;
                ArmyCosts.ParameterValue -= munit.maintainPrice * realAmount;
                unit.Number -= realAmount;
                unit.AviableNumber -= realAmount;
            }

            if (munit.isTransportUnit)
            {
                ArmyPower.TransportUnitNr -= realAmount;
            }
        }
    }

    /// <summary>
    /// Unlike DismistUnit, this caps only by Number, so it can remove committed units. It returns
    /// the amount actually removed, which DemilitarisationArmyAdd subtracts from its remaining
    /// excess.
    /// </summary>
    public int DismistUnitDirect(ArmyUnit funit, int nr)
    {
        if (funit != null)
        {
            var realAmount = Mathf.Clamp(nr, 0, funit.Number);
            if (realAmount > 0)
            {
                ArmyPower.ParameterValue -= realAmount;
                ArmyCosts.ParameterValue -= funit.UnitDeff.maintainPrice * realAmount;
                funit.Number -= realAmount;
                funit.AviableNumber -= realAmount;
            }

            if (funit.UnitDeff.isTransportUnit)
            {
                ArmyPower.TransportUnitNr -= realAmount;
            }
            return realAmount;
        }
        return 0;
    }

    public void AddUnit(MilitaryUnit munit, int number, bool ignoreLimits)
    {
        // With limits enforced, an army already at the limit gains nothing. A request past the
        // limit is trimmed to the headroom. For example, power 95, limit 100 and a request for 10
        // adds 5.
        if (number == 0) { return; }

        if (ArmyPower.ParameterValue >= ArmyPower.TotalPowerLimit && !ignoreLimits)
        {
            return;
        }

        if ((int)ArmyPower + number > ArmyPower.TotalPowerLimit && !ignoreLimits)
        {
            number = ArmyPower.TotalPowerLimit - (int)ArmyPower;
        }

        var unit = GetUnit(munit);
        if (unit != null)
        {
            unit.Number += number;
            unit.AviableNumber += number;

            ArmyCosts.ParameterValue += munit.maintainPrice * number;
            ArmyPower.ParameterValue += number;
        }

        // The transport count is adjusted even when this army holds no ArmyUnit for the
        // definition.
        if(munit.isTransportUnit) 
        {
            ArmyPower.TransportUnitNr += number;
        }
    }

    /// <summary>
    /// Zwraca atak jednostki w zależności od bonusów gracza.
    /// </summary>
    public int GetUnitEffectAttack(MilitaryUnit attackerMilitaryUnit)
    {
        // Returns the unit's total attack modifier, or 0 when this army does not hold that type.
        var au = GetUnit(attackerMilitaryUnit);
        var ua = 0;
        if (au != null)
        {
            ua += au.TotalAttackMod;
        }

        return ua;
    }

    /// <summary>
    /// Zwraca atak jednostki atakujacej z technologii metod walki w zależności od bonusów gracza.
    /// </summary>
    /// <param name="attackerMilitaryUnit">Jednostka atakująca</param>
    public int GetUnitEffectVsOtherAttack(MilitaryUnit attackerMilitaryUnit, MilitaryUnit otherMilitaryUnit)
    {
        // Returns the attacker type's bonus modifier against the other type, or 0 when this army
        // lacks the attacker type.
        var au = GetUnit(attackerMilitaryUnit);
        var ua = 0;
        if (au != null)
        {
            ua += au.GetBonusAttackMod(otherMilitaryUnit);
        }

        return ua;
    }

    /// <summary>
    /// Adds up units in the theatres of the owner's running wars. Wars without a theatre, or where
    /// the owner is not a participant, are skipped.
    /// </summary>
    public int GetTotalUnitsNumberInWar()
    {
        var wars = PlayerOwner.RunningWars;
        var unitsNr = 0;
        for (int i = 0; i < wars.Count; i++)
        {
            var war = wars[i];
            if (war != null && war.Theatre != null)
            {
                var warPlayerInfo = war.Theatre.GetParticipator(PlayerOwner);
                if(warPlayerInfo != null)
                    unitsNr += warPlayerInfo.CurrentArmy.TotalUnitsInTheatreNr;
            }
        }
        return unitsNr;
    }

    /// <summary>
    /// Adds up GetUnitAmountInBlock for every unit type. asReserve passes all three flags as false;
    /// otherwise the last two are true.
    /// </summary>
    public int GetTotalAviableUnitInBlock(bool asReserve)
    {
        var playerInfo = GlobalManager.Instance.PlayerInfo;

        var aviableUnits = 0;
        for (int i = 0; i < unitsList.Count; i++)
        {
            var armyUnit = unitsList[i];
            if (asReserve)
            {
                aviableUnits += playerInfo.GetUnitAmountInBlock(PlayerOwner, armyUnit.UnitDeff, false, false, false);
                
            }
            else
            {
                aviableUnits += playerInfo.GetUnitAmountInBlock(PlayerOwner, armyUnit.UnitDeff, false, true, true);
            }
        }

        return aviableUnits;
    }
    #endregion


    /// <summary>
    /// klasa do tworzenia zadan budowy nowych jednostek wojskowych
    /// </summary>
    public class BuildUnitTask : iSaver
    {
        //The unit type
        public MilitaryUnit unitDeff;
        //The unit number
        public int number;
        //The start day
        public int startDay;
        //The end day
        public int endDay;
        /// <summary>
        /// Built by GetUnitProgram. The binary SaveState/LoadState pair does not store it.
        /// </summary>
        public Program buildProgram;
        private bool isFinished = false;

        private const string UNIT_ID = "TASK_UNIT_ID_{0}";
        private const string NUMBER = "TASK_NUMBER_{0}";
        private const string START_DAY = "TASK_START_DAY_{0}";
        private const string END_DAY = "TASK_END_DAY_{0}";
        private const string IS_DONE = "TASK_IS_DONE_{0}";

        /// <summary>
        /// The getter sets the stored flag once progress reaches 1, so the flag stays true after
        /// that even if queried again.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                if (GetProceessStage() >= 1.0f) { isFinished = true; }
                return isFinished;
            }
            set { isFinished = value; }
        }

        /// <summary>
        /// Fraction of the build time that has passed. For example, start 10, end 30 and today 20
        /// gives 0.5. It can go above 1 after the end day, and a zero-length task returns 0.
        /// </summary>
        public float GetProceessStage()
        {
            var currDay = GlobalManager.Instance.timer.GetCurentTime();

            var buildingTime = currDay - startDay;
            var allBuildingTime = endDay - startDay;

            if (allBuildingTime != 0)
                return (float)buildingTime / allBuildingTime;
            return 0;
        }

        /// <summary>
        /// Can be negative once the end day has passed.
        /// </summary>
        public int GetDayLeft()
        {
            return endDay - GlobalManager.Instance.timer.GetCurentTime();
        }


        /// <summary>
        /// Keys are suffixed with the task's index, as written by SerializeMe. The unit is resolved
        /// by id and may be null, and the constructor then drops the task.
        /// </summary>
        public void DeserializeMe(int index, SerializationInfo info)
        {
            var number = index.ToString();
            var unitID = info.GetString(string.Format(UNIT_ID, number));
            unitDeff = GlobalManager.Instance.WorldData.GetUnit(unitID);
            this.number = info.GetInt32(string.Format(NUMBER, number));
            this.startDay = info.GetInt32(string.Format(START_DAY, number));
            this.endDay = info.GetInt32(string.Format(END_DAY, number));
            this.IsFinished = info.GetBoolean(string.Format(IS_DONE, number));
        }

        public void SerializeMe(int index, SerializationInfo info)
        {
            var number = index.ToString();
            info.AddValue(string.Format(UNIT_ID, number), unitDeff.id);
            info.AddValue(string.Format(NUMBER, number), this.number);
            info.AddValue(string.Format(START_DAY, number), this.startDay);
            info.AddValue(string.Format(END_DAY, number), this.endDay);
            info.AddValue(string.Format(IS_DONE, number), this.IsFinished);
        }

        public void StartNew()
        {

        }

        /// <summary>
        /// Writes four values in the order LoadState reads them. The finished flag and the program
        /// are not stored.
        /// </summary>
        public void SaveState(BinaryWriter bw)
        {
            bw.Write(this.unitDeff.id);
            bw.Write(this.number);
            bw.Write(this.startDay);
            bw.Write(this.endDay);
        }

        public void LoadState(BinaryReader br)
        {
            var u = GlobalManager.Instance.WorldData.GetUnit(br.ReadString());
            this.unitDeff = u;
            this.number = br.ReadInt32();
            this.startDay = br.ReadInt32();
            this.endDay = br.ReadInt32();
        }
    }
}
