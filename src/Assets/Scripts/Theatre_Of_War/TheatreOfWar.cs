/*
 * Runs one theatre of war between two participants as a signed score: positive progress favours
 * the left participant, negative the right, and reaching plus or minus ScoreToWinTheatre ends it.
 * A theatre goes from JustCreated to WasAccepted through TheatreAccept. The timer's Tick then
 * moves it to WasStarted once the ready day arrives. Each later tick runs UpdateRunningThetre,
 * which updates operations, recomputes progress, rotates the operating province and checks for a
 * winner. OneSideWinTheatre sets WasFinished and TheatreStop sets WasEnded; both release the timer
 * registration made in the constructors. Custom ISerializable saving stores ids and values, and
 * ReloadReferences rebinds players, opponents and AI after a load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class TheatreOfWar : ITick, ISerializable
{
    /// <summary>
    /// Keys shared by GetObjectData and the deserialization constructor; both must use the same
    /// string, because SerializationInfo throws when a requested key is not present.
    /// </summary>
    private const string PROGRESS = "PROGRESS";
    private const string EXTRA_PROGRESS = "EXTRA_PROGRESS";
    private const string STATE = "STATE";
    private const string PROVINCE_ID = "PROVINCE_ID";
    private const string LEFT_SIDE_PLAYER = "LEFT_SIDE_PLAYER";
    private const string RIGHT_SIDE_PLAYER = "RIGHT_SIDE_PLAYER";
    private const string DAY_TO_EXECUTE = "DAY_TO_EXECUTE";
    private const string DELAYED_TIME = "DELAYED_TIME";
    private const string DAY_WHEN_READY = "DAY_WHEN_READY";
    private const string DAY_WHEN_ACCEPTED = "DAY_WHEN_ACCEPTED";
    private const string DAYS_TO_CHANGE_PROVINCE = "DAYS_TO_CHANGE_PROVINCE";
    private const string DAYS_IN_PROVINCE = "DAYS_IN_PROVINCE";
    private const string STARTING_MONEY_COST = "STARTING_MONEY_COST";
    private const string STARTING_AP_COST = "STARTING_AP_COST";
    private const string CURRENT_DAY = "CURRENT_DAY";
    private const string POPUP_ALREADY_VISIBLE = "POPUP_ALREADY_VISIBLE";
    private const string START_BY_WAR_ATTACKER = "START_BY_WAR_ATTACKER";
    private const string LAST_TIME_OFFENSIVE = "LAST_TIME_OFFENSIVE";

    /// <summary>
    /// Raised on every assignment to Progress, even when the value does not change.
    /// </summary>
    public event System.Action OnProgressChange;

    /// <summary>
    /// Order of use in this class: the constructor sets JustCreated, TheatreAccept sets
    /// WasAccepted, Tick sets WasStarted via TheatreStart, OneSideWinTheatre sets WasFinished, and
    /// TheatreStop sets WasEnded.
    /// </summary>
    public enum State
    {
        JustCreated,
        WasAccepted,
        WasStarted,
        WasEnded,
        WasFinished
    }

    /// <summary>
    /// Chooses which war leader becomes the left participant in the constructor; UpdateTheatreSide
    /// also reassigns it to each participant every update, based on the sign of progress.
    /// </summary>
    public enum ConflictSide
    {
        Attacker,
        Defender
    }

    /// <summary>
    /// Progress is read against this threshold: +100 is a left win, -100 a right win, and
    /// UnitProgress maps the range -100..100 onto 0..1.
    /// </summary>
    public static readonly int ScoreToWinTheatre = 100;
    /// <summary>
    /// The same value is passed when registering with the timer and when releasing, so the
    /// registration and the release refer to the same loop.
    /// </summary>
    private static TimerLoop.Type timerLoopType;

    /// <summary>
    /// Not saved; it must be assigned through the War property before ReloadReferences, because
    /// that method and ReloadParticipator read War.
    /// </summary>
    [NonSerialized]
    private War war;

    /// <summary>
    /// Sum of the left side's won operation scores, minus the right side's, plus extraProgress (see
    /// UpdateTheatreProgress).
    /// </summary>
    private int progress = 0;
    /// <summary>
    /// Added on top of the operation scores; UpdateTheatreSides negates it when the participants
    /// are swapped, so it keeps pointing at the same side.
    /// </summary>
    private int extraProgress;

    private State state;

    /// <summary>
    /// Saved only as its province id and looked up again on load.
    /// </summary>
    [NonSerialized]
    private PlayerProvince operatingProvince;

    /// <summary>
    /// Excluded from default serialization, but GetObjectData writes both participants explicitly
    /// under their own keys.
    /// </summary>
    [NonSerialized]
    private TheatreParticipator leftSidePlayer;

    [NonSerialized]
    private TheatreParticipator rightSidePlayer;

    /// <summary>
    /// Days from acceptance until the theatre starts; the property setter keeps it at least 1.
    /// </summary>
    private int dayToExecute = 1;
    /// <summary>
    /// Extra days added to the start delay; the setter keeps it at 0 or more.
    /// </summary>
    private int delayedTime;
    /// <summary>
    /// Day on which Tick starts the theatre: acceptance day + DayToExecute + DelayedTime.
    /// </summary>
    private int dayWhenBeReady;
    private int dayWhenAccept;
    /// <summary>
    /// Randomly chosen stay length for the current operating province; compared with daysInProvince
    /// in CheckToChangeOperatingProvince.
    /// </summary>
    private int daysToChangeProvince;
    private int daysInProvince;
    /// <summary>
    /// Costs computed once at creation and saved, so later reads show what was charged even if the
    /// WarManager formulas would now give other values.
    /// </summary>
    private int startingMoneyCost;
    private int startingAPCost;

    public TheatreOfWar(War theatreWar, ConflictSide sideWhoBeginTheatre)
    {
        // Starts the no-offensive clock at creation, so IsForcedWhitePeaceRequired measures from
        // here until the first non-static operation.
        LastTimeOffensive = GlobalManager.Instance.timer.GetCurentTime();
        var warManager = GlobalManager.Instance.war;
        // -1 means no score threshold popup has been shown yet.
        PreviousPopupIndex = -1;
        war = theatreWar;

        state = State.JustCreated;
        WinnerPopupAlreadyVisible = false;
        // When the attacking side begins the theatre, the war's attacker leader becomes the left
        // participant; otherwise the defender leader does.
        WasStartBySideWhoBeginOfWar = sideWhoBeginTheatre == ConflictSide.Attacker;

        if (WasStartBySideWhoBeginOfWar)
        {
            leftSidePlayer = new TheatreParticipator(war.AttackersLider, this);
            rightSidePlayer = new TheatreParticipator(war.DefendersLider, this);
        }
        else
        {
            leftSidePlayer = new TheatreParticipator(war.DefendersLider, this);
            rightSidePlayer = new TheatreParticipator(war.AttackersLider, this);
        }

        // Opponents are linked both ways after both participants exist; SetupStartUnits and later
        // code read Opponent.
        rightSidePlayer.Opponent = LeftSidePlayer;
        leftSidePlayer.Opponent = RightSidePlayer;

        //Add to the timer to tick
        GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);

        // Travel time, truncated and then clamped by the setter; for example a distance of 250 at
        // speed 100 gives 2 days, and 50 at speed 100 gives 0, raised to 1.
        DayToExecute = (int) (War.MinimalDistanceBetween/warManager.armyTravelSpeed);
        // Costs are computed before any deduction and are charged to the attacker leader even when
        // the defender side begins the theatre.
        startingMoneyCost = warManager.GetWarCreateCostInMoney(war);
        startingAPCost = warManager.GetWarCreateCostInAP(war);

        //adding cost for declaring war if it is not terror war - Terorists cost is 0
        if (!War.IsTerrorWar && !War.IsInternalWar)
        {
            War.AttackersLider.Economy.Money.ParameterValue -= StartingMoneyCost;
            War.AttackersLider.ActionPoints.ParameterValue -= StartingAPCost;
        }

        // operatingProvince is still null here, so the first province is always picked now; the
        // counter is also reset to 0.
        CheckToChangeOperatingProvince();

        // Start units are set up only after opponents and the operating province are known.
        LeftSidePlayer.SetupStartUnits();
        RightSidePlayer.SetupStartUnits();

        // Only wars involving the human player queue the creation window.
        if (War.IsPlayerWar)
        {
            GlobalManager.Instance.war.AddCerateTheatreWindowToShow(this);
        }

    }

    /// <summary>
    /// Index of the last score threshold announced; the Progress setter resets it to -1 when the
    /// sign of progress changes.
    /// </summary>
    private int PreviousPopupIndex { get; set; }


    /// <summary>
    /// Current day - used for game to get information about current day
    /// </summary>
    public int CurrentDay { get; private set; }

    /// <summary>
    /// Flag - telling that current game state is winning popup visible, so other command
    /// can not be called later for not generate multiple popups
    /// </summary>
    private bool WinnerPopupAlreadyVisible { get; set; }

    /// <summary>
    /// Leaves every field at its default and does not register with the timer.
    /// </summary>
    public TheatreOfWar()
    {

    }

    /// <summary>
    /// Method invokec during load, where all needed references are setup for currently
    /// load operation of war.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public TheatreOfWar(SerializationInfo info, StreamingContext context)
    {
        //restore all data from info
        progress = info.GetInt32(PROGRESS);
        extraProgress = info.GetInt32(EXTRA_PROGRESS);
        state = (State) info.GetValue(STATE, typeof (State));
        WasStartBySideWhoBeginOfWar = info.GetBoolean(START_BY_WAR_ATTACKER);

        // GetObjectData writes an empty id when there was no operating province.
        var operatingProvinceId = info.GetString(PROVINCE_ID);
        operatingProvince = GlobalManager.Instance.Countries.GetPlayerProvinceById(operatingProvinceId);

        //deserialize participators
        leftSidePlayer = (TheatreParticipator) info.GetValue(LEFT_SIDE_PLAYER, typeof (TheatreParticipator));
        rightSidePlayer = (TheatreParticipator) info.GetValue(RIGHT_SIDE_PLAYER, typeof (TheatreParticipator));

        // Goes through the setters so the minimum of 1 day and the non-negative delay are applied
        // again to the loaded values.
        DayToExecute = info.GetInt32(DAY_TO_EXECUTE);
        DelayedTime = info.GetInt32(DELAYED_TIME);
        dayWhenBeReady = info.GetInt32(DAY_WHEN_READY);
        dayWhenAccept = info.GetInt32(DAY_WHEN_ACCEPTED);
        daysToChangeProvince = info.GetInt32(DAYS_TO_CHANGE_PROVINCE);
        daysInProvince = info.GetInt32(DAYS_IN_PROVINCE);
        startingMoneyCost = info.GetInt32(STARTING_MONEY_COST);
        startingAPCost = info.GetInt32(STARTING_AP_COST);
        CurrentDay = info.GetInt32(CURRENT_DAY);
        WinnerPopupAlreadyVisible = info.GetBoolean(POPUP_ALREADY_VISIBLE);
        // Registers with the timer just as the constructor does, so the release in TheatreStop or
        // OneSideWinTheatre pairs with it after a load too.
        LastTimeOffensive = info.GetInt32(LAST_TIME_OFFENSIVE);

        //Add to the timer to tick
        GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
    }

    /// <summary>
    /// Final war - if war was finish after load it is needed to cancel its
    /// execution. It works werid when is setup during deserialization.
    /// </summary>
    public War War
    {
        get { return war; }
        set { war = value; }
    }

    /// <summary>
    /// Unity's Mathf.Sign returns 1 for zero, so a move from 5 to 0 is not a sign change but a move
    /// from 0 to -5 is; a sign change re-arms the score popups before HandleScoreChangePopup runs.
    /// </summary>
    public int Progress
    {
        get { return progress; }
        set
        {
            bool isChanged = progress != value;
            if (Mathf.Sign(progress) != Mathf.Sign(value))
            {
                PreviousPopupIndex = -1;
            }
            progress = value;

            if (OnProgressChange != null)
            {
                OnProgressChange();
            }

            if (isChanged)
            {
                HandleScoreChangePopup();
            }
        }
    }

    public int ExtraProgress
    {
        get { return extraProgress; }
        set { extraProgress = value; }
    }

    public bool WinByLeftPlayer
    {
        get { return Progress >= ScoreToWinTheatre; }
    }

    public bool WinByRightPlayer
    {
        get { return Progress <= -ScoreToWinTheatre; }
    }

    /// <summary>
    /// Not clamped: progress 50 gives 150/200 = 0.75 and -100 gives 0, while values beyond plus or
    /// minus 100 fall outside 0..1.
    /// </summary>
    public float UnitProgress
    {
        get { return (float) (ScoreToWinTheatre + Progress)/(float) (2*ScoreToWinTheatre); }
    }

    public State TheatreState
    {
        get { return state; }
    }

    public PlayerProvince OperatingProvince
    {
        get { return operatingProvince; }
    }

    public TheatreParticipator LeftSidePlayer
    {
        get { return leftSidePlayer; }
    }

    public TheatreParticipator RightSidePlayer
    {
        get { return rightSidePlayer; }
    }

    public int DayToExecute
    {
        get { return dayToExecute; }
        // Private; it is set only in the constructors.
        private set { dayToExecute = Mathf.Max(1, value); }
    }

    public int DelayedTime
    {
        get { return delayedTime; }
        set { delayedTime = Mathf.Max(0, value); }
    }

    public int DayWhenBeReady
    {
        get { return dayWhenBeReady; }
    }

    public int DayWhenAccept
    {
        get { return dayWhenAccept; }
    }

    public int StartingMoneyCost
    {
        get { return startingMoneyCost; }
    }

    public int StartingAPCost
    {
        get { return startingAPCost; }
    }

    /// <summary>
    /// True when the left participant holds the war's attacker leader; saved and reused by
    /// ReloadReferences to rebuild the same sides.
    /// </summary>
    private bool WasStartBySideWhoBeginOfWar { get; set; }

    /// <summary>
    /// Day of the last non-static operation start (see StartOperation).
    /// </summary>
    public int LastTimeOffensive { get; set; }

    /// <summary>
    /// Reset theatre of war score and extra score and finish currently operation if any are established
    /// </summary>
    public void ResetTheatre()
    {
        // The won lists are cleared so that later UpdateTheatreProgress calls do not rebuild the
        // old score.
        LeftSidePlayer.OperationsWon.Clear();
        RightSidePlayer.OperationsWon.Clear();

        // Assigning through the property raises OnProgressChange and can show a score popup.
        Progress = 0;
        ExtraProgress = 0;

        if (LeftSidePlayer.CurrentOperation != null)
        {
            LeftSidePlayer.CurrentOperation.StopOperation();
        }

        if (RightSidePlayer.CurrentOperation != null)
        {
            RightSidePlayer.CurrentOperation.StopOperation();
        }
    }

    /// <summary>
    /// Reload current reference references from currently existing war - try to check if current players are
    /// same as before and load again data if needed
    /// </summary>
    /// <param name="war"></param>
    public void ReloadReferences(War war)
    {
        // When the human player is the attacker leader, the attacker is forced onto the left side,
        // whatever side was saved.
        var attacker = war.AttackersLider;

        if (attacker.IsHumanPlayer)
        {
            WasStartBySideWhoBeginOfWar = true;
        }
        
        if (WasStartBySideWhoBeginOfWar)
        {
            leftSidePlayer.Player = war.AttackersLider;
            rightSidePlayer.Player = war.DefendersLider;
        }
        else
        {
            leftSidePlayer.Player = war.DefendersLider;
            rightSidePlayer.Player = war.AttackersLider;
        }

        // Opponent links are rebuilt because deserialized participators are separate objects.
        rightSidePlayer.Opponent = LeftSidePlayer;
        leftSidePlayer.Opponent = RightSidePlayer;

        ReloadParticipator(leftSidePlayer);
        ReloadParticipator(rightSidePlayer);

        if (this.War.IsPlayerWar)
        {
            GlobalManager.Instance.SoundManager.SwitchToWarGamplayMusic();
        }

        // Runs one update with isLoadGame set, so transport unit management is skipped for this
        // pass.
        UpdateRunningThetre(true);
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(PROGRESS, Progress);
        info.AddValue(EXTRA_PROGRESS, ExtraProgress);
        info.AddValue(STATE, state);
        // Only the id is stored; an empty string is written when there is no operating province.
        var provinceId = OperatingProvince != null ? OperatingProvince.Prov.id : string.Empty;
        info.AddValue(PROVINCE_ID, provinceId);
        info.AddValue(START_BY_WAR_ATTACKER, WasStartBySideWhoBeginOfWar);
        info.AddValue(LEFT_SIDE_PLAYER, leftSidePlayer);
        info.AddValue(RIGHT_SIDE_PLAYER, rightSidePlayer);
        info.AddValue(DAY_TO_EXECUTE, DayToExecute);
        info.AddValue(DELAYED_TIME, DelayedTime);
        info.AddValue(DAY_WHEN_READY, DayWhenBeReady);
        info.AddValue(DAY_WHEN_ACCEPTED, dayWhenAccept);
        info.AddValue(DAYS_TO_CHANGE_PROVINCE, daysToChangeProvince);
        info.AddValue(DAYS_IN_PROVINCE, daysInProvince);
        info.AddValue(STARTING_MONEY_COST, startingMoneyCost);
        info.AddValue(STARTING_AP_COST, startingAPCost);
        info.AddValue(CURRENT_DAY, CurrentDay);
        info.AddValue(POPUP_ALREADY_VISIBLE, WinnerPopupAlreadyVisible);
        info.AddValue(LAST_TIME_OFFENSIVE, LastTimeOffensive);
    }

    /// <summary>
    /// Order matters: particles and units are handled and nuclear preparations cleared while both
    /// players are still bound, and only then is the war ended.
    /// </summary>
    public void TheatreStop()
    {
        // Setting up correct particles for both participators
        UpdateTheatreParticlesSides();

        //recall units back to base country - for both sides
        LeftSidePlayer.RecallAllUnitFromTheatre();
        RightSidePlayer.RecallAllUnitFromTheatre();

        //Reset attack potential for both sides
        if (LeftSidePlayer.Player != null
            && LeftSidePlayer.Player.NuclearPotential != null)
        {
            LeftSidePlayer.Player.NuclearPotential.ClearAttackPreparation(RightSidePlayer.Player);
        }

        if (RightSidePlayer.Player != null
            && RightSidePlayer.Player.NuclearPotential != null)
        {
            RightSidePlayer.Player.NuclearPotential.ClearAttackPreparation(LeftSidePlayer.Player);
        }

        //Remove from timer
        GlobalManager.Instance.timer.ReleaseObjectToUpdate(this, timerLoopType);
        // Only internal and terror wars are ended here; for other wars this method does not call
        // EndWar.
        if (war.IsInternalWar)
        {
            if (LeftSidePlayer.Player != null)
            {
                LeftSidePlayer.Player.RemoveRiot();
            }
            GlobalManager.Instance.war.EndWar(War);
        }
        else if(war.IsTerrorWar)
        {
            // The right player is read before the war is removed and ended; the temporary player
            // and its AI are removed only after EndWar.
            var removedPlayer = RightSidePlayer.Player;
            War.RemoveWarFromPlayers();
            GlobalManager.Instance.war.EndWar(War);
            if (removedPlayer != null && removedPlayer.IsTemporaryPlayer)
            {
                GlobalManager.Instance.AI.RemoveAI(removedPlayer.AIController);
                GlobalManager.Instance.Countries.RemoveTemporaryGlobalPlayer(removedPlayer);
            }
        }

        HandleParticles(LeftSidePlayer.Player, RightSidePlayer.Player, true);
        state = State.WasEnded;

        // Peace music plays only if none of the human player's running wars has a theatre that is
        // still active; this theatre already counts as ended here.
        if (War.IsPlayerWar)
        {
            // Search for potential war
            War anotherRunningWar = null;
            List<War> wars = GlobalManager.Instance.Player.RunningWars;
            for (int i = 0; i < wars.Count; i++)
            {
                if (wars[i].Theatre != null && wars[i].Theatre.TheatreState != State.WasEnded)
                {
                    anotherRunningWar = wars[i];
                }
            }

            if (anotherRunningWar == null)
            {
                GlobalManager.Instance.SoundManager.SwitchToPeaceGamplayMusic();
            }
        }

        // AI peace handling runs only when the winning side is also the recorded peace proposer
        // for that side's negotiation.
        if (!War.IsInternalWar && !war.IsTerrorWar)
        {
            if (WinByLeftPlayer
                && War.PeaceNegotiationAttacker.PlayerPeaceProposer == LeftSidePlayer.Player)
            {
                War.PeaceNegotiationAttacker.CheckAiPlayerProposition();
                War.PeaceNegotiationAttacker.CheckAiPlayerOponenetReaction();
            }
            else if (WinByRightPlayer
                     && War.PeaceNegotiationDefender.PlayerPeaceProposer == RightSidePlayer.Player)
            {
                War.PeaceNegotiationDefender.CheckAiPlayerProposition();
                War.PeaceNegotiationDefender.CheckAiPlayerOponenetReaction();
            }
        }
    }

    /// <summary>
    /// Always checks the attacker leader, matching whose action points the constructor charges.
    /// </summary>
    public bool IsPlayerHaveApToStartTheatre()
    {
        return War.AttackersLider.ActionPoints.ParameterValue >= StartingAPCost;
    }

    /// <summary>
    /// Wendesay 25th Sep 2013 - do not invoke TheatreStart() from here
    /// as War was not added into war to be show.
    /// </summary>
    public void TheatreAccept(bool applyCost)
    {
        // Repeated calls do nothing, so the acceptance and ready days are set once; for example
        // acceptance on day 10 with DayToExecute 2 and DelayedTime 3 gives ready day 15.
        if (state != State.WasAccepted)
        {
            state = State.WasAccepted;
            dayWhenAccept = GlobalManager.Instance.timer.GetCurentTime();
            dayWhenBeReady = DayWhenAccept + DayToExecute + DelayedTime;
        }
    }
    
    /// <summary>
    /// Called by the timer. CurrentDay is refreshed only while waiting to start; the first running
    /// update happens on the same tick as the start; JustCreated, WasFinished and WasEnded do
    /// nothing.
    /// </summary>
    public void Tick()
    {
        if (state == State.WasAccepted)
        {
            CurrentDay = GlobalManager.Instance.timer.GetCurentTime();

            if (CurrentDay >= DayWhenBeReady)
            {
                TheatreStart();
                UpdateRunningThetre();
            }
        }
        else if (state == State.WasStarted)
        {
            UpdateRunningThetre();
        }
    }

    /// <summary>
    /// Puts the human's block on the left. The won-operation lists move with the participants, so
    /// only ExtraProgress needs negating: left ops 30, right 10, extra 5 gives 25; after the swap
    /// 10 - 30 - 5 gives -25.
    /// </summary>
    public void UpdateTheatreSides()
    {
        var humanPlayer = GlobalManager.Instance.Player;

        if (RightSidePlayer.Player.PlayersInBlock.Contains(humanPlayer))
        {
            var switchPlayers = LeftSidePlayer;
            leftSidePlayer = rightSidePlayer;
            rightSidePlayer = switchPlayers;
            ExtraProgress = -ExtraProgress;
            UpdateTheatreProgress();
        }
    }

    public void UpdateTheatreParticlesSides()
    {
        HandleParticles(LeftSidePlayer.Player, RightSidePlayer.Player, true);
    }

    /// <summary>
    /// Determine whether game should came with offensive or forced ai whistepeace because of lack of activity in this theather
    /// </summary>
    /// <returns></returns>
    public bool IsForcedWhitePeaceRequired()
    {
        if (Progress != 0)
        {
            return false;
        }

        var currentDay = GlobalManager.Instance.timer.GetCurentTime();
        var daysWithoutOffensive = currentDay - LastTimeOffensive;

        return daysWithoutOffensive >= GlobalManager.Instance.war.ForceAIWhitePeaceAfterTimeWithoutOffensiveOperations;
    }

    // Internal methods 
    private void UpdateRunningThetre(bool isLoadGame = false)
    {
        // Both players must be bound; otherwise the whole update is skipped.
        if (LeftSidePlayer.Player == null || RightSidePlayer.Player == null)
        {
            return;
        }

        LeftSidePlayer.CurrentArmy.CheckForUnitInTransfer(false);
        RightSidePlayer.CurrentArmy.CheckForUnitInTransfer(false);

        // Finished operations are detached first, and running ones are updated, before progress is
        // recomputed from the won lists.
        HandleOperation(LeftSidePlayer.CurrentOperation);
        HandleOperation(RightSidePlayer.CurrentOperation);

        UpdateTheatreProgress();
        UpdateTheatreSide();

        if (!isLoadGame)
        {
            LeftSidePlayer.CurrentArmy.HandleTransportUnitsManagement();
            RightSidePlayer.CurrentArmy.HandleTransportUnitsManagement();
        }

        CheckToChangeOperatingProvince();
        LeftSidePlayer.UpdateUnitsUnkeepCost();
        RightSidePlayer.UpdateUnitsUnkeepCost();

        // Win checks run only while started. OneSideWinTheatre sets WasFinished and TheatreStop
        // then sets WasEnded, so the final state is WasEnded.
        if (state == State.WasStarted)
        {
            if (Progress >= ScoreToWinTheatre)
            {
                OneSideWinTheatre(LeftSidePlayer);
                TheatreStop();
            }
            else if (Progress <= -ScoreToWinTheatre)
            {
                OneSideWinTheatre(RightSidePlayer);
                TheatreStop();
            }

            // When the terror preparation reaches 100, the temporary-player participant is passed
            // to OneSideWinTheatre as the winner.
            if (War != null && War.CurrentTerrorism != null && War.CurrentTerrorism.PreparationProgress >= 100)
            {
                var looser = LeftSidePlayer.Player.IsTemporaryPlayer ? LeftSidePlayer : RightSidePlayer;
                OneSideWinTheatre(looser);
                TheatreStop();
            }
        }

        HandleRiotSupport();

        // The capital of the side that is behind gets the fire effect: progress between 0 and 100
        // burns the right player's capital, and between 0 and -100 the left player's. A tie or a
        // win removes both.
        if (Progress > 0 && Progress < ScoreToWinTheatre)
        {
            HandleParticles(RightSidePlayer.Player, LeftSidePlayer.Player, false);
        }
        else if (Progress < 0 && Progress > -ScoreToWinTheatre)
        {
            HandleParticles(LeftSidePlayer.Player, RightSidePlayer.Player, false);
        }
        else
        {
            HandleParticles(LeftSidePlayer.Player, RightSidePlayer.Player, true);
        }
    }

    /// <summary>
    /// The rebel side is the temporary participant, the right one if it is temporary and the left
    /// otherwise; cost is based on the government's total army power limit.
    /// </summary>
    public void UpdateRiotSupportCost()
    {
        if (this.War.IsInternalWar)
        {
            // Determine which participant is rebel - temporary player
            TheatreParticipator rebels = RightSidePlayer.IsTemporaryPlayer ? RightSidePlayer : LeftSidePlayer;

            if (rebels.IsRiotControlledByHuman)
            {
                var armyPowerLimit = rebels.Opponent.Player.Army.ArmyPower.TotalPowerLimit;
                rebels.RiotSupport.CalculateCurrentCost(armyPowerLimit);
            }
        }
    }


    /// <summary>
    /// Same rebel selection and power limit as UpdateRiotSupportCost, but it advances the support
    /// each update, only when a human controls the riot.
    /// </summary>
    private void HandleRiotSupport()
    {
        if (this.War.IsInternalWar)
        {
            // Determine which particitipant is rebel - temporary player
            TheatreParticipator rebels = RightSidePlayer.IsTemporaryPlayer ? RightSidePlayer : LeftSidePlayer;

            if (rebels.IsRiotControlledByHuman)
            {
                var armyPowerLimit = rebels.Opponent.Player.Army.ArmyPower.TotalPowerLimit;

                rebels.RiotSupport.Tick(armyPowerLimit);
            }
        }
    }

    /// <summary>
    /// Turn on and off particles - this function must be released called
    /// two times - first to disable particles for player who lose battle,
    /// second to enable particles for player who won
    /// </summary>
    /// <param name="turnOnPlayer"></param>
    /// <param name="turnOffPlayer"></param>
    /// <param name="allOff"></param>
    private void HandleParticles(GlobalPlayer turnOnPlayer, GlobalPlayer turnOffPlayer, bool allOff, bool secondPass = false)
    {
        if (ParticleManager.Instance == null || turnOnPlayer == null || turnOffPlayer == null)
        {
            return;
        }

        if (!allOff && (turnOnPlayer.WarParticleEffect == null) && (turnOnPlayer.CapialProvince != null))
        {
            turnOnPlayer.WarParticleEffect = ParticleManager.Instance.SpawnEffect(ParticleManager.EffectType.Fire,
                                                                                  turnOnPlayer.CapialProvince.Pos);
        }

        if (turnOffPlayer.WarParticleEffect != null && turnOffPlayer.RunningWars.Count <= 1) //if he doesnt have any other wars
        {
            ParticleManager.Instance.RemoveEffect(turnOffPlayer.WarParticleEffect);
            turnOffPlayer.WarParticleEffect = null;
        }

        if (allOff && secondPass == false)
        {
            HandleParticles(turnOffPlayer, turnOnPlayer, true, true);
        }
    }

    public void StartOperation(Operation operationDefinition, TheatreParticipator theatreParticipator)
    {
        // A participant runs at most one operation at a time; a second request while one is active
        // is ignored.
        if (theatreParticipator.CurrentOperation == null && LeftSidePlayer.Player != null && RightSidePlayer != null)
        {
            if (!operationDefinition.isStaticOperation)
            {
                // Only non-static operations restart the no-offensive clock used by
                // IsForcedWhitePeaceRequired.
                LastTimeOffensive = GlobalManager.Instance.timer.GetCurentTime();
            }

            theatreParticipator.CurrentOperation = new OperationOfWar(operationDefinition, this, theatreParticipator);
        }
    }

    /// <summary>
    /// Clears whichever side holds this operation; an operation held by neither side changes
    /// nothing.
    /// </summary>
    public void StopOperation(OperationOfWar operation)
    {
        if (LeftSidePlayer.CurrentOperation == operation)
        {
            LeftSidePlayer.CurrentOperation = null;
        }
        else if (RightSidePlayer.CurrentOperation == operation)
        {
            RightSidePlayer.CurrentOperation = null;
        }
    }

    /// <summary>
    /// Direct matches are checked first, then block membership via FindParticipator; returns null
    /// if the player belongs to neither side.
    /// </summary>
    public TheatreParticipator GetParticipator(GlobalPlayer player)
    {
        if (LeftSidePlayer.Player == player)
        {
            return LeftSidePlayer;
        }

        if (RightSidePlayer.Player == player)
        {
            return RightSidePlayer;
        }

        return FindParticipator(player);
    }

    /// <summary>
    /// Covers every operation available to either side, with forces always measured from the given
    /// participant against its opponent.
    /// </summary>
    public Dictionary<Operation, float> GetForcesPowerRatio(TheatreParticipator theatreParticipator)
    {
        Dictionary<Operation, float> powerRates = new Dictionary<Operation, float>();

        //take opponent participator
        TheatreParticipator theatreOpponent = theatreParticipator.Opponent;

        //gather powers for ground force and support force
        List<Operation> availableOperations = theatreParticipator.GetAvailableOperations();
        MergeOperationLists(theatreOpponent.GetAvailableOperations(), availableOperations);

        foreach (var operationOfWar in availableOperations)
        {
            var forcesRatio = operationOfWar.CalculateForcesRatio(theatreParticipator, theatreOpponent, false);

            var sumRatio = operationOfWar.GetAdvantagePercentage(forcesRatio);
            powerRates.Add(operationOfWar, sumRatio);
        }

        return powerRates;
    }

    /// <summary>
    /// Returns the score from the given side's view, clamped; for example progress 130 gives -100
    /// for the right participant. A null or unmatched participator gives 0.
    /// </summary>
    public int GetProgressForParticipator(TheatreParticipator player)
    {
        int progress = 0;

        if (player == null)
        {
            return progress;
        }

        if (player == LeftSidePlayer)
        {
            progress = Progress;
        }
        else if (player == RightSidePlayer)
        {
            progress = Progress*(-1);
        }

        return Mathf.Clamp(progress, -ScoreToWinTheatre, ScoreToWinTheatre);
    }

    public void OneSideWinTheatre(TheatreParticipator playerWhoWin)
    {
        // Progress is recomputed first, so the final score includes the last operations.
        UpdateTheatreProgress();

        var wonPlayer = playerWhoWin.Player;
        var losePlayer = playerWhoWin.Opponent.Player;

        // The timer release, the WasFinished state and War.FinishTheatre happen even when a player
        // is missing; only the outcome handling below is skipped.
        GlobalManager.Instance.timer.ReleaseObjectToUpdate(this, timerLoopType);

        //update state of theatre
        state = State.WasFinished;

        //remove war from running wars in participator countries
        War.FinishTheatre();

        if (wonPlayer == null || losePlayer == null)
        {
            return;
        }

        if (War.IsInternalWar)
        {
            // In an internal war the temporary player is the rebel side; the riot manager outcome
            // depends on who won and on whether a human backs the riot.
            var riotManager = GlobalManager.Instance.riot;
            if (wonPlayer.IsTemporaryPlayer)
            {
                // rebels won
                if (playerWhoWin.IsRiotControlledByHuman)
                {
                    riotManager.TriggerWinAsSupportedRiot(War);
                }
                else
                {
                    riotManager.TriggerLose(War);
                }
            }
            else
            {
                // government won
                if (playerWhoWin.Opponent.IsRiotControlledByHuman)
                {
                    var runningTheatreWindow = UnityUiRoot.Instance.RunningTheatreWindow;

                    if (runningTheatreWindow.IsWindowVisible)
                    {
                        runningTheatreWindow.IsLocked = true;
                    }

                    string title = LanguageManager.Instance.GetValue("WAR");
                    string message = LanguageManager.Instance.GetValue("SUPPORT_RIOT_THEATRE_LOSE");
                    UnityUiRoot.Instance.PopupWindow.ShowOkPopup(ClosePopupAction,
                                                                 title,
                                                                 message,
                                                                 UiPopupSetupManager.PopupType.operationWin);
                }
                else
                {
                    riotManager.TriggerWin(War);
                }
            }
        }

        //send popup message
        if (War.IsPlayerWar && !WinnerPopupAlreadyVisible)
        {
            // Removed War Finish popup for Riot because it can be boring for player sometimes, causing him to click Continue repeatedly and doesn't now the overall outcome.
            // We could add a text message overall in the internal war at theater's end indicating civil war status.
            if (!War.IsInternalWar && (!War.IsTerrorWar || War.CurrentTerrorism == null))
            {
                HandlePopup(playerWhoWin, playerWhoWin.Opponent);
            }
            if (War.IsTerrorWar && war.CurrentTerrorism != null)
            {
                if (!playerWhoWin.Player.IsTemporaryPlayer)
                {
                    // Terror outcomes use the first province of the temporary player: the loser's
                    // when a real country wins, the winner's otherwise.
                    War.CurrentTerrorism.CurrentTerrorismManager.TriggerWinAgainstTerror(playerWhoWin.Opponent.Player.Provinces[0]);
                }
                else
                {
                    War.CurrentTerrorism.CurrentTerrorismManager.TriggerAttack(playerWhoWin.Player.Provinces[0]);
                }

            }
            WinnerPopupAlreadyVisible = true;
        }

        //modify peace dialog - after end of the theatre only
        if (!wonPlayer.IsTemporaryPlayer && !losePlayer.IsTemporaryPlayer)
        {
            AIPlayer ai = wonPlayer.AIController;
            if (!wonPlayer.IsHumanPlayer && ai != null)
            {
                ActionHandler handler = ai.GetHandler(ActionHandler.Type.PeaceNegotiationsHandler);
                if (handler != null && handler is PeaceNegotiationsHandler)
                {
                    PeaceNegotiationsHandler negotiationsHandler = handler as PeaceNegotiationsHandler;
                    negotiationsHandler.HandleWarsList(true);
                }
            }

            WarManager warManager = GlobalManager.Instance.war;
            // The configured event is triggered for the winner's country; the running theatre
            // window is hidden first unless the event keeps it.
            if (!string.IsNullOrEmpty(warManager.EventIdToShowAfterWin))
            {
                UiRunningTheatreView window = UnityUiRoot.Instance.RunningTheatreWindow;
                WorldEvent eventToShow = GlobalManager.Instance.events.GetEventById(warManager.EventIdToShowAfterWin);
                if (eventToShow != null)
                {
                    if (window != null
                        && window.IsWindowVisible
                        && !eventToShow.hideWindow)
                    {
                        window.HideWindow();
                    }
                    GlobalManager.Instance.events.TriggerEvent(warManager.EventIdToShowAfterWin, wonPlayer.Country.id, -1, true);
                }
            }
        }
    }

    /// <summary>
    /// Adds each missing item to destination, which is changed in place; Contains makes this a
    /// linear scan per item.
    /// </summary>
    private void MergeOperationLists(List<Operation> source, List<Operation> destination)
    {
        foreach (var operation in source)
        {
            if (!destination.Contains(operation))
            {
                destination.Add(operation);
            }
        }
    }

    /// <summary>
    /// The left side's block is checked first, so a player in both blocks resolves to the left
    /// participant.
    /// </summary>
    private TheatreParticipator FindParticipator(GlobalPlayer player)
    {
        TheatreParticipator participator = null;
        if (CheckIfInBlock(LeftSidePlayer, player))
        {
            participator = LeftSidePlayer;
        }
        else if (CheckIfInBlock(RightSidePlayer, player))
        {
            participator = RightSidePlayer;
        }

        return participator;
    }

    /// <summary>
    /// A participant whose player has no block matches nobody here.
    /// </summary>
    private bool CheckIfInBlock(TheatreParticipator theatreParticipator, GlobalPlayer player)
    {
        if (theatreParticipator == null || theatreParticipator.Player == null)
        {
            return false;
        }

        var mainPlayerBlock = theatreParticipator.Player.MemberOfBlock;

        return mainPlayerBlock != null && mainPlayerBlock.IsPlayerInBlock(player);
    }

    /// <summary>
    /// A finished operation is only detached and is not updated again.
    /// </summary>
    private void HandleOperation(OperationOfWar operationToHandle)
    {
        if (operationToHandle != null)
        {
            if (operationToHandle.Finished)
            {
                StopOperation(operationToHandle);
            }
            else
            {
                operationToHandle.UpdateOperation();
            }
        }
    }

    /// <summary>
    /// Called from Tick once the ready day is reached; the running window opens only for player
    /// wars.
    /// </summary>
    private void TheatreStart()
    {
        state = State.WasStarted;

        if (War.IsPlayerWar)
        {
            UnityUiRoot.Instance.RunningTheatreWindow.Show(this);
        }
    }

    /// <summary>
    /// Example: left won scores 40 and 20, right won 30, extra -5 gives 25. Progress is assigned
    /// only on change, so OnProgressChange and popups are not raised without a change.
    /// </summary>
    public void UpdateTheatreProgress()
    {
        int progress = 0;

        progress += GetProgressByOperations(LeftSidePlayer.OperationsWon);
        progress -= GetProgressByOperations(RightSidePlayer.OperationsWon);

        int sumProgress = progress + ExtraProgress;
        if (Progress != sumProgress)
        {
            Progress = sumProgress;
        }
    }

    private int GetProgressByOperations(List<Operation> operationList)
    {
        int progress = 0;
        foreach (var operation in operationList)
        {
            progress += operation.scoreToAddWhenWin;
        }
        return progress;
    }

    /// <summary>
    /// The leading side becomes Attacker and the other Defender; at a score of 0 both are Defender.
    /// </summary>
    private void UpdateTheatreSide()
    {
        leftSidePlayer.ConflictSide = ConflictSide.Defender;
        rightSidePlayer.ConflictSide = ConflictSide.Defender;

        if (Progress > 0)
        {
            LeftSidePlayer.ConflictSide = ConflictSide.Attacker;
        }
        else if (Progress < 0)
        {
            RightSidePlayer.ConflictSide = ConflictSide.Attacker;
        }
    }

    private void CheckToChangeOperatingProvince()
    {
        if (LeftSidePlayer.Player == null || RightSidePlayer.Player == null)
        {
            return;
        }

        // A new province is picked on the call after the counter passes the stay length: with
        // daysToChangeProvince 3, three calls keep it and the fourth changes it.
        daysInProvince++;
        if (daysInProvince > daysToChangeProvince || OperatingProvince == null)
        {
            // Provinces come from the side that is behind: progress above 0 picks from the right
            // player, below 0 from the left, and 0 is a coin flip.
            bool getFromLeftSide = true;
            if (Progress > 0)
            {
                getFromLeftSide = false;
            }
            else if (Progress == 0)
            {
                getFromLeftSide = UnityEngine.Random.value > 0.5f;
            }

            List<PlayerProvince> provinces = null;
            if (getFromLeftSide)
            {
                provinces = LeftSidePlayer.Player.Provinces;
            }
            else
            {
                provinces = RightSidePlayer.Player.Provinces;
            }

            // Terror and internal wars always use the temporary player's provinces; if it has none
            // the current province is kept rather than cleared.
            if (war.IsTerrorWar || war.IsInternalWar)
            {
                //take terorist provinces - is allways AI, human player is always defender
                GlobalPlayer terrorist = LeftSidePlayer.IsTemporaryPlayer ? LeftSidePlayer.Player : RightSidePlayer.Player;
                List<PlayerProvince> terroristProvinces = terrorist.Provinces;
                if (terroristProvinces != null && terroristProvinces.Count > 0)
                {
                    operatingProvince = terroristProvinces[UnityEngine.Random.Range(0, terroristProvinces.Count)];
                }
            }
            else if (provinces == null || provinces.Count == 0)
            {
                operatingProvince = null;
            }
            else
            {
                operatingProvince = provinces[UnityEngine.Random.Range(0, provinces.Count)];
                operatingProvince.SetRandomPorvinceTerrain();
            }

            // The integer overload of Random.Range excludes the maximum, so the stay is from min
            // to max - 1.
            daysToChangeProvince = UnityEngine.Random.Range(GlobalManager.Instance.war.changeProvinceMinDuration, GlobalManager.Instance.war.changeProvinceMaxDuration);

            daysInProvince = 0;
        }
    }

    private void HandleScoreChangePopup()
    {
        if (War != null && War.IsPlayerWar)
        {
            //only when we play this theater of war
            GlobalPlayer human = GlobalManager.Instance.Player;

            // Returns without a popup when the human player has no AI controller.
            if (human.AIController == null)
            {
                return;
            }

            TheatreParticipator humanParticipator = GetParticipator(human);

            if (humanParticipator != null)
            {
                TheatreParticipator aiParticipator = humanParticipator.Opponent;
                string aiCountry = aiParticipator.Player.Country.interialName;
                int score = GetProgressForParticipator(humanParticipator);

                if (aiParticipator.IsTemporaryPlayer
                    && !aiParticipator.Player.IsRiotPlayer)
                {
                    // we need lets add prefix to name, finding related terrorist group
                    TerrorismManager.TerrorismPreparation terrorismPreparation = War.CurrentTerrorism;
                    if (terrorismPreparation != null
                        && terrorismPreparation.CurrentTerrorismManager != null)
                    {
                        string namePrefix = terrorismPreparation.CurrentTerrorismManager.TerroristNameKey;
                        aiCountry = string.Format(LanguageManager.Instance.GetValue(namePrefix), aiParticipator.Player.Provinces[0].Prov.interialName);
                    }
                    // Terror attack group - name translation
                }

                int popupIndex = GetPopupIndex(score);
                // A popup shows when the score reaches a higher threshold or falls at least two
                // thresholds. With intervals 10, 25, 50 and 75: a score of 30 gives index 1 and
                // shows it; 12 gives 0, no popup; 5 gives -1 and shows again.
                if (popupIndex > PreviousPopupIndex || popupIndex < (PreviousPopupIndex - 1))
                {
                    PreviousPopupIndex = popupIndex;

                    string title = LanguageManager.Instance.GetValue("WAR");

                    string message = GlobalManager.Instance.war.TheatreScoreChange;
                    message = LanguageManager.Instance.GetValue(message);

                    message = string.Format(message, aiCountry, score.ToString());
                
                    UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, title, message, UiPopupSetupManager.PopupType.operationScore);
                }
            }
        }
    }

    /// <summary>
    /// Calculate which index should be used to select next poopup message
    /// </summary>
    /// <param name="score"></param>
    /// <returns></returns>
    private int GetPopupIndex(int score)
    {
        score = score == 0 ? score : Mathf.Abs(score);

        List<int> scorePopupIntervals = GlobalManager.Instance.war.ScoreChangePopupIntervalsHumanAI;
        int popupIndex = -1;
        for (int i = 0; i < scorePopupIntervals.Count; i++)
        {
            int intervals = scorePopupIntervals[i];
            if (score >= intervals)
            {
                popupIndex = i;
            }
        }

        return popupIndex;
    }

    /// <summary>
    /// The message key depends on whether the human side won or lost, and on whether it is an
    /// internal war. The named opponent is the loser when the winner is human or a human-backed
    /// riot, otherwise the winner.
    /// </summary>
    private void HandlePopup(TheatreParticipator winner, TheatreParticipator loser)
    {
        GlobalPlayer human = GlobalManager.Instance.Player;

        TheatreParticipator humanParticipator = GetParticipator(human);
        if (humanParticipator == null)
        {
            return;
        }

        string message = string.Empty;

        // 1. Get next messsage from localization
        bool isInternalWar = humanParticipator.CurrentTheatre.War.IsInternalWar;
        WarManager warManager = GlobalManager.Instance.war;
        if (winner == humanParticipator)
        {
            message = isInternalWar ? warManager.WonAgainstRebels : warManager.WonWarKey;
        }
        else if (loser == humanParticipator)
        {
            message = isInternalWar ? warManager.LostAgainstRebels : warManager.LostWarKey;
        }
        message = LanguageManager.Instance.GetValue(message);

        string against = LanguageManager.Instance.GetValue(GlobalManager.Instance.war.TheatreAgainstCountryKey);
        GlobalPlayer opponent = winner.Player.IsHumanPlayer || winner.IsRiotControlledByHuman ? loser.Player : winner.Player;
        against = string.Format(against, opponent.Country.interialName);

        var runningTheatreWindow = UnityUiRoot.Instance.RunningTheatreWindow;
        // The running window is locked while the popup is open; ClosePopupAction unlocks it.
        if (runningTheatreWindow.IsWindowVisible)
        {
            runningTheatreWindow.IsLocked = true;
        }

        UnityUiRoot.Instance.PopupWindow.ShowOkPopup(ClosePopupAction,
                                                     message,
                                                     against,
                                                     UiPopupSetupManager.PopupType.rebelWin);
    }

    private void ClosePopupAction()
    {
        var runningTheatreWindow = UnityUiRoot.Instance.RunningTheatreWindow;

        if (runningTheatreWindow.IsWindowVisible)
        {
            runningTheatreWindow.IsLocked = false;
        }
    }

    private void ReloadParticipator(TheatreParticipator participator)
    {
        if (participator != null)
        {
            // Using intermediar PlayerId (can be string.empty) since .Player is instance of GlobalPlayer
            if (participator.Player == null && participator.IsTemporaryPlayer)
            {
                var player = GlobalManager.Instance.Countries.GetTemoraryPlayerFromId(participator.PlayerId);
                participator.Player = player;

                // Need to update War.DefendersLider in War at this place (had been set to null before setting this reference)
                War.DefendersLider = participator.Player;
            }

            // Riot and terror players restored without an AI get their behaviour attached again
            // here.
            if (participator.Player != null
                && participator.Player.IsRiotPlayer
                && participator.Player.AIController == null)
            {
                // especially riot player can have no AI attached to it, because it does not want it 
                var aiManager = GlobalManager.Instance.AI;
                aiManager.SetAIBehaviour(participator.Player.name, aiManager.riotAIBehaviourObject, true, participator.Player);
            }

            if (War.IsTerrorWar && participator.IsTemporaryPlayer && participator.Player.AIController == null)
            {
                // same rule should be applied to terrorists
                var terroristPlayer = participator.Player;
                var aiManager = GlobalManager.Instance.AI;
                aiManager.SetAIBehaviour(terroristPlayer.name, aiManager.terrorismAIBehaviourObject, true, terroristPlayer);
            }

            // assign self with current participator becauset it is null at this moment
            participator.CurrentTheatre = this;

            // Operation and army references are restored after CurrentTheatre is set, since both
            // are rebound to this theatre and participator.
            if (participator.CurrentOperation != null)
            {
                participator.CurrentOperation.CurrentTheatre = this;
                participator.CurrentOperation.LoadReferences();
            }

            participator.CurrentArmy.ArmyOwner = participator;
            participator.CurrentArmy.LoadReferences();

            // If it is internal war
            if (participator.IsRiotControlledByHuman)
            {
                participator.LoadRiotSupportLocalization();
            }
        }
    }
}
