using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiProjectsMenuView : UiBasicView
{
    [SerializeField]
    private GameObject projectGroupPrefab;
    [SerializeField]
    private GameObject projectCategoryButtonPrefab; //projects categories
    [SerializeField]
    private GameObject industryViewObject;
    [SerializeField]
    private UiProjectCategoryButton industryCategoryButton;
    [SerializeField]
    private Transform categoryButtonsRegion;
    [SerializeField]
    private ToggleGroup toggleGroup;
    [SerializeField]
    private ScrollRect scrollRect;

    List<UiProjectsGroupView> groupViewsList = new List<UiProjectsGroupView>();

    readonly string debugLog = "Project assets in scenario {0} are not set (check field \"Project Asset\" in scenario setup)";

    protected override void Awake()
    {
        base.Awake();
        InitializeGUI();
    }

    /// <summary>
    /// Initialize GUI view.
    /// Загрузить категории.
    /// Для каждой категории создать кнопку категории.
    /// Для каждой категории создать сетку проектов.
    /// Сетка проектов выключена. 
    /// Кнопка категории активирует или деактивирует
    /// сетку проектов.
    /// </summary>
    private void InitializeGUI()
    {
        if (projectGroupPrefab == null)
        {
            return;
        }
        // UiProjectCategoryButton for industry is added as Prefab in the Inspector, but we need a reference to it.
        industryCategoryButton.ObjectToToggle = industryViewObject;

        groupViewsList.Clear();
        Scenario scenario = GlobalManager.Instance.Scenario;
        // load all available projects for current scenario
        ProjectsDataBase projectAsset = scenario.projectsAsset;
        string logString = string.Format(debugLog, scenario.scenarioName);
        if (!NullCheck.IsNull(projectAsset, logString))
        {
            //сортируем имеющиеся национальные проекты
            List<NationalProjects> sortedList = new List<NationalProjects>();
            foreach (NationalProjects nationalProjects in projectAsset.NationalProjects.ProjetCategories)
            {
                sortedList.Add(nationalProjects);
            }
            sortedList.Sort(NationalProjects.ProjectGroupCompare);
            for (int i = 0; i < sortedList.Count; i++)
            {
                NationalProjects projectsGroup = sortedList[i];

                // don't create projects that are marked as isHidden = true
                if (projectsGroup.isHidden)
                {
                    continue;
                }

                // create for each project category a button category
                UiProjectCategoryButton categoryButton = this.CreateCategoryButton(projectsGroup);

                // for each project category create a project group with all projects
                UiProjectsGroupView projectsGroupView = this.CreateProjectsGroup(projectsGroup);
                // hide prohject category by default
                projectsGroupView.gameObject.SetActive(false);
                categoryButton.ObjectToToggle = projectsGroupView.gameObject;
            }
        }
    }

    public override void UpdateMe()
    {
        foreach (UiProjectsGroupView projectsGroupView in groupViewsList)
        {
            projectsGroupView.UpdateMe();
        }
    }

    #region Private Methods

    /// <summary>
    /// Create category button
    /// </summary>
    /// <param name="currentGroup"></param>
    /// <returns></returns>
    private UiProjectCategoryButton CreateCategoryButton(NationalProjects currentGroup)
    {
        GameObject categoryButtonObject = Instantiate(projectCategoryButtonPrefab);
        categoryButtonObject.transform.SetParent(categoryButtonsRegion);
        UiProjectCategoryButton categoryButton = categoryButtonObject.GetComponent<UiProjectCategoryButton>();
        if (categoryButton != null)
        {
            categoryButton.ProjectCategory = currentGroup;
            categoryButton.CurrentToggle.group = toggleGroup;
        }
        return categoryButton;
    }

    /// <summary>
    /// Create project group view and assign all projects of this group
    /// </summary>
    /// <param name="currentGroup"></param>
    /// <returns></returns>
    private UiProjectsGroupView CreateProjectsGroup(NationalProjects currentGroup)
    {
        GameObject projectGroupObject = Instantiate(this.projectGroupPrefab);
        projectGroupObject.transform.SetParent(this.transform); //projects menu, projects window
        UiProjectsGroupView projectGroupView = projectGroupObject.GetComponent<UiProjectsGroupView>();
        if (projectGroupView != null)
        {
            projectGroupView.LoadProjects(currentGroup);
            groupViewsList.Add(projectGroupView);
        }
        return projectGroupView;
    }
    #endregion
}
