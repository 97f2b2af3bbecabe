/*
 * Lists the projects found in a given project's RequiredByProjectsList, keeping only those that
 * are active or being implemented, as clickable selectors. isFullscreenMode decides which
 * UnityUiRoot slot the window registers in, moves it to the fullscreen canvas at start, and brings
 * it to the front before each show. Selector rows are pooled: they are deactivated before each
 * load and reused before any new one is instantiated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiProjectConstraintsWindow : UiBaseWindow {
  [SerializeField]
  private bool isFullscreenMode;

  [SerializeField]
  private Text projectNameLabel;
  [SerializeField]
  private Image projectImageIcon;
  [SerializeField]
  private Transform listView;
  [SerializeField]
  private UiProjectSelector projectSelectorPrefab;

  /// <summary>
  /// Serialized but hidden in the inspector; entries that have become null are pruned in
  /// DisableSelectors.
  /// </summary>
  [HideInInspector]
  [SerializeField]
  private List<UiProjectSelector> selectorsList = new List<UiProjectSelector>();

  public override void OnSpawn() {
    UnityUiRoot root = UnityUiRoot.Instance;
    if (isFullscreenMode) {
      root.ProjectConstraintsWindowFullscreen = this;
    }
    else {
      root.ProjectConstraintsWindow = this;
    }

    // Starts hidden right after registering.
    HideWindow();
  }

  protected override void OnStart() {
    base.OnStart();
    if (isFullscreenMode) {
      UnityUiRoot.Instance.MoveWindowToFullscreenCanvas(gameObject);
    }
  }

  public void ShowProjectRequirements(Project project) {
    projectNameLabel.text = project.DisplayName;
    projectImageIcon.sprite = project.IconSprite;
    LoadProjectRequirements(project);
    Show();
  }

  public void LoadProjectRequirements(Project project) {
    DisableSelectors();
    LoadRequiredProjects(project.RequiredByProjectsList);
  }

  private void LoadRequiredProjects(List<Project> projectsList) {
    foreach (var pr in projectsList) {
      // Projects neither active nor in the Inplementing state get no row.
      if (pr.IsProjectActive || pr.State == Program.ProgramState.Inplementing) {
        UiProjectSelector newIcon = GetProjectSelector();
        // Passing this window makes a click on the row close it before opening the project.
        newIcon.LoadProject(pr, this, true);
      }
    }
  }

  /// <summary>
  /// Returns the first inactive selector after activating it; only when none is free is a new one
  /// instantiated, parented to the list and added to the pool.
  /// </summary>
  private UiProjectSelector GetProjectSelector() {
    foreach (var ps in selectorsList) {
      if (!ps.gameObject.activeSelf) {
        ps.gameObject.SetActive(true);
        return ps;
      }
    }
    UiProjectSelector newSelector = Instantiate(projectSelectorPrefab);
    newSelector.transform.SetParent(listView);
    newSelector.transform.localScale = Vector3.one;
    selectorsList.Add(newSelector);
    return newSelector;
  }

  protected override void OnBeforeShowWindow() {
    base.OnBeforeShowWindow();
    if (isFullscreenMode) {
      // Last sibling draws above the other children of the fullscreen canvas.
      transform.SetAsLastSibling();
    }
  }

  private void DisableSelectors() {
    // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
    for (int i = selectorsList.Count - 1; i >= 0; i--) {
      var curr = selectorsList[i];
      if (curr == null) {
        selectorsList.RemoveAt(i);
      }
      else if (curr.gameObject.activeSelf) {
        curr.gameObject.SetActive(false);
      }
    }
  }
}
