/*
 * Tracks one integrator through a ready, implementing, active and cooldown cycle for a block, and
 * applies its leader effects and project while it is active. OnStart binds a block, sets the
 * implementation finish time and informs the BlockManager. OnActivation unlocks the project,
 * raises the block's minimum relation and starts the effects. OnStop reverses those steps and sets
 * a cooldown end time, and OnEnd returns to ready and informs the manager again. Every step that
 * touches the block is skipped until CurrentBlock is set, and serialization keeps only the id,
 * state, enabled flag and the two timer values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class BlockIntergrator : IElementWithEffects , ISerializable
{
    public string id;
    public string projectToStart = string.Empty;

    public string interialName;
    public string nameKey;
    public string description;
    public string descriptionKey;

    public Texture icon;
    public Sprite spriteIcon;

    /// <summary>
    /// Added to the block's MinimumNeededRelation in OnActivation and subtracted in OnStop, so
    /// those calls must stay paired for the block to return to its starting value; e.g. 5 lifts a
    /// requirement of 20 to 25 while active and back to 20 after stop.
    /// </summary>
    public float addedMinimalBlockRelation = 0f;
    public bool showLeaderEffectInEditor = false;

    /// <summary>
    /// Applied to the block's leader in three stages: AppyCreate in OnCreate, ApplyStart in
    /// OnActivation and ApplyEnd in OnStop. The same list is exposed as ElementEffects.
    /// </summary>
    public List<EffectValue> effectsForLeader = new List<EffectValue>();

    //SAVE
    private const string INTEGRATOR_ID = "INTEGRATOR_ID";
    private const string STATE = "STATE";
    private const string IS_ENABLED = "IS_ENABLED";
    private const string DAY_WHEN_REACTIVE = "DAY_WHEN_REACTIVE";
    private const string DAY_WHEN_IMPLEMENTED = "DAY_WHEN_IMPLEMENTED";

    [HideInInspector]
    public bool editorVis = true;
    private bool isEnabled = true;

    //STATE
    private State currState = State.ready;

    //RUNTIME CACHE
    private Block currentBlock;
    /// <summary>
    /// Timer values in the units returned by GetCurentTime: when the cooldown ends and when
    /// implementation finishes. They matter only in the cooldown and implementing states, and both
    /// are saved.
    /// </summary>
    private int dayWhenBeReactivte;
    private int dayWhenInplemneted;

    /// <summary>
    /// Resolved through GlobalManager on every access, so GlobalManager.Instance must exist
    /// whenever OnStart or OnEnd runs.
    /// </summary>
    protected BlockManager CurrentBlockManager
    {
        get
        {
            return GlobalManager.Instance.blocks;
        }
    }

    //EDITOR
    private const string elementTypeName = "Block integrator";


    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    //PROPERTIES
    public State CurrState
    {
        get { return currState; }
        set { currState = value; }
    }

    public bool IsActive
    {
        // True only for State.ready; State.active reports false.
        get { return currState == BlockIntergrator.State.ready; }
    }

    public Block CurrentBlock
    {
        get
        {
            return currentBlock;
        }
        set
        {
            currentBlock = value;
        }
    }

    public int DayWhenBeReactivte
    {
        get
        {
            return dayWhenBeReactivte;
        }

        set
        {
            dayWhenBeReactivte = value;
        }
    }

    public int DayWhenInplemneted
    {
        get
        {
            return dayWhenInplemneted;
        }

        set
        {
            dayWhenInplemneted = value;
        }
    }

    #region IElementWithEffects impl

    public string ElementTypeName
    {
        get
        {
            return elementTypeName;
        }
    }

    public string ElementName
    {
        get
        {
            // Identifies the integrator by its id rather than by its localized name.
            return id;
        }
    }

    public List<EffectValue> ElementEffects
    {
        get
        {
            return effectsForLeader;
        }
    }

    #endregion

    #region ISerializable Impl
    /// <summary>
    /// Declared explicitly because adding the serialization constructor removes the implicit
    /// parameterless one.
    /// </summary>
    public BlockIntergrator() { }

    /// <summary>
    /// Reads the same five keys that GetObjectData writes. CurrentBlock is not restored, so the
    /// block-dependent parts of OnCreate, OnActivation and OnStop are skipped until it is assigned
    /// again.
    /// </summary>
    public BlockIntergrator(SerializationInfo info, StreamingContext context)
    {
        id = info.GetString(INTEGRATOR_ID);
        // State is stored as its integer value, so reordering or inserting State members changes
        // how existing saves are read.
        CurrState = (State)info.GetInt32(STATE);
        IsEnabled = info.GetBoolean(IS_ENABLED);
        DayWhenBeReactivte = info.GetInt32(DAY_WHEN_REACTIVE);
        DayWhenInplemneted = info.GetInt32(DAY_WHEN_IMPLEMENTED);
    }

    #endregion

    /// <summary>
    /// Subtracts the current time from the target for the current state; e.g. time 12 with
    /// DayWhenInplemneted 15 gives 3. Ready and active return 0. Nothing clamps the result, so it
    /// goes negative once the target has passed.
    /// </summary>
    public int GetTimeToBeReady()
    {
        int currentTime = GlobalManager.Instance.timer.GetCurentTime();
        if (CurrState == State.inplementing)
        {
            return DayWhenInplemneted - currentTime;
        }
        else if (CurrState == State.cooldown)
        {
            return DayWhenBeReactivte - currentTime;
        }
        return 0;
    }

    public void LoadLocalization()
    {
        LanguageManager lm = LanguageManager.Instance;

        // Both fields are overwritten on every call, and a key with no translation leaves the name
        // or description empty instead of keeping the earlier text.
        string tmp = lm.GetValue(nameKey);

        if (tmp != string.Empty)
        {
            interialName = tmp;
        }
        else
        {
            interialName = string.Empty;
        }

        tmp = lm.GetValue(descriptionKey);
        if (tmp != string.Empty)
        {
            description = tmp;
        }
        else
        {
            description = string.Empty;
        }
    }

    /// <summary>
    /// Binds the block and sets the finish time to now plus the manager's implementation duration
    /// (e.g. 10 + 3 = 13). It then reports to the manager with ManageIntegratorsList(this, false,
    /// false). No effects are applied here; that happens in OnActivation.
    /// </summary>
    public void OnStart(Block block)
    {
        //REFS TO MANAGERS
        BlockManager blockManager = GlobalManager.Instance.blocks;

        CurrState = State.inplementing;

        CurrentBlock = block;
        DayWhenInplemneted = GlobalManager.Instance.timer.GetCurentTime() + blockManager.itegratorInplementationDuration;
        CurrentBlockManager.ManageIntegratorsList(this, false, false);
    }

    /// <summary>
    /// Applies the creation stage of each leader effect, passing this integrator with its localized
    /// name and sprite. Does nothing while no block is bound.
    /// </summary>
    public void OnCreate()
    {
        if (CurrentBlock != null)
        {
            foreach (EffectValue efc in effectsForLeader)
            {
                efc.AppyCreate(CurrentBlock.Leader, null, this, interialName, spriteIcon);
            }
        }
    }

    /// <summary>
    /// The state becomes active even without a block, but the project unlock, relation increase,
    /// effects, popup and achievement check all need CurrentBlock. showNotification suppresses only
    /// the popup; every other step still runs.
    /// </summary>
    public void OnActivation(bool showNotification = true)
    {
        CurrState = State.active;

        if (CurrentBlock != null)
        {
            ActivateProject(CurrentBlock.Leader);
            CurrentBlock.MinimumNeededRelation += addedMinimalBlockRelation;
            foreach (EffectValue efc in effectsForLeader)
            {
                efc.ApplyStart(CurrentBlock.Leader, null, null, true);
            }

            LanguageManager lm = LanguageManager.Instance;
            string popupTitle = lm.GetValue("BLOCK");
            string msg = string.Format("{0} \n{1}", lm.GetValue("BLOCK_INTERGRATOR_INPLEMENT"), interialName);

            if (showNotification)
            {
                UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, popupTitle, msg, UiPopupSetupManager.PopupType.blockIntegratorCancel, true, CurrentBlockManager.blockIcon, null);
            }

            // Achievements are checked only when an AchievementsManager instance exists.
            if (AchievementsManager.Instance != null)
            {
                AchievementsManager am = AchievementsManager.Instance;
                
                am.CheckAchievementsList(am.ActiveBlockIntegratorsAchievements);
            }
        }
    }

    /// <summary>
    /// Times reactivation as now plus the manager's cooldownAfterIntegratorEnd, even when no block
    /// is bound. With a block, it ends the project tree, subtracts the relation bonus and calls
    /// ApplyEnd on each effect, undoing what OnActivation applied.
    /// </summary>
    public void OnStop()
    {
        //REFS TO MANAGERS
        BlockManager blockManager = GlobalManager.Instance.blocks;

        CurrState = State.cooldown;
        DayWhenBeReactivte = GlobalManager.Instance.timer.GetCurentTime() + blockManager.cooldownAfterIntegratorEnd;

        if (CurrentBlock != null)
        {
            DisableProject(CurrentBlock.Leader);
            CurrentBlock.MinimumNeededRelation -= addedMinimalBlockRelation;
            foreach (EffectValue efc in effectsForLeader)
            {
                efc.ApplyEnd(CurrentBlock.Leader, null);
            }
        }
    }

    /// <summary>
    /// Returns to ready and reports to the manager with the flags true, false, the counterpart to
    /// OnStart's call. CurrentBlock is left as it is.
    /// </summary>
    public void OnEnd()
    {
        CurrState = State.ready;
        CurrentBlockManager.ManageIntegratorsList(this, true, false);
    }

    #region PRIVATE_METHODS

    /// <summary>
    /// Unlocks the project named by projectToStart on the leader's programs; DisableProject ends
    /// the same project tree.
    /// </summary>
    private void ActivateProject(GlobalPlayer blockLeader)
    {
        PlayerPrograms programs = blockLeader.Programs;
        programs.UnlockProjectOnStart(projectToStart, false);
    }

    private void DisableProject(GlobalPlayer blockLeader)
    {
        PlayerPrograms programs = blockLeader.Programs;
        programs.EndProjectTree(projectToStart);
    }

    #endregion

    public enum State
    {
        ready,
        inplementing,
        active,
        cooldown
    }

    #region ISerializable impl

    /// <summary>
    /// Only identity, state, enabled flag and the two timer values are written; the block link and
    /// inspector-configured data are not part of the saved data.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(INTEGRATOR_ID, id);
        info.AddValue(STATE, (int)CurrState);
        info.AddValue(IS_ENABLED, IsEnabled);
        info.AddValue(DAY_WHEN_REACTIVE, DayWhenBeReactivte);
        info.AddValue(DAY_WHEN_IMPLEMENTED, DayWhenInplemneted);
    }

    #endregion
}
