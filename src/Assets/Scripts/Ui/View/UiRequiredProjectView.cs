using UnityEngine;
using UnityEngine.UI;

public class UiRequiredProjectView : MonoBehaviour {
    [SerializeField]
    private Image projectIcon;
    [SerializeField]
    private Text projectName;
    [SerializeField]
    private GameObject projectNotInplementIndicator;
    private Project currentProject;

    #region Properties
    public Image ProjectIcon {
        get {
            return projectIcon;
        }

        set {
            projectIcon = value;
        }
    }

    public Text ProjectName {
        get {
            return projectName;
        }
    }

    public Project CurrentProject {
        get {
            return currentProject;
        }
    }
    #endregion
    #region Public Methods
    public void SetupProject(Project project, bool isCorrect, bool isForbiddenProject) {
        currentProject = project;
        if (currentProject == null) {
            projectIcon.sprite = null;
            projectName.text = string.Empty;
        } else {
            projectIcon.sprite = currentProject.IconSprite;
            projectName.text = currentProject.Definition.displayName;
        }

        if (isCorrect) {
            projectName.color = Color.white;
        } else
        {
            projectName.color = Color.red;
        }
        if (projectNotInplementIndicator != null) {
            projectNotInplementIndicator.SetActive(isForbiddenProject);
        }
    }
    #endregion
}
