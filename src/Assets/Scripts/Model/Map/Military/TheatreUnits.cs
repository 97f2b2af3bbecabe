/*
 * Tracks how many units of one military unit type a theatre army holds, and which players lent
 * them. AddUntis draws units from the owner's army, or for a block member from each block member
 * in turn, and records each lender in takedForces. RecallUnits, RecallPlayerUnits and KillUnits
 * take units back out through those same records. Units reserved for non-static operations are
 * kept in unitsInOperations and excluded from AvailableUnits. The add, recall and kill methods
 * also update the army's total count and, for transport types, its air or sea transport tally,
 * while SaveUnits and LoadUnits write and read indexed keys in a SerializationInfo.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

#endregion

/// <summary>
///  Contains  all info  related to unit
/// </summary>
public class TheatreUnits
{
    #region Attributes

    #region Serialization

    /// <summary>
    /// Plain keys read only by the serialization constructor; SaveUnits and LoadUnits use the
    /// indexed ARMY_UNIT keys below instead.
    /// </summary>
    private const string UNIT_ID = "UNIT_ID";
    private const string UNITS_AMOUNT = "UNITS_AMOUNT";
    private const string UNITS_IN_TRANSFER = "UNITS_IN_TRANSFER";
    private const string ATTACK_FROM_DEFENSIVE_OPERATION = "ATTACK_FROM_DEFENSIVE_OPERATION";
    /// <summary>
    /// Formatted with the unit index, so each unit in the same SerializationInfo stores its own
    /// count of lender records.
    /// </summary>
    private const string PLAYERS_COUNT = "PLAYERS_COUNT_{0}";

    /// <summary>
    /// Formatted with the unit index and then the lender's position, so every lender of every unit
    /// gets a distinct key, e.g. PLAYER_FORCES_PLAYER_2_0.
    /// </summary>
    private const string PLAYER_FORCES_PLAYER = "PLAYER_FORCES_PLAYER_{0}_{1}";
    private const string PLAYER_FORCES_PLAYER_TYPE = "PLAYER_FORCES_PLAYER_TYPE_{0}_{1}";
    private const string PLAYER_FORCES_COUNT = "PLAYER_FORCES_COUNT_{0}_{1}";

    /// <summary>
    /// Formatted with the unit's index so several units can share one SerializationInfo without key
    /// clashes.
    /// </summary>
    private const string ARMY_UNIT = "ARMY_UNIT_{0}";
    private const string ARMY_UNIT_NUMBER = "ARMY_UNIT_NUMBER_{0}";
    private const string ARMY_UNIT_IN_TRANSFER = "ARMY_UNIT_IN_TRANSFER_{0}";
    private const string ARMY_UNIT_ADDITIONAL_ATTACK = "ARMY_UNIT_ADDITIONAL_ATTACK_{0}";

    #endregion

    /// <summary>
    /// Per-operation reservations of this unit, created on first request by GetUnitsForOperation
    /// and keyed by the operation instance.
    /// </summary>
    private Dictionary<OperationOfWar, OperationUnits> unitsInOperations = new Dictionary <OperationOfWar, OperationUnits>();

    // army that hodls this unit
    private TheatreArmy army;

    // unit definitions
    private MilitaryUnit unitDefinition;

    // amount of selected units
    private int unitsAmount;

    // amount of units in transfer                                                                   
    private int unitInTransfer;

    private int attackFromDeffensiveOperation;

    /// <summary>
    /// Only stored and exposed here; nothing in this class reads it.
    /// </summary>
    private bool unitDied;

    /// <summary>
    /// Forces by source player
    /// </summary>
    private Dictionary<GlobalPlayer, PlayerForces> takedForces = new Dictionary <GlobalPlayer, PlayerForces>();

    #endregion

    #region Configuration                                                                           

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="militaryUnit"></param>
    /// <param name="theatreArmy"></param>
    public TheatreUnits(MilitaryUnit militaryUnit, TheatreArmy theatreArmy)
    {
        unitDefinition = militaryUnit;
        army = theatreArmy;
    }

    /// <summary>
    /// Leaves the definition and army null; army must be assigned through Army before Player or any
    /// method that uses it is called.
    /// </summary>
    public TheatreUnits()
    {
    }


    /// <summary>
    /// Restores only the definition (looked up by saved id in world data), the count, the transfer
    /// count and the defensive attack; army, lender records and operation reservations stay empty.
    /// </summary>
    public TheatreUnits(SerializationInfo info, StreamingContext context)
    {
        string unitID = info.GetString(UNIT_ID);
        unitDefinition = GlobalManager.Instance.WorldData.GetUnit(unitID);
        unitsAmount = info.GetInt32(UNITS_AMOUNT);
        UnitInTransfer = info.GetInt32(UNITS_IN_TRANSFER);
        AttackFromDeffensiveOperation = info.GetInt32(ATTACK_FROM_DEFENSIVE_OPERATION);
    }

    #endregion


    #region Properties(Object)

    public TheatreArmy Army
    {
        get { return army; }
        set { army = value; }
    }

    public Army PlayerArmy
    {
        // Dereferences Player, so callers need a non-null Player here.
        get { return Player.Army; }
    }

    public GlobalPlayer Player
    {
        get
        {
            // A theatre army without an owner yields no player; army itself must not be null.
            if (army.ArmyOwner == null)
            {
                return null;
            }
            return  army.ArmyOwner.Player;
        }
    }

#endregion

    #region Properties(Data)

    public MilitaryUnit UnitDefinition
    {
        get { return unitDefinition; }
    }

    public int UnitsAmount
    {
        get { return unitsAmount; }
        set { unitsAmount = value; }
    }

    public int UnitInTransfer
    {
        get { return unitInTransfer; }
        set { unitInTransfer = value; }
    }

    public int AvailableUnits
    {
        get
        {
            // Units in non-static operations are subtracted, floored at 0: 10 units with 4 in
            // operations gives 6; with 12 in operations it gives 0.
            return Mathf.Clamp(UnitsAmount - GetAmountInOperations(), 0, UnitsAmount);
        }
    }
    private GlobalPlayer HumanPlayer
    {
        get
        {
            return GlobalManager.Instance.Player;
        }
    }

    private NotificationCenter GameNotifications
    {
        get
        {
            return GlobalManager.Instance.notificationCenter;
        }
    }
    private string UnitName
    {
        get
        {
            // Display name used in the unit-died hint and in ToString.
            return UnitDefinition.interialName;
        }
    }

    /// <summary>
    /// The dictionary, which represents player's forces
    /// </summary>
    public Dictionary<GlobalPlayer, PlayerForces> TakedForces
    {
        get
        {
            return takedForces;
        }
    }

    /// <summary>
    /// Additional attack belongs to defensive operations and stores damage from them
    /// </summary>
    public int AttackFromDeffensiveOperation
    {
        get
        {
            return attackFromDeffensiveOperation;
        }

        set
        {
            attackFromDeffensiveOperation = value;
        }
    }

    public bool UnitDied
    {
        get
        {
            return unitDied;
        }

        set
        {
            unitDied = value;
        }
    }

    /// <summary>
    /// Check if current unit require transport unit but havn't any in the CurrentTheatre
    /// </summary>
    /// <returns></returns>
    public bool UseTransportButHavntAny()
    {
        // Only ground units in an army that needs transport can report a missing transport; any
        // other case returns false.
        bool result = false;

        //We only need to check the attack to land units
        if (UnitDefinition.unitType == MilitaryUnit.UnityType.Ground && Army.IsTransportUnitRequired)
        {
            result = !Army.TransportUnitsAvailable();
        }

        return result;
    }

    #endregion

    #region Funcs

    #region Serialization

    public void SaveUnits(int unitIndex, SerializationInfo info)
    {
        // Stores the definition id, not the display name, because LoadUnits resolves it through
        // GetUnit.
        string unitName = UnitDefinition.id;
        string unitIndexString = unitIndex.ToString();
        info.AddValue(string.Format(ARMY_UNIT, unitIndexString), unitName);

        info.AddValue(string.Format(ARMY_UNIT_NUMBER, unitIndexString), UnitsAmount);
        info.AddValue(string.Format(ARMY_UNIT_IN_TRANSFER, unitIndexString), UnitInTransfer);
        info.AddValue(string.Format(ARMY_UNIT_ADDITIONAL_ATTACK, unitIndexString), AttackFromDeffensiveOperation);

        SaveForces(unitIndex, info);
    }

    private void SaveForces(int unitIndex, SerializationInfo info)
    {
        // The count is written first so LoadForces knows how many indexed entries to read back.
        int playerDataCount = takedForces.Count;
        info.AddValue(string.Format(PLAYERS_COUNT, unitIndex), playerDataCount);

        PlayerForces[] platerForces = new PlayerForces[playerDataCount];
        // Copied to an array only to give each record an index; the order is the dictionary's
        // enumeration order and records are re-keyed by player on load.
        takedForces.Values.CopyTo(platerForces, 0);

        for (int playerIndex = 0; playerIndex < playerDataCount; playerIndex++)
        {
            PlayerForces playerForce = platerForces[playerIndex];
            info.AddValue(string.Format(PLAYER_FORCES_PLAYER, unitIndex.ToString(), playerIndex.ToString()), playerForce.player.ID);
            // The temporary flag decides which lookup LoadForces uses to find the player again.
            info.AddValue(string.Format(PLAYER_FORCES_PLAYER_TYPE, unitIndex.ToString(), playerIndex.ToString()), playerForce.player.IsTemporaryPlayer);
            info.AddValue(string.Format(PLAYER_FORCES_COUNT, unitIndex.ToString(), playerIndex.ToString()), playerForce.unitTaked);
        }
    }

    public void LoadUnits(int unitIndex, SerializationInfo info)
    {
        string unitIndexString = unitIndex.ToString();
        string unitName = info.GetString(string.Format(ARMY_UNIT, unitIndexString));
        UnitsAmount = info.GetInt32(string.Format(ARMY_UNIT_NUMBER, unitIndexString));
        UnitInTransfer = info.GetInt32(string.Format(ARMY_UNIT_IN_TRANSFER, unitIndexString));
        AttackFromDeffensiveOperation = info.GetInt32(string.Format(ARMY_UNIT_ADDITIONAL_ATTACK, unitIndexString));
        // The definition is resolved by id after the counts are read; lender records are rebuilt
        // by LoadForces.
        unitDefinition = GlobalManager.Instance.WorldData.GetUnit(unitName);

        LoadForces(unitIndex, info);
    }

    public void LoadForces(int unitIndex, SerializationInfo info)
    {
        // Cleared first so a load replaces the existing records instead of merging into them.
        takedForces.Clear();
        int playerDataCount = info.GetInt32(string.Format(PLAYERS_COUNT, unitIndex.ToString()));
        for (int playerIndex = 0; playerIndex < playerDataCount; playerIndex++)
        {
            int playerId = info.GetInt32(string.Format(PLAYER_FORCES_PLAYER, unitIndex.ToString(), playerIndex.ToString()));
            bool isTemporaryPlayer = info.GetBoolean(string.Format(PLAYER_FORCES_PLAYER_TYPE, unitIndex.ToString(), playerIndex.ToString()));
            int count = info.GetInt32(string.Format(PLAYER_FORCES_COUNT, unitIndex.ToString(), playerIndex.ToString()));

            PlayerForces playerForce = new PlayerForces();
            playerForce.unitTaked = count;
            if (!isTemporaryPlayer)
            {
                playerForce.player = GlobalManager.Instance.Countries.GetPlayerFromId(playerId);
            }
            else
            {
                playerForce.player = GlobalManager.Instance.Countries.GetTemoraryPlayerFromId(playerId);
            }
            // Entries whose player cannot be found, or whose player already has a record, are
            // skipped, so their counts do not appear in takedForces.
            if (playerForce.player != null && !takedForces.ContainsKey(playerForce.player))
            {
                takedForces.Add(playerForce.player, playerForce);
            }
        }
    }

    #endregion


    #region Functionality

    /// <summary>
    /// Adds unis to current player by recalling from blocks
    /// </summary>
    /// <param name="amount"></param>
    public void AddUntis(int amount)
    {
        // The request is clamped to what the block can supply, between 0 and that amount.
        int number  = Math.Abs(GetNumberToAdd(amount));
        //Try  to recall units from blocks
        if (Player != null && Player.MemberOfBlock != null)
        {
            int numberFromBlock = number;
            // Takes greedily in block order, each member giving up to its available units until
            // the request is met: need 5, member A has 3, member B has 4, so 3 come from A and 2
            // from B.
            foreach (GlobalPlayer player in Player.MemberOfBlock.PlayersInBlock)
            {
                //we still need to add form someone
                if (numberFromBlock > 0)
                {
                    int recalNumber = Math.Abs(player.Army.GetAvailableUnitsNumber(unitDefinition));
                    recalNumber = Mathf.Clamp(recalNumber, 0, numberFromBlock);
                    // A negative amount is used when moving units into the theatre; the recall
                    // paths pass positive amounts back to the lender.
                    player.Army.TheatreTransfer(unitDefinition, -recalNumber);
                    numberFromBlock -= recalNumber;

                    // A member that had nothing still gets a record with 0 units.
                    AddForcesToRegisterList(player, recalNumber);
                }
            }
        }
        else
        {//Just recall units as planed
            // Outside a block the whole amount comes from the owner's own army and is recorded
            // under the owner.
            PlayerArmy.TheatreTransfer(unitDefinition, -number);
            AddForcesToRegisterList(Player, number);
        }
        unitsAmount += number;

        // Keeps the transport tallies and the army's total count in step with unitsAmount.
        ChangeTansportUnitNr(number); 

        Army.TotalUnitsInTheatreNr += number;
    }

    /// <summary>
    /// Method to calsulate number of pssible units to recall from other players. 
    /// </summary>
    /// <param name="amount"></param>
    /// <returns></returns>
    public int GetNumberToAdd(int amount)
    {
        int unitsToAdd = GlobalManager.Instance.PlayerInfo.GetUnitAmountInBlock(Player, unitDefinition, false, false, false);
        return Mathf.Clamp(amount, 0, unitsToAdd);
    }

    /// <summary>
    /// Method to calsulate number of pssible units to return to other players. 
    /// </summary>
    /// <param name="amount"></param>
    /// <returns></returns>
    public int GetNumberToRecall(int amount)
    {
        int unitsToRecall = amount;
        // Clamping to the range 0 to amount only turns a negative amount into 0: -3 gives 0, 5
        // gives 5.
        return Mathf.Clamp(amount, 0, unitsToRecall);
    }

    //Recall all avalible units
    public void RecallUnits()
    {
        //Cpecial case to make recall of whole units count
        int availibleUnits = AvailableUnits;
        // Only units not reserved in non-static operations are recalled.
        RecallUnits(availibleUnits);
    }

    /// <summary>
    /// Recall all units of the player in theatre
    /// </summary>
    /// <param name="unitsOwner"></param>
    public void RecallPlayerUnits(GlobalPlayer unitsOwner)
    {
        // Returns only the units this owner lent. Nothing happens when the owner has no record.
        PlayerForces playerForces = null;
        TakedForces.TryGetValue(unitsOwner, out playerForces);
        if (playerForces != null)
        {
            //We need to put units from operations back.
            int unitCanBeRecalled = Mathf.Clamp(playerForces.unitTaked, 0, AvailableUnits);
            // When fewer units are free than were lent, the shortfall is first pulled back from
            // operations: lent 6, available 4, so 2 are recalled from operations and the count is
            // recomputed.
            int exceedUnitsNumber = playerForces.unitTaked - unitCanBeRecalled;
            //Thers is no possibility to recall full amount of units because of some in operations
            if (exceedUnitsNumber > 0)
            {
                //try to take units back from operations
                RecallUnitsFromOperations(exceedUnitsNumber);
                //recalculate value
                unitCanBeRecalled = Mathf.Clamp(playerForces.unitTaked, 0, AvailableUnits);
            }

            // A positive transfer returns the units to the lender's army.
            playerForces.player.Army.TheatreTransfer(unitDefinition, unitCanBeRecalled);
            unitsAmount -= unitCanBeRecalled; 
            playerForces.unitTaked -= unitCanBeRecalled;

            ChangeTansportUnitNr(-unitCanBeRecalled);
            Army.TotalUnitsInTheatreNr -= unitCanBeRecalled;
        }
    }

    public void RecallUnitsFromOperations(int number)
    {
        // Walks operations in dictionary order, taking from each at most its AddedUnits until the
        // total is reached: number 5, operation A added 3, operation B 4, so 3 from A and 2 from
        // B. If operations hold less, it stops short.
        int recalledUnitNumber = 0;
        foreach (OperationUnits opUnits in unitsInOperations.Values)
        {            
            //Exit Condition
            if (recalledUnitNumber >= number)
            {
                break;
            }
            //Recal units
            int recalledNumberFromUnits = Mathf.Clamp(number - recalledUnitNumber, 0, opUnits.AddedUnits);
            opUnits.RecallUnits(recalledNumberFromUnits);
            recalledUnitNumber += recalledNumberFromUnits;
        } 
    }

    public void RecallUnits(int amount)
    {
        // The clamp happens before the null check; a null Player returns without changing any
        // count.
        int unitsToRecall = Mathf.Clamp(amount, 0, AvailableUnits);
        if(Player == null)
        {
            return;
        }
        if (Player.MemberOfBlock != null)
        {
            int recallLeft = unitsToRecall;
            // Inside a block, units go back to non-leader lenders first and then to the leader's
            // record.
            recallLeft += HandleRecalUnits(recallLeft);
        }
        else if (PlayerArmy != null)
        {                
            //The forces structure can be ignored because there is no way to recallunits unless Player Is in block
            HandleRecalUnits(unitsToRecall);
        }

        // Drops by the full clamped amount, whatever the lender records covered.
        unitsAmount -= unitsToRecall;
          
        ChangeTansportUnitNr(-unitsToRecall);
        Army.TotalUnitsInTheatreNr -= unitsToRecall;
    }

    private void AddForcesToRegisterList(GlobalPlayer gp, int unitNr)
    {
        // Counts accumulate per lender across repeated additions.
        if (takedForces.ContainsKey(gp))
        {
            takedForces[gp].unitTaked += unitNr;
        }
        else
        {
            PlayerForces playerForces = new PlayerForces();
            playerForces.player = gp;
            playerForces.unitTaked = unitNr;
            takedForces.Add(gp, playerForces);
        }
    }

    /// <summary>
    /// Returns the negated total given back, so the result is 0 or less. Non-leader lenders are
    /// drained first in dictionary order, then the leader's record covers the rest: need 5, member
    /// A lent 3, leader lent 4, so A gets 3, the leader 2, and -5 is returned.
    /// </summary>
    private int HandleRecalUnits(int unitToRecallLeft)
    {
        PlayerForces leaderForces = null;
        int recalled = 0; 
        //lets recall some units from block members
        foreach (PlayerForces forces in takedForces.Values)
        {
            //remember forces of block leader for the future
            if (Player.MemberOfBlock == null || forces.player == Player.MemberOfBlock.Leader)
            {
                // Only the first matching record is kept; later matches are skipped.
                if(leaderForces == null)
                {
                    leaderForces = forces;
                }
                continue;
            }

            //if some units to recall still left then call them
            if (unitToRecallLeft > 0)
            {
                //we either need all the units or just the amount that this player giv
                int unitsToCall = forces.unitTaked;
                unitsToCall = Mathf.Clamp(unitsToCall, 0, unitToRecallLeft);
                forces.player.Army.TheatreTransfer(unitDefinition, unitsToCall);
                forces.unitTaked -= unitsToCall;

                recalled -= unitsToCall;

                unitToRecallLeft -= unitsToCall;
            }
        }

        // if some units left then return them to player
        if (leaderForces != null && unitToRecallLeft > 0)
        {
            int unitsToCall = leaderForces.unitTaked;
            unitsToCall = Mathf.Clamp(unitsToCall, 0, unitToRecallLeft);
            leaderForces.player.Army.TheatreTransfer(unitDefinition, unitsToCall);
            leaderForces.unitTaked -= unitsToCall;

            recalled -= unitsToCall;
        }
        return recalled;
    }

    public void KillUnits(int amount, bool useAllUnits = false)
    {
        // By default only units free of operations can die; useAllUnits counts reserved ones too.
        // With 10 units, 4 in operations and a request of 7, 6 die without the flag and 7 with it.
        int maxToKill = !useAllUnits ? AvailableUnits : UnitsAmount;
        int toKill = Mathf.Clamp(amount, 0, maxToKill);

        unitsAmount -= toKill;

        int currentKill = 0;

        // The hint appears only for the human player's units and non-zero losses, with the count
        // and unit name as its two strings.
        if (toKill > 0 && Player == HumanPlayer)
        {
            HintNotification hintNotification = new HintNotification(GameNotifications.HintsLocalizationKeys.UnitDied, toKill.ToString(), UnitName);            
            GameNotifications.PushNotification(hintNotification);
        }
        //Need to recall the losses
        if (takedForces.Count > 0)
        {
            // Losses are split over lenders in dictionary order, each losing up to what it lent,
            // until the total is reached; unitsAmount was already reduced by the full toKill
            // above.
            foreach (PlayerForces forces in takedForces.Values)
            {
                int forcesCount = forces.unitTaked;
                //Find maximum to kill
                int maxForce = toKill - currentKill;
                if (forcesCount < maxForce)
                {
                    maxForce = forcesCount;
                }

                forces.player.Army.KillUnits(UnitDefinition, maxForce);
                currentKill += maxForce;
                forces.unitTaked -= maxForce;

                if (currentKill >= toKill)
                {
                    break;
                }
            }
        }
        else
        {
            // With no lender records, the owner's army bears all losses.
            PlayerArmy.KillUnits(UnitDefinition, toKill);
        }

        ChangeTansportUnitNr(-toKill);
        Army.TotalUnitsInTheatreNr -= toKill;
    }

    public void AddUnitsToOperation(OperationOfWar operation, int amount)
    {
        OperationUnits units = GetUnitsForOperation(operation);

        // amount is the target total for the operation; only the difference is added, clamped
        // between 0 and UnitsAmount. The operation holds 3 and amount is 8, so 5 are added; amount
        // 2 adds 0, so this never reduces a reservation.
        int number = amount - units.UnitsAmount;
        int amountToRecall = Mathf.Clamp(number, 0, UnitsAmount);

        units.AddUnits(amountToRecall);
    }

    public void ReturnAllUnitsFromOperation(OperationOfWar operation)
    {
        // An operation with no entry gets an empty one created first.
        OperationUnits units = GetUnitsForOperation(operation);
        units.RecallUnits(units.UnitsAmount);
    }

    #endregion

    /// <summary>
    /// Returns units assigned to the operation, creating the entry if needed
    /// </summary>
    /// <param name="warOperation"></param>
    /// <returns></returns>
    public OperationUnits GetUnitsForOperation(OperationOfWar warOperation)
    {
        OperationUnits result = null;
        // Nothing in this class removes entries, so each distinct operation keeps its entry once
        // created.
        if (unitsInOperations.ContainsKey(warOperation))
        {
            result = unitsInOperations[warOperation];
        }
        else
        {
            result = new OperationUnits(this, warOperation.OperationDefinition);
            unitsInOperations.Add(warOperation, result);
        }
        return result;
    }

    public int GetAmountInOperations()
    {
        int inOperaitn = 0;

        // Sums the UnitsAmount of each reservation whose operation is not static.
        foreach(OperationUnits units in unitsInOperations.Values)
        {
            //units reserved for static operations stays at the disposition of the player
            if(!units.CurrOperation.isStaticOperation)
            {
                inOperaitn += units.UnitsAmount;
            }
        }
        return inOperaitn;
    }

    public void ChangeTansportUnitNr(int amount)
    {
        // Non-transport units and ground transports leave every tally unchanged; the sign of
        // amount decides whether units are added or removed.
        if (unitDefinition.isTransportUnit)
        {
            //We can store only Air or Sea transport units
            if (unitDefinition.unitType == MilitaryUnit.UnityType.Air)
            {
                Army.AirTransportUnitsNr += amount;
            }
            else if (unitDefinition.unitType == MilitaryUnit.UnityType.Sea)
            {
                Army.SeaTransportUnitsNr += amount;
            }
        }
    }
    #endregion


    #region Overrides

    /// <summary>
    /// Output the string with info about units number
    /// </summary>
    public override string ToString()
    {
        //Return only availiable units in transfer
        return string.Format("{0} : {1} ({2})", UnitDefinition.interialName, AvailableUnits, UnitsAmount);
    }

    #endregion


    #region InnerClasses

    /// <summary>
    /// Mutable record of how many units one player lent. It is held by reference in takedForces, so
    /// changing unitTaked updates the record in place. Its own ISerializable path stores only the
    /// player id and count and restores the player as a non-temporary one.
    /// </summary>
    [System.Serializable]
    public class PlayerForces : ISerializable
    {
        private const string PLAYER_ID = "PLAYER_ID";
        private const string COUNT = "COUNT";

        public GlobalPlayer player;
        public int unitTaked;

        public PlayerForces()
        {
        }

        public PlayerForces(SerializationInfo info, StreamingContext context)
        {
            int id = info.GetInt32(PLAYER_ID);
            player = GlobalManager.Instance.Countries.GetPlayerFromId(id);
            unitTaked = info.GetInt32(COUNT);
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(PLAYER_ID, player.ID);
            info.AddValue(COUNT, unitTaked);
        }
    }
    #endregion
}
