/*
 * Builds and keeps the project views for one category, both in the editor and at runtime. In the
 * editor, LoadCategoryInEditor gets the projects asset from the scenario and finds the category
 * whose name equals CategoryId. It then walks the definition tree recursively, creating a view for
 * each definition and an arrow from each parent view to each new child. The serialized viewsList
 * is the lasting record, and ViewsDictionary is an id lookup rebuilt from it by ReloadDictionary,
 * which the replace methods and LoadProjectViews call first. At runtime LoadProjectViews binds
 * each view to the player's project and subscribes it to an event raised on enable or by Refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generic helper, used to load all the project templates for each category and place them correctly (onscreen)
/// </summary>
public class UiProjectCategoryLoader : MonoBehaviour
{
    /// <summary>
    /// Source of the projects asset; LoadReferences reads it.
    /// </summary>
    [SerializeField]
    private Scenario scenario;

    /// <summary>
    /// Instantiated for every view that is created or replaced; the result is cast straight to
    /// UiSingleProjectView.
    /// </summary>
    [SerializeField]
    private UiSingleProjectView viewPrefab;

    /// <summary>
    /// Instantiated for each parent-to-child arrow and for each arrow that ReplaceArrowPrefabs
    /// swaps.
    /// </summary>
    [SerializeField]
    private UiProjectConnection projectConnectionPrefab;

    /// <summary>
    /// Compared with NationalProjects.name in LoadEditor and ClearMissingDefinitions to pick this
    /// loader's category.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private string categoryId;

    /// <summary>
    /// When non-empty, ReplaceArrowPrefabs and ReplacePrefabsArrowBased act only on these arrows;
    /// when empty, they act on every UiProjectConnection under this object.
    /// </summary>
    [SerializeField]
    [Tooltip("List of objects to replace with new prefabs [works only with \"Replace arrow prefabs\" and \"Replace prefabs (ONLY WITH ARROWS)\"]")]
    private List<UiProjectConnection> arrowsWithObjectsToReplace = new List<UiProjectConnection>();

    /// <summary>
    /// When non-empty, ReplacePrefabsIgnoreArrows replaces only these views, skipping any that no
    /// registered position refers to; when empty, it replaces every registered view.
    /// </summary>
    [SerializeField]
    [Tooltip("List of objects to replace with new prefabs [works only with \"Replace prefabs (IGNORE ARROWS)\"]")]
    private List<UiSingleProjectView> objectsWithoutArrowsToReplace = new List<UiSingleProjectView>();

    /// <summary>
    /// Serialized list of id-to-view pairs. It may hold the same id twice, in which case
    /// ReloadDictionary keeps the first.
    /// </summary>
    [SerializeField]
    private List<UiProjectPosition> viewsList = new List<UiProjectPosition>();

    /// <summary>
    /// Vertical step between siblings in CreateAndUpdateViews: root definition i is placed at y =
    /// -i * verticalOffset, so with 20 the third root (i = 2) sits at y = -40.
    /// </summary>
    [SerializeField]
    private float verticalOffset = 20f;

    /// <summary>
    /// Horizontal indent of a child from its parent: child i of a parent at (x, y) goes to (x + 20,
    /// y - 20 * i), so the first child shares its parent's row.
    /// </summary>
    [SerializeField]
    private float horizontalOffset = 20f;

    #region // properties ----------------------------
    //----------------------------------------------//


    public List<UiProjectConnection> ArrowsWithObjectsToReplace { get { return arrowsWithObjectsToReplace; } }
    public List<UiSingleProjectView> ObjectsWithoutArrowsToReplace { get { return objectsWithoutArrowsToReplace; } }


    /// <summary>
    /// Stays null until ReloadDictionary runs (CreateAndUpdateViews calls it when null);
    /// GetDefinitionById and AddDefinitionToList need it built.
    /// </summary>
    public Dictionary<string, UiProjectPosition> ViewsDictionary { get; private set; }

    /// <summary>
    /// Set only by LoadReferences, and may be left null when the scenario has no asset.
    /// </summary>
    public ProjectsDataBase ProjectsAsset { get; private set; }

    public List<UiProjectPosition> ViewsList
    {
        get { return viewsList; }
    }


    /// <summary>
    /// Attached category toggle.
    /// </summary>
    public UiProjectCategoryToggle CategoryToggle { get; set; }

    public string CategoryId
    {
        get { return categoryId; }
        set { categoryId = value; }
    }

    #endregion
    /// <summary>
    /// Loads editor.
    /// </summary>
    public void LoadCategoryInEditor()
    {
        // Resolves the asset lazily. If LoadReferences fails it only logs a warning, and no views
        // are built.
        if (ProjectsAsset == null)
        {
            LoadReferences();
        }

        if (ProjectsAsset != null)
        {
            LoadEditor();
        }
    }
    /// <summary>
    /// Replaces the arrow prefabs.
    /// </summary>
    public void ReplaceArrowPrefabs()
    {
        // Each old arrow's endpoints, anchors and shape settings are copied onto a fresh prefab
        // instance, and then the old arrow is destroyed, so the connection keeps its layout under
        // the new prefab.
        ReloadDictionary();

        // copy array
        UiProjectConnection[] arrows = ArrowsWithObjectsToReplace.Count > 0 ? ArrowsWithObjectsToReplace.ToArray() : GetComponentsInChildren<UiProjectConnection>();

        for(int i = 0; i < arrows.Length; i++)
        {
            UiProjectConnection arrow = arrows[i];

            UiProjectConnection newConnection = (UiProjectConnection)Instantiate(projectConnectionPrefab);
            newConnection.transform.SetParent(this.transform);
            // First sibling is drawn first in Unity UI, which keeps the arrow behind the project
            // views.
            newConnection.transform.SetAsFirstSibling();

            newConnection.StartPosition = arrow.StartPosition;
            newConnection.StartAnchorPoint = arrow.StartAnchorPoint;
            newConnection.StartAnchor = arrow.StartAnchor;

            newConnection.EndPosition = arrow.EndPosition;
            newConnection.EndAnchorPoint = arrow.EndAnchorPoint;
            newConnection.EndAnchor = arrow.EndAnchor;

            newConnection.Horizontal = arrow.Horizontal;
            newConnection.PivotPoint = arrow.PivotPoint;
            newConnection.ForceStraightLine = arrow.ForceStraightLine;

            arrow.transform.SetParent(null);
            DestroyImmediate(arrow.gameObject);
        }
    }
    /// <summary>
    /// Replaces the prefabs ignoring arrows.
    /// </summary>
    public void ReplacePrefabsIgnoreArrows()
    {
        ReloadDictionary();

        // Anchor (0, 1) pins the new view to the parent's top-left corner, the same anchoring that
        // CreateAndUpdateViews gives new views.
        Vector2 anchorPosition = new Vector2(0f, 1f);

        if (ObjectsWithoutArrowsToReplace.Count > 0)
        {
            // Copied to a list so the listed views can be matched by reference against registered
            // positions.
            List<UiProjectPosition> positionsList = new List<UiProjectPosition>(ViewsDictionary.Values);

            for(int i = 0; i < ObjectsWithoutArrowsToReplace.Count; i++)
            {
                UiSingleProjectView projectView = ObjectsWithoutArrowsToReplace[i];
                
                if (projectView == null)
                {
                    continue;
                }

                UiProjectPosition position = positionsList.Find(obj => obj.ProjectView == projectView);

                if (position == null)
                {
                    continue;
                }

                // Each matched position gets its view swapped in place; arrows are not retargeted.
                ReplacePrefabIgnoreArrow(position, anchorPosition);
            }
        }
        else
        {
            // With no explicit list, every registered position is processed.
            foreach (UiProjectPosition projectPosition in ViewsDictionary.Values)
            {
                ReplacePrefabIgnoreArrow(projectPosition, anchorPosition);
            }
        }
    }
    /// <summary>
    /// Replaces the prefab ignore arrow.
    /// </summary>
    /// <param name="projectPosition">Project position.</param>
    /// <param name="anchorPosition">Anchor position.</param>
    private void ReplacePrefabIgnoreArrow(UiProjectPosition projectPosition, Vector2 anchorPosition)
    {
        // Copies the old view's local position and name onto a fresh prefab instance, destroys the
        // old view and repoints the position to the new one. A position without a view is left
        // untouched.
        UiSingleProjectView oldProject = projectPosition.ProjectView;

        if (oldProject == null)
        {
            return;
        }

        UiSingleProjectView newProject = (UiSingleProjectView)Instantiate(viewPrefab);
        newProject.transform.SetParent(this.transform);

        // Anchor point
        RectTransform rect = newProject.GetComponent<RectTransform>();

        if (rect != null)
        {
            rect.anchorMin = anchorPosition;
            rect.anchorMax = anchorPosition;
        }

        newProject.transform.localPosition = oldProject.transform.localPosition;
        newProject.name = oldProject.name;

        // move the project view down
        newProject.transform.SetAsFirstSibling();

        // Every view made by the replace methods is set to fullscreen mode, as LoadProjectViews
        // does at runtime.
        newProject.IsOnFullscreenMode = true;

        // delete old
        oldProject.transform.SetParent(null);
        DestroyImmediate(oldProject.gameObject);

        // set new reference
        projectPosition.ProjectView = newProject;
    }
    /// <summary>
    /// Replaces the prefabs arrow based.
    /// </summary>
    public void ReplacePrefabsArrowBased()
    {
        // Runs in two passes. First, every arrow endpoint is mapped to a replacement view, created
        // on first use and remembered in replaceDictionary. Second, each position whose view was
        // replaced is repointed and the old view destroyed. Old views must still exist during the
        // first pass because GetReplacedPrefab looks them up from arrow endpoints. Views that no
        // arrow touches stay as they are. The final LoadCategoryInEditor reloads definitions into
        // the new views.
        ReloadDictionary();

        // copy array
        UiProjectConnection[] arrows = ArrowsWithObjectsToReplace.Count > 0 ? ArrowsWithObjectsToReplace.ToArray() : GetComponentsInChildren<UiProjectConnection>();

        // Maps each old view to its replacement.
        Dictionary<UiSingleProjectView, UiSingleProjectView> replaceDictionary = new Dictionary<UiSingleProjectView, UiSingleProjectView>();

        // iterate over arrow objects to get replace views
        for(int i = 0; i < arrows.Length; i++)
        {
            UiProjectConnection arrow = arrows[i];

            arrow.StartPosition = GetReplacedPrefab(arrow.StartPosition, replaceDictionary);
            arrow.EndPosition = GetReplacedPrefab(arrow.EndPosition, replaceDictionary);
        }

        // iterate over dictionary to replace views
        foreach (UiProjectPosition projectPosition in ViewsDictionary.Values)
        {
            UiSingleProjectView projectView = projectPosition.ProjectView;

            if (projectView == null)
            {
                continue;
            }

            UiSingleProjectView replaceValue = null;

            // Views that no arrow endpoint reached have no entry, so they stay in place.
            replaceDictionary.TryGetValue(projectView, out replaceValue);

            if (replaceValue != null)
            {
                projectPosition.ProjectView = replaceValue;
                
                projectView.transform.SetParent(null);
                DestroyImmediate(projectView.gameObject);
            }
        }

        // reset editor
        LoadCategoryInEditor();
    }
    /// <summary>
    /// Gets the replaced prefab.
    /// </summary>
    /// <returns>The replaced prefab.</returns>
    /// <param name="oldTransform">Old transform.</param>
    /// <param name="replaceDictionary">Replace dictionary.</param>
    private RectTransform GetReplacedPrefab(RectTransform oldTransform, Dictionary<UiSingleProjectView, UiSingleProjectView> replaceDictionary)
    {
        // A missing endpoint stays null.
        if (oldTransform == null)
        {
            return null;
        }

        // The endpoint may be any transform inside a view, so the owning view is found by
        // searching upward.
        UiSingleProjectView oldProjectView = oldTransform.GetComponentInParent<UiSingleProjectView>();

        if (oldProjectView == null)
        {
            return null;
        }

        UiSingleProjectView newProjectView = null;
        replaceDictionary.TryGetValue(oldProjectView, out newProjectView);

        // Reuses a replacement that already exists. For arrows A→B and A→C, the first arrow
        // creates A' and B', and the second maps A to A' and creates only C'.
        if (newProjectView != null)
        {
            return newProjectView.MainPanel;
        }

        // The endpoint already belongs to a replacement, so it is kept as is rather than replaced
        // a second time.
        if (replaceDictionary.ContainsValue(oldProjectView))
        {
            return oldProjectView.MainPanel;
        }

        // if it doesn't contain it, instantiate it

        Vector2 anchorPosition = new Vector2(0f, 1f);

        // Same construction as ReplacePrefabIgnoreArrow: top-left anchor, copied position and
        // name, placed first among siblings, fullscreen mode.
        newProjectView = (UiSingleProjectView)Instantiate(viewPrefab);
        newProjectView.transform.SetParent(this.transform);

        // Anchor point
        RectTransform rect = newProjectView.GetComponent<RectTransform>();

        if (rect != null)
        {
            rect.anchorMin = anchorPosition;
            rect.anchorMax = anchorPosition;
        }

        newProjectView.transform.localPosition = oldProjectView.transform.localPosition;
        newProjectView.name = oldProjectView.name;

        // move the project view down
        newProjectView.transform.SetAsFirstSibling();

        newProjectView.IsOnFullscreenMode = true;

        // set new reference
        replaceDictionary.Add(oldProjectView, newProjectView);

        // The arrow is pointed at the new view's main panel.
        return newProjectView.MainPanel;

    }

    #region // PROJECT LOAD   ----------------------------
    //----------------------------------------------//

    /// <summary>
    /// Loads the references.
    /// </summary>
    /// <returns><c>true</c>, if references was loaded, <c>false</c> otherwise.</returns>
    public bool LoadReferences()
    {
        // Returns false with a warning when the scenario or its asset is missing; ProjectsAsset
        // can then be left null.
        if (scenario == null)
        {
            Debug.LogWarning("Scenario not set");
            return false;
        }

        ProjectsAsset = scenario.projectsAsset;

        if (ProjectsAsset == null)
        {
            Debug.LogWarning("Projects in scenario not set");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Find definition using id
    /// </summary>
    /// <param name="projectId"></param>
    /// <returns></returns>
    public UiProjectPosition GetDefinitionById(string projectId)
    {
        UiProjectPosition position = null;
        // Returns null for an unknown id.
        ViewsDictionary.TryGetValue(projectId, out position);

        return position;
    }

    /// <summary>
    /// Adds the definition to list.
    /// </summary>
    /// <param name="definition">Definition.</param>
    public void AddDefinitionToList(UiProjectPosition definition)
    {
        // Callers pass a position whose ProjectId is not yet in ViewsDictionary, because
        // Dictionary.Add throws on a repeated key. CreateAndUpdateViews calls this only after a
        // lookup miss.
        if (!viewsList.Contains(definition))
        {
            viewsList.Add(definition);

            // aadd to dictionary
            ViewsDictionary.Add(definition.ProjectId, definition);
        }
    }

    #endregion

    #region // LOAD   ----------------------------
    //----------------------------------------------//

    /// <summary>
    /// Loads the project views.
    /// </summary>
    public void LoadProjectViews(UiProjectsWindow window = null)
    {
        // Needs GlobalManager.Instance.Player to exist. Each position with a view is looked up
        // among the player's programs by its id.
        GlobalPlayer globalPalyer = GlobalManager.Instance.Player;
        PlayerPrograms programs = globalPalyer.Programs;

        // rebuild the dictionary
        ReloadDictionary();

        for(int i = 0; i < ViewsList.Count; i++)
        {
            UiProjectPosition position = ViewsList[i];

            if (position == null)
            {
                continue;
            }

            UiSingleProjectView view = position.ProjectView;

            if (view == null)
            {
                continue;
            }

            // search in the player
            Project project = programs.GetProject(position.ProjectId);

            // A view found here is loaded with the live project and subscribed to project changes
            // and to OnGroupVisible. If no project is found, only a warning is logged and the view
            // keeps what it had.
            if (project != null)
            {
                view.IsOnFullscreenMode = true;
                view.LoadProject(project);

                // ref to refresh
                programs.OnProjectChange += view.OnProjectChange;
                OnGroupVisible += view.UpdateMe;
                OnGroupVisible += view.GUIUpdate;

                // The window is optional; without it, clicks on a view open no details.
                if (window != null)
                {
                    // display the window with a new project
                    view.OnProjectClick += window.LoadProjectDetails;
                }

            }
            else
            {
                Debug.LogWarningFormat("[Fullscreen Projects Window] could not find project with id [{0}]", position.ProjectId);
            }
        }

    }

    /// <summary>
    /// Raised by OnEnable and Refresh so that every view bound in LoadProjectViews updates itself.
    /// </summary>
    private event Action OnGroupVisible;

    /// <summary>
    /// Reloads the dictionary.
    /// </summary>
    public void ReloadDictionary()
    {
        // Built fresh on each call, so it reflects the current viewsList.
        this.ViewsDictionary = new Dictionary<string,UiProjectPosition>();

        foreach(UiProjectPosition position in viewsList)
        {
            // The first entry for an id wins: a list [A1, B, A2] gives a dictionary holding A1 and
            // B.
            if (!ViewsDictionary.ContainsKey(position.ProjectId))
            {
                ViewsDictionary.Add(position.ProjectId, position);
            }
        }
    }

    /// <summary>
    /// Clears the loader.
    /// </summary>
    public void ClearLoader()
    {
        if (ViewsDictionary != null)
        {
            ViewsDictionary.Clear();
        }

        if (ViewsList != null)
        {
            ViewsList.Clear();
        }

        // The count is fixed up front, and GetChild(0) is used each time because detaching a child
        // shifts the rest down by one.
        int childCount = transform.childCount;

        for(int i = 0; i < childCount; i++)
        {
            Transform transformChild = transform.GetChild(0);
            transformChild.SetParent(null);
            GameObject child = transformChild.gameObject;

            DestroyImmediate(child);
        }
    }

    /// <summary>
    /// Clears missing definitions.
    /// </summary>
    public void ClearMissingDefinitions()
    {
        // Needs ProjectsAsset to be loaded already, through LoadReferences or
        // LoadCategoryInEditor.
        List<NationalProjects> projects = ProjectsAsset.NationalProjects.ProjetCategories;

        NationalProjects nationalProject = projects.Find(current => current.name == CategoryId);

        if (nationalProject == null)
        {
            Debug.LogError(string.Format("Category {0} not found", CategoryId));

            return;
        }

        // clear all the unsued views
        for (int i = ViewsList.Count - 1; i >= 0; i--)
        {
            // get current item
            UiProjectPosition currentPosition = ViewsList[i];
            // The loop runs backward so RemoveAt does not skip the next entry. An entry is dropped
            // when its view is gone, or when the category no longer has its id, in which case its
            // view is destroyed too.
            UiSingleProjectView currentView = currentPosition.ProjectView;
            bool isMissing = currentView == null;
            
            if (!isMissing)
            {
                // eliminate if the definition doesn't exits
                ProjectDefinition definition = nationalProject.FindDefinition(currentPosition.ProjectId);
                isMissing = definition == null;

                if (isMissing)
                {
                    // destroy view
                    GameObject currentObject = currentView.gameObject;
                    currentObject.transform.SetParent(null);
                    DestroyImmediate(currentObject);
                }
            }

            if (isMissing)
            {
                // remove from the list
                ViewsList.RemoveAt(i);

                // remove from dictionary
                if (ViewsDictionary != null)
                {
                    // The dictionary may never have been built, hence the null check.
                    ViewsDictionary.Remove(currentPosition.ProjectId);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Logs an error and builds nothing when no category name equals CategoryId.
    /// </summary>
    private void LoadEditor()
    {
        List<NationalProjects> projects = ProjectsAsset.NationalProjects.ProjetCategories;

        NationalProjects nationalProject = projects.Find(current => current.name == CategoryId);

        if (nationalProject == null)
        {
            Debug.LogError(string.Format("Category {0} not found", CategoryId));
            return;
        }

        CreateAndUpdateViews(nationalProject);

    }

    private void CreateAndUpdateViews(NationalProjects category)
    {
        // Top-level definitions have no parent, so they get no arrow.
        CreateAndUpdateViews(category.definitions, null);
    }

    /// <summary>
    /// Depth-first and recursive. A definition whose name is already in ViewsDictionary keeps its
    /// view and position and is only reloaded. A new one gets a view, is registered, and, when it
    /// has a parent, gets an arrow and a position relative to that parent.
    /// </summary>
    private void CreateAndUpdateViews(List<ProjectDefinition> definitionsList, UiProjectPosition parentView = null)
    {

        if (ViewsDictionary == null)
        {
            ReloadDictionary();
        }

        Vector2 anchorPosition = new Vector2(0f, 1f);


        for(int i = 0; i < definitionsList.Count; i++)
        {
            ProjectDefinition definition = definitionsList[i];

            // check if the definition exists
            UiProjectPosition currentPosition = null;

            // The definition name serves as the project id.
            ViewsDictionary.TryGetValue(definition.name, out currentPosition);

            if (currentPosition == null)
            {               
                // create a new view
                currentPosition = new UiProjectPosition();
                currentPosition.ProjectId = definition.name;

                // crecate a view
                UiSingleProjectView view = (UiSingleProjectView)Instantiate(viewPrefab);
                view.transform.SetParent(this.transform);

                RectTransform rect = view.GetComponent<RectTransform>();

                if (rect != null)
                {
                    rect.anchorMin = anchorPosition;
                    rect.anchorMax = anchorPosition;
                }

                view.transform.localPosition = Vector3.zero;
                currentPosition.ProjectView = view;
                view.name = currentPosition.ProjectId;

                // save in the dictionary
                AddDefinitionToList(currentPosition);
                
                // create the connection if the parent view is present
                if (parentView != null)
                {
                    UiProjectConnection projectConnection = (UiProjectConnection)Instantiate(projectConnectionPrefab);
                    projectConnection.transform.SetParent(this.transform);

                    // the arrow start and end positions
                    projectConnection.StartPosition = parentView.ProjectView.MainPanel;
                    // The arrow runs from the parent's main panel to the child's main panel.
                    projectConnection.EndPosition = view.MainPanel;

                    // set view position
                    view.transform.localPosition = parentView.ProjectView.transform.localPosition
                        + Vector3.right * horizontalOffset + Vector3.down * verticalOffset * i;
                }
                else
                {
                    // Root views stack downward from the top-left anchor.
                    view.transform.localPosition = Vector3.down * i * verticalOffset;
                }
            }

            // load the project definition into the view
            currentPosition.ProjectView.LoadProject(definition);

            // add children if any
            CreateAndUpdateViews(definition.list, currentPosition);
        }
    }

    /// <summary>
    /// Views refresh whenever this category object becomes active, for example when its toggle
    /// turns it on.
    /// </summary>
    private void OnEnable()
    {
        if (OnGroupVisible != null)
        {
            OnGroupVisible();
        }
    }

    /// <summary>
    /// Refresh this instance.
    /// </summary>
    public void Refresh()
    {
        // Lets callers trigger the same refresh without reactivating the object.
        if (OnGroupVisible != null)
        {
            OnGroupVisible();
        }
    }
}
