/*
 * Shows one project's icon and localized display name; assigning CurrentProject stores it and
 * refreshes both widgets at once, while a null project leaves the previous icon and text on
 * screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMissingProjectView : MonoBehaviour
{
    [SerializeField] private Text projectName;
    [SerializeField] private Image projectIcon;

    private Project currentProject;

    public Project CurrentProject
    {
        get
        {
            return currentProject;
        }
        set
        {
            currentProject = value;
            UpdateView();
        }
    }

    public void UpdateView()
    {
        if (CurrentProject != null)
        {
            projectIcon.sprite = CurrentProject.IconSprite;
            projectName.text = LanguageManager.Instance.GetValue(CurrentProject.DisplayName);
        }
    }
}
