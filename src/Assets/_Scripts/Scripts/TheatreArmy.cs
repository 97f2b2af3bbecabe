/*
 * Keeps one participant's forces inside a theatre of war: one TheatreUnits group per unit
 * definition, a queue of timed transfers, and the counts of air and sea transport units. Adding or
 * recalling units either happens at once (for a defender, or before the theatre has started) or is
 * queued by AddUnitsToTransfer and applied later by CheckForUnitInTransfer when the game timer
 * reaches the arrival day. Ground units of an attacker with no land border can only move while
 * transport units are present, and several methods add, kill or recall single transport units to
 * keep that rule. Custom serialization writes flags, unit groups and transfers under indexed keys.
 * The owner is not restored on load, so ArmyOwner and LoadReferences must be set and called before
 * the other methods are used.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

[System.Serializable]
public class TheatreArmy : ISerializable
{
    /// <summary>
    /// Keys that GetObjectData writes and the deserializing constructor reads. Changing one stops
    /// saves written with the old key from loading.
    /// </summary>
    const string IS_TRANSPORT_REQUIRED = "IS_TRANSPORT_REQUIRED";
    const string IS_INTERNAL_WAR = "IS_INTERNAL_WAR";
    const string ARMY_COUNT = "ARMY_COUNT";

    const string TRANSFER_NUMBER = "TRANSFER_NUMBER";
    /// <summary>
    /// Format for per-transfer keys, filled with the transfer's index in transferedUnits.
    /// </summary>
    const string UNIT_TRANSFER = "UNIT_TRANSFER_{0}";

    const string IGNORE_TRANSPORT_REQUIREMENTS = "IGNORE_TRANSPORT_REQUIREMENTS";

    [NonSerialized]
    private TheatreParticipator armyOwner;
    /// <summary>
    /// Seeds an empty group for every unit definition in the global data, so later lookups by
    /// definition find an entry.
    /// </summary>
    public TheatreArmy(TheatreParticipator armyOwner)
    {
        this.armyOwner = armyOwner;
        foreach (MilitaryUnit unit in GlobalManager.Instance.Data.units)
        {
            ArmyUnits.Add(unit, new TheatreUnits(unit, this));
        }

        // With no current theatre, IsInternalWar stays false until the army is reloaded.
        if (ArmyOwner.CurrentTheatre != null)
        {
            IsInternalWar = ArmyOwner.CurrentTheatre.War.IsInternalWar;
        }
    }

    public TheatreArmy(SerializationInfo info, StreamingContext context)
    {
        IsTransportUnitRequired = info.GetBoolean(IS_TRANSPORT_REQUIRED);
        IgnoreTransportRequirements = info.GetBoolean(IGNORE_TRANSPORT_REQUIREMENTS);
        IsInternalWar = info.GetBoolean(IS_INTERNAL_WAR);
        // Field initializers run before this body, so ArmyUnits and the lists already exist when
        // LoadArmy fills them. ArmyOwner is not set here.
        LoadArmy(info);
        LoadTransfer(info);
    }

    public TheatreParticipator ArmyOwner
    {
        get
        {
            return armyOwner;
        }
        set
        {
            this.armyOwner = value;
        }
    }

    public bool IgnoreTransportRequirements { get; set; }

    private int totalUnitsInTheatreNr;
    /// <summary>
    /// Setting this raises OnTheatreUnitsChange with the new total.
    /// </summary>
    public int TotalUnitsInTheatreNr
    {
        get
        {
            return totalUnitsInTheatreNr;
        }
        set
        {
            totalUnitsInTheatreNr = value;
            if (OnTheatreUnitsChange != null)
            {
                OnTheatreUnitsChange(totalUnitsInTheatreNr);
            }
        }
    }
    /// <summary>
    /// Within this class, both transport counts are recomputed only in LoadArmy. They are read by
    /// HaveTransportUnits and HandleTransportUnitsManagement.
    /// </summary>
    private int airTransportUnitsNr;
    public int AirTransportUnitsNr
    {
        get
        {
            return airTransportUnitsNr;
        }
        set
        {
            airTransportUnitsNr = value;
        }
    }
    private int seaTransportUnitsNr;
    public int SeaTransportUnitsNr
    {
        get
        {
            return seaTransportUnitsNr;
        }
        set
        {
            seaTransportUnitsNr = value;
        }
    }

    [NonSerialized]
    private Dictionary<MilitaryUnit, TheatreUnits> armyUnits = new Dictionary<MilitaryUnit, TheatreUnits>();
    public Dictionary<MilitaryUnit, TheatreUnits> ArmyUnits
    {
        get
        {
            return armyUnits;
        }
    }

    public event System.Action<int> OnTheatreUnitsChange;

    bool isTransportUnitRequired = true;
    /// <summary>
    /// The getter masks the stored flag: an internal war or IgnoreTransportRequirements forces
    /// false. GetObjectData saves this masked value.
    /// </summary>
    public bool IsTransportUnitRequired
    {
        get
        {
            if (IsInternalWar || IgnoreTransportRequirements)
            {
                return false;
            }
            return isTransportUnitRequired;
        }
        set
        {
            isTransportUnitRequired = value;
        }
    }

    /// <summary>
    /// On the participator's first day (progress 0) of a theatre already in WasStarted, no further
    /// transport is needed. Otherwise it is needed only when transport is required and the owner is
    /// the attacker.
    /// </summary>
    public bool IsFurtherTransportRequired
    {
        get
        {
            if (IsInternalWar || IgnoreTransportRequirements)
            {
                return false;
            }

            bool isAttacker = ArmyOwner.ConflictSide == TheatreOfWar.ConflictSide.Attacker;
            bool isFirstDay = ArmyOwner.CurrentTheatre.GetProgressForParticipator(ArmyOwner) == 0;

            bool theatreWasStarted = ArmyOwner.CurrentTheatre.TheatreState == TheatreOfWar.State.WasStarted;
            if (isFirstDay)
            {
                if (theatreWasStarted)
                {
                    return false;
                }
            }
            return IsTransportUnitRequired && isAttacker;
        }
    }

    public bool CanUseSeaUnits
    {
        get
        {
            return ArmyOwner.CurrentTheatre.War.IsSeaPathBetween;
        }
    }

    /// <summary>
    /// When true, both transport checks report that no transport is needed.
    /// </summary>
    private bool IsInternalWar
    {
        get;
        set;
    }
    /// <summary>
    /// Number of transport units KillTransportUnit removes per call.
    /// </summary>
    private static readonly int unitsToKillNr = 1;
    [Serializable]
    public class UnitTransferToTheatre : ISerializable
    {
        const string UNIT_ID = "UNIT_ID";
        const string NUMBER = "NUMBER";
        const string DAY_START = "DAY_START";
        const string DAY_WHEN_FINISH = "DAY_WHEN_FINISH";

        [NonSerialized]
        public MilitaryUnit munit;
        public int nr;
        public int dayStart;
        public int dayWhenBeTransfer;

        public UnitTransferToTheatre()
        {

        }

        public UnitTransferToTheatre(SerializationInfo info, StreamingContext context)
        {
            string UnitId = info.GetString(UNIT_ID);
            // Only the unit id is saved, so the definition is looked up again in the world data on
            // load.
            munit = GlobalManager.Instance.WorldData.GetUnit(UnitId);
            nr = info.GetInt32(NUMBER);

            dayStart = info.GetInt32(DAY_START);
            dayWhenBeTransfer = info.GetInt32(DAY_WHEN_FINISH);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(UNIT_ID, munit.id);
            info.AddValue(NUMBER, nr);
            info.AddValue(DAY_START, dayStart);
            info.AddValue(DAY_WHEN_FINISH, dayWhenBeTransfer);
        }
    }

    [Serializable]
    public class TheatreUnitData : ISerializable
    {
        const string UNIT_ID = "UNIT_ID";
        const string UNITS_AMOUNT = "UNITS_AMOUNT";
        const string UNITS_IN_TRANSFER = "UNITS_IN_TRANSFER";
        const string ATTACK_FROM_DEFENSIVE_OPERATION = "ATTACK_FROM_DEFENSIVE_OPERATION";
        const string PLAYERS_COUNT = "PLAYERS_COUNT";
        const string PLAYER_FORCES = "PLAYER_FORCES_{0}";

        public TheatreUnitData()
        {

        }

        /// <summary>
        /// Reading fills only the plain properties. UnitInfo stays unset after loading.
        /// </summary>
        public TheatreUnitData(SerializationInfo info, StreamingContext context)
        {
            UntiId = info.GetString(UNIT_ID);
            UnitsAmount = info.GetInt32(UNITS_AMOUNT);
            UnitInTransfer = info.GetInt32(UNITS_IN_TRANSFER);
            AttackFromDeffensiveOperation = info.GetInt32(ATTACK_FROM_DEFENSIVE_OPERATION);
        }

        public string UntiId { get; set; }

        public int UnitsAmount { get; set; }

        public int UnitInTransfer { get; set; }

        public int AttackFromDeffensiveOperation { get; set; }

        public TheatreUnits UnitInfo { get; set; }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // UnitInfo must be assigned before saving, because every value comes from it.
            info.AddValue(UNIT_ID, UnitInfo.UnitDefinition.id);
            info.AddValue(UNITS_AMOUNT, UnitInfo.UnitsAmount);
            info.AddValue(UNITS_IN_TRANSFER, UnitInfo.UnitInTransfer);
            info.AddValue(ATTACK_FROM_DEFENSIVE_OPERATION, UnitInfo.AttackFromDeffensiveOperation);
        }
    }

    /// <summary>
    /// Cache of ArmyUnits values, kept in step by GetTheatreUnits and LoadArmy.
    /// </summary>
    [NonSerialized]
    List<TheatreUnits> armyUnitsList = new List<TheatreUnits>();
    /// <summary>
    /// Reused by GetOperationUnits. Each call clears and refills it.
    /// </summary>
    [NonSerialized]
    List<OperationUnits> armyOperationList = new List<OperationUnits>();

    [NonSerialized]
    List<UnitTransferToTheatre> transferedUnits = new List<UnitTransferToTheatre>();

    /// <summary>
    /// The transport flag is written through its getter, so the saved value is already masked by
    /// internal war or ignore.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(IS_TRANSPORT_REQUIRED, IsTransportUnitRequired);
        info.AddValue(IGNORE_TRANSPORT_REQUIREMENTS, IgnoreTransportRequirements);
        info.AddValue(IS_INTERNAL_WAR, IsInternalWar);
        SaveUnits(info);

        int nr = transferedUnits.Count;
        info.AddValue(TRANSFER_NUMBER, nr);
        for (int i = 0; i < nr; ++i)
        {
            // Each transfer goes under its own indexed key, from UNIT_TRANSFER_0 up to
            // TRANSFER_NUMBER - 1, which LoadTransfer reads back in order.
            info.AddValue(string.Format(UNIT_TRANSFER, i.ToString()), transferedUnits[i]);
        }
    }

    #region HandleMilitaryUnits
    /// <summary>
    /// Does nothing for an unknown definition, or when GetUnitsNrToTransport reports zero movable
    /// units and ignoreTransport is false.
    /// </summary>
    public void AddUnits(MilitaryUnit unitDefinition, int amount, bool ignoreTransport = false)
    {
        bool isDefender = ArmyOwner.ConflictSide == TheatreOfWar.ConflictSide.Defender;

        TheatreUnits unit = null;
        ArmyUnits.TryGetValue(unitDefinition, out unit);

        if (unit != null)
        {
            if (ignoreTransport || GetUnitsNrToTransport(true, unitDefinition, ArmyOwner.CurrentTheatre) > 0)
            {
                // A defender, or a theatre that has not started, receives units at once. An
                // attacker in a started theatre queues them.
                if (isDefender || ArmyOwner.CurrentTheatre.TheatreState != TheatreOfWar.State.WasStarted)
                {
                    unit.AddUntis(amount);
                }
                else
                {
                    // The queued count comes from the group's GetNumberToAdd and is recorded in
                    // UnitInTransfer until CheckForUnitInTransfer lands it.
                    int units = unit.GetNumberToAdd(amount);
                    unit.UnitInTransfer += units;
                    AddUnitsToTransfer(unitDefinition, units);
                }
            }
        }
    }

    /// <summary>
    /// LoadArmy builds loaded groups without an army, so this relinks each group.
    /// GetUnitsNrToTransport reads the owner through unit.Army.
    /// </summary>
    public void LoadReferences()
    {
        List<TheatreUnits> allUnits = GetTheatreUnits();
        foreach (TheatreUnits unit in allUnits)
        {
            unit.Army = this;
        }
    }

    /// <summary>
    /// Returns how many units of this definition may move. The count is taken from the player's
    /// base when toTheatre is true, and from the group's theatre amount otherwise. It returns 0
    /// when the move is blocked.
    /// </summary>
    public int GetUnitsNrToTransport(bool toTheatre, MilitaryUnit unitDefinition, TheatreOfWar theatre, bool sliderMaxPos = true)
    {
        int unitsNr = 0;
        TheatreUnits unit = null;
        ArmyUnits.TryGetValue(unitDefinition, out unit);
        if (unit == null)
        {
            return 0;
        }

        // In a just-created theatre the base amount is returned directly. Transport rules are
        // skipped, and sliderMaxPos is passed inverted to the block query.
        if (theatre.TheatreState == TheatreOfWar.State.JustCreated)
        {
            unitsNr = GlobalManager.Instance.PlayerInfo.GetUnitAmountInBlock(ArmyOwner.Player, unitDefinition, false, !sliderMaxPos, false);
            return unitsNr;
        }

        War war = ArmyOwner.CurrentTheatre.War;
        bool useTransport = CheckIfShoudUseTransport();

        if (IgnoreTransportRequirements)
        {
            useTransport = false;
        }

        bool canTransport = true;
        // Ground units of a transport-using side need transport units when there is no land
        // border. For example, an attacker with zero air and sea transport in an
        // accepted-but-not-WasAccepted state gets 0 here.
        if (useTransport && unitDefinition.unitType == MilitaryUnit.UnityType.Ground
            && !war.IsLandBorderBetween)
        {
            canTransport = HaveTransportUnits();
        }

        // Sea units depend only on a sea path, whatever the ground check decided.
        if (unitDefinition.unitType == MilitaryUnit.UnityType.Sea)
        {
            canTransport = CanUseSeaUnits;
        }

        TheatreParticipator player = unit.Army.ArmyOwner;
        if (player == null || player.Player == null)
        {
            return 0;
        }

        TheatreParticipator oppenent = player.Opponent;
        // A riot player on either side lifts every transport restriction above.
        if (player.Player.IsRiotPlayer || (oppenent != null && oppenent.Player != null && oppenent.Player.IsRiotPlayer))
        {
            canTransport = true;
        }

        if (canTransport)
        {
            if (toTheatre)
            {
                //Unit amount in base
                unitsNr = GlobalManager.Instance.PlayerInfo.GetUnitAmountInBlock(ArmyOwner.Player, unitDefinition, false, false, false);
            }
            else
            {
                unitsNr = unit.UnitsAmount;
            }
        }
        return unitsNr;
    }

    /// <summary>
    /// The condition reads as (first day and transport required) or further transport required.
    /// When it holds and no transport unit is present, one is added. When it fails, all transport
    /// units are recalled.
    /// </summary>
    public void HandleTransportUnitsManagement()
    {
        bool isFirstDay = ArmyOwner.CurrentTheatre.GetProgressForParticipator(ArmyOwner) == 0;
        if (isFirstDay && IsTransportUnitRequired || IsFurtherTransportRequired)
        {
            int transport = airTransportUnitsNr;
            // Sea transport counts only when a sea path exists, matching HaveTransportUnits.
            if (ArmyOwner.CurrentTheatre.War.IsSeaPathBetween)
            {
                transport += seaTransportUnitsNr;
            }
            if (transport == 0)
            {
                AddSingleTransportUnit();
            }
        }
        else
        {
            RecallTransportUnits();
        }
    }

    public void RecallTransportUnits()
    {
        foreach (TheatreUnits unitsToRecall in armyUnits.Values)
        {
            if (unitsToRecall.UnitDefinition.isTransportUnit)
            {
                unitsToRecall.RecallUnits();
            }
        }
    }

    /// <summary>
    /// Finds the definition by a linear scan of ids. An unknown id reaches the overload as null and
    /// yields null.
    /// </summary>
    public TheatreUnits GetUnits(string unitDefinitionId)
    {
        MilitaryUnit munitDefinition = null;
        foreach (MilitaryUnit munit in ArmyUnits.Keys)
        {
            if (munit.id == unitDefinitionId)
            {
                munitDefinition = munit;
                break;
            }
        }

        return GetUnits(munitDefinition);
    }

    public TheatreUnits GetUnits(MilitaryUnit unitDefinition)
    {
        if (unitDefinition == null)
        {
            return null;
        }

        TheatreUnits unit = null;
        ArmyUnits.TryGetValue(unitDefinition, out unit);

        return unit;
    }

    /// <summary>
    /// The sign of amount is dropped, so -3 and 3 both recall three units.
    /// </summary>
    public void RecallUnits(MilitaryUnit unitDefinition, int amount)
    {
        amount = UnityEngine.Mathf.Abs(amount);
        bool isDefender = ArmyOwner.ConflictSide == TheatreOfWar.ConflictSide.Defender;

        TheatreUnits unit = null;
        ArmyUnits.TryGetValue(unitDefinition, out unit);

        if (unit != null && GetUnitsNrToTransport(false, unitDefinition, ArmyOwner.CurrentTheatre, sliderMaxPos: false) > 0)
        {
            if (isDefender || ArmyOwner.CurrentTheatre.TheatreState != TheatreOfWar.State.WasStarted)
            {
                unit.RecallUnits(amount);
            }
            else
            {
                int units = unit.GetNumberToRecall(amount);
                // Recalls are queued as a negative entry. UnitInTransfer drops by the count now
                // and is raised back when CheckForUnitInTransfer applies the entry.
                unit.UnitInTransfer += (-units);
                AddUnitsToTransfer(unitDefinition, -units);
            }

            // Losing transport can strand ground units, so RecalNonesupportedUnits pulls them back
            // when no transport remains.
            if (unit.UnitDefinition.isTransportUnit)
            {
                RecalNonesupportedUnits();
            }
        }
    }

    /// <summary>
    /// Each group loses the ceiling of its amount times percentage. For example, 7 units at 0.25
    /// gives 1.75, rounded up to 2, so any positive percentage takes at least one unit from a
    /// non-empty group. The result sums the requested kills.
    /// </summary>
    public int AnnihilateUnits(float percentage)
    {
        int killed = 0;
        foreach (TheatreUnits theatreUnits in GetTheatreUnits())
        {
            int toKill = UnityEngine.Mathf.CeilToInt(theatreUnits.UnitsAmount * percentage);
            theatreUnits.KillUnits(toKill, false);
            killed += toKill;
        }
        return killed;
    }

    #endregion

    #region HandleOperations
    /// <summary>
    /// Pending transfers are forced through first, so queued arrivals land before everything is
    /// recalled.
    /// </summary>
    public void RecallAllUnits()
    {
        CheckForUnitInTransfer(forceAllOperationEnd: true);
        foreach (TheatreUnits unit in ArmyUnits.Values)
        {
            unit.RecallUnits();
        }
    }

    public void RecallPlayerUnits(GlobalPlayer unitsOwner)
    {
        CheckForUnitInTransfer(forceAllOperationEnd: true);
        foreach (TheatreUnits unit in ArmyUnits.Values)
        {
            unit.RecallPlayerUnits(unitsOwner);
        }
    }

    /// <summary>
    /// No land border means the attacker needs transport from the start, so one transport unit is
    /// seeded.
    /// </summary>
    public void AddStartUnits()
    {
        if (ArmyOwner.CurrentTheatre.War.IsLandBorderBetween)
        {
            IsTransportUnitRequired = false;
        }
        else
        {
            IsTransportUnitRequired = true;
            AddSingleTransportUnit();
        }
    }

    /// <summary>
    /// Only the first transport definition met while enumerating ArmyUnits is checked. One unit is
    /// added only if that group has none present and none in transit. Either way the search stops
    /// there.
    /// </summary>
    private void AddSingleTransportUnit()
    {
        foreach (MilitaryUnit munit in ArmyUnits.Keys)
        {
            if (munit.isTransportUnit)
            {
                TheatreUnits unit = null;
                ArmyUnits.TryGetValue(munit, out unit);
                if (unit != null)
                {
                    if (unit.UnitsAmount <= 0 && unit.UnitInTransfer <= 0)
                    {
                        AddUnits(munit, amount: 1);
                        break;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies every transfer whose arrival day has come, or all transfers when forced. Arrivals
    /// add units and lower UnitInTransfer. Departures recall units, and subtracting the negative nr
    /// raises UnitInTransfer back. For example, nr -3 moves UnitInTransfer from -3 to 0.
    /// </summary>
    public void CheckForUnitInTransfer(bool forceAllOperationEnd = false)
    {
        int timer = GlobalManager.Instance.timer.GetCurentTime();
        for (int i = 0; i < transferedUnits.Count; ++i)
        {
            if (timer >= transferedUnits[i].dayWhenBeTransfer || forceAllOperationEnd)
            {
                // The indexer throws if the transfer's definition is not a key in ArmyUnits.
                TheatreUnits unit = ArmyUnits[transferedUnits[i].munit];
                int numberToTransfer = transferedUnits[i].nr;
                if (numberToTransfer > 0)
                {
                    unit.AddUntis(numberToTransfer);
                    unit.UnitInTransfer -= numberToTransfer;
                }
                else if (numberToTransfer < 0)
                {
                    unit.RecallUnits(UnityEngine.Mathf.Abs(numberToTransfer));
                    unit.UnitInTransfer -= numberToTransfer;
                }
                transferedUnits.RemoveAt(i);
                // Stepping back after RemoveAt keeps the next entry from being skipped.
                i--;
            }
        }
    }

    /// <summary>
    /// Attackers read the operation's attack force list and defenders its defence list. Groups with
    /// no matching unit id are left out of the operation.
    /// </summary>
    public void AddUnitToOperation(OperationOfWar operation, TheatreOfWar.ConflictSide side)
    {
        List<Operation.NeededForce> neededUnitsList = null;
        if (side == TheatreOfWar.ConflictSide.Attacker)
        {
            neededUnitsList = operation.OperationDefinition.neededAttackForces;
        }
        else
        {
            neededUnitsList = operation.OperationDefinition.neededDefenceForces;
        }

        foreach (TheatreUnits units in ArmyUnits.Values)
        {
            Operation.NeededForce unitNeeded = neededUnitsList.Find(unit => unit.unitID == units.UnitDefinition.id);
            if (unitNeeded != null)
            {
                units.AddUnitsToOperation(operation, unitNeeded.number);
            }
        }
    }

    /// <summary>
    /// Returns the shared cached list, so a later call overwrites what an earlier caller holds.
    /// </summary>
    public List<OperationUnits> GetOperationUnits(OperationOfWar warOperation)
    {
        armyOperationList.Clear();
        foreach (TheatreUnits units in ArmyUnits.Values)
        {
            OperationUnits unitForOperation = units.GetUnitsForOperation(warOperation);
            armyOperationList.Add(unitForOperation);
        }
        return armyOperationList;
    }

    public void ReturnAllUnitsFromOperation(OperationOfWar operation)
    {
        foreach (TheatreUnits units in ArmyUnits.Values)
        {
            units.ReturnAllUnitsFromOperation(operation);
        }
    }
    #endregion


    /// <summary>
    /// Kills one unit from the first transport group with available units. If transport is still
    /// needed afterwards, it tries to seed a new one.
    /// </summary>
    public void KillTransportUnit()
    {
        foreach (TheatreUnits unit in ArmyUnits.Values)
        {
            if (unit.UnitDefinition.isTransportUnit && unit.AvailableUnits > 0)
            {
                unit.KillUnits(unitsToKillNr, false);

                if (IsFurtherTransportRequired)
                {
                    AddSingleTransportUnit();
                }
                break;
            }
        }
    }

    public bool TransportUnitsAvailable()
    {
        foreach (TheatreUnits unit in ArmyUnits.Values)
        {
            if (unit.UnitDefinition.isTransportUnit && unit.AvailableUnits > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The cache is rebuilt only when its size differs from ArmyUnits. The same list instance is
    /// returned to every caller.
    /// </summary>
    public List<TheatreUnits> GetTheatreUnits()
    {
        if (armyUnitsList.Count != ArmyUnits.Count)
        {
            armyUnitsList.Clear();
            foreach (TheatreUnits unit in ArmyUnits.Values)
            {
                armyUnitsList.Add(unit);
            }
        }
        return armyUnitsList;
    }

    public TheatreUnits GetTheatreUnit(MilitaryUnit munit)
    {
        TheatreUnits unit = null;
        ArmyUnits.TryGetValue(munit, out unit);
        return unit;

    }

    #region PRIVATE_METHODS
    /// <summary>
    /// Refreshes the cache first so the indices 0..n-1 used here match those LoadArmy reads.
    /// </summary>
    void SaveUnits(SerializationInfo info)
    {
        GetTheatreUnits();

        int nr = armyUnitsList.Count;
        info.AddValue(ARMY_COUNT, nr);

        for (int i = 0; i < nr; ++i)
        {
            TheatreUnits unit = armyUnitsList[i];
            unit.SaveUnits(i, info);
        }
    }

    /// <summary>
    /// Rebuilds groups from the save and recomputes the totals from their amounts. Air and sea
    /// transport amounts go to separate counters. Definitions present in the global data but
    /// missing from the save then get empty groups.
    /// </summary>
    void LoadArmy(SerializationInfo info)
    {
        int armyCount = info.GetInt32(ARMY_COUNT);
        armyUnitsList.Clear();
        ArmyUnits.Clear();

        SeaTransportUnitsNr = 0;
        AirTransportUnitsNr = 0;
        TotalUnitsInTheatreNr = 0;

        for (int i = 0; i < armyCount; ++i)
        {
            TheatreUnits unit = new TheatreUnits();
            unit.LoadUnits(i, info);
            armyUnitsList.Add(unit);
            ArmyUnits.Add(unit.UnitDefinition, unit);

            int nr = unit.UnitsAmount;
            TotalUnitsInTheatreNr += nr;

            MilitaryUnit munit = unit.UnitDefinition;
            if (munit.isTransportUnit)
            {
                if (munit.unitType == MilitaryUnit.UnityType.Air)
                {
                    AirTransportUnitsNr += nr;
                }
                else if (munit.unitType == MilitaryUnit.UnityType.Sea)
                {
                    SeaTransportUnitsNr += nr;
                }
            }
        }

        List<MilitaryUnit> allUnits = GlobalManager.Instance.Data.units;
        foreach (MilitaryUnit unitDefinition in allUnits)
        {
            if (!ArmyUnits.ContainsKey(unitDefinition))
            {
                TheatreUnits unit = new TheatreUnits(unitDefinition, this);
                ArmyUnits.Add(unitDefinition, unit);
                armyUnitsList.Add(unit);
            }
        }
    }

    void LoadTransfer(SerializationInfo info)
    {
        this.transferedUnits.Clear();

        int count = info.GetInt32(TRANSFER_NUMBER);
        for (int i = 0; i < count; ++i)
        {
            UnitTransferToTheatre transfer = (UnitTransferToTheatre)info.GetValue(string.Format(UNIT_TRANSFER, i.ToString()), typeof(UnitTransferToTheatre));
            this.transferedUnits.Add(transfer);
        }
    }

    /// <summary>
    /// When a transport-using side without a land border has no transport left, every ground group
    /// is recalled in full.
    /// </summary>
    void RecalNonesupportedUnits()
    {
        War war = ArmyOwner.CurrentTheatre.War;
        if (CheckIfShoudUseTransport() && !war.IsLandBorderBetween && !HaveTransportUnits())
        {
            foreach (TheatreUnits unit in ArmyUnits.Values)
            {
                if (unit.UnitDefinition.unitType == MilitaryUnit.UnityType.Ground)
                {
                    unit.RecallUnits(unit.UnitsAmount);
                }
            }
        }
    }

    /// <summary>
    /// Arrival day is the current time plus the theatre's DayToExecute. For example, day 10 with
    /// DayToExecute 3 is applied once the timer reaches 13.
    /// </summary>
    private void AddUnitsToTransfer(MilitaryUnit unitDefinition, int amount)
    {
        UnitTransferToTheatre transfer = new UnitTransferToTheatre();
        transfer.munit = unitDefinition;
        transfer.nr = amount;
        transfer.dayStart = GlobalManager.Instance.timer.GetCurentTime();
        transfer.dayWhenBeTransfer = transfer.dayStart + ArmyOwner.CurrentTheatre.DayToExecute;
        transferedUnits.Add(transfer);
    }

    /// <summary>
    /// A theatre in WasAccepted state counts as having transport whatever the counts are. Otherwise
    /// sea transport counts only with a sea path.
    /// </summary>
    bool HaveTransportUnits()
    {
        War war = ArmyOwner.CurrentTheatre.War;
        bool seaUnits = war.IsSeaPathBetween && seaTransportUnitsNr > 0;
        bool airUnits = airTransportUnitsNr > 0;

        if (ArmyOwner.CurrentTheatre.TheatreState == TheatreOfWar.State.WasAccepted)
        {
            return true;
        }
        return seaUnits || airUnits;
    }

    /// <summary>
    /// In a just-created theatre the left-side player uses transport. Afterwards the attacker does.
    /// </summary>
    bool CheckIfShoudUseTransport()
    {
        TheatreOfWar theatre = ArmyOwner.CurrentTheatre;
        if (theatre.TheatreState == TheatreOfWar.State.JustCreated)
        {
            bool use = ArmyOwner == ArmyOwner.CurrentTheatre.LeftSidePlayer;
            return use;
        }
        else
        {
            return ArmyOwner.ConflictSide == TheatreOfWar.ConflictSide.Attacker;
        }
    }

    #endregion

    /// <summary>
    /// Returns the global lack-of-transport modifier when transport is still needed and no
    /// transport unit is available, otherwise 0.
    /// </summary>
    public int GetUnitAttackFromLackOfTransport()
    {
        int val = 0;
        if (IsFurtherTransportRequired && !TransportUnitsAvailable())
        {
            val += GlobalManager.Instance.war.lackOfTransportUnitsModifier;
        }
        return val;
    }
}
