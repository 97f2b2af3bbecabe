/*
 * Runs a scenario's task sequence on the global timer's daily loop. Start copies the serialized
 * task list into the pool of choosable tasks and an id lookup, registers with the timer, and
 * computes the end day and the localized texts. Each Tick checks active tasks for completion or a
 * missed deadline, then decides win or loss once, guarded by player.IsGameFinished. While fewer
 * than maxActiveTasks are active, it also tries to activate another task from the pool. Tasks
 * whose conditions already hold when they are picked are rewarded and marked complete instead of
 * being activated. LoadValues rebuilds both lists from a save state by uniqueId, so ids must be
 * unique.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CountryTaskManager : MonoBehaviour, ITick {
  /// <summary>
  /// Timer loop this manager registers with, in Start or LoadValues; Tick runs on each update of
  /// that loop.
  /// </summary>
  public static TimerLoop.Type timerLoopType = TimerLoop.Type.DailyUpdate;

  [SerializeField] private string managerId = string.Empty;
  [SerializeField] private string managerTitleKey = string.Empty;
  [SerializeField] private string managerDescriptionKey = string.Empty;
  [SerializeField] private Sprite managerIcon;

  /// <summary>
  /// Authored tasks. Start copies them into TasksToChoose and TasksDictionary, while
  /// ForceTaskComplete and InitTimeRestriction iterate this list directly.
  /// </summary>
  [HideInInspector]
  [SerializeField]
  private List<Task> taskList = new List<Task>();

  /// <summary>
  /// Tick activates at most one task per call while ActiveTasks.Count is below this value, so
  /// filling 3 slots takes at least three ticks.
  /// </summary>
  [SerializeField] private int maxActiveTasks = 1;

  /// <summary>
  /// When set, the first Tick calls CheckTasks exactly once; TasksAlreadyChecked prevents repeats.
  /// </summary>
  [SerializeField] private bool checkTasksOnFirstDay = false;
  /// <summary>
  /// The overrides replace the player's money and action points with initialGold and initialAp,
  /// only on a fresh start and not when loading a save.
  /// </summary>
  [SerializeField] private bool overrideGold = false;
  [SerializeField] private bool overrideAp = false;
  [SerializeField] private int initialGold = 10;
  [SerializeField] private int initialAp = 10;
  [SerializeField] private EndGameSettings endgameSettings = new EndGameSettings();

  public Scenario scenario;

  /// <summary>
  /// Pool scanned in order when activating. Finished tasks stay in it and are skipped by their
  /// flags, and CheckIfAllTasksDone requires every entry to be completed.
  /// </summary>
  private List<Task> tasksToChoose = new List<Task>();
  private List<Task> activeTasks = new List<Task>();

  #region Date settings
  /// <summary>
  /// End date, copied into EndgameSettings in Awake and turned into the absolute day TimeWhenEnd by
  /// InitTimeAndLocalization.
  /// </summary>
  [Header("Date Settings")]
  [SerializeField]
  private int yearWhenEnd = 3000;
  [SerializeField]
  private int monthWhenEnd = 1;
  [SerializeField]
  private int dayWhenEnd = 1;
  #endregion

  [Header("Text settings")]
  [SerializeField]
  private string titleWinKey = "WIN_TASKS_TITLE";
  [SerializeField]
  private string textWinKey = "WIN_TASKS_TEXT";
  [SerializeField]
  private string titleFailKey = "FAIL_TASKS_TITLE";
  [SerializeField]
  private string textFailKey = "FAIL_TASKS_TEXT";
  [SerializeField]
  private List<string> mainTasksToRemove = new List<string>();

  [Header("Tools")]
  [SerializeField]
  private TaskManager sourceTaskManager;
  private UiPopupSetupManager.PopupType endPopupType;
  private bool newTask = false;
  static Predicate<Task> np;
  /// <summary>
  /// Maps uniqueId to task. When ids repeat, the first task wins and later ones are only logged.
  /// </summary>
  private Dictionary<string, Task> tasksDictionary = new Dictionary<string, Task>();

  public TaskManager SourceTaskManager {
    get { return sourceTaskManager; }
  }

  public List<string> MainTasksToRemove {
    get { return mainTasksToRemove; }
  }

  public EndGameSettings EndgameSettings {
    get {
      return endgameSettings;
    }
  }

  public string ManagerName { get; private set; }
  private string TitleWin { get; set; }
  private string TextWin { get; set; }
  private string TitleFail { get; set; }
  private string TextFail { get; set; }
  private UiPopup PopupWindow { get; set; }
  public List<Task> ActiveTasks { get { return this.activeTasks; } }

  public Sprite ManagerIcon {
    get { return this.managerIcon; }
  }

  /// <summary>
  /// Null until InitTimeAndLocalization runs; that method uses the null to detect its first call.
  /// </summary>
  public Timer GameTimer { get; private set; }

  /// <summary>
  /// Absolute day count on GameTimer's scale, compared against GetCurentTime in Tick.
  /// </summary>
  public int TimeWhenEnd { get; private set; }

  /// <summary>
  /// Result of the latest activation attempt in Tick; it is restored from the save in LoadValues.
  /// </summary>
  public bool NewTask {
    get { return newTask; }
    set { newTask = value; }
  }

  public Dictionary<string, Task> TasksDictionary {
    get { return tasksDictionary; }
  }

  public List<Task> TasksToChoose {
    get { return tasksToChoose; }
    private set { tasksToChoose = value; }
  }

  public string ManagerTitleKey {
    get { return managerTitleKey; }
    set { managerTitleKey = value; }
  }
  public string ManagerDescriptionKey {
    get { return managerDescriptionKey; }
    set { managerDescriptionKey = value; }
  }

  private bool TasksAlreadyChecked { get; set; }

  public int MaxActiveTasks {
    get { return maxActiveTasks; }
    set { maxActiveTasks = value; }
  }
  public List<Task> TaskList {
    get { return taskList; }
    set { taskList = value; }
  }
  public string ManagerId {
    get { return managerId; }
  }

  public int YearWhenEnd {
    get { return yearWhenEnd; }
    set { yearWhenEnd = value; }
  }

  public int MonthWhenEnd {
    get { return monthWhenEnd; }
    set { monthWhenEnd = value; }
  }

  public int DayWhenEnd {
    get { return dayWhenEnd; }
    set { dayWhenEnd = value; }
  }

  /// <summary>
  /// Awake runs before any Start, so EndgameSettings already holds the end date when other
  /// components start.
  /// </summary>
  protected virtual void Awake() {
    EndgameSettings.DayWhenGameEnds = DayWhenEnd;
    EndgameSettings.MonthWhenGameEnds = MonthWhenEnd;
    EndgameSettings.YearWhenGameEnds = YearWhenEnd;
  }

  protected virtual void Start() {

    foreach (Task task in taskList) {
      // Every authored task gets DisableResign set before it enters the pool.
      task.DisableResign = true;

      TasksToChoose.Add(task);

      if (TasksDictionary.ContainsKey(task.uniqueId)) {
        Debug.LogWarningFormat("task '{0}' already in database", task.uniqueId);
      } else {
        TasksDictionary.Add(task.uniqueId, task);
      }
    }

    GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);

    // Runs after the pool is filled, because it localizes every task in TasksToChoose.
    this.InitTimeAndLocalization();
  }

  public void Tick() {
    if (checkTasksOnFirstDay && !TasksAlreadyChecked) {
      CheckTasks();
      TasksAlreadyChecked = true;
    }
    int currentDate = this.GameTimer.GetCurentTime();
    var player = GlobalManager.Instance.Player;

    foreach (Task task in ActiveTasks) {
      if (task.CheckConditions(GlobalManager.Instance.Player)) {
        task.TaskAlreadyCompleted = true;
        TaskComplet(task);
        // TaskComplet removes the task from ActiveTasks, so continuing the foreach would throw on
        // the modified list. As a result, at most one task completes per tick.
        break;
      } else if (!player.IsGameFinished && task.IsRestrictedByTime && currentDate > task.WhenTimeRestrictionFails) {
        player.IsGameFinished = true;
        UnityUiRoot.Instance.ScoreRankEndgameWindow.ShowEndgameWindow(EndgameSettings, false);
        return;
      }
    }
    var allTaskDone = CheckIfAllTasksDone();
    var timerFinish = currentDate >= this.TimeWhenEnd;
    if (!player.IsGameFinished) {
      UiScoreRankingEndGame uiEnd = UnityUiRoot.Instance.ScoreRankEndgameWindow;
      // Reaching the end day loses only if tasks remain; when everything is done, the win branch
      // is taken even on or after the end day.
      if (timerFinish && !allTaskDone) {
        player.IsGameFinished = true;
        uiEnd.ShowEndgameWindow(EndgameSettings, false);
      } else if (allTaskDone) {
        player.IsGameFinished = true;

        // Tutorial scenarios show no endgame window; they check the mini-scenario achievements and
        // report the tutorial end instead.
        if (!GlobalManager.Instance.Scenario.isTutorial) {
          uiEnd.ShowEndgameWindow(EndgameSettings, true);
        } else {
          AchievementsManager achManager = AchievementsManager.Instance;
          if (achManager != null) {
            achManager.CheckAchievementsList(achManager.WinMiniScenarioSetAchievements);
          }
          AnalyticsFields.NotifyTutorialEnd(GlobalManager.Instance);
        }
      }
    }
    if (activeTasks.Count < maxActiveTasks) {
      NewTask = ChoseTaskFromAll();
    }
  }

  /// <summary>
  /// Scans TaskList rather than the dictionary, so every task carrying this id is marked and
  /// deactivated, while an unknown id does nothing. No reward is applied and no popup is shown.
  /// </summary>
  public void ForceTaskComplete(string taskId) {
    for (int i = 0; i < TaskList.Count; i++) {
      Task task = TaskList[i];
      if (task.uniqueId == taskId) {
        task.TaskAlreadyCompleted = true;
        DeactivateTask(task);
      }
    }
  }

  /// <summary>
  /// Returns false for an unknown id.
  /// </summary>
  public bool WasTaskCompleted(string taskId) {
    Task t;
    TasksDictionary.TryGetValue(taskId, out t);

    if (t != null)
      return t.TaskAlreadyCompleted;

    return false;
  }

  /// <summary>
  /// Returns null when the id is not in TasksDictionary.
  /// </summary>
  public Task GetTaskById(string taskId) {
    Task task = null;
    TasksDictionary.TryGetValue(taskId, out task);
    return task;
  }

  /// <summary>
  /// Passes a list of 20 random strings, each from "0" to "99" because the int Range excludes its
  /// upper bound, to CheckTask on every pool task.
  /// </summary>
  public void CheckTasks() {
    List<string> dummyChangedCondition = new List<string>();
    for (int i = 0; i < 20; i++) {
      dummyChangedCondition.Add(UnityEngine.Random.Range(0, 100).ToString());
    }

    foreach (var task in TasksToChoose) {
      task.CheckTask(dummyChangedCondition);
    }
  }

  private void TaskComplet(Task taskComplet) {
    // Semicolon-separated ids that are trimmed and force-completed first; for example, "a; b"
    // completes "a" and "b" before this task's popup is shown and it is deactivated.
    string toForceCompleteString = taskComplet.countryTasksToForceComplete;
    if (!string.IsNullOrEmpty(toForceCompleteString)) {
      string[] taskIds = toForceCompleteString.Split(';');
      for (int i = 0; i < taskIds.Length; i++) {
        ForceTaskComplete(taskIds[i].Trim());
      }
    }

    UnityUiRoot.Instance.TaskCompletPopup.ShowTaskCompleteWindow(taskComplet, GlobalManager.Instance.Player);

    taskComplet.TaskAlreadyCompleted = true;
    DeactivateTask(taskComplet);
  }

  /// <summary>
  /// Removing a task that is not active leaves ActiveTasks unchanged; any tutorial hint the task
  /// set is cleared.
  /// </summary>
  private void DeactivateTask(Task task) {
    task.IsActive = false;
    ActiveTasks.Remove(task);
    if (!string.IsNullOrEmpty(task.TutorialToShow)) {
      GlobalManager.Instance.tutorials.ClearTutorialHint(task.TutorialToShow);
    }
  }

  /// <summary>
  /// Returns true only when the task becomes active. Tasks that are active, already completed,
  /// meant for another country or failing their trigger conditions are rejected. The target player
  /// is selected and conditions are set up before the final check. A task whose conditions already
  /// hold at that point goes into alreadyCompletedTasks instead of being activated.
  /// </summary>
  private bool ChooseTask(Task chooseTask, List<Task> alreadyCompletedTasks) {
    GlobalPlayer player = GlobalManager.Instance.Player;
    if (!chooseTask.IsActive && !chooseTask.TaskAlreadyCompleted) {
      if (chooseTask.specificForCountry && player.Country.id != chooseTask.specificCountrytId) {
        return false;
      }

      chooseTask.SelectTargetPlayer(player, chooseTask.TargetPlayerSelectionId);

      if (!chooseTask.CheckTriggerConditions(player)) {
        return false;
      }

      chooseTask.SetupConditions(player);

      if (chooseTask.CheckConditions(player)) {//weird situation
        alreadyCompletedTasks.Add(chooseTask);
        return false;
      }

      chooseTask.IsActive = true;
      ActiveTasks.Add(chooseTask);

      // set tutorial hint
      if (!String.IsNullOrEmpty(chooseTask.TutorialToShow)) {
        GlobalManager.Instance.tutorials.SetCurrentTutorial(chooseTask.TutorialToShow);
      }



      // The window opens only if it is hidden, so it is not shown twice.
      if (chooseTask.ShowTasksWindow == true && UnityUiRoot.Instance.TaskWindow.IsWindowVisible == false) {
        UnityUiRoot.Instance.TaskWindow.Show();
      }

      // Announces the new task through a hint notification that carries the task title.
      NotificationCenter notifCenter = GlobalManager.Instance.notificationCenter;
      HintNotification notification = new HintNotification(notifCenter.HintsLocalizationKeys.NewTask, chooseTask.title, null);
      notifCenter.PushNotification(notification);

      UnityUiRoot.Instance.TaskWindow.RefreshTask();

      return true;
    }
    return false;
  }

  /// <summary>
  /// Activates the first pool task that qualifies and stops there, so tasks after it are examined
  /// on a later tick. Tasks found already complete before that point get their rewards either way.
  /// Returns false for an empty pool.
  /// </summary>
  private bool ChoseTaskFromAll() {
    if (TasksToChoose == null || TasksToChoose.Count == 0) {
      return false;
    }

    List<Task> alreadyCompletedTasks = new List<Task>();
    foreach (Task toChose in TasksToChoose) {
      if (ChooseTask(toChose, alreadyCompletedTasks)) {
        FinishAlreadyCompletedTasks(alreadyCompletedTasks);
        return true;
      }
    }
    FinishAlreadyCompletedTasks(alreadyCompletedTasks);
    return false;
  }

  /// <summary>
  /// These tasks were never activated, so they receive their reward and completion flag without a
  /// popup or deactivation.
  /// </summary>
  private void FinishAlreadyCompletedTasks(List<Task> tasksToFinish) {
    GlobalPlayer player = GlobalManager.Instance.Player;
    for (int i = 0; i < tasksToFinish.Count; i++) {
      Task task = tasksToFinish[i];

      task.ApplyRewardFormTask(player);
      task.TaskAlreadyCompleted = true;
    }
  }

  /// <summary>
  /// Also true for an empty pool, since Find then returns null.
  /// </summary>
  private bool CheckIfAllTasksDone() {
    Task notCompleted = TasksToChoose.Find(obj => !obj.TaskAlreadyCompleted);
    return notCompleted == null;
  }

  /// <summary>
  /// timerJustInit is true only when GameTimer is still null. The end day is absolute: with current
  /// day 500 and 365 days to the end date, TimeWhenEnd is 865.
  /// </summary>
  private void InitTimeAndLocalization(bool isLoadGame = false) {
    var timerJustInit = this.GameTimer == null;
    this.PopupWindow = UnityUiRoot.Instance.PopupWindow;
    this.GameTimer = GlobalManager.Instance.timer;

    int daysToGameEnd = this.GameTimer.GetDaysToDate(YearWhenEnd, MonthWhenEnd, DayWhenEnd);
    int currentDate = this.GameTimer.GetCurentTime();
    this.TimeWhenEnd = currentDate + daysToGameEnd;

    //loc keys eg. "PRESIDENT_TASKS_TITLE"
    LanguageManager loc = LanguageManager.Instance;

    this.TitleWin = loc.GetValue(titleWinKey);
    this.TextWin = loc.GetValue(textWinKey);
    this.TitleFail = loc.GetValue(titleFailKey);
    this.TextFail = loc.GetValue(textFailKey);
    this.ManagerName = loc.GetValue(ManagerTitleKey);

    // Empty endgame text keys fall back to this manager's win and fail keys before the settings
    // load their localization.
    if (EndgameSettings.SuccessTextKey == string.Empty) {
      EndgameSettings.SuccessTextKey = textWinKey;
    }
    if (EndgameSettings.FailTextKey == string.Empty) {
      EndgameSettings.FailTextKey = textFailKey;
    }
    if (EndgameSettings.SuccessTitleKey == string.Empty) {
      EndgameSettings.SuccessTitleKey = titleWinKey;
    }
    if (EndgameSettings.FailTitleKey == string.Empty) {
      EndgameSettings.FailTitleKey = titleFailKey;
    }

    EndgameSettings.LoadLocalization();

    foreach (Task task in TasksToChoose) {
      task.LoadLocalization();
    }

    for (int i = 0; i < TaskList.Count; i++) {
      Task task = TaskList[i];
      this.InitTimeRestriction(task, currentDate);
    }

    // Overrides apply only on the first initialization outside a load, so values restored from a
    // save are kept.
    if (!isLoadGame && timerJustInit && GlobalManager.Instance != null && GlobalManager.Instance.Player != null) {
      var player = GlobalManager.Instance.Player;
      if (this.overrideGold) {
        player.Economy.Money.ParameterValue = this.initialGold;
      }
      if (this.overrideAp) {
        player.ActionPoints.ParameterValue = this.initialAp;
      }
    }
  }

  /// <summary>
  /// Reads the player's "CurrentDate" condition as "sign-day-month-year" split on '-'. Only four
  /// parts with sign "&lt;" set a deadline; for example, current day 200 plus 30 days to that date
  /// gives 230. Any other form leaves the task unrestricted, and non-numeric parts make int.Parse
  /// throw.
  /// </summary>
  private void InitTimeRestriction(Task task, int currentDay) {
    var currentTimeCondition = task.GetCondition(ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, "CurrentDate");

    if (currentTimeCondition != null) {
      task.IsRestrictedByTime = true;
      var conditionValues = currentTimeCondition.StringValue.Split('-');

      if (conditionValues.Length == 4 && conditionValues[0] == "<") {
        string comparisonSign = conditionValues[0];
        int conditionDay = int.Parse(conditionValues[1]);
        int conditionMonth = int.Parse(conditionValues[2]);
        int conditionYear = int.Parse(conditionValues[3]);

        task.WhenTimeRestrictionFails = currentDay + this.GameTimer.GetDaysToDate(conditionYear, conditionMonth, conditionDay);
      } else {
        task.IsRestrictedByTime = false;
      }
    } else {
      task.IsRestrictedByTime = false;
    }
  }

  /// <summary>
  /// Shows the waiting screen, then loads the menu scene.
  /// </summary>
  private void OkPopupAction() {
    UiWaitingScreen.Instance.Show();
    LoadingManager.Instance.GoToMenuScene();
  }

  /// <summary>
  /// An empty dictionary means Start has not run. In that case the dictionary is built from
  /// TaskList and the manager registers with the timer, but the pool is not filled here.
  /// Initialization then runs in load mode so the gold and action-point overrides are skipped.
  /// </summary>
  public void LoadValues(TaskManagerSaveState source) {
    if (TasksDictionary.Count == 0) {
      foreach (Task task in TaskList) {
        if (!TasksDictionary.ContainsKey(task.uniqueId)) {
          TasksDictionary.Add(task.uniqueId, task);
        }
      }

      GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
    }

    InitTimeAndLocalization(true);

    Task taskById = null;

    NewTask = source.NewTask;

    // Saved tasks are matched to authored tasks by uniqueId; entries with no match are dropped,
    // and restored active tasks re-set their tutorial hint.
    ActiveTasks.Clear();
    List<Task> activeTasksFromSav = source.ActiveTasksFancy;
    foreach (var savTask in activeTasksFromSav) {
      taskById = GetTaskById(savTask.uniqueId);
      if (taskById != null) {
        taskById.LoadValues(savTask);
        if (!String.IsNullOrEmpty(taskById.TutorialToShow)) {
          GlobalManager.Instance.tutorials.SetCurrentTutorial(taskById.TutorialToShow);
        }
        ActiveTasks.Add(taskById);
      }
    }

    // After this, only tasks listed in the save remain choosable, and CheckIfAllTasksDone judges
    // completion by this list.
    TasksToChoose.Clear();
    List<Task> tasksToChooseFromSav = source.TasksToChooseFancy;
    foreach (var savTask in tasksToChooseFromSav) {
      taskById = GetTaskById(savTask.uniqueId);
      if (taskById != null) {
        taskById.LoadValues(savTask);
        TasksToChoose.Add(taskById);
      }
    }
  }
}
