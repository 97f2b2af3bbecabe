/*
 * Keeps a list of industry profile views in step with the world economy's industry levels, and
 * connects them to a projects window. At run time LoadViews takes the economy from the global
 * manager and drops null entries. It then feeds each view the industry level that matches its type
 * and, when a window is given, subscribes the view to click and program-change events. In the
 * editor, LoadIndustryProfilesInEditor takes the economy from the serialized scenario instead. It
 * then removes views whose type has no level and instantiates one view from the prefab for each
 * level type still missing. Both paths store the economy in the private Economy property, which
 * LoadPrefabs reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UiIndustryProfileViewLoader : MonoBehaviour
{
    [SerializeField]
    private Scenario scenario;
    [SerializeField]
    private UiIndustryProfileView viewPrefab;
    [SerializeField]
    private List<UiIndustryProfileView> viewsList = new List<UiIndustryProfileView>();

    private event Action OnGroupVisible;

    public UiProjectCategoryToggle CategoryToggle { get; set; }

    public List<UiIndustryProfileView> ViewsList
    {
        get { return viewsList; }
    }

    private WorldEconomy Economy { get; set; }

    public void LoadViews(UiProjectsWindow projectsWindow = null)
    {
        if ((GlobalManager.Instance == null) || (GlobalManager.Instance.economy == null))
        {
            return;
        }

        Economy = GlobalManager.Instance.economy;
        PlayerPrograms programs = GlobalManager.Instance.Player.Programs;

        // Walks backwards so RemoveAt on a null entry does not shift the indices still to be
        // visited.
        for (int i = ViewsList.Count - 1; i >= 0; i--)
        {
            UiIndustryProfileView industryView = ViewsList[i];
            if (industryView == null)
            {
                ViewsList.RemoveAt(i);
                continue;
            }

            industryView.IsOnFullscreen = true;
            // A view whose type has no level in the economy stays in the list but is left
            // unloaded.
            IndustryLevel industryLevel = Economy.GetIndustryLevel(industryView.IndustryLevelType);
            if (industryLevel == null)
            {
                continue;
            }

            industryView.LoadIndustryLevel(industryLevel);

            if (projectsWindow != null)
            {
                industryView.OnIndustryProfileViewClick += projectsWindow.LoadIndustryProfileDetails;
                // Removing before adding keeps ProgramStateChange subscribed once, however often
                // LoadViews runs with a window.
                programs.OnProgramChange -= industryView.ProgramStateChange;
                programs.OnProgramChange += industryView.ProgramStateChange;
            }
        }
    }

    public void LoadIndustryProfilesInEditor()
    {
        if (!this.LoadReferences())
        {
            return;
        }

        this.LoadPrefabs();
    }

    private void LoadPrefabs()
    {
        if (Economy == null)
        {
            return;
        }

        List<IndustryLevel> industryLevelsList = Economy.industryLeveles;
        // Removal runs before creation, so the lookups in CreateMissingViews only see views that
        // survived.
        this.RemoveViewsOtherThan(industryLevelsList);
        this.CreateMissingViews(industryLevelsList);
    }

    private void CreateMissingViews(List<IndustryLevel> industryLevelsList)
    {
        if ((industryLevelsList == null) || (industryLevelsList.Count == 0) || (viewPrefab == null))
        {
            return;
        }

        for (int i = 0; i < industryLevelsList.Count; i++)
        {
            IndustryLevel industryLevel = industryLevelsList[i];
            if (industryLevel == null)
            {
                continue;
            }

            IndustryLevel.Type levelType = industryLevel.type;
            // Matching is by level type, so several levels sharing one type produce a single view.
            UiIndustryProfileView industryView = ViewsList.Find(obj => obj.IndustryLevelType == levelType);
            if (industryView == null)
            {
                industryView = Instantiate(viewPrefab);
                industryView.transform.SetParent(this.transform);
                industryView.IndustryLevelType = levelType;
                // Appends the level id in parentheses to the instantiated object's name.
                industryView.name = string.Format("{0} ({1})", industryView.name, industryLevel.id);
                ViewsList.Add(industryView);
            }
        }
    }

    private void RemoveViewsOtherThan(List<IndustryLevel> industryLevelsList)
    {
        // A null or empty level list matches no view.
        bool isEmptyList = (industryLevelsList == null) || (industryLevelsList.Count == 0);

        for (int i = ViewsList.Count - 1; i >= 0; i--)
        {
            UiIndustryProfileView view = ViewsList[i];
            if ((view != null) && !isEmptyList)
            {
                IndustryLevel.Type viewIndustryType = view.IndustryLevelType;
                IndustryLevel industryLevel = industryLevelsList.Find(obj => obj.type == viewIndustryType);
                if (industryLevel == null)
                {
                    // Unparenting first takes the view out of this transform's children at once,
                    // because Unity's Destroy only takes effect later in the frame.
                    view.transform.SetParent(null);
                    Destroy(view.gameObject);
                    ViewsList.RemoveAt(i);
                }
            }
            else
            {
                // Null entries, and every entry when the level list is null or empty, are removed
                // from the list only; their objects are not destroyed here.
                ViewsList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Logs a warning and returns false when the scenario, its world economy object or that
    /// object's WorldEconomy component is missing; on success Economy is set.
    /// </summary>
    private bool LoadReferences()
    {
        if (scenario == null)
        {
            Debug.LogWarningFormat("scenario not set in {0} (UiIndustryProfileViewLoader)", this.name);
            return false;
        }
        if (scenario.WorldEconomy == null)
        {
            Debug.LogWarningFormat("economy not set in scenario {0} (UiIndustryProfileViewLoader)", scenario.name);
            return false;
        }

        Economy = scenario.WorldEconomy.GetComponent<WorldEconomy>();
        if (Economy == null)
        {
            Debug.LogWarningFormat("economy not set in scenario {0} (UiIndustryProfileViewLoader)", scenario.name);
            return false;
        }

        return true;
    }
}
