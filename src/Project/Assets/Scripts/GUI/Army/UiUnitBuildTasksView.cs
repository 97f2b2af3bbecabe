using UnityEngine;
using System.Collections.Generic;

public class UiUnitBuildTasksView : UiBasicView
{
    #region Private

    // Prefab
    public GameObject taskProgressPrefab;

    // List of current Tasks.
    private List<Army.BuildUnitTask> runningTasksList = new List<Army.BuildUnitTask>();

    // List of current Task Progress.
    private List<UiUnitBuildTaskProgressView> runningProgressList = new List<UiUnitBuildTaskProgressView>();

    #endregion

    #region Methods

        /// <summary>
        /// Updata Running Tasks.
        /// </summary>
        public override void UpdateMe()
        {
            List<Army.BuildUnitTask> runningTasks = PlayerInfo.GetArmyTasks(checkForHumanPlayer);
            if (runningTasks.Count > 0)
            {
                gameObject.SetActive(true);
                AddNewTasks(runningTasks);
                RemoveFinishedProgress();
                RemoveFinishedTasks();
            }
            else
                gameObject.SetActive(false);
        }

        private void AddNewTasks(List<Army.BuildUnitTask> runningTasks)
        {
            // Adding new tasks
            foreach (Army.BuildUnitTask currentTask in runningTasks)
            {
                // Skip if we have this task in the list
                if (runningTasksList.Contains(currentTask))
                {
                    continue;
                }
                // Create new Progres Task.
                GameObject progresObjct = GameObject.Instantiate(taskProgressPrefab);
                progresObjct.transform.SetParent(transform);
                progresObjct.transform.localScale = Vector3.one;
                UiUnitBuildTaskProgressView progress = progresObjct.GetComponent<UiUnitBuildTaskProgressView>();
                if (progress != null)
                {
                    // Setup params for progress Task.
                    progress.Setup(currentTask);
                    // Add progress Task to the list.
                    runningProgressList.Add(progress);
                }
                // Add task to the list.
                runningTasksList.Add(currentTask);
            }
        }

        private void RemoveFinishedProgress()
        {
            // Update progress
            // Loop progres list.
            for (int i = runningProgressList.Count - 1; i >= 0; i--)
            {
                UiUnitBuildTaskProgressView currProgress = runningProgressList[i];
                // Update Progress Task.
                currProgress.UpdateMe();
                // Removing finished tasks
                if (currProgress.TaskFinished())
                {
                    // Remove task parent
                    currProgress.transform.SetParent(null);
                    // Remove Task from the list
                    runningProgressList.RemoveAt(i);
                    // Destroy task
                    Destroy(currProgress.gameObject);
                }
            }  
        }

        private void RemoveFinishedTasks()
        {
            // Removing finished tasks
            for (int i = runningTasksList.Count - 1; i >= 0; i--)
            {
                Army.BuildUnitTask currentTask = runningTasksList[i];
                if (currentTask.IsFinished)
                {
                    runningTasksList.RemoveAt(i);
                }
            }
        }

    #endregion
}
