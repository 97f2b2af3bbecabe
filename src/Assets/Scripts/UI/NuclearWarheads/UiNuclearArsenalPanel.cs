/*
 * Drives the nuclear arsenal panel: on each GUI update it copies the warhead count, the
 * maintenance cost and a resources-versus-cost figure from the human player's nuclear potential
 * into labels, and keeps one view per warhead building task. Task views are created and destroyed
 * through the potential's task-added and task-removed events, which Start subscribes and OnDestroy
 * unsubscribes. They are also rebuilt from the potential's task list whenever the view list is
 * empty, such as after a load. Start also instantiates a single management window, using the
 * mobile variant on mobile, and the add and remove buttons open it in the matching mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiNuclearArsenalPanel : UiBasePanel
{
    [SerializeField] private string warheadsKey = "Warheads";
    [SerializeField] private string warheadsFormat = "{0}: {1}";
    [SerializeField] private string resourcesFormat = "{0}/{1}";

    [SerializeField] private Text warheadsNumberLabel;
    [SerializeField] private Text coststLabel;
    [SerializeField] private Text resourcesLabel;
    [SerializeField] private GameObject warheadBuildingTaskPrefab;
    [SerializeField] private Transform warheadsBuildingArea;
    [SerializeField] private List<UiBasicView> viewToUpdate;
    [SerializeField] private UiWarheadsManagementWindow managementWindowPrefab;
    private string WarheadsLocalization { get; set; }
    private PlayerNuclearPotential NuclearPotential { get; set; }

    /// <summary>
    /// Views for the building tasks on screen, kept in step with the potential's tasks by
    /// AddNewTask, RemoveTaskFromList and the sweep in UpdateBuildingTasks.
    /// </summary>
    private List<UiWarheadTaskView> CurrentTasksList { get; set; }
    public UiWarheadsManagementWindow ManagementWindow { get; private set; }

    /// <summary>
    /// Opens the shared management window in add mode; before Start has created the window, the
    /// click does nothing.
    /// </summary>
    public void AddWarheadsButtonClick()
    {
        if (ManagementWindow != null)
        {
            ManagementWindow.IsAddWarheadsMode = true;
            ManagementWindow.Show();
        }
    }

    public void RemoveWarheadsButtonClick()
    {
        if (ManagementWindow != null)
        {
            ManagementWindow.IsAddWarheadsMode = false;
            ManagementWindow.Show();
        }
    }

    /// <summary>
    /// Start must run before OnGuiUpdate can do any work: it sets NuclearPotential, which
    /// OnGuiUpdate checks, and creates CurrentTasksList, which the event handlers use.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        LoadLocalization();
        NuclearPotential = HumanPlayer.NuclearPotential;
        CurrentTasksList = new List<UiWarheadTaskView>();
        NuclearPotential.OnNewTaskAdded += AddNewTask;
        NuclearPotential.OnTaskRemoved += RemoveTaskFromList;

        // The mobile prefab is used only when the device is mobile and the prefab also names an
        // alternative; otherwise the default prefab is instantiated.
        if (GlobalManager.Instance.IsRunningOnMobile() && managementWindowPrefab.AlternativeMobilePrefab != null)
        {
            var mobilePrefab = managementWindowPrefab.AlternativeMobilePrefab.GetComponent<UiWarheadsManagementWindow>();
            ManagementWindow = Instantiate(mobilePrefab);
            
        }
        else
        {
            ManagementWindow = Instantiate(managementWindowPrefab);
        }

        // Parenting the window to the scene root and resetting its position and scale places it at
        // the root's origin at its authored size.
        ManagementWindow.transform.SetParent(transform.root);
        ManagementWindow.transform.localPosition = Vector3.zero;
        ManagementWindow.transform.localScale = Vector3.one;

        if (ManagementWindow != null)
        {
            ManagementWindow.HideWindow();
        }
    }

    /// <summary>
    /// Removes the same two handlers that Start added, so the potential no longer calls into a
    /// destroyed panel.
    /// </summary>
    private void OnDestroy()
    {
        if(NuclearPotential != null)
        {
            NuclearPotential.OnNewTaskAdded -= AddNewTask;
            NuclearPotential.OnTaskRemoved -= RemoveTaskFromList;
        }
    }

    protected override void OnGuiUpdate()
    {
        if (NuclearPotential == null)
        {
            return;
        }
        SetWarheadsNumber();
        SetMaintenanceCost();
        SetResourcesCost();
        // The building area is shown only while at least one task exists; with no tasks, the
        // existing task views are left untouched until tasks appear again.
        var tasksList = NuclearPotential.GetBuildingTasks();
        var tasksExists = tasksList.Count > 0;
        warheadsBuildingArea.gameObject.SetActive(tasksExists);
        if (tasksExists)
        {
            UpdateBuildingTasks();
        }
        for(int viewIndex= 0; viewIndex < viewToUpdate.Count; viewIndex++)
        {
            viewToUpdate[viewIndex].UpdateMe();
        }
    }

    private void UpdateBuildingTasks()
    {
        InitializeAfterLoad();
        // Iterates backwards so that RemoveAt does not shift views that are still to be visited; a
        // view whose task is missing, cancelled or done is destroyed and dropped, and every other
        // view gets its slider updated.
        for(int viewIndex = CurrentTasksList.Count - 1; viewIndex >= 0; viewIndex--)
        {
            var currentView = CurrentTasksList[viewIndex];
            if(currentView == null || currentView.CurrentTask == null
                || currentView.CurrentTask.CancelNow || currentView.CurrentTask.IsDone)
            {
                if(currentView != null)
                {
                    // Detaching first takes the view out of the layout at once, because Destroy
                    // only removes the object at the end of the frame.
                    currentView.transform.SetParent(null);
                    Destroy(currentView.gameObject);
                }
                CurrentTasksList.RemoveAt(viewIndex);
            }
            else
            {
                currentView.UpdateSlider();
            }
        }
    }

    private void SetWarheadsNumber()
    {
        var warheadsNumber = NuclearPotential.WarheadsNumber;
        warheadsNumberLabel.text = warheadsNumber.ToString();
    }

    private void SetMaintenanceCost()
    {
        var maintenanceCost = NuclearPotential.WarheadsMaintenanceCost;
        coststLabel.text = maintenanceCost.ToString();
    }

    private void SetResourcesCost()
    {
        var warheadsCost = NuclearPotential.WarheadsResourcesCost;
        // Available resources are clamped to the range from 0 to the cost, so the label never
        // shows a negative count or more than the cost; for example, 750 available against a cost
        // of 500 reads 500/500.
        var playerResources = Mathf.Clamp(HumanPlayer.Economy.NaturalResources.AvailableResources, 0, warheadsCost);
        resourcesLabel.text = string.Format(resourcesFormat, playerResources.ToString(), warheadsCost.ToString());
    }

    /// <summary>
    /// Refills the view list from the potential's tasks only when the list is empty and tasks
    /// exist, which covers tasks that were present before the events were subscribed.
    /// </summary>
    private void InitializeAfterLoad()
    {
        var buildingTasks = NuclearPotential.GetBuildingTasks();
        if(CurrentTasksList.Count == 0 && buildingTasks.Count > 0)
        {
            foreach(var task in buildingTasks)
            {
                AddNewTask(task);
            }
        }
    }

    private void LoadLocalization()
    {
        WarheadsLocalization = Language.GetValue(warheadsKey);
    }

    private void AddNewTask(PlayerNuclearPotential.WarheadBuildingTask newTask)
    {
        // A task that already has a view is ignored, so event-driven and load-driven additions
        // cannot create a second view for it.
        var task = CurrentTasksList.Find(tmpView => tmpView.CurrentTask == newTask);
        if(task != null)
        {
            return;
        }

        GameObject newTaskView = Instantiate(warheadBuildingTaskPrefab);
        newTaskView.transform.SetParent(warheadsBuildingArea);
        newTaskView.transform.localScale = Vector3.one;
        var taskView = newTaskView.GetComponent<UiWarheadTaskView>();
        // If the prefab lacks a UiWarheadTaskView, the new object stays under the building area
        // but is not tracked in the list.
        if(taskView != null)
        {
            taskView.CurrentTask = newTask;
            CurrentTasksList.Add(taskView);
            taskView.UpdateSlider();
        }
    }

    /// <summary>
    /// Removes and destroys the view bound to the removed task; a task with no view is ignored.
    /// </summary>
    private void RemoveTaskFromList(PlayerNuclearPotential.WarheadBuildingTask taskToRemove)
    {
        var taskView = CurrentTasksList.Find(currentView => currentView.CurrentTask == taskToRemove);
        if (taskView != null)
        {
            CurrentTasksList.Remove(taskView);
            taskView.transform.SetParent(null);
            Destroy(taskView.gameObject);
        }
    }
}
