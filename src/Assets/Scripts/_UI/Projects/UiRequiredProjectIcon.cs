using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// manages different views that depend on a constrained that is tied to a project
/// </summary>
public class UiRequiredProjectIcon : UiBasicView
{
    //-----------------------------------------------------------------------------
    // Variables
    //-----------------------------------------------------------------------------

    #region Variables

    [SerializeField]
    private Image projectIcon;
    [SerializeField]
    private GameObject missingBackground;
    [SerializeField]
    private GameObject forbiddenIcon;
    private Project currentProject;
    [SerializeField]
    private string projectIsForbiddenKey = "PROJECT_IS_FORBIDDEN";
    #endregion Variables

    //-----------------------------------------------------------------------------
    // Properties
    //-----------------------------------------------------------------------------

    #region Properties

    public Project CurrentProject
    {
        get
        {
            return this.currentProject;
        }
        set
        {
            this.currentProject = value;
            LoadProject(this.currentProject);
        }
    }

    public bool SetForbidden
    {
        set
        {
            this.forbiddenIcon.SetActive(value);
        }
    }

    public bool SetIsMissing
    {
        set
        {
            if (this.missingBackground != null && this.missingBackground.activeSelf != value)
            {
                this.missingBackground.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Project name that is showed in tooltip
    /// </summary>
    public string TextToShow { get; set; }
    #endregion Properties

    /// <summary>
    /// Updates GUI with icon of current project
    /// </summary>
    /// <param name="project"></param>
    public void LoadProject(Project project)
    {
        this.currentProject = project;
        this.projectIcon.sprite = project.IconSprite;
        TextToShow = project.Definition.displayName;
    }

    /// <summary>
    /// Assigned to component's button OnClick event.
    /// Open the projects window with the current project selected
    /// </summary>
    public void OnClickAction()
    {
        if (CurrentProject != null)
        {
            UnityUiRoot root = UnityUiRoot.Instance;
            root.ProjectsWindow.ShowProject(CurrentProject.Definition.name);
        }
    }

    protected override bool SetupTooltip()
    {
        this.CurrTooltip.Clear();
        this.CurrTooltip.SetLine(string.Empty, null);

        // show project name and "Forbidden" if required project is forbidden
        if (this.forbiddenIcon != null && this.forbiddenIcon.activeSelf)
        {
            string value = LanguageManager.Instance.GetValue(this.projectIsForbiddenKey);
            this.CurrTooltip.AddLine(string.Format(value, TextToShow), null, false);
        }
        else
        {
            // show just project name
            this.CurrTooltip.AddLine(TextToShow, null, false);
        }

        return true;
    }
}
