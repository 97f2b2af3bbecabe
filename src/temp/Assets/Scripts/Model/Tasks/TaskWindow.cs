using UnityEngine;
using System.Collections.Generic;



public class TaskWindow : PopupWidget
{
	public UIGrid taskList;				// Container for tasks (whether they're visible or not)
	
	public GameObject taskPrefab;		// Prefab that is created to fill task list
	
	[SerializeField]
    private UILabel noTasksAvailableLabel;

	List<TaskIndicator> tasks = new List<TaskIndicator>(); // List of tasks on window
	
	
	// PIIS getter
	public 	List<TaskIndicator>	Tasks { get { return(tasks); } }
	
	
	public override void	OnSpawn(MainMenu mainMenu)
	{
		mainMenu.TaskWindow = this;
	}
	
	// Use this for initialization
	void Start ()
	{
	    // The indicator pool is created once here. Its size is maxActiveTasks as read at Start.
	    OnStart(); 
		
		// add max number of possible tasks
		for(int i=0;i<GlobalManager.Instance.tasks.maxActiveTasks;i++)
			AddTask();
		
		// Requests a grid re-layout after all indicators exist.
		taskList.repositionNow = true;
	}
	
	
	// Fucntion that add a task to taskList
	private void	AddTask()
	{
		// New indicators start inactive. RefreshTask activates only those that receive a task.
		GameObject go = NGUITools.AddChild(taskList.gameObject,taskPrefab);
		
		TaskIndicator ti = go.GetComponent<TaskIndicator>();
		ti.taskWindow = this;
		ti.gameObject.SetActive(false);
		
		tasks.Add(ti);
	}
	
	
	// Refreshes tasks that are displayed
	public void		RefreshTask()
	{
	    TaskManager tasksMan = GlobalManager.Instance.tasks; 
		// Indicator i shows ActiveTasks[i]. Active tasks beyond the pool size are not shown.
		for(int i=0;i<tasks.Count;i++)
		{
			if(i < tasksMan.ActiveTasks.Count)
			{						
				// refresh only when status is about to change
				Task t = GlobalManager.Instance.tasks.ActiveTasks[i];
				tasks[i].task 				= t;
				
				tasks[i].taskName.text		= t.title;
				tasks[i].scoreToWin.text 	= t.scoreWhenWin.ToString();
                tasks[i].SetMoney(t.moneyWhenWin);
                tasks[i].SetActionPoints(t.actionPointsWhenWin);
                // Read before SetActive(true) so Refresh runs only for an indicator that was
                // hidden. Refresh also needs the object active to start its coroutine.
                bool setActive = !tasks[i].gameObject.activeInHierarchy;
				tasks[i].gameObject.SetActive(true);
                if(setActive) {
                    tasks[i].Refresh();
                }
			}
			else
			{
				tasks[i].gameObject.SetActive(false);
			}
		}

		taskList.repositionNow = true;    

        // With zero active tasks every indicator is hidden and the localized "no tasks" label is
        // shown instead.
        bool tasksNotAvailable = tasksMan.ActiveTasks.Count   == 0;
        noTasksAvailableLabel.gameObject.SetActive(tasksNotAvailable);
        if(tasksNotAvailable) {
            noTasksAvailableLabel.text = LanguageManager.Instance.GetValue(tasksMan.NoTaskAvailableKey);
        }
	}
	
	
	public void Show()
	{
        // Refreshed before base.Show so the popup opens with current tasks.
        RefreshTask();
		base.Show(null,Hide,"Tasks");
	}
}
