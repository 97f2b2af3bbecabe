/*
 * Tracks one running use of a Program by an owner player, with an optional target player or
 * province. It moves the instance through the states Ready, Inplementing, Active, Cooldown and
 * back to Ready. Each deadline is stored as an absolute day from the game timer, and each
 * transition is passed on to the Program's own callbacks. There are two ways to persist it. The
 * ISerializable path stores names, ids and flags, and LoadAfterDeserialization must then be called
 * with the owner to rebuild the references. The SaveState/LoadState pair writes a fixed binary
 * sequence keyed by pid. CopyEffects builds per-instance effect copies aimed at the chosen target,
 * and the string and progress helpers turn deadlines into remaining days for display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class ProgramInProcess : iSaver, ISerializable
{
    /// <summary>
    /// Keys shared by GetObjectData and the deserializing constructor. Each value must be written
    /// and read under the same key, so renaming a key stops existing saves from loading that value.
    /// </summary>
    private const string PROGRAM_ID = "PROGRAM_ID";
    private const string IS_PLAYER_SELECTED = "IS_PLAYER_SELECTED";
    private const string OTHER_PLAYER_ID = "OTHER_PLAYER_ID";
    private const string IS_PROVINCE_SELECTED = "IS_PROVINCE_SELECTED";
    private const string SELECTED_PROVINCE_ID = "SELECTED_PROVINCE_ID";
    private const string TIME_WHEN_ACTIVE = "TIME_WHEN_ACTIVE";
    private const string TIME_WHEN_END = "TIME_WHEN_END";
    private const string TIME_WHEN_COOLDOWN_END = "TIME_WHEN_COOLDOWN_END";
    private const string STATE = "STATE";

    private const string CUSTOM_DURATION = "CUSTOM_DURATION";

    private const string WAS_FAIL = "WAS_FAIL";
    private const string START_DAY = "START_DAY";
    private const string DAYS_TO_COOLDOWN_END = "DAYS_TO_COOLDOWN_END";

    private const string IS_PROJECT = "IS_PROJECT";
    private const string PROGRAM_TYPE = "PROGRAM_TYPE";

    /// <summary>
    /// A localization key passed to LanguageManager, not a serialization key.
    /// </summary>
    private const string DAYS_WHEN_BE_READY = "DAYS_WHEN_BE_READY";

    [NonSerialized]
    private Program currentProgram; //!Field does not need serialization, will be loaded from target class when deserialized

    //!Stored
    //!Programs that is completed do not need story data
    //!Information stored in save game file to deserialize class at start of
    private string programId = string.Empty;
    /// <summary>
    /// isProject, programType and programId are filled only by the deserializing constructor. They
    /// choose which lookup LoadAfterDeserialization uses to find the Program again.
    /// </summary>
    private bool isProject;
    private Program.ProgramType programType;
    private int pid; //!Pid of the program is stored to know wich program was in progess

    //!If other player is select full object is not stored, only his id
    //! To target not AI Player on load of the game It calls
    [NonSerialized]
    private GlobalPlayer owner; //! Player who implements program restored by Country manager
    [NonSerialized]
    private GlobalPlayer otherPlayer; //! Target player restored by Country manager

    /// <summary>
    /// -1 means no target player was recorded. SaveState writes the same value when otherPlayer is
    /// null.
    /// </summary>
    private int otherPlayerId = -1;

    //!If Province Target is selected instead of player president data is not stored on file, only id
    [NonSerialized]
    private PlayerProvince selectedProvince; //! Provice target restored from GlobalManager
    /// <summary>
    /// Empty means no province target, and LoadAfterDeserialization then skips the province lookup.
    /// </summary>
    private string selectedProvinceId = string.Empty;

    public Program CurrentProgram
    {
        get { return currentProgram; }
        set { currentProgram = value; }
    }

    public int Pid
    {
        get { return pid; }
        set { pid = value; }
    }

    public GlobalPlayer Owner
    {
        get { return owner; }
        set { owner = value; }
    }
    public GlobalPlayer OtherPlayer
    {
        get { return otherPlayer; }
        set { otherPlayer = value; }
    }


    public PlayerProvince SelectedProvince
    {
        get { return selectedProvince; }
        set { selectedProvince = value; }
    }

    /// <summary>
    /// This field and the other time fields are absolute day numbers from timer.GetCurentTime, not
    /// lengths. Remaining time is always found by subtracting the current day.
    /// </summary>
    private int timeWhenActive;
    public int TimeWhenActive
    {
        get { return timeWhenActive; }
    }

    private int timeWhenEnd;
    public int TimeWhenEnd
    {
        get { return timeWhenEnd; }
    }

    private int timeWhenCooldownEnd;
    public int TimeWhenCooldownEnd
    {
        get { return timeWhenCooldownEnd; }
    }

    private Program.ProgramState state;
    public Program.ProgramState State
    {
        get { return state; }
    }

    /// <summary>
    /// Persisted only through SaveState/LoadState, not through GetObjectData.
    /// </summary>
    private float stepChange;// step to apply programm now it is in effect 100/(cooldould time + duration time) 
    /// <summary>
    /// Filled only by CopyEffects. Field initializers also run in the deserializing constructor, so
    /// after ISerializable loading this is a new empty list.
    /// </summary>
    [NonSerialized]
    protected List<EffectValue> effects = new List<EffectValue>();

    /// <summary>
    /// The day OnStart ran.
    /// </summary>
    private int startDay;

    /// <summary>
    /// Any negative value makes OnStart fall back to the Program's DurationTime. A value of 0 is
    /// kept, which puts timeWhenEnd on the same day as timeWhenActive.
    /// </summary>
    private int customDuration = -1;
    public int CustomDuration
    {
        get { return customDuration; }
        set { customDuration = value; }
    }

    private GlobalPlayer HumanPlayer
    {
        get { return GlobalManager.Instance.Player; }
    }

    private NotificationCenter GameNotifications
    {
        get {return GlobalManager.Instance.notificationCenter; }
    }

    private bool wasFail;
    public bool WasFail 
    { 
        get { return wasFail; }
        set { wasFail = value; }
    }

    private int daysToCooldownEnd;
    /// <summary>
    /// Localized suffix, looked up once on first use by GetStringWhenDone or GetEndDate and then
    /// reused.
    /// </summary>
    private string DaysWhenBeReadyTexy;

    public bool RemoveNotification { get; set; }

    public virtual List<EffectValue> Effects
    {
        get { return effects; }
    }

    #region Serialization/Deserialization

    /// <summary>
    /// Leaves currentProgram and owner null. LoadState or the property setters have to supply them
    /// before any lifecycle method runs, because those methods dereference both.
    /// </summary>
    public ProgramInProcess()
    {

    }

    /// <summary>
    /// The instance starts in Ready with every deadline still 0, and OnStart schedules the phases.
    /// CopyEffects runs last because it reads the targets assigned just above. It also reads
    /// timeWhenEnd, which is still 0 here, so the copies get DayWhenEnd 0.
    /// </summary>
    public ProgramInProcess(Program program, GlobalPlayer playerStart, GlobalPlayer playerOther, PlayerProvince targetProvince)
    {
        currentProgram = program;
        pid = program.Pid;

        owner = playerStart;
        otherPlayer = playerOther;
        selectedProvince = targetProvince;

        state = Program.ProgramState.Ready;

        CopyEffects();
    }

    /// <summary>
    /// Restores only ids, flags and times, and currentProgram, owner and the targets stay null.
    /// Each optional id is read only when its flag is true, which mirrors how GetObjectData writes
    /// them.
    /// </summary>
    public ProgramInProcess(SerializationInfo info, StreamingContext context)
    {
        programId = info.GetString(PROGRAM_ID);
        isProject = info.GetBoolean(IS_PROJECT);
        programType = (Program.ProgramType)info.GetValue(PROGRAM_TYPE, typeof(Program.ProgramType));
        
        bool isPlayerSelected = info.GetBoolean(IS_PLAYER_SELECTED);
        if (isPlayerSelected)
        {
            otherPlayerId = (int)info.GetValue(OTHER_PLAYER_ID, typeof(int));
        }

        bool isProvinceSelected = info.GetBoolean(IS_PROVINCE_SELECTED);
        if (isProvinceSelected)
        {
            selectedProvinceId = info.GetString(SELECTED_PROVINCE_ID);
        }

        timeWhenActive = (int)info.GetValue(TIME_WHEN_ACTIVE, typeof(int));
        timeWhenEnd = (int)info.GetValue(TIME_WHEN_END, typeof(int));
        timeWhenCooldownEnd = (int)info.GetValue(TIME_WHEN_COOLDOWN_END, typeof(int));

        state = (Program.ProgramState)info.GetValue(STATE, typeof(Program.ProgramState));

        CustomDuration = (int)info.GetValue(CUSTOM_DURATION, typeof(int));

        WasFail = info.GetBoolean(WAS_FAIL);
        startDay = (int)info.GetValue(START_DAY, typeof(int));
        daysToCooldownEnd = (int)info.GetValue(DAYS_TO_COOLDOWN_END, typeof(int));
    }

    /// <summary>
    /// Reads Name, IsProject and Type from currentProgram, so it needs a resolved program. Targets
    /// are stored as ids. Each id is preceded by a boolean flag so the reader knows whether to look
    /// for it.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(PROGRAM_ID, currentProgram.Name);
        info.AddValue(IS_PROJECT, currentProgram.IsProject);
        info.AddValue(PROGRAM_TYPE, currentProgram.Type);

        //! Other player data
        bool isPlayerSeleted = otherPlayer != null;
        info.AddValue(IS_PLAYER_SELECTED, isPlayerSeleted);
        if (isPlayerSeleted)
        {
            info.AddValue(OTHER_PLAYER_ID, otherPlayer.ID);
        }

        //! Selected province data
        bool isProvinceSelected = selectedProvince != null;
        info.AddValue(IS_PROVINCE_SELECTED, isProvinceSelected);
        if (isProvinceSelected)
        {
            info.AddValue(SELECTED_PROVINCE_ID, selectedProvince.Prov.id);
        }

        info.AddValue(TIME_WHEN_ACTIVE, timeWhenActive);
        info.AddValue(TIME_WHEN_END, timeWhenEnd);
        info.AddValue(TIME_WHEN_COOLDOWN_END, timeWhenCooldownEnd);
        info.AddValue(STATE, state);
        info.AddValue(CUSTOM_DURATION, CustomDuration);
        info.AddValue(WAS_FAIL, WasFail);
        info.AddValue(START_DAY, startDay);
        info.AddValue(DAYS_TO_COOLDOWN_END, daysToCooldownEnd);
    }

    /// <summary>
    /// Must follow the deserializing constructor. Lookup order: a project from the owner's Programs
    /// by name, otherwise a global program by type, then a spy operation by type. Pid is copied
    /// from whichever Program is found.
    /// </summary>
    public void LoadAfterDeserialization(GlobalPlayer programOwner)
    {
        GlobalManager gm = GlobalManager.Instance;

        Owner = programOwner; //! Player who implements program restored by Country manager
       
        if (isProject)
        {
            CurrentProgram = owner.Programs.GetProject(programId);
        }
        else
        {
            var pm = gm.programs;
            CurrentProgram = pm.GetProgram(programType);
            if (CurrentProgram == null)
            {
                CurrentProgram = pm.GetSpyOperation(programType);
            }
        }

        // Also reached when the project lookup returned null, so riot programs are tried last for
        // both branches.
        if (CurrentProgram == null)
        {
            CurrentProgram = gm.riot.GetProgram(programType);
        }

        Pid = CurrentProgram.Pid;

        // Called even when otherPlayerId is still -1 because no target was recorded.
        OtherPlayer = GlobalManager.Instance.Countries.GetPlayerFromId(otherPlayerId);
        if (!string.IsNullOrEmpty(selectedProvinceId))
        {
            SelectedProvince = GlobalManager.Instance.Countries.GetPlayerProvinceById(selectedProvinceId);
        }
    }
    #endregion
    /// <summary>
    /// Fraction of the current phase still left, as remaining days over the phase length. For
    /// example, Cooldown with 3 days left and ColdownTime 10 gives 0.3, so the value falls toward 0
    /// as time passes. It returns 0 in Ready and for a permanent Active program.
    /// </summary>
    public float GetProceessStage()
    {
        float daysOfProcess = GetDaysToBeReady();
        // The implementation period comes from the human player's Programs, not the owner's.
        float initialPeriod = HumanPlayer.Programs.GetProjectImplementationTime(CurrentProgram);
        
        if (state == Program.ProgramState.Inplementing)
        {
            return daysOfProcess / initialPeriod;
        }
        else if (state == Program.ProgramState.Cooldown)
        {
            return daysOfProcess / currentProgram.ColdownTime;
        }
        else if (!currentProgram.StayForever && state == Program.ProgramState.Active)
        {
            return daysOfProcess / currentProgram.DurationTime;
        }
        return 0;
    }

    /// <summary>
    /// Days until the current phase's deadline. Unlike GetStringWhenDone, the result is not
    /// clamped, so it goes negative once the deadline day has passed.
    /// </summary>
    public int GetDaysToBeReady()
    {
        int now = GlobalManager.Instance.timer.GetCurentTime();
        if (state == Program.ProgramState.Inplementing)
        {
            return timeWhenActive - now;
        }
        else if (state == Program.ProgramState.Cooldown)
        {
            return timeWhenCooldownEnd - now;
        }
        else if (state == Program.ProgramState.Active && !currentProgram.StayForever)
        {
            return timeWhenEnd - now;
        }
        return 0;
    }

    /// <summary>
    /// Schedules every phase from today. For example, day 100 with implementation time 5, duration
    /// 20 and cooldown 10 gives active 105, end 125 and cooldown end 135. For StayForever programs
    /// the end and cooldown deadlines are left untouched, and OnEnd sets the cooldown later.
    /// </summary>
    public void OnStart(bool ignoreImplementationTime = false)
    {
        startDay = GlobalManager.Instance.timer.GetCurentTime();

        if (!ignoreImplementationTime)
        {
            // Requires Owner to be set, since the implementation time comes from the owner's
            // Programs.
            timeWhenActive = startDay + Owner.Programs.GetProjectImplementationTime(currentProgram);
        }
        else
        {
            timeWhenActive = startDay;
        }

        if (!currentProgram.StayForever)
        {
            int duration = CustomDuration;
            if (duration < 0)
            {
                duration = currentProgram.DurationTime;
            }
            timeWhenEnd = timeWhenActive + duration;
            timeWhenCooldownEnd = timeWhenEnd + currentProgram.ColdownTime;
        }

        //! If program have some projects that have inplement time do not activate program immediately
        if (!ignoreImplementationTime)
        {
            state = Program.ProgramState.Inplementing;
            currentProgram.OnStart(this);
        }
        else
        {
            state = Program.ProgramState.Active;
            currentProgram.OnStart(this);
            // When implementation is skipped, activation happens at once, so both Program
            // callbacks run in order. ignoreImplementationTime is passed as the second argument of
            // OnActivation.
            currentProgram.OnActivation(this, ignoreImplementationTime);
        }
        // Runs in both branches, after the new state has been set.
        Owner.Economy.NaturalResources.UpdateResources();
    }

    /// <summary>
    /// Sets Active and calls Program.OnActivation, whose boolean result chooses the success or
    /// failure hint.
    /// </summary>
    public void OnActivation(bool ignoreProbability = false, bool ignoreHint = false, bool isLoadGame = false)
    {
        state = Program.ProgramState.Active;
        bool success = currentProgram.OnActivation(this, ignoreProbability, isLoadGame);

        //! Player do not need hints if he is not participating in program
        bool showSuccessOrFailHint = !currentProgram.IsHiden && owner == HumanPlayer && !currentProgram.IsProject && !currentProgram.IsIndustryProgram;
            
        //! Retarget program and set that cooldown is activated imidietly
        if (WasFail)
        {
            timeWhenCooldownEnd = timeWhenActive + currentProgram.CooldownWhenFailed;
            state = Program.ProgramState.Cooldown;
        }

        //! Show hint
        if (showSuccessOrFailHint && !ignoreHint)
        {
            string key = null;
            string targetCountry = string.Empty;
            string opeationName = string.Empty;

            if (success)
            {
                key = GameNotifications.HintsLocalizationKeys.ProgramSuccess;
            }
            else
            {
                key = GameNotifications.HintsLocalizationKeys.ProgramFailure;
            }
            LanguageManager lang = LanguageManager.Instance;

            if (otherPlayer != null)
            {
                // Left empty when there is no target player.
                targetCountry = otherPlayer.Country.interialName;
            }
            
            opeationName = currentProgram.Name;
            HintNotification hint = new HintNotification(key, opeationName, targetCountry);
            GameNotifications.PushNotification(hint);
        }
    }

    public void OnInplementationStep()
    {
        //! Here Only program effect is emited not behaviour
        currentProgram.OnInplementStep(this);
    }

    /// <summary>
    /// Skipped for a failed instance, so Program.OnNeutralize only ever sees ones that did not
    /// fail.
    /// </summary>
    public void OnNeutralize()
    {
        if (!WasFail)
        {
            currentProgram.OnNeutralize(this);
        }
    }

    /// <summary>
    /// Moves to Cooldown from any state. For StayForever programs the cooldown end is counted from
    /// today, because OnStart never set it.
    /// </summary>
    public void OnEnd()
    {
        if (currentProgram.StayForever)
        {
            timeWhenCooldownEnd = GlobalManager.Instance.timer.GetCurentTime() + currentProgram.ColdownTime;
        }
        Program.ProgramState oldState = state;
        state = Program.ProgramState.Cooldown;
        
        // Do not call behavior when project ended
        if (!WasFail)
        {
            // Program.OnEnd is skipped for a project that ends while still Inplementing, and for
            // any failed instance.
            if (!CurrentProgram.IsProject || oldState != Program.ProgramState.Inplementing)
            {
                currentProgram.OnEnd(this);
            }
        }
        Owner.Economy.NaturalResources.UpdateResources();
    }

    public void OnCooldownStep()
    {
        currentProgram.OnCooldownStep(this);
    }

    /// <summary>
    /// Returning to Ready lets OnStart be called again on this same instance, which reschedules
    /// every deadline.
    /// </summary>
    public void OnCooldownEnd()
    {
        state = Program.ProgramState.Ready;
        currentProgram.OnCooldownEnd(this);
    }

    /// <summary>
    /// Same per-state deadline choice as GetDaysToBeReady, but clamped at zero. It returns a number
    /// followed by the localized suffix, or an empty string when nothing is pending or the state
    /// has no deadline.
    /// </summary>
    public string GetStringWhenDone()
    {
        if (DaysWhenBeReadyTexy == null)
        {
            DaysWhenBeReadyTexy = LanguageManager.Instance.GetValue(DAYS_WHEN_BE_READY);
        }
        int now = GlobalManager.Instance.timer.GetCurentTime();
        int days = 0;
        if (state == Program.ProgramState.Inplementing)
        {
            days = timeWhenActive - now;
        }
        else if (state == Program.ProgramState.Cooldown)
        {
            days = timeWhenCooldownEnd - now;
        }
        else if (state == Program.ProgramState.Active && !currentProgram.StayForever)
        {
            days = timeWhenEnd - now;
        }
        days = Mathf.Max(0, days);
        if (days > 0)
        {
            return string.Format("{0} {1}", days, DaysWhenBeReadyTexy);
        }
        return string.Empty;
    }

    /// <summary>
    /// Counts to the cooldown end whatever the current state is, so in Inplementing or Active it
    /// includes the remaining phases too.
    /// </summary>
    public string GetEndDate()
    {
        if (DaysWhenBeReadyTexy == null)
        {
            DaysWhenBeReadyTexy = LanguageManager.Instance.GetValue(DAYS_WHEN_BE_READY);
        }
        int days = Mathf.Max(0, timeWhenCooldownEnd - GlobalManager.Instance.timer.GetCurentTime());
        if (days > 0)
        {
            return string.Format("{0} {1}", days, DaysWhenBeReadyTexy);
        }
        return string.Empty;
    }

    //! Called before start new game to reset everithing to its initial state
    public void StartNew()
    {
    }

    /// <summary>
    /// The write order must match the read order in LoadState exactly. owner must be non-null. The
    /// province target, CustomDuration and WasFail are not part of this format.
    /// </summary>
    public void SaveState(BinaryWriter bw)
    {
        bw.Write(pid);
        bw.Write(owner.ID);
        if (otherPlayer != null)
        {
            bw.Write(otherPlayer.ID);
        }
        else
        {
            // -1 marks "no target player", the same value otherPlayerId uses.
            bw.Write(-1); // if othe player is no set
        }
        bw.Write(startDay);
        bw.Write(timeWhenActive);
        bw.Write(timeWhenEnd);
        bw.Write(timeWhenCooldownEnd);
        bw.Write(stepChange);
        bw.Write(daysToCooldownEnd);
        bw.Write((int)state);
    }

    public void LoadState(BinaryReader br)
    {
        pid = br.ReadInt32();
        // Resolves the Program only through programs.GetProgram(pid). The project, spy-operation
        // and riot lookups used by LoadAfterDeserialization are not tried here.
        currentProgram = GlobalManager.Instance.programs.GetProgram(pid);
        owner = GlobalManager.Instance.Countries.GetPlayerFromId(br.ReadInt32());
        otherPlayer = GlobalManager.Instance.Countries.GetPlayerFromId(br.ReadInt32());
        startDay = br.ReadInt32();
        timeWhenActive = br.ReadInt32();
        timeWhenEnd = br.ReadInt32();
        timeWhenCooldownEnd = br.ReadInt32();
        stepChange = br.ReadSingle();
        daysToCooldownEnd = br.ReadInt32();

        state = (Program.ProgramState)br.ReadInt32();
    }

    /// <summary>
    /// Appends one copy of each of the Program's effects to Effects, so calling it twice leaves
    /// duplicates. The target is chosen in this order: the province id, then the target player's
    /// country id, then the template's own TargetId.
    /// </summary>
    public void CopyEffects()
    {
        foreach (EffectValue effect in CurrentProgram.Effects)
        {
            EffectValue newCopy = new EffectValue();

            newCopy.ParameterMapping = effect.ParameterMapping;
            newCopy.ParameterToModify = effect.ParameterToModify;
            newCopy.Value = effect.Value;
            newCopy.CurrentValue = effect.CurrentValue;
            newCopy.StringValue = effect.StringValue;

            if (selectedProvince != null)
            {
                newCopy.TargetId = selectedProvince.Prov.id;
            }
            else if (otherPlayer != null)
            {
                newCopy.TargetId = otherPlayer.Country.id;
            }
            else
            {
                newCopy.TargetId = effect.TargetId;
            }
            // Takes timeWhenEnd as it is when the copy is made. The copy keeps that value, even if
            // OnStart later sets a new end day.
            newCopy.DayWhenEnd = timeWhenEnd;
            newCopy.ToOtherPlayer = effect.ToOtherPlayer;
            newCopy.TargetByConditions = effect.TargetByConditions;
            newCopy.Behaviour = effect.Behaviour;
            newCopy.CalculationType = effect.CalculationType;
            newCopy.TargetIdFieldSource = effect.TargetIdFieldSource;
            newCopy.ShowCalculatedValue = effect.ShowCalculatedValue;
            newCopy.CalculatedValue = effect.CalculatedValue;
            newCopy.ValueToShowMultiplier = effect.ValueToShowMultiplier;
            Effects.Add(newCopy);
        }
    }
}
