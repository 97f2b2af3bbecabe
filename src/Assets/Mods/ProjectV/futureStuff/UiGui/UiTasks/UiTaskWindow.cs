/*
 * Lists the active tasks using fixed pools of views. OnStart instantiates one view per allowed
 * active task from the task manager, plus a second pool from the fancy prefab when an additional
 * task manager exists, and then refreshes. Each refresh, which also runs before every show, binds
 * the i-th active task to the i-th view and hides the spare views. A placeholder is shown when no
 * list holds an active task.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiTaskWindow : UiBaseWindow
{
    [SerializeField] private UiActiveTaskView taskViewPrefab;
    [SerializeField] private UiActiveTaskView fancyTaskViewPrefab;
    [SerializeField] private GameObject taskListRoot;
    [SerializeField] private GameObject noTaskElement;

    private List<UiActiveTaskView> tasks = new List<UiActiveTaskView>();
    private List<UiActiveTaskView> fancyTasks = new List<UiActiveTaskView>();

    public override void OnSpawn()
    {
        UnityUiRoot.Instance.TaskWindow = this;
    }

    protected override void OnStart()
    {
        TaskManager taskManager = GlobalManager.Instance.tasks;
        // Pool sizes are fixed here, so active tasks beyond maxActiveTasks get no view.
        CreateTasks(taskManager.maxActiveTasks, taskViewPrefab, tasks);
        if (taskManager.AdditionalTasksManager != null)
        {
            // Each fancy view is moved to the top, so fancy views sit above normal ones in reverse
            // creation order; with 3 views, fancyTasks[2] ends topmost.
            CreateTasks(taskManager.AdditionalTasksManager.MaxActiveTasks, fancyTaskViewPrefab, fancyTasks, true);
        }
        RefreshTask();
    }

    protected override void OnBeforeShowWindow()
    {
        RefreshTask();
    }

    private void CreateTasks(int count, UiActiveTaskView taskPrefab, List<UiActiveTaskView> tasksList, bool forceFirst = false)
    {
        for (int i = 0; i < count; i++)
        {
            this.AddTask(taskPrefab, tasksList, forceFirst);
        }
    }

    private void AddTask(UiActiveTaskView viewPrefab, List<UiActiveTaskView> taskViewsList, bool forceFirst = false)
    {
        UiActiveTaskView taskObject = GameObject.Instantiate(viewPrefab);
        taskObject.transform.SetParent(taskListRoot.transform);
        // Scale is reset after reparenting because SetParent keeps world scale by default.
        taskObject.transform.localScale = Vector3.one;
        if (forceFirst)
        {
            taskObject.transform.SetAsFirstSibling();
        }
        // Views start hidden; RefreshTasks shows only those with a task.
        taskObject.gameObject.SetActive(false);
        taskViewsList.Add(taskObject);
    }

    public void RefreshTask()
    {
        TaskManager taskManager = GlobalManager.Instance.tasks;
        CountryTaskManager additionalTaskManager = taskManager.AdditionalTasksManager;
        RefreshTasks(taskManager.ActiveTasks, tasks);
        bool hasNoTasks;
        if (additionalTaskManager != null)
        {
            RefreshTasks(additionalTaskManager.ActiveTasks, fancyTasks);
            // The placeholder appears only when both managers have no active tasks.
            hasNoTasks = taskManager.ActiveTasks.Count == 0 && additionalTaskManager.ActiveTasks.Count == 0;
        }
        else
        {
            hasNoTasks = taskManager.ActiveTasks.Count == 0;
        }
        noTaskElement.SetActive(hasNoTasks);
    }

    private void RefreshTasks(List<Task> activeTasksList, List<UiActiveTaskView> taskViewsList)
    {
        // With 5 views and 2 active tasks, views 0 and 1 are refreshed and shown, and views 2 to 4
        // are hidden.
        for (int taskIndex = 0; taskIndex < taskViewsList.Count; taskIndex++)
        {
            UiActiveTaskView uiTask = taskViewsList[taskIndex];

            if (taskIndex < activeTasksList.Count)
            {
                Task task = activeTasksList[taskIndex];

                uiTask.Refresh(task, this);
                uiTask.gameObject.SetActive(true);
            }
            else
            {
                uiTask.gameObject.SetActive(false);
            }
        }
    }
}
