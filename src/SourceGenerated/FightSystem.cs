/*
 * Models one military operation inside a theatre of war, tracks how many units each side commits
 * to it, and rewrites event rewards for riot support. OperationOfWar is built from an operation
 * definition, a theatre and an initiating participator, and waits until its ready time. It then
 * either creates a Fight or, for a static operation, gives the initiator's units an attack bonus.
 * Each UpdateOperation call advances the fight, re-commits units and copies the fight's progress
 * into State. It then settles a winner by State reaching ±100 or by one side having no committed
 * units; winning updates won-operation lists and war exhaustion, stops the operation and queues a
 * popup. OperationUnits holds one unit type's committed count, and both classes save through
 * ISerializable string keys, so after loading, the theatre, initiator and unit links must be set
 * again (CurrentTheatre, OperationInitiator, then LoadReferences or LoadValues) before use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Runtime.Serialization;

[Serializable]
public class OperationOfWar : ISerializable
{
    /// <summary>
    /// Keys under which GetObjectData writes each value and the loading constructor reads it back;
    /// a key renamed on one side only breaks loading of saves made with the other.
    /// </summary>
    private const string OPERATION_ID = "OPERATION_ID";
    private const string FIGHT = "FIGHT";
    private const string STATE = "STATE";
    private const string STATE_CHANGE = "STATE_CHANGE";
    private const string WAS_STARTED = "WAS_STARTED";
    private const string OPERATION_SIDE = "OPERATION_SIDE";
    private const string PROVINCE_ID = "PROVINCE_ID";
    private const string DAYS_TO_CHANGE_PROVINCE = "DAYS_TO_CHANGE_PROVINCE";
    private const string DAYS_IN_PROVINCE = "DAYS_IN_PROVINCE";
    private const string IS_FIGHT_AVAILABLE = "IS_FIGHT_AVAILABLE";
    private const string DAY_WHEN_READY = "DAY_WHEN_READY";

    [NonSerialized]
    private Fight currentFight;
    [NonSerialized]
    private Operation operationDefinition;
    /// <summary>
    /// Threshold on State: CheckWinnerByState gives the initiator the win at State &gt;= 100 and
    /// makes it retreat at State &lt;= -100.
    /// </summary>
    private const float WinState = 100f;

    /// <summary>
    /// State and StateChange mirror the fight's FightProgress and FightProgressChange, copied on
    /// each update while a fight runs; both are saved and restored.
    /// </summary>
    private float state;
    private float stateChange;
    private bool wasStarted;
    private TheatreOfWar.ConflictSide operationSide;
    [NonSerialized]
    private TheatreParticipator operationWinner;
    /// <summary>
    /// Timer value at which the operation starts: the creation time plus the definition's
    /// timeToRun.
    /// </summary>
    private int dayWhenBeReady;

    [NonSerialized]
    private TheatreOfWar theatre;
    /// <summary>
    /// Province where fighting takes place; re-picked by CheckToChangeOperatingProvince and
    /// restored on load by province id.
    /// </summary>
    private PlayerProvince operatingProvince;
    [NonSerialized]
    private TheatreParticipator operationInitiator;
    /// <summary>
    /// Not written by GetObjectData; LoadReferences rebuilds it from the initiator's Opponent.
    /// </summary>
    private TheatreParticipator operationOponent;
    /// <summary>
    /// daysInProvince counts CheckToChangeOperatingProvince calls since the last province change,
    /// and a new province is picked once it exceeds daysToChangeProvince. Both start at zero, so
    /// the constructor's first call raises the count to 1 &gt; 0 and picks a province at once.
    /// </summary>
    private int daysToChangeProvince;
    private int daysInProvince;
    /// <summary>
    /// Invoked at the end of StartOperation and again at the end of StopOperation; it is not saved.
    /// </summary>
    private Action onOperationEnd;


    /// <summary>
    /// Sets up a new operation: the opponent comes from the initiator and the ready time is now
    /// plus timeToRun, so time 120 with timeToRun 5 gives 125. The initiator's units are offered as
    /// attacker at once, and the province check then picks the first operating province.
    /// </summary>
    public OperationOfWar(Operation theatreOperation, TheatreOfWar warTheatre, TheatreParticipator initiator)
    {
        OperationInitiator = initiator;
        operationOponent = initiator.Opponent;
        operationDefinition = theatreOperation;
        theatre = warTheatre;
        operationSide = OperationInitiator.ConflictSide;
        int curTime = GlobalManager.Instance.timer.GetCurentTime();
        dayWhenBeReady = curTime + operationDefinition.timeToRun;
        wasStarted = false;
        OperationInitiator.AddUnitsToOperation(this, TheatreOfWar.ConflictSide.Attacker);
        CheckToChangeOperatingProvince();
    }

    public OperationOfWar()
    {
    }

    #region SAVE_LOAD

    /// <summary>
    /// Loading constructor: the definition is looked up by its saved name and the fight is rebuilt
    /// only if one was saved. Theatre, initiator, winner and onOperationEnd are not restored here,
    /// so CurrentTheatre and OperationInitiator have to be assigned and LoadReferences called
    /// before UpdateOperation.
    /// </summary>
    public OperationOfWar(SerializationInfo info, StreamingContext context)
    {
        string operationId = info.GetString(OPERATION_ID);
        operationDefinition = GlobalManager.Instance.war.GetOperation(operationId);
        wasStarted = info.GetBoolean(WAS_STARTED);
        bool fightAvailable = info.GetBoolean(IS_FIGHT_AVAILABLE);

        if (fightAvailable)
        {
            CurrentFight = (Fight)info.GetValue(FIGHT, typeof(Fight));
            // The restored fight is pointed back at this operation, since the fight is saved
            // separately from it.
            CurrentFight.CurrentOperation = this;
        }

        State = info.GetSingle(STATE);
        StateChange = info.GetSingle(STATE_CHANGE);

        operationSide = (TheatreOfWar.ConflictSide)info.GetValue(OPERATION_SIDE, typeof(TheatreOfWar.ConflictSide));

        string provinceId = info.GetString(PROVINCE_ID);
        // An operation saved without a province wrote an empty id under PROVINCE_ID.
        operatingProvince = GlobalManager.Instance.Countries.GetPlayerProvinceById(provinceId);
        daysToChangeProvince = info.GetInt32(DAYS_TO_CHANGE_PROVINCE);
        daysInProvince = info.GetInt32(DAYS_IN_PROVINCE);
        dayWhenBeReady = info.GetInt32(DAY_WHEN_READY);
    }
    #endregion

    #region - PUBLIC PARAMS -
    public Fight CurrentFight
    {
        get { return currentFight; }
        private set { currentFight = value; }
    }

    public Operation OperationDefinition
    {
        get { return operationDefinition; }
    }

    public float State
    {
        get { return state; }
        set { state = value; }
    }

    public float StateChange
    {
        get { return stateChange; }
        set { stateChange = value; }
    }

    public bool WasStarted
    {
        get { return wasStarted; }
    }

    /// <summary>
    /// Rests only on OperationWinner, which is not saved, so a loaded operation reads as
    /// unfinished; OperationRetreat also ends an operation without setting a winner.
    /// </summary>
    public bool Finished
    {
        get { return (OperationWinner != null); }
    }

    public TheatreOfWar.ConflictSide OperationSide
    {
        get { return operationSide; }
    }

    public TheatreParticipator OperationWinner
    {
        get { return operationWinner; }
        private set { operationWinner = value; }
    }

    /// <summary>
    /// Attacker and defender are fixed to the theatre's left and right players, whoever initiated
    /// this operation.
    /// </summary>
    public TheatreParticipator AttackerSide
    {
        get { return theatre.LeftSidePlayer; }
    }

    public TheatreParticipator DefenderSide
    {
        get { return theatre.RightSidePlayer; }
    }

    public int DayWhenBeReady
    {
        get { return dayWhenBeReady; }
    }

    public TheatreOfWar CurrentTheatre
    {
        get { return theatre; }
        set { theatre = value; }
    }

    public PlayerProvince OperatingProvince
    {
        get { return operatingProvince; }
    }

    public TheatreParticipator OperationInitiator
    {
        get { return operationInitiator; }
        set { operationInitiator = value; }
    }

    public TheatreParticipator OperationOponent
    {
        get { return operationOponent; }
    }

    public Action OnOperationEnd
    {
        get { return onOperationEnd; }
        set { onOperationEnd = value; }
    }

    #endregion

    #region - UI PARAMS -

    private UiRunningTheatreView WarTheatreWindow
    {
        get
        {
            return UnityUiRoot.Instance.RunningTheatreWindow;
        }
    }

    #endregion

    /// <summary>
    /// Finishes a load: lets the restored fight reload its units and rebuilds the opponent, so
    /// OperationInitiator must already be set.
    /// </summary>
    public void LoadReferences()
    {
        if (CurrentFight != null)
        {
            CurrentFight.LoadUnits();
        }

        operationOponent = OperationInitiator.Opponent;
    }

    /// <summary>
    /// True when the initiator is the theatre's left player, the side AttackerSide returns.
    /// </summary>
    public bool IsTheatreLeftPlayrStartOperation()
    {
        return OperationInitiator == CurrentTheatre.LeftSidePlayer;
    }

    #region - SAVE LOAD -
    /// <summary>
    /// The definition is saved by name, and the fight is saved only when present, with a flag
    /// telling the loader whether to read it.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(OPERATION_ID, OperationDefinition.name);
        bool fightAvailable = CurrentFight != null;
        info.AddValue(IS_FIGHT_AVAILABLE, fightAvailable);

        if (fightAvailable)
        {
            info.AddValue(FIGHT, CurrentFight);
        }

        info.AddValue(STATE, State);
        info.AddValue(STATE_CHANGE, StateChange);
        info.AddValue(WAS_STARTED, wasStarted);
        info.AddValue(OPERATION_SIDE, OperationSide);
        info.AddValue(PROVINCE_ID, OperatingProvince != null ? OperatingProvince.Prov.id : string.Empty);
        info.AddValue(DAYS_TO_CHANGE_PROVINCE, daysToChangeProvince);
        info.AddValue(DAYS_IN_PROVINCE, daysInProvince);
        info.AddValue(DAY_WHEN_READY, dayWhenBeReady);
    }
    #endregion

    /// <summary>
    /// Before the start, the operation starts once the timer reaches the ready time, and until then
    /// the initiator's units keep being offered. After the start, a non-static operation may move
    /// to a new province. A fight created by StartOperation is updated in the same call. Static
    /// operations never get a Fight, so this method never settles a winner for them.
    /// </summary>
    public void UpdateOperation()
    {
        int currentDay = GlobalManager.Instance.timer.GetCurentTime();

        if (!wasStarted)
        {
            // Если готовность операции наступила - стартуем
            if (currentDay >= dayWhenBeReady)
            {
                StartOperation();
            }
            else
            {
                OperationInitiator.AddUnitsToOperation(this, TheatreOfWar.ConflictSide.Attacker);
            }
        }
        else if (!operationDefinition.isStaticOperation)
        {
            CheckToChangeOperatingProvince();
        }

        // Идет боевка
        if (CurrentFight != null && Finished == false)
        {
            CurrentFight.FightUpdate();
            RefreshUnitInTheatre();
            UpdateOperationProgress();

            // The unit-count check runs only when State has not already settled the operation, so
            // one call never ends it twice.
            if (!CheckWinnerByState())
            {
                CheckWinnerByUnits();
            }
        }
    }

    /// <summary>
    /// Share of preparation done before the start, counted from the remaining time. Example:
    /// timeToRun 10, ready at 130, now 126 gives (130-126)/10 = 0.4 and returns 0.6; after the
    /// start it returns 1.
    /// </summary>
    public float GetInplementationState()
    {
        if (!wasStarted)
        {
            int currentDay = GlobalManager.Instance.timer.GetCurentTime();
            float dayDelta = (float)(dayWhenBeReady - currentDay) / (float)OperationDefinition.timeToRun;
            float delta = 1 - dayDelta;
            return delta;
        }
        else
        {
            return 1f;
        }
    }

    /// <summary>
    /// Ends the operation as a loss for the given side without setting OperationWinner. The popup
    /// names the loser's opponent as winner, and winByRetreat adds the note that the enemy gave up.
    /// </summary>
    public void OperationRetreat(TheatreParticipator loser, bool winByRetreat)
    {
        StopOperation();

        CurrentTheatre.UpdateTheatreProgress();
        ProUberPopupWindowForAwesomeWinnerOfThatAmazingFight(loser.Opponent, loser, winByRetreat);
    }

    /// <summary>
    /// Returns both sides' units and, for a static operation, clears the attack bonus
    /// StartOperation set on the initiator's units. It then tells the theatre to stop this
    /// operation and fires onOperationEnd.
    /// </summary>
    public void StopOperation()
    {
        CurrentTheatre.LeftSidePlayer.ReturnAllUnitsFromOperation(this);
        CurrentTheatre.RightSidePlayer.ReturnAllUnitsFromOperation(this);

        if (OperationDefinition.isStaticOperation)
        {
            List<Operation.NeededForce> operationUnits = OperationDefinition.neededAttackForces;

            foreach (Operation.NeededForce opUnit in operationUnits)
            {
                MilitaryUnit unit = GlobalManager.Instance.WorldData.GetUnit(opUnit.unitID);
                TheatreUnits units = OperationInitiator.CurrentArmy.GetUnits(unit);
                units.AttackFromDeffensiveOperation = 0;
            }
        }
        theatre.StopOperation(this);

        if (onOperationEnd != null)
        {
            onOperationEnd.Invoke();
        }
    }

    /// <summary>
    /// Power of the participator divided by its opponent's. asAttacker picks which needed-force
    /// list applies to each side. Without modifiers each power is a committed-to-required fraction,
    /// so 0.6 against 0.3 gives 2. When the opponent's power is zero the player's power is returned
    /// as it is, and the result is never below zero.
    /// </summary>
    public float GetForcesRatioInOperation(TheatreParticipator participator, bool asAttacker, bool withModifiers = false)
    {
        List<OperationUnits> operationUnits = participator.CurrentArmy.GetOperationUnits(this);
        List<OperationUnits> opponentOperationUnits = participator.Opponent.CurrentArmy.GetOperationUnits(this);

        List<Operation.NeededForce> neededPlayerUnits = null;
        List<Operation.NeededForce> neededOpponentUnits = null;

        if (asAttacker)
        {
            neededPlayerUnits = OperationDefinition.neededAttackForces;
            neededOpponentUnits = OperationDefinition.neededDefenceForces;
        }
        else
        {
            neededPlayerUnits = OperationDefinition.neededDefenceForces;
            neededOpponentUnits = OperationDefinition.neededAttackForces;
        }

        float playerUnitsPower;
        float opponentUnitsPower;

        if (withModifiers)
        {
            playerUnitsPower = GetUnitsPowerWithModifiers(participator, operationUnits, neededPlayerUnits);
            opponentUnitsPower = GetUnitsPowerWithModifiers(participator.Opponent, opponentOperationUnits, neededOpponentUnits);
        }
        else
        {
            playerUnitsPower = GetUnitsPower(operationUnits, neededPlayerUnits);
            opponentUnitsPower = GetUnitsPower(opponentOperationUnits, neededOpponentUnits);
        }
        float ratio;
        if (opponentUnitsPower != 0)
        {
            ratio = playerUnitsPower / opponentUnitsPower;
        }
        else
        {
            ratio = playerUnitsPower;
        }

        ratio = Mathf.Max(0, ratio);
        return ratio;
    }

    /// <summary>
    /// Weighted share of required forces that are committed; a modifier of 0 counts as weight 1.
    /// Example: 4 tanks at modifier 2 and 10 infantry at 0 give 8 + 10 = 18 wanted; 3 tanks and 5
    /// infantry give 6 + 5 = 11, so 11/18 ≈ 0.61. Committed types that are not required are
    /// ignored.
    /// </summary>
    private float GetUnitsPower(List<OperationUnits> operationUnits, List<Operation.NeededForce> requiredForces)
    {
        float perc = 0;
        float unitsInOperation = 0;
        float unitsWantToCapture = 0;
        foreach (Operation.NeededForce currentRequiredForce in requiredForces)
        {
            OperationUnits opUnit = operationUnits.Find((OperationUnits operationUnit) =>
            {
                return operationUnit.TheatreUnits.UnitDefinition.id == currentRequiredForce.unitID;
            });

            int modifierRatio = (currentRequiredForce.modifier != 0) ? currentRequiredForce.modifier : 1;

            unitsWantToCapture += currentRequiredForce.number * modifierRatio;

            if (opUnit != null)
            {
                unitsInOperation += opUnit.UnitsAmount * modifierRatio;
            }
        }
        perc = unitsInOperation / unitsWantToCapture;
        return perc;
    }

    /// <summary>
    /// Raw sum, not a share. Each required type that is committed and found in the owner's Army
    /// adds (available + committed) × (1 + requirement modifier + TotalAttackMod). Example: 2
    /// available, 3 committed, modifier 1 and TotalAttackMod 0.5 give 5 + 5 × 1.5 = 12.5; a null
    /// owner gives 0.
    /// </summary>
    private float GetUnitsPowerWithModifiers(TheatreParticipator owner, List<OperationUnits> operationUnits, List<Operation.NeededForce> requiredForces)
    {
        float perc = 0;
        float defaultUnitDamage = GlobalManager.Instance.war.defaultUnitDamage;

        if (owner == null)
        {
            return perc;
        }
        
        Army playerArmy = owner.Player.Army;
        TheatreArmy operationArmy = owner.CurrentArmy;

        foreach (Operation.NeededForce currentRequiredForce in requiredForces)
        {
            OperationUnits opUnit = operationUnits.Find((OperationUnits operationUnit) =>
            {
                return operationUnit.TheatreUnits.UnitDefinition.id == currentRequiredForce.unitID;
            });

            if (opUnit == null)
            {
                continue;
            }

            MilitaryUnit militaryUnit = opUnit.TheatreUnits.UnitDefinition;
            ArmyUnit armyUnit = playerArmy.GetUnit(militaryUnit);
            if (armyUnit == null)
            {
                continue;
            }
            TheatreUnits operationUnit = opUnit.TheatreUnits;

            float attackMod = currentRequiredForce.modifier + armyUnit.TotalAttackMod;
            float opUnitValue = operationUnit.AvailableUnits + opUnit.UnitsAmount;
            opUnitValue += opUnitValue * attackMod;
            perc += opUnitValue;
        }
        return perc;
    }

    #region private methods

    /// <summary>
    /// A non-static operation gets its Fight here. A static one instead sets each needed attack
    /// unit's AttackFromDeffensiveOperation on the initiator's army to that force's modifier, which
    /// StopOperation later resets to 0.
    /// </summary>
    private void StartOperation()
    {
        if (!OperationDefinition.isStaticOperation)
        {
            currentFight = new Fight(this);
        }
        else
        {
            bool playerHasInitiatedFight = (OperationInitiator == this.AttackerSide);
            List<Operation.NeededForce> operationUnits = OperationDefinition.neededAttackForces;

            foreach (Operation.NeededForce opUnit in operationUnits)
            {
                MilitaryUnit unit = GlobalManager.Instance.WorldData.GetUnit(opUnit.unitID);
                TheatreUnits units = OperationInitiator.CurrentArmy.GetUnits(unit);
                units.AttackFromDeffensiveOperation = opUnit.modifier;
            }
        }

        wasStarted = true;

        if (onOperationEnd != null)
        {
            onOperationEnd.Invoke();
        }
    }


    /// <summary>
    /// Picks a new province when the count runs out. Theatre progress above 0 uses the right
    /// player's provinces, below 0 the left's, and exactly 0 a coin flip in which Random.value &gt;
    /// 0.5 means left. In terror or internal wars the temporary player's provinces are used instead
    /// when it has any.
    /// </summary>
    private void CheckToChangeOperatingProvince()
    {
        daysInProvince++;
        if (daysInProvince > daysToChangeProvince)
        {
            bool attackerIndex = true;
            if (CurrentTheatre.Progress > 0)
            {
                attackerIndex = false;
            }
            else if (CurrentTheatre.Progress == 0)
            {
                attackerIndex = UnityEngine.Random.value > 0.5f;
            }

            List<PlayerProvince> operatingProvinces = null;

            if (attackerIndex)
            {
                operatingProvinces = CurrentTheatre.LeftSidePlayer.Player.Provinces;
            }
            else
            {
                operatingProvinces = CurrentTheatre.RightSidePlayer.Player.Provinces;
            }

            War war = CurrentTheatre.War;
            if (war.IsTerrorWar || war.IsInternalWar)
            {
                GlobalPlayer terroristPlayer = CurrentTheatre.LeftSidePlayer.IsTemporaryPlayer ? CurrentTheatre.LeftSidePlayer.Player : CurrentTheatre.RightSidePlayer.Player;
                List<PlayerProvince> provinces = terroristPlayer.Provinces;

                if (provinces != null && provinces.Count > 0)
                {
                    operatingProvinces = provinces;
                }
            }

            // The integer Random.Range excludes its upper bound, so the index stays inside a
            // non-empty list; an empty list yields 0, fails the check and keeps the previous
            // province.
            int province = UnityEngine.Random.Range(0, operatingProvinces.Count);
            if (province < operatingProvinces.Count)
            {
                operatingProvince = operatingProvinces[province];
            }

            operatingProvince.SetRandomPorvinceTerrain();

            // The integer Range excludes the maximum, so min 3 and max 7 give 3 to 6. Because the
            // change needs a count above this value, a duration of 3 moves the operation on the
            // fourth call.
            daysToChangeProvince = UnityEngine.Random.Range(GlobalManager.Instance.war.changeProvinceMinDuration, GlobalManager.Instance.war.changeProvinceMaxDuration);
            daysInProvince = 0;
        }
    }

    /// <summary>
    /// Copies the fight's progress into State and StateChange, or zeroes both when there is no
    /// fight.
    /// </summary>
    private void UpdateOperationProgress()
    {
        if (CurrentFight != null)
        {
            State = CurrentFight.FightProgress;
            StateChange = CurrentFight.FightProgressChange;
        }
        else
        {
            State = 0;
            StateChange = 0;
        }
    }

    # endregion

    #region private functions

    /// <summary>
    /// Re-offers units on each update, the initiator's as attacker and its opponent's as defender.
    /// </summary>
    private void RefreshUnitInTheatre()
    {
        OperationInitiator.AddUnitsToOperation(this, TheatreOfWar.ConflictSide.Attacker);
        OperationInitiator.Opponent.AddUnitsToOperation(this, TheatreOfWar.ConflictSide.Defender);
    }

    /// <summary>
    /// Returns true when State settles the operation: at +100 the initiator wins, and at -100 it
    /// retreats through OperationRetreat, which sets no winner.
    /// </summary>
    private bool CheckWinnerByState()
    {
        bool isFoundWinner = false;
        bool isAttackerInitiator = this.CurrentTheatre.LeftSidePlayer == OperationInitiator;
        if (State >= WinState)
        {
            WinOperation(OperationInitiator);
            isFoundWinner = true;
        }
        else if (State <= -WinState)
        {
            OperationRetreat(OperationInitiator, false);
            isFoundWinner = true;
        }

        return isFoundWinner;
    }

    private void CheckWinnerByUnits()
    {
        List<OperationUnits> playerUnitsInOperation = OperationInitiator.CurrentArmy.GetOperationUnits(this);
        List<OperationUnits> oponentUnitsInOperation = OperationInitiator.Opponent.CurrentArmy.GetOperationUnits(this);


        int playerUnits = CountUnits(playerUnitsInOperation);
        int opponentUnits = CountUnits(oponentUnitsInOperation);


        // The product is zero when at least one side has no committed units. The initiator wins if
        // it still has units; otherwise the opponent wins, which includes the case where both have
        // none. Example: 4 against 0 goes to the initiator, 0 against 0 to the opponent.
        if (playerUnits * opponentUnits == 0)
        {
            if (playerUnits > 0)
            {
                WinOperation(OperationInitiator);
            }
            else
            {
                WinOperation(OperationInitiator.Opponent);
            }
        }
    }

    /// <summary>
    /// Sums committed amounts; an empty list gives 0.
    /// </summary>
    private int CountUnits(List<OperationUnits> unitsList)
    {
        int unitsNum = 0;
        foreach (OperationUnits units in unitsList)
        {
            unitsNum += units.UnitsAmount;
        }

        return unitsNum;
    }

    /// <summary>
    /// Kills one unit of the definition's target type in the loser's army. The flag passed is true
    /// when the loser has no available units of that type left.
    /// </summary>
    private void HandleUnitDestructionOperation(TheatreParticipator loser)
    {
        if (OperationDefinition.isUnitDestructionOperation && loser != null)
        {
            TheatreUnits ownerTheatreUnits = loser.CurrentArmy.GetUnits(OperationDefinition.unitIdToDestroy);
            if (ownerTheatreUnits != null)
            {
                ownerTheatreUnits.KillUnits(1, ownerTheatreUnits.AvailableUnits <= 0);
            }
        }
    }

    #endregion
    /// <summary>
    /// Settles the operation for the winner; the loser is the winner's opponent. At theatre
    /// progress 0, a non-static operation the loser is running is forced to retreat as a give-up.
    /// The effect then depends on the definition: a transport unit is killed, one target unit is
    /// killed, or for other non-static operations the won lists change and theatre progress is
    /// recomputed.
    /// </summary>
    public void WinOperation(TheatreParticipator winner, bool enemyGaveUpOperation = false)
    {
        TheatreParticipator loser = winner.Opponent;

        List<Operation> loserWonOperations = loser.OperationsWon;
        List<Operation> winnerWonOperations = winner.OperationsWon;

        if ((CurrentTheatre.Progress == 0) && loser.CurrentOperation != null && !loser.CurrentOperation.OperationDefinition.isStaticOperation)
        {
            loser.CurrentOperation.OperationRetreat(loser, true);
        }

        if (OperationDefinition.isTransportdestructionOperation)
        {
            winner.Opponent.CurrentArmy.KillTransportUnit();
        }
        else if (OperationDefinition.isUnitDestructionOperation)
        {
            HandleUnitDestructionOperation(winner.Opponent);
        }
        else if (!OperationDefinition.isStaticOperation)
        {
            // A won operation the loser already held only cancels the loser's entry. Example: the
            // loser holds X and the winner wins X, so X leaves the loser's list and the winner
            // does not gain it; otherwise the winner gains X once.
            if (loserWonOperations.Contains(OperationDefinition))
            {
                loserWonOperations.Remove(OperationDefinition);
            }
            else if (!winnerWonOperations.Contains(OperationDefinition))
            {
                winnerWonOperations.Add(OperationDefinition);
            }

            CurrentTheatre.UpdateTheatreProgress();
        }

        // The losing player's war exhaustion grows by the defender-loss value when the left side
        // wins and by the attacker-loss value when the right side wins.
        if (winner == AttackerSide && winner.Opponent.Player != null)
        {
            winner.Opponent.Player.WarExhaustion.ParameterValue += OperationDefinition.warEuxhautionOnDefenderLose;
        }
        else if (winner == DefenderSide && winner.Opponent.Player != null)
        {
            winner.Opponent.Player.WarExhaustion.ParameterValue += OperationDefinition.warEuxhautionOnAttackerLose;
        }

        // The winner is set before StopOperation so that Finished is already true when
        // onOperationEnd runs.
        OperationWinner = winner;
        StopOperation();

        // A final offensive ends the whole theatre with this winner instead of showing the
        // operation popup.
        if (OperationDefinition.isFinalOffensiveOperation)
        {
            CurrentTheatre.OneSideWinTheatre(winner);
            CurrentTheatre.TheatreStop();
        }
        else
        {
            ProUberPopupWindowForAwesomeWinnerOfThatAmazingFight(winner, loser, enemyGaveUpOperation);
        }
    }

    /// <summary>
    /// Queues the result popup only while the theatre is running. No popup is shown when a human
    /// side is under an AIController, or when neither the local GlobalManager player nor a
    /// human-controlled riot side is involved.
    /// </summary>
    private void ProUberPopupWindowForAwesomeWinnerOfThatAmazingFight(
        TheatreParticipator winner, TheatreParticipator loser, bool operationAborted)
    {
        if (winner.CurrentTheatre.TheatreState != TheatreOfWar.State.WasStarted)
            return;

        string popupTitle = LanguageManager.Instance.GetValue("WAR");
        string popupMessage = string.Empty;
        string additionalMessageText = string.Empty;

        GlobalPlayer playerData = GlobalManager.Instance.Player;
        GlobalPlayer winnerPlayer = winner.Player;
        GlobalPlayer loserPlayer = loser.Player;

        bool isRiotPlayerWinner = winnerPlayer.IsRiotPlayer && winner.IsRiotControlledByHuman;
        bool isRiotPlayerLoser = loserPlayer.IsRiotPlayer && loser.IsRiotControlledByHuman;

        if (winnerPlayer.IsHumanPlayer || loserPlayer.IsHumanPlayer)
        {
            GlobalPlayer playerToAnalize = winnerPlayer.IsHumanPlayer ? winnerPlayer : loserPlayer;

            if (playerToAnalize.AIController != null)
            {
                return;
            }
        }

        bool playerIsWinner = winnerPlayer == playerData || isRiotPlayerWinner;
        bool playerIsLoser = loser.Player == playerData || isRiotPlayerLoser;

        if (playerIsWinner || playerIsLoser)
        {
            SoundsManager soundManager = GlobalManager.Instance.SoundManager;
            UiPopup popup = UnityUiRoot.Instance.PopupWindow;
            LanguageManager lm = LanguageManager.Instance;

            // The country named in the message is the loser's when the local player won, otherwise
            // the winner's.
            GlobalPlayer targetPlayer = (winnerPlayer == playerData) ? loser.Player : winner.Player;

            string countryName = targetPlayer.Country.interialName;
            string buttonTextKey = LanguageManager.Instance.GetValue("FOCUS");

            GlobalPlayer opponent = playerIsWinner ? loserPlayer : winnerPlayer;
            // Against a temporary non-riot opponent with an active terrorism manager, the name
            // comes from the terrorist key formatted with the opponent's first province name.
            if (opponent.IsTemporaryPlayer && !opponent.IsRiotPlayer)
            {
                 TerrorismManager.TerrorismPreparation currentTerrorism = CurrentTheatre.War.CurrentTerrorism;
                 if (currentTerrorism != null && currentTerrorism.CurrentTerrorismManager != null)
                 {
                     TerrorismManager terroristManager = currentTerrorism.CurrentTerrorismManager;
                    

                     string terroristName = terroristManager.TerroristNameKey;
                     countryName = string.Format(LanguageManager.Instance.GetValue(terroristName), opponent.Provinces[0].Prov.interialName);
                 }
            }

            string targetOperation = LanguageManager.Instance.GetValue(GlobalManager.Instance.war.OperationAgainstCountryKey);
            additionalMessageText = string.Format(targetOperation, countryName, OperationDefinition.interialName);

            if (playerIsWinner)
            {
                popupMessage = string.Format(lm.GetValue("YOU_WIN_OPERATION"), countryName);

                if (operationAborted)
                {
                    additionalMessageText += string.Format("\n\n{0}", lm.GetValue("ENEMY_GAVE_UP_OPERATION"));
                }
            }
            else if (playerIsLoser)
            {
                popupMessage = string.Format(lm.GetValue("YOU_LOSE_OPERATION"), countryName);
            }

            string sfxFilename = string.Empty;
            if (soundManager != null)
            {
                if (playerIsWinner)
                {
                    sfxFilename = soundManager.WarOperationWin;
                }
                else if (playerIsLoser)
                {
                    sfxFilename = soundManager.WarOperationFail;
                }
            }

            // The theatre window is locked while the popup is up; ClosePopupAction unlocks it.
            UiRunningTheatreView theatreWindow = this.WarTheatreWindow;
            if (theatreWindow.IsWindowVisible)
            {
                theatreWindow.IsLocked = true;
            }

            string popupDescriptionText = string.Format("{0}\n\n{1}", popupMessage, additionalMessageText);
            UiWindowsManager.PopupDescription description = null;
            
            // When the window already shows this theatre, the popup gets no focus button;
            // otherwise the button runs OpenTheatreWindow.
            if (theatreWindow.IsWindowVisible && theatreWindow.CurTheatre == CurrentTheatre)
            {
                 description = new UiWindowsManager.PopupDescription(popupTitle, popupDescriptionText, ClosePopupAction, null, false, true, null,
                    UiPopupSetupManager.PopupType.operationWin, null, null,
                    null, null, sfxFilename);
            }
            else
            {
                description = new UiWindowsManager.PopupDescription(popupTitle, popupDescriptionText, ClosePopupAction, OpenTheatreWindow, false, true, null, 
                    UiPopupSetupManager.PopupType.operationWin, null, buttonTextKey,
                    null, null, sfxFilename);
            }

            UnityUiRoot.Instance.WindowsManager.AddPopupToShow(description);
        }
    }

    private void ClosePopupAction()
    {
        UiRunningTheatreView theatreWindow = this.WarTheatreWindow;
        if (theatreWindow.IsWindowVisible)
        {
            theatreWindow.IsLocked = false;
        }
    }

    /// <summary>
    /// Shows this theatre: it switches the view, after unlocking, when another theatre is visible,
    /// and opens the window when it is hidden. It does nothing when this theatre is already shown.
    /// </summary>
    private void OpenTheatreWindow()
    {
        UiRunningTheatreView theatreWindow = this.WarTheatreWindow;

        if (theatreWindow.IsWindowVisible && theatreWindow.CurTheatre != CurrentTheatre)
        {
            theatreWindow.IsLocked = false;
            theatreWindow.Show(CurrentTheatre);
        }
        else if (!theatreWindow.IsWindowVisible)
        {
            theatreWindow.Show(CurrentTheatre);
        }     
    }
    /// <summary>
    /// Offensive bonus from the operating province's terrain. It is 0 when the definition disables
    /// terrain modifiers, when there is no province, or when the unit has no modifier.
    /// </summary>
    public int GetUnitAttackFromTerrain(MilitaryUnit militaryUnit, bool asAttacker)
    {
        int unitAttack = 0;

        if (!OperationDefinition.disableTerrainModifiers && OperatingProvince != null)
        {
            Terrain.UnitBattleModifier unitModifier = OperatingProvince.GetTerrainModifierForUnits(militaryUnit.id, asAttacker);

            if (unitModifier != null)
            {
                unitAttack += unitModifier.offensive;
            }
        }

        return unitAttack;
    }

    /// <summary>
    /// Same as the terrain bonus but from weather; disableTerrainModifiers does not affect it.
    /// </summary>
    public int GetUnitAttackFromWeather(MilitaryUnit militaryUnit, bool asAttacker)
    {
        int unitAttack = 0;

        if (OperatingProvince != null)
        {
            Terrain.UnitBattleModifier unitModifier = OperatingProvince.GetWeatherModifierForUnits(militaryUnit.id, asAttacker);

            if (unitModifier != null)
            {
                unitAttack += unitModifier.offensive;
            }
        }

        return unitAttack;
    }

    /// <summary>
    /// Modifier of the first needed force for this unit in the attack or defence list; it is 0 when
    /// the unit is not listed.
    /// </summary>
    public int GetUnitAttackFromOperation(MilitaryUnit militaryUnit, bool asAttacker)
    {
        int unitAttack = 0;

        List<Operation.NeededForce> operationUnit = OperationDefinition.neededAttackForces;

        if (!asAttacker)
        {
            operationUnit = OperationDefinition.neededDefenceForces;
        }

        foreach (Operation.NeededForce opUnit in operationUnit)
        {
            if (opUnit.unitID == militaryUnit.id)
            {
                unitAttack = opUnit.modifier;
                return unitAttack;
            }
        }

        return unitAttack;
    }
}

/// <summary>
/// Count of one unit type a participator has committed to an operation. unitsAmount is what is
/// committed now; addedUnits is what was added minus what was recalled, so kills lower only
/// unitsAmount.
/// </summary>
[Serializable]
public class OperationUnits: ISerializable
{
    private const string UNIT_ID = "UNIT_ID";
    private const string ADDED_UNITS = "ADDED_UNITS";
    private const string UNITS_AMOUNT = "UNITS_AMOUNT";
    private const string UNIT_DIED = "UNIT_DIED";
    private const string ATTACK_COUNT = "ATTACK_COUNT";

    [NonSerialized]
    private TheatreUnits theatreUnits;
    private int addedUnits;
    private int unitsAmount;
    private bool unitDied;

    private int wasBeenAttackedTimes;
    [NonSerialized]
    private Operation currOperation;

    public OperationUnits(TheatreUnits theatreUnitsDefinition, Operation operation)
    {
        theatreUnits = theatreUnitsDefinition;
        currOperation = operation;
    }

    public OperationUnits()
    {

    }

    public TheatreUnits TheatreUnits
    {
        get { return theatreUnits; }
    }

    public int AddedUnits
    {
        get { return addedUnits; }
    }

    public int UnitsAmount
    {
        get { return unitsAmount; }
    }

    public bool UnitDied
    {
        get { return unitDied; }
        set { unitDied = value; }
    }

    public int WasBeenAttackedTimes
    {
        get { return wasBeenAttackedTimes; }
        set { wasBeenAttackedTimes = value; }
    }

    public Operation CurrOperation
    {
        get { return currOperation; }
    }

    private string UnitId
    {
        get; set;
    }
    #region - SAVE LOAD -
    /// <summary>
    /// Only the unit id and the counters are restored; theatreUnits and the operation stay null
    /// until LoadValues runs.
    /// </summary>
    public OperationUnits(SerializationInfo info, StreamingContext context)
    {
        UnitId = info.GetString(UNIT_ID);
        addedUnits = info.GetInt32(ADDED_UNITS);
        unitsAmount = info.GetInt32(UNITS_AMOUNT);
        UnitDied = info.GetBoolean(UNIT_DIED);

        WasBeenAttackedTimes = info.GetInt32(ATTACK_COUNT);
    }

    /// <summary>
    /// Reconnects the unit type by id in the participator's current army; if no match is found,
    /// theatreUnits stays null.
    /// </summary>
    public void LoadValues(Operation operation, TheatreParticipator participator)
    {
        currOperation = operation;
        theatreUnits = participator.CurrentArmy.GetTheatreUnits().Find((TheatreUnits tmpUnits) =>
        {
            return tmpUnits.UnitDefinition.id == UnitId;
        });
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(UNIT_ID, TheatreUnits.UnitDefinition.id);
        info.AddValue(ADDED_UNITS, addedUnits);
        info.AddValue(UNITS_AMOUNT, unitsAmount);
        info.AddValue(UNIT_DIED, UnitDied);
        info.AddValue(ATTACK_COUNT, WasBeenAttackedTimes);
    }
    #endregion

    /// <summary>
    /// Clamped to what the theatre units have available: asking for 10 with 4 available adds 4, and
    /// a negative amount adds 0.
    /// </summary>
    public void AddUnits(int amount)
    {
        int unused = theatreUnits.AvailableUnits;
        int toAdd = Mathf.Clamp(amount, 0, unused);

        addedUnits += toAdd;
        unitsAmount += toAdd;
    }

    /// <summary>
    /// Clamped to the committed count, so killing 8 of 5 removes 5. The same number dies in the
    /// theatre units and both death flags are set; zero leaves the flags untouched.
    /// </summary>
    public void KillUnits(int amount)
    {
        int unitsToDestroy = Mathf.Clamp(amount, 0, unitsAmount);
        if (unitsToDestroy != 0)
        {
            unitsAmount -= unitsToDestroy;
            theatreUnits.KillUnits(unitsToDestroy, false);

            UnitDied = true;
            this.TheatreUnits.UnitDied = true;
        }
    }

    /// <summary>
    /// Clamped to the committed count and lowers both counters; nothing is passed on to the theatre
    /// units.
    /// </summary>
    public void RecallUnits(int amount)
    {
        int unitsToRecall = Mathf.Clamp(amount, 0, unitsAmount);

        addedUnits -= unitsToRecall;
        unitsAmount -= unitsToRecall;
    }

    private void AddPlyerWarEuxhaustion(int killedUnitsAmout)
    {
        GlobalPlayer player = theatreUnits.Player;
        // Killed units as a percentage of the army's power limit, scaled by the war modifier.
        // Example: 5 killed, limit 200 and modifier 0.5 give 1.25, rounded to 1.
        float modifier = (float)killedUnitsAmout / (float)player.Army.ArmyPower.TotalPowerLimit * 100f * GlobalManager.Instance.war.warEuxhautionUnitLoseMod;

        player.WarExhaustion.ParameterValue += Mathf.RoundToInt(modifier);
    }

    public override string ToString()
    {
        return string.Format("{0} : {1}", TheatreUnits.UnitDefinition.interialName, UnitsAmount.ToString());
    }
}

/// <summary>
/// Holds Unity-serialized settings that overwrite event effect values; each effect is changed by
/// the first setting that matches it.
/// </summary>
[Serializable]
public class RiotSupportRewardModifier
{
    [SerializeField]
    private List<RiotSupportRewardSettings> rewardModifiersList = new List<RiotSupportRewardSettings>();

    [Serializable]
    private class RiotSupportRewardSettings
    {
        public enum ModifierType
        {
            GDP_SCALE
        }

        [SerializeField]
        private ParameterProvider.ParameterMappingType propertyCategory;
        [SerializeField]
        private string effectName = string.Empty;
        [SerializeField]
        private ModifierType valueScaleType;
        [SerializeField]
        private float valueModifier = 1f;


        public RiotSupportRewardSettings()
        {
        }

        /// <summary>
        /// A match needs both the parameter category and the effect name. GDP_SCALE sets the value
        /// to GDP × valueModifier, so GDP 500 at 0.02 gives 10, and any other type sets 0. It
        /// returns true on a match so the caller stops.
        /// </summary>
        public bool ModifyValue(GlobalPlayer player, EffectValue effectValue)
        {
            if (effectValue.ParameterMapping == propertyCategory && effectValue.ParameterToModify == effectName)
            {
                float valToModified = 0f;

                switch (valueScaleType)
                {
                    case ModifierType.GDP_SCALE :
                        {
                            valToModified = player.Economy.GDP.ParameterValue;
                            break;
                        }
                    default :
                        {
                            valToModified = 0f;
                            break;
                        }
                }

                effectValue.Value = valToModified * valueModifier;
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            return string.Format( "{0}: {1}", propertyCategory, effectName);
        }
    }

    public RiotSupportRewardModifier()
    {
    }

    /// <summary>
    /// Does nothing when the event option or the player is null; otherwise every effect of the
    /// option is checked.
    /// </summary>
    public void ModifyEffectValues(GlobalPlayer sourcePlayer, WorldEventOption worldEventOption)
    {
        if (worldEventOption == null || sourcePlayer == null)
        {
            return;
        }
        List<EffectValue> option = worldEventOption.effects;

        for (int j = 0; j < option.Count; j++)
        {
            EffectValue effectValue = option[j];
            EditSingleEffectValue(sourcePlayer, effectValue);
        }
    }

    /// <summary>
    /// Null settings are skipped, and the loop stops at the first setting that changes the effect.
    /// </summary>
    private void EditSingleEffectValue(GlobalPlayer sourcePlayer, EffectValue effectValue)
    {
        if (effectValue != null)
        {
            for (int i = 0; i < rewardModifiersList.Count; i++)
            {
                RiotSupportRewardSettings riotRewardSettings = rewardModifiersList[i];
                if (riotRewardSettings != null && riotRewardSettings.ModifyValue(sourcePlayer, effectValue))
                {
                    break;
                }
            }
        }
    }
}
