/*
 * Keeps one task's editor settings and its runtime state: how to pick a target player and
 * province, the trigger and completion condition lists, the rewards, and the display requirements.
 * A template is cloned through the copy constructor. SelectTargetPlayer then fills TargetPlayer
 * and TargetProvince, and SetupConditions should follow it so relative conditions see those
 * targets. CheckTriggerConditions and CheckConditions evaluate a condition list and rebuild
 * ConditionValuesList2 as display values. ApplyRewardFormTask pays out. SerializeMe and
 * DeserializeMe store the runtime state under keys built from a tag and an index, LoadValues
 * copies it back onto a configured task, and CheckTask and CheckIsSetupCorrectly only log
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

// Represents a datum associated with a particular task.
[Serializable]
public class Task
{
    #region Serialized Unity Fields

    // These fields are also serialized by Unity.
    [SerializeField]
    private string tutorialToShow = string.Empty;
    
    // When a task is resigned this boolean will prohbit resigning from it.
    [SerializeField]
    private bool disableResign = default(bool);

    /// <summary>
    /// Exposed through ShowTasksWindow; it is copied by the copy constructor and not otherwise read
    /// in this class.
    /// </summary>
    [SerializeField]
    private bool showTasksWindow = default(bool);
    
    /// <summary>
    /// Backing field for TargetPlayerSelection, which picks the branch SelectTargetPlayer takes and
    /// whether CheckTriggerConditions insists on a target.
    /// </summary>
    [SerializeField]
    private PlayerTargetType targetPlayerSelection = default(PlayerTargetType);

    /// <summary>
    /// Copied along with the task, but SelectTargetPlayer takes the specific player's id as a
    /// parameter and does not read this field.
    /// </summary>
    [SerializeField]
    private string targetPlayerSelectionId = default(string);

    /// <summary>
    /// Read by GetRandomProvince to choose the candidate list. It only matters when a target player
    /// was actually selected.
    /// </summary>
    [SerializeField]
    private ProvinceTargetType targetProvinceSelection = default(ProvinceTargetType);

    /// <summary>
    /// When set, a capital drawn by GetRandomProvince turns the result into null instead of drawing
    /// again.
    /// </summary>
    [SerializeField]
    private bool excludeCapitalProvinceSelection = default(bool);

    #endregion Serialized Unity Fields

    /// <summary>
    /// Identifies the task in every validation warning. It is matched by HandleTaskCheck for other
    /// tasks' WasTaskCompleted conditions and is written first by SerializeMe.
    /// </summary>
    public string uniqueId;
    public string title;
    /// <summary>
    /// Localization key that LoadLocalization resolves into title.
    /// </summary>
    public string titlenKey;
    public string desctiption;
    /// <summary>
    /// Localization key that LoadLocalization resolves into desctiption.
    /// </summary>
    public string desctiptionKey;
    public bool specificForCountry;
    public int specificCountrytIndex;
    /// <summary>
    /// Added to the winner's BadBoy parameter on completion.
    /// </summary>
    public int warmongerWhenWin;
    /// <summary>
    /// Handed to winner.AddScorePoints on completion.
    /// </summary>
    public int scoreWhenWin;
    public int scoreWhenResign;
    /// <summary>
    /// Added to the winner's money on completion.
    /// </summary>
    public int moneyWhenWin;
    /// <summary>
    /// Added to the winner's action points on completion.
    /// </summary>
    public int actionPointsWhenWin;
    /// <summary>
    /// Id of the world event fired on completion. No event fires if EventManager finds nothing for
    /// it.
    /// </summary>
    public string eventIdWhenWin;
    /// <summary>
    /// Days to wait before that event. ApplyRewardFormTask clamps negatives to zero and adds one.
    /// </summary>
    public int eventStartDelay;
    /// <summary>
    /// Only carried over by the copy constructor in this class.
    /// </summary>
    public string countryTasksToForceComplete;
    
    public string specificCountrytId = string.Empty;
    /// <summary>
    /// Evaluated by CheckTriggerConditions to decide whether the task is offered.
    /// </summary>
    public List<PropertyTaskCondition> triggerConditions = new List<PropertyTaskCondition>();
    /// <summary>
    /// Evaluated by CheckConditions to decide whether the task is finished. SetupConditions and
    /// GetCondition also work on this list only.
    /// </summary>
    public List<PropertyTaskCondition> conditions = new List<PropertyTaskCondition>();
    /// <summary>
    /// Display extras such as icons, tooltips and navigation targets, localized and resolved by
    /// LoadLocalization.
    /// </summary>
    public List<RequireToDisplay> requiresToDisplay = new List<RequireToDisplay>();

    #region Public Constants

    // Use to format float value to display procentages values
    public const string VALUE_FORMAT = "F0";

    #endregion Public Constants

    #region Private Constants

    /// <summary>
    /// Turns stored fractions into percentages for display, so 0.25 shows as 25.
    /// </summary>
    private const float percentageMultiplier = 100f;

    #endregion Private Constants

    #region Constructors

    /// <summary>
    /// Leaves every field at its declared initializer, with empty condition lists and no targets.
    /// </summary>
    public Task()
    {
    }

    /// <summary>
    /// Generates a deep copy of a task.
    /// </summary>
    /// <param name="source">Source.</param>
    public Task(Task source)
    {
        actionPointsWhenWin = source.actionPointsWhenWin;
        // AddRange puts the same ConditionValues objects into the new list rather than new ones.
        ConditionValuesList2.AddRange(source.ConditionValuesList2);
        // TargetPlayer, TargetProvince, TaskAlreadyCompleted and IsActive are not copied, so a
        // clone starts without targets, inactive and not completed.
        DayWhenBeAviable = source.DayWhenBeAviable;
        desctiption = source.desctiption;
        desctiptionKey = source.desctiptionKey;
        DisableResign = source.DisableResign;
        eventIdWhenWin = source.eventIdWhenWin;
        eventStartDelay = source.eventStartDelay;
        ExcludeCapitalProvinceSelection = source.ExcludeCapitalProvinceSelection;
        moneyWhenWin = source.moneyWhenWin;
        scoreWhenResign = source.scoreWhenResign;
        scoreWhenWin = source.scoreWhenWin;
        ShowTasksWindow = source.ShowTasksWindow;
        specificCountrytId = source.specificCountrytId;
        specificCountrytIndex = source.specificCountrytIndex;
        specificForCountry = source.specificForCountry;
        // Only the cached id is copied here. The resolved TargetPlayer stays null until
        // SelectTargetPlayer or LoadValues sets it.
        targetPlayerId = source.targetPlayerId;
        TargetPlayerSelection = source.TargetPlayerSelection;
        TargetPlayerSelectionId = source.TargetPlayerSelectionId;
        targetProvinceId = source.targetProvinceId;
        TargetProvinceSelection = source.TargetProvinceSelection;
        title = source.title;
        titlenKey = source.titlenKey;
        TutorialToShow = source.TutorialToShow;
        uniqueId = source.uniqueId;
        warmongerWhenWin = source.warmongerWhenWin;
        countryTasksToForceComplete = source.countryTasksToForceComplete;

        // Each condition is rebuilt through its own copy constructor, so values written later by
        // SetRelativeValue or LoadValues stay on this task and do not reach the template.
        DuplicateConditions(source.conditions, conditions);
        DuplicateConditions(source.triggerConditions, triggerConditions);
        DuplicateTools(source.requiresToDisplay, requiresToDisplay);
    }

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Select method for the target player, currently the methods are
    /// DO_NOT_SELECT - no player will be selected 
    /// RANDOM_PLAYER - player will be selected form all players on the map
    /// RANDOM_NEIGHBOUR - one of the adjacent countries on the land border
    /// SPECIFIC_PLAYER - the player with the id set in TargetPlayerSelectionId will be selected
    /// </summary>
    public PlayerTargetType TargetPlayerSelection
    {
        get
        {
            return targetPlayerSelection;
        }
        set
        {
            targetPlayerSelection = value;
        }
    }

    /// <summary>
    /// The id of the player whe it desn't have to be selected randomly.
    /// </summary>
    public string TargetPlayerSelectionId
    {
        get
        {
            return targetPlayerSelectionId;
        }
        set
        {
            targetPlayerSelectionId = value;
        }
    }

    /// <summary>
    /// Select method for the target province
    /// DO_NOT_SELECT - no provinece will be selected
    /// RANDOM_PROVINCE - random province from selected player
    /// RANDOM_ADJACENT_PROVINCE - random adjacent province (from land border) to the current player
    /// </summary>
    public ProvinceTargetType TargetProvinceSelection
    {
        get
        {
            return targetProvinceSelection;
        }
        set
        {
            targetProvinceSelection = value;
        }
    }

    /// <summary>
    /// Provinces selected with option RANDOM_PROVINCE or RANDOM_ADJACENT_PROVINCE won't be the capital
    /// </summary>
    public bool ExcludeCapitalProvinceSelection
    {
        get
        {
            return excludeCapitalProvinceSelection;
        }
        set
        {
            excludeCapitalProvinceSelection = value;
        }
    }

    /// <summary>
    /// The globl player selected using the method in TargetPlayerSelection.
    /// </summary>
    public GlobalPlayer TargetPlayer
    {
        // Written only by SelectTargetPlayer and LoadValues. It is null when no selection is
        // configured or the selection failed.
        get;
        private set;
    }

    /// <summary>
    /// The province selected using the method in targetProvinceSelection
    /// </summary>
    public PlayerProvince TargetProvince
    {
        // Written together with TargetPlayer. It stays null when no province selection is
        // configured, no candidate exists, or a capital was drawn while capitals are excluded.
        get;
        private set;
    }

    /// <summary>
    /// If true it means that the task was already completed, the value saved by save manager as well
    /// </summary>
    public bool TaskAlreadyCompleted
    {
        // Saved under the ALREADY_COMPLETE key and restored by LoadValues. The copy constructor
        // does not carry it over.
        get;
        set;
    }

    /// <summary>
    /// Do not use
    /// </summary>
    public List<ConditionValues> ConditionValuesList2
    {
        // Hands out the live list itself. Every CheckCondition call clears and refills it, and
        // SerializeMe saves whatever it holds at that moment.
        get
        {
            return conditionVaulesList2;
        }
    }

    /// <summary>
    /// Get the province from the first condition that contains province
    /// </summary>
    public PlayerProvince ProvinceSelectedInConditions
    {
        // Set by SetupConditions. Each matching condition overwrites it, so the last match in list
        // order remains, and it is never reset to null there.
        get;
        private set;
    }

    /// <summary>
    /// Do not use
    /// </summary>
    public string TutorialToShow
    {
        get
        {
            return tutorialToShow;
        }
        set
        {
            tutorialToShow = value;
        }
    }

    /// <summary>
    /// When a task is resigned this boolean will prohbit resigning from it.
    /// </summary>
    public bool DisableResign
    {
        get
        {
            return disableResign;
        }
        set
        {
            disableResign = value;
        }
    }

    /// <summary>
    /// Do not use
    /// </summary>
    public bool ShowTasksWindow
    {
        get
        {
            return showTasksWindow;
        }
        set
        {
            showTasksWindow = value;
        }
    }

    public bool IsRestrictedByTime { get; set; }

    public int WhenTimeRestrictionFails { get; set; }

    /// <summary>
    /// Number of day when this task will be aviable
    /// </summary>
    public int DayWhenBeAviable
    {
        // Saved under the DAY_WHEN_BE_ACTIVE key. The copy constructor and LoadValues both carry
        // it over.
        get
        {
            return dayWhenBeAviable;
        }

        set
        {
            dayWhenBeAviable = value;
        }
    }

    /// <summary>
    /// Saved under the IS_ACTIVE key and restored by LoadValues. It is not copied by the copy
    /// constructor.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return isActive;
        }

        set
        {
            isActive = value;
        }
    }
    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// Get the values from the languagemanager to the task fields.
    /// </summary>
    public void LoadLocalization()
    {
        LanguageManager localizationManager = LanguageManager.Instance;
        // The editor text in title is always replaced. A non-empty lookup is used as is, and an
        // empty lookup clears title, so no fallback to the old text remains.
        string localizedText = localizationManager.GetValue(titlenKey);

        if (localizedText != string.Empty)
        {
            title = localizedText;
        }
        else
        {
            title = string.Empty;
        }

        localizedText = localizationManager.GetValue(desctiptionKey);

        if (localizedText != string.Empty)
        {
            desctiption = localizedText;
        }
        else
        {
            desctiption = string.Empty;
        }

        // Each requirement localizes its tooltip and may swap in a project's icon and name. See
        // RequireToDisplay.Setup.
        foreach (RequireToDisplay currentRequiremtn in requiresToDisplay)
        {
            currentRequiremtn.Setup(localizationManager);
        }
    }

    /// <summary>
    /// Check the task id it exsits, by default id is assigned to the description.
    /// Items like icon and event index are check depending on rather if they are needed
    /// </summary>
    public void CheckTask(List<string> randomTexts)
    {
        // Only the description is format-checked, against the supplied random texts. The condition
        // checks look up referenced ids. Every problem is logged as a warning, and nothing is
        // thrown or returned.
        CheckTexts(desctiption, randomTexts);
        CheckConditionsList(conditions);
        CheckConditionsList(triggerConditions);
    }

    /// <summary>
    /// Add the rewards from the task to the winner
    /// </summary>
    /// <param name="winner">The player who won</param>
    public void ApplyRewardFormTask(GlobalPlayer winner)
    {
        // A null winner makes the whole method a no-op, with no rewards and no event.
        if (winner != null)
        {
            winner.AddScorePoints(scoreWhenWin);
            winner.Economy.Money.ParameterValue += moneyWhenWin;
            winner.ActionPoints.ParameterValue += actionPointsWhenWin;
            winner.BadBoy.ParameterValue += warmongerWhenWin;
            // Refreshes the task window after the player values change so it shows the new state.
            UnityUiRoot.Instance.TaskWindow.RefreshTask();

            EventManager eventManager = GlobalManager.Instance.events;
            WorldEvent currentEvent = eventManager.GetEventById(eventIdWhenWin);

            if (currentEvent != null)
            {
                // Add one day to delay event to occur because task is completed at the end
                // of the day, but the event window was showed at the begining 
                eventManager.TriggerEvent(eventIdWhenWin, winner.Country.id, Mathf.Max(0, eventStartDelay) + 1, true);
            }
        }
    }

    /// <summary>
    /// Depends on TargetPlayer and TargetProvince, so call it after SelectTargetPlayer. Only the
    /// completion list is prepared, not triggerConditions.
    /// </summary>
    public void SetupConditions(GlobalPlayer player)
    {
        for (int i = 0; i < conditions.Count; i++)
        {
            PropertyTaskCondition currentCondition = conditions[i];
            if (currentCondition.TakeRelativeValue == true)
            {
                // Relative conditions receive the chosen targets first and then the player. The
                // resulting RelativeCompareValue is what AddConditionValueToList shows and what
                // SerializeMe saves.
                currentCondition.SetTargetValues(TargetPlayer, TargetProvince);
                currentCondition.SetRelativeValue(player);
            }

            if (currentCondition.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS)
            {
                // For these two custom checks StringValue holds a province id, which is resolved
                // to the player's province so the UI can refer to it.
                if (currentCondition.FieldToCheck == "HaveCoreToProvince" || currentCondition.FieldToCheck == "IsProvinceOwner")
                {
                    // Take the province from condition
                    PlayerProvince province = GlobalManager.Instance.Countries.GetPlayerProvinceById(currentCondition.StringValue);
                    ProvinceSelectedInConditions = province;
                }
            }
        }
    }

    /// <summary>
    /// Check conditions for task fims if the player fits these conditions,
    /// that means if player Germany has task - uk is air force is weaker than Germany air force.
    /// Player in this case is Germany. Country and United Kingdom.
    /// </summary>
    public bool CheckTriggerConditions(GlobalPlayer player)
    {
        // If a target player is required but selection failed, the task cannot trigger. A required
        // province is enforced only when a player selection is configured as well.
        if (TargetPlayerSelection != PlayerTargetType.DO_NOT_SELECT)
        {
            if (TargetPlayer == null)
            {
                return false;
            }

            if (TargetProvinceSelection != ProvinceTargetType.DO_NOT_SELECT)
            {
                if (TargetProvince == null)
                {
                    return false;
                }
            }
        }

        // Once the targets are satisfied, the result is the trigger list evaluated by
        // CheckCondition, which is false for an empty list.
        return CheckCondition(player, triggerConditions);
    }

    public void SelectTargetPlayer(GlobalPlayer taskReceiver, string playerId)
    {
        // Stays null for DO_NOT_SELECT and for a SPECIFIC_PLAYER that isn't found, and both of
        // those fall into the final else that clears both targets.
        List<GlobalPlayer> searchList = null;
        switch (TargetPlayerSelection)
        {
            case PlayerTargetType.DO_NOT_SELECT:
                {
                    TargetPlayer = null;
                }
                break;

            case PlayerTargetType.RANDOM_NEIGHBOUR:
                {
                    // Uses the receiver's neighbour list itself as the pool. GetRandomPlayer only
                    // reads it.
                    searchList = GetNeighboursList(taskReceiver);
                }
                break;

            case PlayerTargetType.RANDOM_PLAYER:
                {
                    // Every player on the map is a candidate. GetRandomPlayer rejects the
                    // receiver.
                    searchList = GlobalManager.Instance.Countries.Gplayers;
                }
                break;

            case PlayerTargetType.SPECIFIC_PLAYER:
                {
                    GlobalPlayer selectedPlayer = GlobalManager.Instance.Countries.GetPlayerFromCountryId(playerId);
                    if (selectedPlayer != null)
                    {
                        TargetPlayer = selectedPlayer;
                        // The province is drawn after TargetPlayer is assigned, because
                        // GetRandomProvince reads TargetPlayer.
                        TargetProvince = GetRandomProvince(taskReceiver);
                        // Returns early so the random-selection code below does not overwrite the
                        // specific choice.
                        return;
                    }
                }
                break;
        }

        if (searchList != null)
        {
            // The player may come back null, for example when the pool is empty or holds only the
            // receiver. GetRandomProvince then returns null too.
            TargetPlayer = GetRandomPlayer(searchList, taskReceiver);
            TargetProvince = GetRandomProvince(taskReceiver);
        }
        else
        {
            TargetPlayer = null;
            TargetProvince = null;
        }
    }

    /// <summary>
    /// Check completing conditions for the task fims if the player fits these conditions, for example,
    /// "Get 20$ each day" or "Capture Novgorod and Minsk provinces", player in this case is the task receiver
    /// </summary>
    public bool CheckConditions(GlobalPlayer player)
    {
        // Same evaluation as the trigger check but over the completion list, and without the
        // target-presence guard.
        return CheckCondition(player, conditions);
    }

    /// <summary>
    /// Returns the first completion condition that matches both mapping and field name, or null.
    /// Trigger conditions are not searched.
    /// </summary>
    public PropertyTaskCondition GetCondition(ParameterProvider.ParameterMappingType mapping, string targetField)
    {
        for (int i = 0; i < conditions.Count; i++)
        {
            PropertyTaskCondition currentCondition = conditions[i];
            if (currentCondition.ParameterMapping == mapping &&
                currentCondition.FieldToCheck == targetField)
            {
                return currentCondition;
            }
        }

        return null;
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Before any condition runs, the list is rebuilt with two leading entries for the target
    /// country and target province, using an empty id when none exists. The entries that follow
    /// depend on each condition's type, so their positions do not always line up with the
    /// conditions.
    /// </summary>
    private bool CheckCondition(GlobalPlayer player, List<PropertyTaskCondition> conditionsList)
    {
        // Trigger conditions and task conditions are checked in the same way, but
        // trigger conditions if they are matched, the task appear to the player and
        // task conditions must be match to finish the task and take the rewards
        bool completed = false;

        ConditionValuesList2.Clear();
        string targetPlayerId = TargetPlayer == null ? string.Empty : TargetPlayer.Country.id;
        string targetProvinceId = TargetProvince == null ? string.Empty : TargetProvince.Prov.id;

        ConditionValuesList2.Add(new ConditionValues(ConditionValueType.country, 0, targetPlayerId));
        ConditionValuesList2.Add(new ConditionValues(ConditionValueType.province, 0, targetProvinceId));

        // A single condition is returned directly. An empty list skips the loop and returns false,
        // so a task with no conditions never triggers or completes.
        if (conditionsList.Count == 1)
        {
            // Check the task completing conditions
            PropertyTaskCondition condition = conditionsList[0];
            completed = condition.CheckCondition(player, TargetPlayer, TargetProvince);
            AddConditionValueToList(condition);
            return completed;
        }

        for (int conditionNr = 0; conditionNr < conditionsList.Count; conditionNr++)
        {
            PropertyTaskCondition condition = conditionsList[conditionNr];
            // Conditions fold left to right with no precedence. Each condition is joined to the
            // running result by the conjunction stored on the previous condition. The first one is
            // ORed with false, so the running result starts equal to it.
            PropertyCondition.Conjunction conjunction = PropertyCondition.Conjunction.OR;

            if (conditionNr > 0)
            {
                conjunction = conditionsList[conditionNr - 1].ConditionConjunction;
            }

            // Every condition is evaluated, with no short-circuit, so each one adds its display
            // value. Example: A true with AND, B false with OR, C true gives (A && B) || C = true.
            bool conditionCompleted = condition.CheckCondition(player, TargetPlayer, TargetProvince);
            AddConditionValueToList(condition);

            if (conjunction == PropertyCondition.Conjunction.OR)
            {
                completed = completed || conditionCompleted;
            }
            else if (conjunction == PropertyCondition.Conjunction.AND)
            {
                // A conjunction that is neither OR nor AND leaves the running result unchanged for
                // that step.
                completed = completed && conditionCompleted;
            }
        }

        return completed;
    }

    /// <summary>
    /// Dublicate all values in taks in case if any of this tasks be picked in generator
    /// it won't modify the current one cause they are pointers
    /// </summary>
    /// <param name="source">Source.</param>
    private void DuplicateTools(List<RequireToDisplay> source, List<RequireToDisplay> destination)
    {
        destination.Clear();

        foreach (RequireToDisplay currentRequirement in source)
        {
            // Create a new/copy for each new task
            destination.Add(new RequireToDisplay(currentRequirement));
        }
    }

    private void DuplicateConditions(List<PropertyTaskCondition> source, List<PropertyTaskCondition> destination)
    {
        destination.Clear();

        foreach (PropertyTaskCondition currentConditions in source)
        {
            // Create a new/copy for each new task
            destination.Add(new PropertyTaskCondition(currentConditions));
        }
    }

    /// <summary>
    /// Fixed conditions are displayed by the type of their editor value. Relative conditions always
    /// display RelativeCompareValue as a number. Value types other than Single, Boolean and String
    /// add no entry.
    /// </summary>
    private void AddConditionValueToList(PropertyTaskCondition condition)
    {
        if (condition.TakeRelativeValue == false)
        {
            switch (condition.ValueTypeCode)
            {
                case System.TypeCode.Single:
                    {
                        // Float value must be typecasted to proper float type
                        HandleFloatValues(condition, condition.FloatValue);
                    }
                break;

                case System.TypeCode.Boolean:
                    {
                        HandleBoolValues(condition);
                    }
                break;

                case System.TypeCode.String:
                    {
                        ConditionValuesList2.Add(new ConditionValues(ConditionValueType.stringValue, condition.RelativeCompareValue, null));
                    }
                break;
            }
        }
        else
        {
            HandleFloatValues(condition, condition.RelativeCompareValue);
        }
    }

    /// <summary>
    /// Chooses a display format by mapping and field. ArmySizePerArmyLimit 0.75 shows "75",
    /// TotalGdpGrow 0.0312 shows "3.12", population 1234.2 shows "1235", and other values round to
    /// whole numbers.
    /// </summary>
    private void HandleFloatValues(PropertyTaskCondition condition, float valueToCheck)
    {
        ParameterProvider.ParameterMappingType mapping = condition.ParameterMapping;
        if (mapping == ParameterProvider.ParameterMappingType.PLAYER_ARMY_POWER &&
                        condition.FieldToCheck == "ArmySizePerArmyLimit")
        {
            ConditionValuesList2.Add(new ConditionValues(ConditionValueType.percentFull, valueToCheck, null));
        }
        else if (mapping == ParameterProvider.ParameterMappingType.PLAYER_GDP &&
            condition.FieldToCheck == "TotalGdpGrow")
        {
            ConditionValuesList2.Add(new ConditionValues(ConditionValueType.percentTwoDigts, valueToCheck, null));
        }
        else if (mapping == ParameterProvider.ParameterMappingType.PLAYER_POPULATION &&
            condition.FieldToCheck == "ParameterValue")
        {
            ConditionValuesList2.Add(new ConditionValues(ConditionValueType.intValue, valueToCheck, null));
        }
        else
        {
            ConditionValuesList2.Add(new ConditionValues(ConditionValueType.floatValueFull, valueToCheck, null));
        }
    }

    /// <summary>
    /// Custom-setting checks that refer to a project, province or country add an id entry, which
    /// resolves to a display name. Other custom-setting fields add nothing. Any other mapping shows
    /// the expected bool as text.
    /// </summary>
    private void HandleBoolValues(PropertyTaskCondition condition)
    {
        string fieldToCheck = condition.FieldToCheck;
        if (condition.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS)
        {
            if (fieldToCheck == "HaveActiveProject")
            {
                ConditionValuesList2.Add(new ConditionValues(ConditionValueType.project, 0, condition.StringValue));
            }
            else if (fieldToCheck == "IsProvinceOwner")
            {
                ConditionValuesList2.Add(new ConditionValues(ConditionValueType.province, 0, condition.StringValue));
            }
            else if (fieldToCheck == "IsPlayerInGame")
            {
                ConditionValuesList2.Add(new ConditionValues(ConditionValueType.country, 0, condition.StringValue));
            }

            return;
        }

        switch (fieldToCheck)
        {
            default:
                {
                    // bool.ToString produces "True" or "False", which is shown as is.
                    ConditionValuesList2.Add(new ConditionValues(ConditionValueType.stringValue, 0, condition.BoolValue.ToString()));
                }
                break;
        }
    }

    /// <summary>
    /// Get the list of the players sharing the border with player receiving task.
    /// </summary>
    /// <returns>The neighbours list.</returns>
    /// <param name="taskReceiver">Task receiver.</param>
    private List<GlobalPlayer> GetNeighboursList(GlobalPlayer taskReceiver)
    {
        // Returns the receiver's own list rather than a copy. Callers must not modify it.
        List<GlobalPlayer> neighboursList = taskReceiver.NeighboursList;
        return neighboursList;    
    }

    /// <summary>
    /// Gets one random player from playersList. The task receiver cannot be selected.
    /// </summary>
    /// <returns>The random player.</returns>
    /// <param name="playersList">Players list.</param>
    /// <param name="taskReceiver">Task receiver.</param>
    private GlobalPlayer GetRandomPlayer(List<GlobalPlayer> playersList, GlobalPlayer taskReceiver)
    {
        // Draws at random up to 500 times, rejecting the task receiver. An empty list returns null
        // at once, and a list holding only the receiver returns null after all draws.
        GlobalPlayer selectedPlayer = null;
        int playersCount = playersList.Count;
        const int iterationuMax = 500;
        for (int i = 0; i < iterationuMax && (selectedPlayer == null && playersCount > 0); i++)
        {
            // Unity's integer Random.Range excludes the upper bound, so the index lies in
            // 0..playersCount-1.
            int selectedId = UnityEngine.Random.Range(0, playersCount);
            selectedPlayer = playersList[selectedId];
            selectedPlayer = selectedPlayer != taskReceiver ? selectedPlayer : null;
        }

        return selectedPlayer;
    }

    /// <summary>
    /// Returns null when there is no TargetPlayer, when the selection is DO_NOT_SELECT, or when the
    /// candidate list is empty.
    /// </summary>
    private PlayerProvince GetRandomProvince(GlobalPlayer taskReceiver)
    {
        PlayerProvince selectedProvince = null;

        if (TargetPlayer != null)
        {
            List<PlayerProvince> provincesList = null;
            switch (TargetProvinceSelection)
            {
                case ProvinceTargetType.RANDOM_PROVINCE:
                    {
                        provincesList = TargetPlayer.Provinces;
                    }
                    break;

                // Search province that resides the borders of selected players
                case ProvinceTargetType.RANDOM_ADJACENT_PROVINCE:
                    {
                        // Candidates are the receiver's provinces adjacent to the target, as
                        // returned by GetProvincesAdjacentTo, rather than the target's own
                        // provinces.
                        provincesList = taskReceiver.GetProvincesAdjacentTo(TargetPlayer);
                    }
                    break;
            }

            if (provincesList != null && provincesList.Count > 0)
            {
                // Get random province from the list
                int provinecCount = provincesList.Count;
                int provinceId = UnityEngine.Random.Range(0, provinecCount);
                selectedProvince = provincesList[provinceId];

                // A single draw is made. Drawing a capital while capitals are excluded yields null
                // instead of another draw, which then stops CheckTriggerConditions when a target
                // is required.
                if (selectedProvince.IsCapitalProvince && ExcludeCapitalProvinceSelection)
                {
                    selectedProvince = null;
                }
            }
        }

        return selectedProvince;
    }

    private void CheckTexts(string textToTest, List<string> inputList)
    {
        try
        {
            // The formatted result is discarded. The call only exposes placeholders that are
            // malformed or point past the supplied texts, and string.Format throws for those,
            // which the catch logs.
            string newText = string.Format(textToTest, inputList.ToArray());
        }
        catch (Exception)
        {
            Debug.LogWarningFormat("Task [{0}] Wrong text format in [{1}]", uniqueId, textToTest);
        }
    }

    /// <summary>
    /// Looks up the ids that conditions reference and logs any that do not exist. Only conditions
    /// with a FROM_EDITOR target value are checked.
    /// </summary>
    private void CheckConditionsList(List<PropertyTaskCondition> conditionsList)
    {
        GlobalManager gManager = GlobalManager.Instance;

        foreach (PropertyTaskCondition currentCondition in conditionsList)
        {
            // For mapped to player values typle type must be CurrentValue
            if (currentCondition.TargetValue != PropertyTaskCondition.TargetValueType.FROM_EDITOR)
            {
                continue;
            }

            string fieldToCheck = currentCondition.FieldToCheck;
            string stringValue = currentCondition.StringValue;

            switch (currentCondition.ParameterMapping)
            {
                case ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS:
                {
                    HandlePlayerCustomSettingsCheck(fieldToCheck, stringValue);

                }
                break;

                case ParameterProvider.ParameterMappingType.PLAYER_ECONOMY_CONTROL:
                    {
                        HandlePlayerEconomyControlCheck(fieldToCheck, stringValue);
                    }
                    break;
                    
                case ParameterProvider.ParameterMappingType.PLAYER_ARMY_POWER:
                    {
                        HandlePlayerArmyPowerCheck(fieldToCheck, stringValue);
                    }
                    break;

                case ParameterProvider.ParameterMappingType.PLAYER_RELATION:
                    {
                        HandlePlayerRelationCheck(fieldToCheck, stringValue);
                    }
                    break;
            }
        }
    }

    private void HandlePlayerRelationCheck(string fieldToCheck, string stringValue)
    {
        // These relation fields carry a country id in StringValue.
        if (fieldToCheck == "RelationsWithCountry" ||
            fieldToCheck == "HaveEmbargoWithCountry" ||
            fieldToCheck == "IsPlayerInOurBlock")
        {
            HandleCountryCheck(stringValue);
        }
    }

    private void HandlePlayerArmyPowerCheck(string fieldToCheck, string stringValue)
    {
        // For unit counts, StringValue names the military unit and must exist in WorldData.
        if (fieldToCheck == "GetUnitsNumber")
        {
            string unitInfoName = stringValue;
            MilitaryUnit unit = GlobalManager.Instance.WorldData.GetUnit(unitInfoName);

            if (unit == null)
            {
                Debug.LogWarningFormat("Task [{0}] condition: Military unit with id [{1}] not found ", uniqueId, stringValue);
            }
        }
    }

    private void HandlePlayerEconomyControlCheck(string fieldToCheck, string stringValue)
    {
        if (fieldToCheck == "IndustryProfileId")
        {            
           string industryProfileId = stringValue;
           // List.Find returns null when no industry level has the id, and that triggers the
           // warning below.
           IndustryLevel foundIndustry = GlobalManager.Instance.economy.industryLeveles.Find(
              (currentIndustry) =>
           {
               return currentIndustry.id == industryProfileId;
           });

           if (foundIndustry == null)
           {
               Debug.LogWarningFormat("Task [{0}] condition: Industry level with id [{1}] not found ", uniqueId, stringValue);
           }
        }
    }

    /// <summary>
    /// Sends each custom-settings field to the validator for the kind of id it carries. Fields not
    /// listed are not checked.
    /// </summary>
    private void HandlePlayerCustomSettingsCheck(string fieldToCheck, string stringValue)
    {
        if (fieldToCheck == "HaveActiveProject")
        {
            HandleProjectCheck(stringValue);
        }
        else if (fieldToCheck == "CountryId" ||
                fieldToCheck == "IsPlayerInGame")
        {
            HandleCountryCheck(stringValue);
        }
        else if (fieldToCheck == "HaveCoreToProvince" ||
                    fieldToCheck == "IsProvinceOwner")
        {
            HandleProvinceCheck(stringValue);
        }
        else if (fieldToCheck == "WasTaskCompleted")
        {
            HandleTaskCheck(stringValue);
        }
        else if (fieldToCheck == "CurrentDate" && !PlayerCustomSettings.CheckIfDateFormatCorrect(stringValue))
        {
            Debug.LogWarningFormat("Task [{0}] condition: wrong date format [{1}]", uniqueId, stringValue);
        }
    }

    private void HandleProjectCheck(string projectId)
    {
        Project currentProject = GlobalManager.Instance.programs.GetProjectFromName(projectId);
        if (currentProject == null)
        {
            Debug.LogWarningFormat("Task [{0}] condition: Project with id [{1}] not found ", uniqueId, projectId);
        }
    }

    private void HandleProvinceCheck(string provinceId)
    {
        Province targetProvince = GlobalManager.Instance.WorldData.GetProvince(provinceId);

        if (targetProvince == null)
        {
            Debug.LogWarningFormat("Task [{0}] condition: Province with id [{1}] not found ", uniqueId, provinceId);
        }
    }

    private void HandleCountryCheck(string countryId)
    {
        GlobalPlayer taskPlayer = GlobalManager.Instance.Countries.GetPlayerFromCountryId(countryId);
        if (taskPlayer == null)
        {
            Debug.LogWarningFormat("Task [{0}] condition: Country with id [{1}] not found ", uniqueId, countryId);
        }
    }

    private void HandleTaskCheck(string taskId)
    {
        // A WasTaskCompleted condition names another task, so its id is searched for in the global
        // task list.
        Task taskFromList = GlobalManager.Instance.tasks.taskList.Find(
            (currentTask) =>
            {
                return currentTask.uniqueId == taskId;
            });

        if (taskFromList == null)
        {
            Debug.LogWarningFormat("Task [{0}] condition: Task with id [{1}] not found ", uniqueId, taskId);
        }
    }

    #endregion Private Methods

    /// <summary>
    /// One display extra shown with a task. It can carry an icon, a tooltip and a navigation target
    /// such as a side menu, a project or a window.
    /// </summary>
    [Serializable]
    public class RequireToDisplay
    {
        public enum WindowToTeleport
        {
            StockExchange,
            Nuke
        };

        public bool isButtonType;
        public Sprite icon;
        public bool haveTooltip;
        public string tooltipKey = string.Empty;
        public string tooltipText = string.Empty;
        public bool teleportToSideMenu;
        public string teleportId = string.Empty;
        public bool teleportToProject;
        public string projectTeleportId = string.Empty;
        public bool teleportToWindow;
        public WindowToTeleport windowType;
        public Project targetProject;

        public RequireToDisplay()
        {
        }

        /// <summary>
        /// Deep copy.
        /// </summary>
        /// <param name="source">Source.</param>
        public RequireToDisplay(RequireToDisplay source)
        {
            isButtonType = source.isButtonType;
            // The icon reference is shared rather than copied. targetProject is left null and gets
            // resolved again by Setup.
            icon = source.icon;
            haveTooltip = source.haveTooltip;
            tooltipKey = source.tooltipKey;
            tooltipText = source.tooltipText;
            teleportToSideMenu = source.teleportToSideMenu;
            teleportId = source.teleportId;
            teleportToProject = source.teleportToProject;
            projectTeleportId = source.projectTeleportId;
            teleportToWindow = source.teleportToWindow;
            windowType = source.windowType;
        }

        public void Setup(LanguageManager localizer)
        {
            // The tooltip is re-read from its key on every call, overwriting any earlier text.
            tooltipText = localizer.GetValue(tooltipKey);

            if (teleportToProject == true)
            {
                // When the project id resolves, the project's icon and name replace the configured
                // icon and the tooltip. An unknown id keeps the localized tooltip.
                if (projectTeleportId != string.Empty)
                {
                    Project targetProject = GlobalManager.Instance.programs.GetProjectFromName(projectTeleportId);
                    if (targetProject != null)
                    {
                        this.targetProject = targetProject;
                        this.icon = targetProject.IconSprite;
                        this.tooltipText = targetProject.Name;
                    }
                }
            }
        }
    }

    #region Private Constants

    /// <summary>
    /// Save-key templates. {0} is the tag, {1} the task index, and {2} the position within a list.
    /// Tag "T" and index 3 give "ID_T_3", and the first condition value's type key is
    /// "CONDITION_T_3_0".
    /// </summary>
    private const string ID = "ID_{0}_{1}";
    private const string TARGET_PLAYER_ID = "TARGET_PLAYER_ID_{0}_{1}";
    private const string TARGET_PROVINCE_ID = "TARGET_PROVINCE_ID_{0}_{1}";
    private const string ALREADY_COMPLETE = "ALREADY_COMPLETE_{0}_{1}";
    private const string DAY_WHEN_BE_ACTIVE = "DAY_WHEN_BE_ACTIVE_{0}_{1}";
    private const string IS_ACTIVE = "IS_ACTIVE_{0}_{1}";
    private const string CONDITION_NR = "CONDITION_NR_{0}_{1}";
    private const string CONDITION_TYPE = "CONDITION_{0}_{1}_{2}";
    private const string CONDITION_FLOAT = "CONDITION_FLOAT_{0}_{1}_{2}";
    private const string CONDITION_ID = "CONDITION_ID_{0}_{1}_{2}";
    private const string TRIGGER_CONDITION_NR = "TRIGGER_CONDITION_NR_{0}_{1}";
    private const string TRIGGER_CONDITION_RELATIVE = "TRIGGER_CONDITION_RELATIVE_{0}_{1}_{2}";
    private const string COMPLETE_CONDITION_NR = "COMPLETE_CONDITION_NR_{0}_{1}";
    private const string COMPLETE_CONDITION_RELATIVE = "COMPLETE_CONDITION_RELATIVE_{0}_{1}_{2}";

    #endregion Private Constants

    #region Private Properties
    /// <summary>
    /// Backing list for ConditionValuesList2, so the getter and the serializer see the same
    /// instance.
    /// </summary>
    private List<ConditionValues> conditionVaulesList2 = new List<ConditionValues>();
    /// <summary>
    /// Saved form of TargetPlayer: its ID, or -1 when there is none. SerializeMe refreshes it, and
    /// LoadValues resolves it through GetPlayerFromId.
    /// </summary>
    private int targetPlayerId;
    /// <summary>
    /// Saved form of TargetProvince: its province id, or an empty string. SerializeMe refreshes it
    /// before writing.
    /// </summary>
    private string targetProvinceId;
    private int dayWhenBeAviable = 0;
    private bool isActive = false;
    // used in editor only
    [HideInInspector]
    public bool editorVis;
    
    #endregion Private Properties

    /// <summary>
    /// One display value of a condition: a kind, a number and an id. Its text is fixed when the
    /// object is built.
    /// </summary>
    public class ConditionValues
    {
        public ConditionValueType type;
        public float floatValue;
        public string idValue;
        public string valueToDisplay;

        /// <summary>
        /// valueToDisplay is computed only here, so later changes to floatValue or idValue do not
        /// change the text. LoadValues builds new instances to recompute it.
        /// </summary>
        public ConditionValues(ConditionValueType currType, float value, string id)
        {
            type = currType;
            floatValue = value;
            idValue = id;

            // Province and project ids are shown through their localization entries.
            if (type == ConditionValueType.province || type == ConditionValueType.project)
            {
                valueToDisplay = LanguageManager.Instance.GetValue(idValue);
            }
            else if (type == ConditionValueType.country)
            {
                // A country shows the player's name when the id belongs to a player in the game.
                // Otherwise it falls back to a localization lookup of the id.
                GlobalPlayer condUiser = GlobalManager.Instance.Countries.GetPlayerFromCountryId(idValue);
                if (condUiser != null)
                {
                    valueToDisplay = condUiser.Country.interialName;
                }
                else
                {
                    valueToDisplay = LanguageManager.Instance.GetValue(idValue);
                }
            }
            else if (type == ConditionValueType.percentFull)
            {
                // Convert value to percentage format
                valueToDisplay = (floatValue * percentageMultiplier).ToString(VALUE_FORMAT);
            }
            else if (type == ConditionValueType.percentTwoDigts)
            {
                // Convert value to percentage format
                valueToDisplay = (floatValue * percentageMultiplier).ToString("F2");
            }
            else if (type == ConditionValueType.floatValueFull)
            {
                valueToDisplay = floatValue.ToString(VALUE_FORMAT);
            }
            else if (type == ConditionValueType.floatValueTwoDigts)
            {
                valueToDisplay = floatValue.ToString("F2");
            }
            else if (type == ConditionValueType.intValue)
            {
                // Rounds up, so 2.1 shows "3" and -2.5 shows "-2".
                valueToDisplay = Mathf.CeilToInt(floatValue).ToString();
            }
            else if (type == ConditionValueType.stringValue)
            {
                // String values show idValue unchanged.
                valueToDisplay = idValue;
            }
        }

        public override string ToString()
        {
            return valueToDisplay;
        }
    }

    /// <summary>
    /// SerializeMe saves these as integers, so reordering or inserting members changes how saved
    /// condition values load.
    /// </summary>
    public enum ConditionValueType
    {
        percentFull,
        percentTwoDigts,
        intValue,
        floatValueFull,
        floatValueTwoDigts,
        province,
        country,
        project,
        stringValue
    };

    /// <summary>
    /// Drives SelectTargetPlayer. See the TargetPlayerSelection property.
    /// </summary>
    public enum PlayerTargetType
    {
        DO_NOT_SELECT,
        RANDOM_PLAYER,
        RANDOM_NEIGHBOUR,
        SPECIFIC_PLAYER
    };

    /// <summary>
    /// Drives GetRandomProvince. See the TargetProvinceSelection property.
    /// </summary>
    public enum ProvinceTargetType
    {
        DO_NOT_SELECT,
        RANDOM_PROVINCE,
        RANDOM_ADJACENT_PROVINCE
    };

    /// <summary>
    /// Every completion and trigger condition validates itself against the local player. The label
    /// and uniqueId identify where a problem was found.
    /// </summary>
    public void CheckIsSetupCorrectly()
    {
        GlobalPlayer currentPlayer = GlobalManager.Instance.Player;

        foreach (PropertyTaskCondition currnetCondition in conditions)
        {
            currnetCondition.CheckIsSetupCorrectly(currentPlayer, "TaskCondition", uniqueId);
        }

        foreach (PropertyTaskCondition currnetCondition in triggerConditions)
        {
            currnetCondition.CheckIsSetupCorrectly(currentPlayer, "TaskTriggerCondition", uniqueId);
        }
    }

    #region Public Methods

    /// <summary>
    /// Copies saved runtime state from source, such as a task filled by DeserializeMe, onto this
    /// fully configured task. The saved ids are resolved to live players and provinces here.
    /// </summary>
    public void LoadValues(Task source)
    {
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;

        uniqueId = source.uniqueId;
        targetPlayerId = source.targetPlayerId;
        targetProvinceId = source.targetProvinceId;
        TaskAlreadyCompleted = source.TaskAlreadyCompleted;
        DayWhenBeAviable = source.DayWhenBeAviable;
        IsActive = source.IsActive;

        TargetPlayer = countriesProvider.GetPlayerFromId(targetPlayerId);
        TargetProvince = countriesProvider.GetPlayerProvinceById(targetProvinceId);

        // Rebuilds the display values instead of sharing them, so names and numbers are recomputed
        // with the current localization and player data.
        ConditionValuesList2.Clear();
        foreach (ConditionValues currentValue in source.ConditionValuesList2)
        {
            ConditionValuesList2.Add(new ConditionValues(currentValue.type, currentValue.floatValue, currentValue.idValue));
        }

        // Conditions are paired by position, so both lists must be in the order they were saved.
        CopyConditions(triggerConditions, source.triggerConditions);
        CopyConditions(conditions, source.conditions);
    }

    /// <summary>
    /// Copies only RelativeCompareValue from source[i] to destany[i]. Extra entries on either side
    /// are ignored, so a changed condition count leaves the newest conditions at their own values.
    /// </summary>
    private void CopyConditions(List<PropertyTaskCondition> destany, List<PropertyTaskCondition> source)
    {
        for (int i = 0; i < destany.Count; i++)
        {
            if (i < source.Count)
            {
                destany[i].RelativeCompareValue = source[i].RelativeCompareValue;
            }
        }
    }

    /// <summary>
    /// Reads back exactly the keys SerializeMe writes, in the same order. The lists are appended to
    /// rather than cleared, so call it on a fresh instance. A missing key makes SerializationInfo
    /// throw.
    /// </summary>
    public void DeserializeMe(string tag, int index, SerializationInfo info)
    {
        string indexString = index.ToString();
        uniqueId = info.GetString(String.Format(ID, tag, indexString));
        targetPlayerId = info.GetInt32(String.Format(TARGET_PLAYER_ID, tag, indexString));
        targetProvinceId = info.GetString(String.Format(TARGET_PROVINCE_ID, tag, indexString));
        TaskAlreadyCompleted = info.GetBoolean(String.Format(ALREADY_COMPLETE, tag, indexString));
        DayWhenBeAviable = info.GetInt32(String.Format(DAY_WHEN_BE_ACTIVE, tag, indexString));
        IsActive = info.GetBoolean(String.Format(IS_ACTIVE, tag, indexString));

        int conditionCount = info.GetInt32(String.Format(CONDITION_NR, tag, indexString));

        for (int i = 0; i < conditionCount; i++)
        {
            ConditionValueType currentType = (ConditionValueType)info.GetInt32(String.Format(CONDITION_TYPE, tag, indexString, i.ToString()));
            float currentFloatValue = info.GetSingle(String.Format(CONDITION_FLOAT, tag, indexString, i.ToString()));
            string currentIdValue = info.GetString(String.Format(CONDITION_ID, tag, indexString, i.ToString()));
            // Each ConditionValues constructor resolves its display text at load time, which can
            // call the language and country managers.
            ConditionValuesList2.Add(new ConditionValues(currentType, currentFloatValue, currentIdValue));
        }

        int triggerConditionsCount = info.GetInt32(String.Format(TRIGGER_CONDITION_NR, tag, indexString));
        for (int i = 0; i < triggerConditionsCount; i++)
        {
            float currentFloatValue = info.GetSingle(String.Format(TRIGGER_CONDITION_RELATIVE, tag, indexString, i.ToString()));
            // These placeholder conditions hold only a RelativeCompareValue. LoadValues copies it
            // by position into the configured task's conditions.
            PropertyTaskCondition currentCondition = new PropertyTaskCondition();
            currentCondition.RelativeCompareValue = currentFloatValue;
            triggerConditions.Add(currentCondition);
        }

        int completeConditionsCount = info.GetInt32(String.Format(COMPLETE_CONDITION_NR, tag, indexString));
        for (int i = 0; i < completeConditionsCount; i++)
        {
            float currentFloatValue = info.GetSingle(String.Format(COMPLETE_CONDITION_RELATIVE, tag, indexString, i.ToString()));
            PropertyTaskCondition currentCondition = new PropertyTaskCondition();
            currentCondition.RelativeCompareValue = currentFloatValue;
            conditions.Add(currentCondition);
        }
    }

    /// <summary>
    /// Writes the runtime state under keys that include the tag and index. Updating the cached
    /// target ids here has a side effect: those fields then match the current targets.
    /// </summary>
    public void SerializeMe(string tag, int index, SerializationInfo info)
    {
        string indexString = index.ToString();
        info.AddValue(String.Format(ID, tag, indexString), uniqueId);

        if (TargetPlayer != null)
        {
            targetPlayerId = TargetPlayer.ID;
        }
        else
        {
            targetPlayerId = -1;
        }

        info.AddValue(String.Format(TARGET_PLAYER_ID, tag, indexString), targetPlayerId);

        if (TargetProvince != null)
        {
            targetProvinceId = TargetProvince.Prov.id;
        }
        else
        {
            targetProvinceId = string.Empty;
        }

        info.AddValue(String.Format(TARGET_PROVINCE_ID, tag, indexString), targetProvinceId);
        info.AddValue(String.Format(ALREADY_COMPLETE, tag, indexString), TaskAlreadyCompleted);
        info.AddValue(String.Format(DAY_WHEN_BE_ACTIVE, tag, indexString), DayWhenBeAviable);
        info.AddValue(String.Format(IS_ACTIVE, tag, indexString), IsActive);

        // Saves whatever the last CheckCondition call left in the list, including its two leading
        // target entries.
        int conditionCount = ConditionValuesList2.Count;
        info.AddValue(String.Format(CONDITION_NR, tag, indexString), conditionCount);

        for (int i = 0; i < conditionCount; i++)
        {
            info.AddValue(String.Format(CONDITION_TYPE, tag, indexString, i.ToString()), (int)ConditionValuesList2[i].type);
            info.AddValue(String.Format(CONDITION_FLOAT, tag, indexString, i.ToString()), ConditionValuesList2[i].floatValue);
            info.AddValue(String.Format(CONDITION_ID, tag, indexString, i.ToString()), ConditionValuesList2[i].idValue);
        }

        int triggerConditionCount = triggerConditions.Count;
        info.AddValue(String.Format(TRIGGER_CONDITION_NR, tag, indexString), triggerConditionCount);

        // Only each trigger condition's RelativeCompareValue is saved. Everything else comes from
        // the configured task when LoadValues runs.
        for (int i = 0; i < triggerConditionCount; i++)
        {
            info.AddValue(String.Format(TRIGGER_CONDITION_RELATIVE, tag, indexString, i.ToString()), triggerConditions[i].RelativeCompareValue);
        }

        int completeConditionCount = conditions.Count;
        info.AddValue(String.Format(COMPLETE_CONDITION_NR, tag, indexString), completeConditionCount);

        for (int i = 0; i < completeConditionCount; i++)
        {
            info.AddValue(String.Format(COMPLETE_CONDITION_RELATIVE, tag, indexString, i.ToString()), conditions[i].RelativeCompareValue);
        }
    }
    #endregion Public Methods
}
