/*
 * Shows one project as a numbered row of maintenance money, AP and resource cost. Loading an
 * element stores the project and redraws the labels. Clicking hides the statistics window and
 * opens the projects window at that project's definition name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class UiActiveProjectStatisticsRow : UiScrollingElement<Project>
{
	[SerializeField] private Text nameLabel;
	[SerializeField] private Text moneyLabel;
	[SerializeField] private Text apLabel;
	[SerializeField] private Text resourcesLabel;

	[SerializeField] private Button nameButton;

    public Project CurrentProject { get; private set; }

	public override void LoadElement(Project newElement)
	{
		base.LoadElement(newElement);

		CurrentProject = newElement;
		Reload();
	}

	public override void ClickOn()
	{
		if (CurrElement != null)
		{
			CameraController camController = GlobalManager.Instance.camSelector;
			if (camController != null)
			{
				UnityUiRoot.Instance.WindowStatistics.HideWindow();
				UnityUiRoot.Instance.ProjectsWindow.ShowProject(CurrElement.Definition.name);
			}
		}
	}

	public override void Reload()
	{
        // Reload can run before any element is loaded, and it then leaves the labels untouched.
        if (CurrentProject == null)
        {
            return;
        }

        // Index is zero-based, so the first row reads "1. Name".
        nameLabel.text = $"{(Index + 1).ToString()}. {CurrentProject.DisplayName}";
        moneyLabel.text = CurrentProject.CurrentMaintenanceMoney.ToString();
        apLabel.text = CurrentProject.CurrentMaintenanceAP.ToString();
        resourcesLabel.text = CurrentProject.GetProjectResourcesCost(CurrentPlayer).ToString();

		// Projects whose parent is hidden keep their row but cannot be clicked through by name.
		nameButton.interactable = !CurrentProject.IsParentHidden;
	}
}
