/*
 * Shows one project as a clickable row. A click, when enabled, hides an optional window and opens
 * the projects window at that project's definition name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProjectSelector : MonoBehaviour {
  [SerializeField]
  private Text projectNameLabel;
  [SerializeField]
  private Image projectImageIcon;

  public Project CurrentProject { get; private set; }
  public UiBaseWindow WindowToHideOnClick { get; private set; }
  public bool ButtonActive { get; private set; }

  /// <summary>
  /// The window to hide is updated even on early return. Loading the same project again or a null
  /// project leaves ButtonActive, the icon and the label unchanged, so buttonEnable is then
  /// ignored.
  /// </summary>
  public void LoadProject(Project projectToLoad, UiBaseWindow windowToHide = null, bool buttonEnable = true) {
    WindowToHideOnClick = windowToHide;
    if (CurrentProject == projectToLoad || projectToLoad == null) {
      return;
    }

    CurrentProject = projectToLoad;
    ButtonActive = buttonEnable;

    if (projectImageIcon != null) {
      projectImageIcon.sprite = CurrentProject.IconSprite;
    }

    if (projectNameLabel != null) {
      projectNameLabel.text = CurrentProject.DisplayName;
    }
  }

  /// <summary>
  /// Sets the project and enables the click without touching the icon or name label.
  /// </summary>
  public void LoadProjectFromTask(Project projectToLoad, UiBaseWindow windowToHide) {
    CurrentProject = projectToLoad;
    WindowToHideOnClick = windowToHide;
    ButtonActive = true;
  }

  public void OnClick() {
    if (ButtonActive) {
      if (WindowToHideOnClick != null) {
        WindowToHideOnClick.HideWindow();
      }

      if (CurrentProject != null) {
        UnityUiRoot.Instance.ProjectsWindow.ShowProject(CurrentProject.Definition.name);
      }
    }
  }
}
