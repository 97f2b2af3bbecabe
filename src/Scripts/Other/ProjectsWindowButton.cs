/*
 * Opens the projects window on click, but only in map contexts that CheckIfActive accepts.
 */
using UnityEngine;

public class ProjectsWindowButton : UiContextLockedButton
{
	#region Methods
	public void ShowProjectsWindow()
    {
		if (CheckIfActive())
		{
			UnityUiRoot.Instance.ProjectsWindow.Show();
		}
	}
    #endregion
}
