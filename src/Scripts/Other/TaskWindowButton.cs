/*
 * Blinks while a new task is waiting and the task window is closed. Opening the window, or a new
 * task arriving while it is open, stops the blink and clears the new-task flags.
 */
using UnityEngine;

public class TaskWindowButton : BlinkingButton
{
	#region Methods
	public void ShowTaskWindow()
    {
		if (CheckIfActive())
		{
			UnityUiRoot.Instance.TaskWindow.Show();
			StopBlink();
		}
	}
    #endregion

    #region BlinkingButton
	protected override void FixedUpdate()
	{
		if (!UnityUiRoot.Instance.TaskWindow.IsWindowVisible)
		{
			bool isNewTask = GlobalManager.Instance.tasks.NewTask;
			if (isNewTask)
			{
				StartBlink();
			}
		}
		else if (GlobalManager.Instance.tasks.NewTask)
		{
			StopBlink();
		}

		base.FixedUpdate();
	}

	/// <summary>
	/// Both the task manager's flag and the country task manager's flag are cleared. Otherwise
	/// NewTask would stay true and the next FixedUpdate would start blinking again.
	/// </summary>
	protected override void StopBlink()
	{
		base.StopBlink();

		TaskManager manager = GlobalManager.Instance.tasks;
		CountryTaskManager currentCountryTasks = manager.AdditionalTasksManager;
		manager.NewTask = false;
		if (currentCountryTasks != null)
		{
			currentCountryTasks.NewTask = false;
		}
	}
    #endregion
}
