/*
 * Displays a project's icon and localized name. Assigning CurrentProject updates both widgets, and
 * assigning null blanks them.
 */
using UnityEngine;

public class RequiredProjectView : MonoBehaviour
{
    [SerializeField]
    private UITexture projectIcon;

    [SerializeField]
    private UILabel projectName;

    private Project currentProject;

    public UITexture ProjectIcon
    {
        get
        {
            return projectIcon;
        }
        set
        {
            // Replaces the icon widget itself, so later project assignments write to the new
            // widget.
            projectIcon = value;
        }
    }

    public UILabel ProjectName
    {
        get
        {
            return projectName;
        }
    }

    public Project CurrentProject
    {
        get
        {
            return currentProject;
        }
        set
        {
            currentProject = value;
            if(currentProject == null)
            {
                projectIcon.mainTexture = null;
                projectName.text = string.Empty;
            }
            else
            {
                projectIcon.mainTexture = currentProject.Icon;
                // The display name is used as a key into the language manager rather than shown
                // directly.
                projectName.text = LanguageManager.Instance.GetValue(currentProject.DisplayName);
            }
        }
    }
}
