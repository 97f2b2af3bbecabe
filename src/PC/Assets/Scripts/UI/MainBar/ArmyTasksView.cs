/*
 * Mirrors the player's running unit build tasks as progress widgets in a grid. Each refresh first
 * adds widgets for tasks not seen before, then destroys widgets whose task reports finished, then
 * drops finished tasks from the seen list. A task with number 3 gets three widgets, all set up
 * from that same task.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmyTasksView : MenuItemView
{
	public GameObject taskProgressPrefab;
	[SerializeField]
	private UIGrid tasksGrid;
	
	/// <summary>
	/// Holds the tasks that already have widgets, so AddNewTasks skips them on later refreshes.
	/// </summary>
	private List<Army.BuildUnitTask> runningTasksList = new List<Army.BuildUnitTask>();
	/// <summary>
	/// Holds the widgets that are alive, and owns them until they are destroyed.
	/// </summary>
	private List<UnitBuildPregress> runningProgressList = new List<UnitBuildPregress>();

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		AddNewTasks();
		RemoveFinishedProgress();
		RemoveFinishedTasks();
		if (ScrollView != null)
		{
			ScrollView.UpdateScrollbars(true);
		}
	}

	private void AddNewTasks()
	{
		List<Army.BuildUnitTask> actualTaskList = playerInfo.GetArmyTasks(checkForHumanPlayer);
		foreach (var item in actualTaskList)
		{
			if (runningTasksList.Contains(item))
			{
				continue;
			}

			for (var i = 0; i < item.number; i++)
			{
				var go = NGUITools.AddChild(tasksGrid.gameObject, taskProgressPrefab);
				var pp = go.GetComponent<UnitBuildPregress>();
				pp.Setup(item);
				runningProgressList.Add(pp);
			}

			// Flags the grid to lay out its children again after new ones are added.
			tasksGrid.repositionNow = true;
			runningTasksList.Add(item);
		}
	}

	private void RemoveFinishedProgress()
	{
		// Walks backward so that RemoveAt does not shift entries not yet visited.
		for (var i = runningProgressList.Count - 1; i >= 0; i--)
		{
			var prgress = runningProgressList[i];
			if (prgress.TaskFinished())
			{
				tasksGrid.RemoveChild(prgress.transform);
				runningProgressList.RemoveAt(i);
				Destroy(prgress.gameObject);
				// Each removal asks for a relayout so that the remaining widgets close the gap.
				tasksGrid.repositionNow = true;
			}
		}
	}

	private void RemoveFinishedTasks()
	{
		for (var i = runningTasksList.Count - 1; i >= 0; i--)
		{
			if (runningTasksList[i].IsFinished)
			{
				runningTasksList.RemoveAt(i);
			}
		}
	}

	#endregion

}
