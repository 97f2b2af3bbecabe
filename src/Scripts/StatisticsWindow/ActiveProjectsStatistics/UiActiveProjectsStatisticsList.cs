/*
 * Shows a scrolling list of the player's active projects that are not hidden and have a name. Once
 * InitEvents fills it, it stays in sync through the Programs.OnProjectChange event. InitializeList
 * caches the player, which is used for the resource sort and for unsubscribing in OnDestroy. Each
 * time the view is enabled, null or inactive entries are pruned. After every fill or change the
 * list is re-sorted by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class UiActiveProjectsStatisticsList : UiScrollingView<Project>
{
	private GlobalPlayer player;

	protected override void InitializeList()
	{
		player = GlobalManager.Instance.Player;
        RecalculateRectSize ();
	}

	/// <summary>
	/// Adds each project that passes the same filters OnProjectChange applies, plus a null check,
	/// then subscribes to later changes.
	/// </summary>
	public void InitEvents()
	{
        List<Project> projects = GlobalManager.Instance.Player.Programs.Projects;
        for (int i = 0; i < projects.Count; i++)
        {
            var proj = projects[i];

            if (proj != null && !proj.Definition.isHidden && proj.IsProjectActive && !String.IsNullOrEmpty(proj.Definition.name))
			{
                AddElement(proj);
			}
		}

        GlobalManager.Instance.Player.Programs.OnProjectChange += OnProjectChange;

        // Column 0 sorts by name; SortValues also resets SortAscending to its default of false.
        SortValues(ValuesList, 0);
	}

    protected override void OnEnable()
    {
        base.OnEnable();
        RemoveDestroyedProjects();
    }

    protected virtual void OnDestroy()
    {
	    // Uses the player cached in InitializeList to remove the handler added in InitEvents.
	    player.Programs.OnProjectChange -= OnProjectChange;
    }

	private void OnProjectChange(Project newProject)
	{
		// Hidden, description-less or unnamed projects are ignored. Otherwise active projects are
		// added once and inactive ones are removed.
		if (newProject.Definition.isHidden ||  newProject.Description == null || String.IsNullOrEmpty(newProject.Definition.name))
		{
			return;
		}

		bool isProjectActive = newProject.IsProjectActive;

		if (isProjectActive)
		{
			if (!ValuesList.Contains(newProject))
			{
				AddElement(newProject);
			}
		}
		else
        {
            RemoveElement(newProject);
        }

		RefreshViews();

		SortValues(ValuesList, 0);
	}

    private void RemoveDestroyedProjects()
    {
        // Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
        for (int i = ValuesList.Count - 1; i >= 0; i--)
        {
            Project project = ValuesList[i];

            if (project == null || !project.IsProjectActive)
            {
                ValuesList.RemoveAt(i);
            }
        }

        RecalculateRectSize();
    }

    protected override void SortValues(List<Project> valuesToSort, int sortColumn, bool ascending = false)
    {
        SortAscending = ascending;

        // A column outside 0 to 3 leaves the list unsorted.
        switch (sortColumn)
        {
            case 0:
		        valuesToSort.Sort(SortByName);
                break;

            case 1:
		        valuesToSort.Sort(SortByMoney);
                break;

            case 2:
		        valuesToSort.Sort(SortByAP);
                break;

            case 3:
		        valuesToSort.Sort(SortByResources);
                break;

        }
    }

	private int SortByName(Project firstPlayer, Project nextPlayer)
	{
		string firstName = firstPlayer.DisplayName;
		string nextName = nextPlayer.DisplayName;

		return CompareString(firstName, nextName);
	}

	private int SortByMoney(Project firstPlayer, Project nextPlayer)
	{
		int firstMoney = firstPlayer.CurrentMaintenanceMoney;
		int nextMoney = nextPlayer.CurrentMaintenanceMoney;

		return CompareInt(firstMoney, nextMoney);
	}

	private int SortByAP(Project firstPlayer, Project nextPlayer)
	{
		int firstAP = firstPlayer.CurrentMaintenanceAP;
		int nextAP = nextPlayer.CurrentMaintenanceAP;

		return CompareInt(firstAP, nextAP);
	}

	private int SortByResources(Project firstPlayer, Project nextPlayer)
	{
		// Resource cost is evaluated against the player cached at initialization.
		int firstResources = firstPlayer.GetProjectResourcesCost(player);
		int nextResources = nextPlayer.GetProjectResourcesCost(player);

		return CompareInt(firstResources, nextResources);
	}
}
