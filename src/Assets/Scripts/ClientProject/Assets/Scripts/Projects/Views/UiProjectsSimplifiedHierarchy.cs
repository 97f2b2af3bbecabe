/*
 * A scrolling list of the project definitions in one category, narrowed by effect filters.
 * LoadCategory clears the list and walks the category's definition tree depth first. It adds a row
 * for each definition whose player project supports every active effect, then reapplies the last
 * sort. Filters change through the dropdown, which replaces the set with one effect or none, or
 * through AddFilter and RemoveFilter from filter toggles; each change reloads the category.
 * Project changes from the player's programs only refresh the rows already shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiProjectsSimplifiedHierarchy : UiScrollingView<UiProjectDefinitionContainer>
{
    [SerializeField]
    private Dropdown filtersTransform;
    [SerializeField]
    private List<ParameterProvider.ParameterMappingType> effectFilters;

    [SerializeField]
    private UiProjectsFilter filterPrefab;
    private List<UiProjectsFilter> filtersList = new List<UiProjectsFilter>();

    public NationalProjects CurrentCategory { get; set; }

    /// <summary>
    /// Row index handed to each new container. It is not reset in LoadCategory, so each reload
    /// continues numbering from where the last one stopped.
    /// </summary>
    private int projectIndex = 0;
    /// <summary>
    /// A value of -1 means no sort has been chosen yet, so loads keep the tree order.
    /// </summary>
    private int lastSortColumn = -1;


    public void LoadCategory(NationalProjects categoryToLoad)
    {
        if(categoryToLoad == null)
        {
            return;
        }
        // The category is remembered even when ValuesList is null, so a later ReloadCategory can
        // still fill it.
        CurrentCategory = categoryToLoad;

        if (ValuesList == null)
        {
            return;
        }
        ValuesList.Clear();

        foreach (ProjectDefinition p in CurrentCategory.definitions)
        {
            LoadProjects(p);
        }

        RefreshViews();
        // Reapplies the last column and direction, so a reload keeps the user's ordering.
        if (lastSortColumn >= 0)
        {
            SortValues(ValuesList, lastSortColumn, SortAscending);
        }
    }

    public void InitEvents()
    {
        PlayerPrograms provider = GlobalManager.Instance.Player.Programs;
        // Removing before adding keeps repeated InitEvents calls from subscribing the handler
        // twice.
        provider.OnProjectChange -= OnProjectChange;
        provider.OnProjectChange += OnProjectChange;
    }

    public void ReloadCategory()
    {
        if (CurrentCategory != null)
        {
            LoadCategory(CurrentCategory);
        }
    }

    protected override void SortValues(List<UiProjectDefinitionContainer> valuesToSort, int sortColumn, bool ascending)
    {
        SortAscending = ascending;
        lastSortColumn = sortColumn;
        // Column 0 sorts by name and column 1 by Position. Any other column leaves the order
        // unchanged but is still remembered for later reloads.
        switch (sortColumn)
        {
            case 0:
                valuesToSort.Sort(SortByName);
                break;
            case 1:
                valuesToSort.Sort(SortByStruct);
                break;
        }
    }

    private void OnProjectChange(Project project)
    {
        if (project == null || AvailableObjects == null)
        {
            return;
        }
        for (int i = 0; i < AvailableObjects.Count; i++)
        {
            IUiScrollingElement<UiProjectDefinitionContainer> view = AvailableObjects[i];
            // Only views bound to a row (non-negative Index) are reloaded. The changed project
            // itself is used only for the null check.
            if (view != null && view.Index >= 0)
            {
                view.LoadElement(null);
            }
        }
    }

    private void LoadProjects(ProjectDefinition projectDefinition)
    {
        if(projectDefinition == null)
        {
            return;
        }

        bool localizationCheck = true;
        // A definition with no player project is skipped along with its whole subtree, because the
        // recursion below is never reached.
        Project project = GlobalManager.Instance.Player.Programs.GetProject(projectDefinition.name);
        if(project == null)
        {
            return;
        }
        foreach(ParameterProvider.ParameterMappingType paramType in effectFilters)
        {
            if(!project.IsEffectAvailable(paramType))
            {
                localizationCheck = false;
                break;
            }
        }

        if (localizationCheck)
        {
            AddElement(new UiProjectDefinitionContainer(projectDefinition, projectIndex++));
        }

        // Children are still visited when their parent was filtered out, so a child can be listed
        // without its parent.
        foreach (ProjectDefinition subProject in projectDefinition.list)
        {
            LoadProjects(subProject);
        }

    }

    public void AddAvailableFilters(List<ProjectsFilterSettings> filterSettingsList)
    {
        if(filterSettingsList == null || filtersTransform == null)
        {
            return;
        }
        // Stored so OnFilterChange can map a dropdown index back to its settings.
        FiltersList = filterSettingsList;
        LanguageManager manager = LanguageManager.Instance;
        List<Dropdown.OptionData> optionsList = new List<Dropdown.OptionData>();
        foreach (ProjectsFilterSettings settings in filterSettingsList)
        {
            Dropdown.OptionData option = new Dropdown.OptionData(manager.GetValue(settings.FilterTextKey), settings.IconSprite);
            optionsList.Add(option);
        }
        if (optionsList.Count > 0)
        {
            filtersTransform.gameObject.SetActive(true);
            // Options and the listener are appended on every call, so calling this twice
            // duplicates both.
            filtersTransform.AddOptions(optionsList);
            filtersTransform.onValueChanged.AddListener(OnFilterChange);
        }
        else
        {
            filtersTransform.gameObject.SetActive(false);
        }
    }

    private List<ProjectsFilterSettings> FiltersList { get; set; }
    public void RemoveFilter(ParameterProvider.ParameterMappingType filterType)
    {
        // A reload runs even when the type was not in the list.
        effectFilters.Remove(filterType);
        ReloadCategory();
    }

    public void AddFilter(ParameterProvider.ParameterMappingType filterType)
    {
        // A duplicate filter is ignored and causes no reload.
        if (!effectFilters.Contains(filterType))
        {
            effectFilters.Add(filterType);
            ReloadCategory();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        ReloadCategory();
    }
    private void OnFilterChange(int filterIndex)
    {
        if(FiltersList == null)
        {
            return;
        }
        // The dropdown is single choice: it discards all toggle-added filters, and a NONE entry
        // leaves filtering off.
        effectFilters.Clear();
        // The index matches FiltersList only while the dropdown's options were added once, from
        // this same list.
        ProjectsFilterSettings settings = FiltersList[filterIndex];

        if (settings.EffectType != ParameterProvider.ParameterMappingType.NONE)
        {
            effectFilters.Add(settings.EffectType);
        }
        ReloadCategory();
    }

    private int SortByName(UiProjectDefinitionContainer firstDefinition, UiProjectDefinitionContainer secondDefinition)
    {
        string firstName = firstDefinition.ProjectName;
        string secondName = secondDefinition.ProjectName;
        return CompareString(firstName, secondName);
    }

	private int SortByStruct(UiProjectDefinitionContainer firstDefinition, UiProjectDefinitionContainer secondDefinition)
    {
        // Ordering by structure compares the containers' Position values.
        int firstStruct = firstDefinition.Position;
        int secondStruct = secondDefinition.Position;
        return CompareInt(firstStruct, secondStruct);
    }
}
