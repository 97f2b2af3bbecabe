/*
 * Keeps one UiProjectSelector, a child of this panel, for each project in the human player's
 * MissingProjects. OnInitialize builds views for the current list. UpdateProjects reconciles the
 * list: it destroys views whose project is null or no longer missing, then adds views for newly
 * missing projects. The dictionary keyed by project prevents duplicates, and the list allows
 * removal by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class UiNuclearMissingRequirementsPanel : UiBasePanel
{
	[SerializeField]
	private UiProjectSelector projectPrefab;

	private Dictionary<Project, UiProjectSelector> ProjectViewsDictionary { get; set; }

	private List<UiProjectSelector> ProjectViewsList { get; set; }

	/// <summary>
	/// Returns early without a human player. The loop runs backwards so that RemoveAt never shifts
	/// an unvisited entry: removing index 2 of [A, B, C] leaves A and B still to check.
	/// </summary>
	public void UpdateProjects()
	{
		if (HumanPlayer == null)
		{
			return;
		}
		List<Project> missingProjects = HumanPlayer.NuclearPotential.MissingProjects;
		for (int num = ProjectViewsList.Count - 1; num >= 0; num--)
		{
			UiProjectSelector uiProjectSelector = ProjectViewsList[num];
			if (uiProjectSelector.CurrentProject == null || !missingProjects.Contains(uiProjectSelector.CurrentProject))
			{
				if (uiProjectSelector.CurrentProject != null)
				{
					ProjectViewsDictionary.Remove(uiProjectSelector.CurrentProject);
				}
				ProjectViewsList.RemoveAt(num);
				uiProjectSelector.transform.SetParent(null);
				Object.Destroy(uiProjectSelector.gameObject);
			}
		}
		foreach (Project item in missingProjects)
		{
			CreateMissingProjectView(item);
		}
	}

	protected override void OnInitialize()
	{
		ProjectViewsDictionary = new Dictionary<Project, UiProjectSelector>();
		ProjectViewsList = new List<UiProjectSelector>();
		InitializeMissingProjects();
	}

	protected override void OnGuiUpdate()
	{
	}

	private void InitializeMissingProjects()
	{
		List<Project> missingProjects = HumanPlayer.NuclearPotential.MissingProjects;
		foreach (Project item in missingProjects)
		{
			CreateMissingProjectView(item);
		}
	}

	/// <summary>
	/// Ignores null projects and reuses an existing view, so repeated calls for the same project
	/// create nothing.
	/// </summary>
	private void CreateMissingProjectView(Project currentProject)
	{
		if (currentProject != null)
		{
			ProjectViewsDictionary.TryGetValue(currentProject, out var value);
			if (value == null)
			{
				value = Object.Instantiate(projectPrefab);
				value.transform.SetParent(base.transform);
				value.transform.localScale = Vector3.one;
				value.LoadProject(currentProject, UnityUiRoot.Instance.NuclearWindow, buttonEnable: true);
				ProjectViewsDictionary.Add(currentProject, value);
				ProjectViewsList.Add(value);
			}
		}
	}
}
