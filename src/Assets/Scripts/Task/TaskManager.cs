/*
 * Runs as a daily ITick. Each tick completes the active tasks whose conditions hold. Then, while
 * fewer than maxActiveTasks are active and the game is not finished, it activates the first
 * eligible waiting task. StartNew or LoadValues fills the lists and registers the tick; Start
 * calls StartNew only if neither has run. Main tasks are looked up by uniqueId through a
 * dictionary rebuilt from taskList. A loaded state is held until CreateAdditionalTasks builds the
 * country task set, and its saved part is applied once that set's timer is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenario's missions for the human player: activates tasks whose trigger conditions are met,
/// completes them, lets the player resign them, and holds the country task set chosen for the player.
/// </summary>
public class TaskManager : MonoBehaviour, ITick
{
    public static TimerLoop.Type timerLoopType = TimerLoop.Type.DailyUpdate;

    [HideInInspector]
    public List<Task> taskList = new List<Task>();

    /// <summary>
    /// Cap on tasks active at once; each tick activates at most one new task.
    /// </summary>
    public int maxActiveTasks = 1;

    [SerializeField]
    private string noTaskAvailableKey = "NO_TASK_AVAILABLE";

    // Days after a resign before the task can be given again
    [SerializeField]
    private int daysToAviableAfterResign = 30;

    /// <summary>
    /// Waiting main tasks in taskList order; the order decides which eligible task is picked first.
    /// Activated tasks stay in this list and are skipped while active.
    /// </summary>
    private List<Task> tasksToChoose = new List<Task>();
    private List<Task> activeTasks = new List<Task>();
    private Dictionary<string, Task> tasksDictionary = new Dictionary<string, Task>();

    /// <summary>
    /// Set by StartNew and LoadValues, so Start does not reset a loaded game.
    /// </summary>
    private bool isInitialized = false;
    /// <summary>
    /// Saved state kept between LoadValues and CreateAdditionalTasks, which consumes it once.
    /// </summary>
    private TaskManagerSaveState loadedState = null;

    public string NoTaskAvailableKey
    {
        get { return noTaskAvailableKey; }
    }

    public List<Task> ActiveTasks
    {
        get { return activeTasks; }
    }

    /// <summary>
    /// Set when a task is activated; only StartNew clears it, and loading replaces it.
    /// </summary>
    public bool NewTask { get; set; }

    /// <summary>
    /// The country task set the player chose for the game (Country.AdditionalTasks), null when none.
    /// </summary>
    public CountryTaskManager AdditionalTasksManager { get; private set; }

    private void Start()
    {
        // a manager made by a scenario change starts with the game
        if (!isInitialized)
        {
            StartNew();
        }
    }

    private void OnDestroy()
    {
        ReleaseAdditionalTasks();
    }

    /// <summary>
    /// Clearing loadedState keeps a later CreateAdditionalTasks from applying an old save. Every
    /// main task restarts inactive, not completed and available from day 0.
    /// </summary>
    public void StartNew()
    {
        isInitialized = true;
        loadedState = null;
        ReleaseAdditionalTasks();

        NewTask = false;
        activeTasks.Clear();
        tasksToChoose.Clear();
        FillDictionary();

        foreach (Task task in taskList)
        {
            task.IsActive = false;
            task.TaskAlreadyCompleted = false;
            task.DayWhenBeAviable = 0;
            task.LoadLocalization();
            tasksToChoose.Add(task);
        }

        GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
    }

    public void Tick()
    {
        GlobalPlayer player = GlobalManager.Instance.Player;
        if (player == null)
        {
            return;
        }

        // Walks backward because CompleteTask removes the task from activeTasks during the loop.
        for (int i = activeTasks.Count - 1; i >= 0; i--)
        {
            Task task = activeTasks[i];
            if (task.CheckConditions(player))
            {
                CompleteTask(task, player);
            }
        }

        // Runs after the completions, so a slot freed today can be refilled on the same day.
        if (activeTasks.Count < maxActiveTasks && !player.IsGameFinished)
        {
            if (ChooseNewTask(player))
            {
                NewTask = true;
            }
        }
    }

    /// <summary>
    /// Creates the country task set the player chose (or the one of the loaded game).
    /// </summary>
    public void CreateAdditionalTasks()
    {
        ReleaseAdditionalTasks();

        // Taken and cleared first, so the saved state is applied at most once, even when no player
        // or task set is found.
        TaskManagerSaveState savedState = loadedState;
        loadedState = null;

        GlobalPlayer player = GlobalManager.Instance.Player;
        if (player == null)
        {
            return;
        }

        if (savedState != null)
        {
            // A loaded game restores the chosen set id before it is looked up.
            player.Country.AdditionalTasksId = savedState.AdditionalTasksId;
        }

        string tasksId = player.Country.AdditionalTasksId;
        CountryTaskManager source = player.Country.GetAdditionalTasks(tasksId);
        if (source == null)
        {
            return;
        }

        // A new instance of the source is parented here; ReleaseAdditionalTasks, which also runs
        // in OnDestroy, unregisters and destroys it.
        AdditionalTasksManager = Instantiate(source);
        AdditionalTasksManager.transform.SetParent(transform);

        // Main tasks the set replaces are dropped from both lists. An active one is only marked
        // inactive, without the tutorial and window updates of DeactivateTask.
        foreach (string taskId in AdditionalTasksManager.MainTasksToRemove)
        {
            Task task = GetMainTask(taskId);
            if (task != null)
            {
                tasksToChoose.Remove(task);
                if (activeTasks.Remove(task))
                {
                    task.IsActive = false;
                }
            }
        }

        if (savedState != null)
        {
            StartCoroutine(LoadAdditionalTasks(AdditionalTasksManager, savedState));
        }
    }

    /// <summary>
    /// Main tasks take precedence over country tasks with the same id.
    /// </summary>
    public Task GetTaskById(string taskId)
    {
        Task task = GetMainTask(taskId);
        if (task == null && AdditionalTasksManager != null)
        {
            task = AdditionalTasksManager.GetTaskById(taskId);
        }

        return task;
    }

    public bool WasTaskCompleted(string taskId)
    {
        Task task = GetMainTask(taskId);
        if (task != null)
        {
            return task.TaskAlreadyCompleted;
        }

        return AdditionalTasksManager != null && AdditionalTasksManager.WasTaskCompleted(taskId);
    }

    public void ResignTask(Task task)
    {
        // Null, non-resignable and inactive tasks are ignored, so no score is lost for them.
        if (task == null || task.DisableResign || !activeTasks.Contains(task))
        {
            return;
        }

        GlobalPlayer player = GlobalManager.Instance.Player;
        if (player != null)
        {
            player.AddScorePoints(-task.scoreWhenResign);
        }

        // Example: resigned on day 100 with 30 days, the task is available again from day 130,
        // since ChooseNewTask skips it while DayWhenBeAviable exceeds the current day.
        task.DayWhenBeAviable = GlobalManager.Instance.timer.GetCurentTime() + daysToAviableAfterResign;
        DeactivateTask(task);
    }

    public TaskManagerSaveState GetManagerSaveState()
    {
        TaskManagerSaveState saveState = new TaskManagerSaveState();
        saveState.NewTask = NewTask;
        saveState.ActiveTasks = new List<Task>(activeTasks);
        saveState.TasksToChoose = new List<Task>(tasksToChoose);

        if (AdditionalTasksManager != null)
        {
            saveState.NewTask = NewTask || AdditionalTasksManager.NewTask;
            saveState.AdditionalTasksId = AdditionalTasksManager.ManagerId;
            saveState.ActiveTasksFancy = new List<Task>(AdditionalTasksManager.ActiveTasks);
            saveState.TasksToChooseFancy = new List<Task>(AdditionalTasksManager.TasksToChoose);
        }

        return saveState;
    }

    /// <summary>
    /// Saved values go onto the matching taskList tasks by uniqueId; saved tasks with an unknown id
    /// are dropped, and tasks in neither saved list keep their current values.
    /// </summary>
    public void LoadValues(TaskManagerSaveState source)
    {
        isInitialized = true;
        FillDictionary();

        foreach (Task task in taskList)
        {
            task.LoadLocalization();
        }

        NewTask = source.NewTask;

        activeTasks.Clear();
        foreach (Task savTask in source.ActiveTasks)
        {
            Task task = GetMainTask(savTask.uniqueId);
            if (task != null)
            {
                task.LoadValues(savTask);
                // Restores each active task's tutorial, as ActivateTask does.
                if (!string.IsNullOrEmpty(task.TutorialToShow))
                {
                    GlobalManager.Instance.tutorials.SetCurrentTutorial(task.TutorialToShow);
                }
                activeTasks.Add(task);
            }
        }

        tasksToChoose.Clear();
        foreach (Task savTask in source.TasksToChoose)
        {
            Task task = GetMainTask(savTask.uniqueId);
            if (task != null)
            {
                task.LoadValues(savTask);
                tasksToChoose.Add(task);
            }
        }

        // the country tasks are made with the game (CreateAdditionalTasks) and take their part then
        loadedState = source;

        GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
    }

    private IEnumerator LoadAdditionalTasks(CountryTaskManager manager, TaskManagerSaveState source)
    {
        // CountryTaskManager fills its lists in Start; the saved state goes over them
        while (manager != null && manager.GameTimer == null)
        {
            yield return null;
        }

        if (manager != null)
        {
            manager.LoadValues(source);
        }
    }

    /// <summary>
    /// Scans the waiting tasks in order and skips those that are active, completed, not yet
    /// available, meant for another country or failing their triggers. A task whose conditions
    /// already hold once set up is rewarded and marked completed without becoming active. The first
    /// task not yet fulfilled is activated and the scan stops. The rewards are applied after the
    /// loop.
    /// </summary>
    private bool ChooseNewTask(GlobalPlayer player)
    {
        int currentDay = GlobalManager.Instance.timer.GetCurentTime();
        List<Task> alreadyCompletedTasks = new List<Task>();
        bool taskChosen = false;

        foreach (Task task in tasksToChoose)
        {
            if (task.IsActive || task.TaskAlreadyCompleted || task.DayWhenBeAviable > currentDay)
            {
                continue;
            }

            if (task.specificForCountry && player.Country.id != task.specificCountrytId)
            {
                continue;
            }

            // The target is selected for every task that reaches this point, including tasks that
            // are skipped afterwards.
            task.SelectTargetPlayer(player, task.TargetPlayerSelectionId);
            if (!task.CheckTriggerConditions(player))
            {
                continue;
            }

            task.SetupConditions(player);
            if (task.CheckConditions(player))
            {
                alreadyCompletedTasks.Add(task);
                continue;
            }

            ActivateTask(task);
            taskChosen = true;
            break;
        }

        foreach (Task task in alreadyCompletedTasks)
        {
            task.ApplyRewardFormTask(player);
            task.TaskAlreadyCompleted = true;
        }

        return taskChosen;
    }

    private void ActivateTask(Task task)
    {
        task.IsActive = true;
        activeTasks.Add(task);

        if (!string.IsNullOrEmpty(task.TutorialToShow))
        {
            GlobalManager.Instance.tutorials.SetCurrentTutorial(task.TutorialToShow);
        }

        UnityUiRoot uiRoot = UnityUiRoot.Instance;
        // Opens the task window only when the task asks for it and the window is not already open.
        if (task.ShowTasksWindow && !uiRoot.TaskWindow.IsWindowVisible)
        {
            uiRoot.TaskWindow.Show();
        }

        NotificationCenter notifCenter = GlobalManager.Instance.notificationCenter;
        notifCenter.PushNotification(new HintNotification(notifCenter.HintsLocalizationKeys.NewTask, task.title, null));

        uiRoot.TaskWindow.RefreshTask();
    }

    private void CompleteTask(Task task, GlobalPlayer player)
    {
        // Marked completed before deactivating, so ChooseNewTask never picks it again.
        task.TaskAlreadyCompleted = true;
        DeactivateTask(task);

        // the reward is given when the player closes the window (UiPopupTaskComplete.ClickOK)
        UnityUiRoot.Instance.TaskCompletPopup.ShowTaskCompleteWindow(task, player);

        if (AdditionalTasksManager != null && !string.IsNullOrEmpty(task.countryTasksToForceComplete))
        {
            // The field is a semicolon-separated id list and each id is trimmed; for example, "a;
            // b" forces both "a" and "b".
            foreach (string taskId in task.countryTasksToForceComplete.Split(';'))
            {
                AdditionalTasksManager.ForceTaskComplete(taskId.Trim());
            }
        }
    }

    private void DeactivateTask(Task task)
    {
        task.IsActive = false;
        activeTasks.Remove(task);

        // Clears the tutorial hint set on activation.
        if (!string.IsNullOrEmpty(task.TutorialToShow))
        {
            GlobalManager.Instance.tutorials.ClearTutorialHint(task.TutorialToShow);
        }

        UnityUiRoot.Instance.TaskWindow.RefreshTask();
    }

    private Task GetMainTask(string taskId)
    {
        Task task = null;
        if (taskId != null)
        {
            tasksDictionary.TryGetValue(taskId, out task);
        }

        return task;
    }

    private void FillDictionary()
    {
        tasksDictionary.Clear();
        foreach (Task task in taskList)
        {
            // For a duplicate id the first task is kept; later ones only log a warning and cannot
            // be found by id.
            if (tasksDictionary.ContainsKey(task.uniqueId))
            {
                Debug.LogWarningFormat("task '{0}' already in database", task.uniqueId);
            }
            else
            {
                tasksDictionary.Add(task.uniqueId, task);
            }
        }
    }

    private void ReleaseAdditionalTasks()
    {
        if (AdditionalTasksManager != null)
        {
            // Unregisters the set's tick before destroying it.
            GlobalManager.Instance.timer.ReleaseObjectToUpdate(AdditionalTasksManager, CountryTaskManager.timerLoopType);
            Destroy(AdditionalTasksManager.gameObject);
        }

        AdditionalTasksManager = null;
    }
}
