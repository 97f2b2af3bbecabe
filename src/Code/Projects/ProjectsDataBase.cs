/*
 * Unity component that keeps a reference to a NationalProjectsList asset, together with the UI
 * settings used to show projects full-screen. LoadAsset fetches the list from a Resources folder
 * by the name stored in assetSavePath, and ClearAsset unloads the current list and drops the
 * reference. Scenario.OnStart calls ClearAsset and then LoadAsset to swap in a fresh copy. Other
 * code reads the list and the settings through the properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ProjectsDataBase : MonoBehaviour
{
    [HideInInspector]
    public string assetSavePath;

    [HideInInspector]
    [SerializeField]
    private NationalProjectsList nationalProjects;
    public NationalProjectsList NationalProjects
    {
        get { return nationalProjects; }
        set { nationalProjects = value; }
    }

    [Header("Industry profile fullscreen settings")]
    [SerializeField]
    private UiIndustryProfileViewLoader industryProfileFullscreenView;
    public UiIndustryProfileViewLoader IndustryProfileFullscreenView
    {
        get => industryProfileFullscreenView;
    }


    [SerializeField]
    private Sprite industryProfileCategoryIcon;
    public Sprite IndustryProfileCategoryIcon
    {
        get => industryProfileCategoryIcon;
    }

    [SerializeField]
    private string industryProfileCategoryNameKey = "Industry profile";
    public string IndustryProfileCategoryNameKey
    {
        get => industryProfileCategoryNameKey;
    }

    [Header("Project categories fullscreen settings")]
    [SerializeField]
    private List<UiProjectCategoryLoader> fullscreenCategoriesToLoad = new List<UiProjectCategoryLoader>();
    public List<UiProjectCategoryLoader> FullscreenCategoriesToLoad
    {
        get => fullscreenCategoriesToLoad;
    }

    [Header("Project filters fullscreen settings")]
    [SerializeField]
    private List<ProjectsFilterSettings> projectsFiltersSettings = new List<ProjectsFilterSettings>();
    public List<ProjectsFilterSettings> ProjectsFiltersSettings
    {
        get => projectsFiltersSettings;
    }
    
    public ProjectDefinition SourceProjectDefinition
    {
        get;set;
    }

    /// <summary>
    /// Full project path of the asset file. For example, assetSavePath "Projects/Main" gives
    /// "Assets/Resources/Projects/Main.asset".
    /// </summary>
    private string SavePath
    {
        get
        {
            return "Assets/Resources/" + assetSavePath + ".asset";
        }
    }

    /// <summary>
    /// Resources.Load takes a path relative to a Resources folder with no extension, so the bare
    /// assetSavePath is used here rather than SavePath.
    /// </summary>
    private string LoadPath
    {
        get
        {
            return assetSavePath;
        }
    }

    public void CreateAsset()
    {
    }

    /// <summary>
    /// Unloads the list from memory and clears the reference. Any exception is logged rather than
    /// rethrown, so the caller carries on to the next step.
    /// </summary>
    public void ClearAsset()
    {
       
        try
        {
            Resources.UnloadAsset(NationalProjects);
            NationalProjects = null;
        }
        catch (NullReferenceException nullEc)
        {
            Debug.LogError("Resource load error " + nullEc.ToString());
        }
        catch (Exception et)
        {
            Debug.LogError("Resource load error " + et.ToString());
        }
    }

    /// <summary>
    /// The field is nulled first, so a load that throws leaves NationalProjects null instead of
    /// keeping the old list. The as cast also yields null when the found asset is not a
    /// NationalProjectsList.
    /// </summary>
    public void LoadAsset()
    {
      
        NationalProjects = null;
        try
        {
            NationalProjects = Resources.Load(LoadPath, typeof(NationalProjectsList)) as NationalProjectsList;
        }
        catch (NullReferenceException nullEc)
        {
            Debug.LogError("Resource load error " + nullEc.ToString());
        }
        catch (Exception et)
        {
            Debug.LogError("Resource load error " + et.ToString());
        }
    }

    public void AddCategory()
    {
    }

    public void Save()
    {
    }

   

    public ProjectDefinition AddNewObject(ProjectDefinition parent, NationalProjects category)
    {
        ProjectDefinition newProject = null;
        return newProject;
    }

   

}
