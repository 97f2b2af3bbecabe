/*
 * Shows one project as a name label, icon and effect list, and keeps its background colour and
 * implementing mark in step with the project's state. Loading a live Project subscribes
 * HandleImplementingIcon to that project's OnStateChange, first removing the subscription from any
 * earlier project, so the view follows one project at a time. The ProjectDefinition overload only
 * fills the static fields and subscribes to nothing. Clicks are passed on through OnProjectClick
 * with the current project.
 */
using UnityEngine;

/// <summary>
/// Simplified version of project. Extend base class and you can set your own loading information about project.
/// </summary>
public class UiSingleProjectViewSimplified : UiSingleProjectView {
    /// <summary>
    /// Optional marker; when it is unassigned, HandleImplementingIcon returns at once and does no
    /// refresh.
    /// </summary>
    [SerializeField]
    private GameObject isImplementingMark;

    public override event System.Action<Project> OnProjectClick;

    public override void LoadProject(Project currentProject) {
        if (currentProject == null) {
            return;
        }
        
        // Unsubscribing before switching stops the old project from calling into this view when
        // its state changes later.
        if (CurrentProject != null) {
            CurrentProject.OnStateChange -= HandleImplementingIcon;
        }

        CurrentProject = currentProject;
        
        CurrentProject.OnStateChange += HandleImplementingIcon;

        projectNameLabel.text = currentProject.DisplayName;

        // Without an icon sprite, the sprite from the prefab, or one left by an earlier project,
        // stays shown.
        if (CurrentProject.IconSprite != null) {
            projectIcon.sprite = CurrentProject.IconSprite;
        }

        CreateEffects(CurrentProject.OwnEffects, true);

        HandleCanBeDisabledIcon();
        // Runs once now because the subscription only fires on later state changes.
        HandleImplementingIcon(CurrentProject.State);
    }

    public override void LoadProject(ProjectDefinition currentProject) {
        if (currentProject == null) {
            return;
        }
        projectNameLabel.text = currentProject.name;
        projectIcon.sprite = currentProject.iconSprite;

        CreateEffects(currentProject.effects, false);
    }

    public override void OnButtonClickAction() {
        // With no subscribers a click does nothing; the argument may be null if only a definition
        // was loaded.
        if (OnProjectClick != null) {
            OnProjectClick(CurrentProject);
        }
    }


    protected override void SetState(Program.ProgramState state) {
        if (CurrentProject == null) {
            return;
        }
        
        switch (state) {
            case Program.ProgramState.Ready:
                BackgroundImage.color = ReadyColor;
                break;
            case Program.ProgramState.Disable:
                BackgroundImage.color = DisabledColor;
                break;
            case Program.ProgramState.Cooldown:
                BackgroundImage.color = DisabledColor;
                break;
            // Inplementing shares the ready colour; only Disable and Cooldown use the disabled
            // colour.
            case Program.ProgramState.Inplementing:
                BackgroundImage.color = ReadyColor;
                break;
            case Program.ProgramState.Active:
                BackgroundImage.color = ActiveColor;
                break;
            default:
                break;
        }

        CurrentProject.CheckPosiblesOfEnding();
        HandleCanBeDisabledIcon();
    }

    protected void HandleImplementingIcon(Program.ProgramState state) {
        if (isImplementingMark == null || CurrentProject == null) {
            return;
        }

        // The state is read from the project itself rather than from the argument, so the initial
        // call and later events both use the project's current value.
        bool isImplementing = CurrentProject.State == Program.ProgramState.Inplementing;

        if (isImplementing != isImplementingMark.activeSelf) {
            isImplementingMark.SetActive(isImplementing);
        }

        // After a possible change, the open category list is refreshed so it picks up the new
        // state.
        if (UnityUiRoot.Instance.ProjectsWindow != null) {
            UiProjectCategoryLoader root = UnityUiRoot.Instance.ProjectsWindow.CurrentCategory;
            if (root != null) {
                root.Refresh();
            }

        }
    }

    //Overrides
    public override void GUIUpdate() {

    }

    public override void OnToggleButtonClick() {

    }

    public override void ToggleChildViews(bool setActiveState) {

    }
}
