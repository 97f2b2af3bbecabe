/*
 * Builds the panel for one project group: it shows the group's localized name and icon, then
 * creates one view for each visible project definition, and child projects are nested under their
 * parent view. Every created view is subscribed to the human player's project-change event and
 * stored by project, so UpdateMe can refresh them all. Only top-level views subscribe to a private
 * event that OnEnable raises, so they refresh each time the group is shown. LoadProjects must run
 * first, or UpdateMe has nothing to update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiProjectsGroupView : UiBasicView
{

    #region Fields
    [SerializeField]
    private Text groupNameLabel;
    [SerializeField]
    private Image groupIcon;
    [SerializeField]
    private GameObject projectPrefab;
    [SerializeField]
    private Transform projectsArea;
    /// <summary>
    /// Keyed by Project, so Add throws if the same project is reached twice anywhere in the tree.
    /// </summary>
    private Dictionary<Project, UiSingleProjectView> projectViewsDictionary = new Dictionary<Project, UiSingleProjectView>();
    /// <summary>
    /// Holds UpdateMe of top-level views only, and is raised from OnEnable.
    /// </summary>
    private event Action OnGroupVisible;

    #endregion

    #region Methods

    public void LoadProjects(NationalProjects currentGroup)
    {
        // Without a prefab nothing is built, and the name and icon stay as they were.
        if (projectPrefab == null)
        {
            return;
        }
        projectViewsDictionary.Clear();

        groupNameLabel.text = LanguageManager.Instance.GetValue(currentGroup.interialName);
        groupIcon.sprite = currentGroup.groupSprite;

        List<ProjectDefinition> definitions = currentGroup.definitions;
        CreateProjects(definitions);
    }

    /// <summary>
    /// handler for button
    /// </summary>
    public void ToggleProjects()
    {
        // Flips the container's current state, so repeated clicks alternate between showing and
        // hiding.
        SetProjectsVisible(!projectsArea.gameObject.activeSelf);
    }

    public override void UpdateMe()
    {
        // Child views are in the dictionary too, so they are refreshed here as well as through
        // their parents.
        foreach (UiSingleProjectView projectView in projectViewsDictionary.Values)
        {
            projectView.GUIUpdate();
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// активирует родительский контейнер для проектов
    /// </summary>
    /// <param name="isVisible"></param>
    private void SetProjectsVisible(bool isVisible)
    {
        projectsArea.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// создает вьюхи и их подпроекты для проектов по списку
    /// </summary>
    /// <param name="projectsList"></param>
    /// <param name="parentView"></param>
    private void CreateProjects(List<ProjectDefinition> projectsList, UiSingleProjectView parentView = null)
    {
        PlayerPrograms playerProgramns = PlayerInfo.HumanPlayer.Programs;
        // Sorting a copy leaves the definition's own list in its original order.
        List<ProjectDefinition> sortedList = new List<ProjectDefinition>();
        //sort list
        foreach (ProjectDefinition projectDefinition in projectsList)
        {
            sortedList.Add(projectDefinition);
        }
        sortedList.Sort(ProjectDefinition.ProjectDefinitionCompare);

        for (int index = 0; index < sortedList.Count; index++)
        {
            ProjectDefinition projectDefinition = sortedList[index];

            // don't create projects that are marked as isHidden = true
            if (projectDefinition.isHidden)
            {
                // A hidden definition also drops its whole subtree, because the recursion only
                // runs for created views.
                continue;
            }

            GameObject projectObject = Instantiate(this.projectPrefab);
            projectObject.transform.SetParent(projectsArea);
            UiSingleProjectView projectView = projectObject.GetComponent<UiSingleProjectView>();
            if (projectView != null)
            {
                Project project = playerProgramns.GetProject(projectDefinition.Pid);
                projectView.LoadProject(project);
                projectViewsDictionary.Add(project, projectView);

                playerProgramns.OnProjectChange += projectView.OnProjectChange;

                if (parentView != null)
                {
                    parentView.ChildViews.Add(projectView);
                }
                else
                {
                    // add update method only to parent project, childs will be updated by "ChildViews" list
                    OnGroupVisible += projectView.UpdateMe;
                }

                // recursively create all child projects
                if (projectDefinition.HaveChild)
                {
                    // Children go into the same projectsArea; they are linked to the parent only
                    // through ChildViews.
                    this.CreateProjects(projectDefinition.list, projectView);
                }
                // call update for first GUI initialization
                projectView.UpdateMe();
            }
        }
    }
    #region Unity Methods

    private void OnEnable()
    {
        // The event is null when no top-level view was created.
        if (OnGroupVisible != null)
        {
            OnGroupVisible();
        }
    }

    #endregion

    #endregion

}
