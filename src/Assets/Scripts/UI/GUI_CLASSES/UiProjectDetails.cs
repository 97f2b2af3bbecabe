/*
 * Project detail panel that builds on the single-project view with button. Loading a project also
 * loads the maintenance icon list. Each state change swaps three background sprites taken from one
 * of three serialized sprite sets. Ready and Inplementing use the ready set, Cooldown and Disable
 * use the disabled set, and Active uses the active set. Any other state leaves the current sprites
 * in place.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Extended clasVis project with background assets
/// </summary>
public class UiProjectDetails : UiSingleProjectViewWithButton {
    /// <summary>
    /// Settings of backgrounds
    /// </summary>
    [System.Serializable]
    public class BackgroundSettings
    {
        [SerializeField]
        private Sprite panelBackground;
        [SerializeField]
        private Sprite nameBackground;
        [SerializeField]
        private Sprite iconBackground;

        /// <summary>
        /// Set image on template
        /// </summary>
        /// <param name="background"></param>
        /// <param name="name"></param>
        /// <param name="icon"></param>
        public void SetImages(Image background, Image name, Image icon)
        {
            // All three images must be non-null. Each sprite is assigned as configured, even when
            // that slot is left empty in the inspector.
            background.sprite = panelBackground;
            name.sprite = nameBackground;
            icon.sprite = iconBackground;
        }
    }

    [Header("Background settings")]
    [SerializeField]
    private Image panelBackgroundImage;
    [SerializeField]
    private Image iconBackgroundImage;
    [SerializeField]
    private Image titleBackgroundImage;

    [SerializeField]
    private BackgroundSettings readySettings;
    [SerializeField]
    private BackgroundSettings activeSettings;
    [SerializeField]
    private BackgroundSettings disabledSettings;

    public override void LoadProject(Project currentProject)
    {
        base.LoadProject(currentProject);
        LoadMaintenanceIconsList();
    }

    protected override void SetState(Program.ProgramState state)
    {
        // The base state handling always runs. Only the background swap is skipped when no project
        // is loaded.
        base.SetState(state);

        if (CurrentProject == null) return;

        BackgroundSettings settings = null;

        // Setup background
        switch (state)
        {
            case Program.ProgramState.Ready:
            case Program.ProgramState.Inplementing:
                settings = readySettings;
            break;
            case Program.ProgramState.Cooldown:
            case Program.ProgramState.Disable:
                settings = disabledSettings;
            break;
            case Program.ProgramState.Active:
                settings = activeSettings;
            break;
        }

        if (settings != null)
        {
            // The argument order is panel, title, icon, which matches the SetImages parameters
            // background, name, icon.
            settings.SetImages(panelBackgroundImage, titleBackgroundImage, iconBackgroundImage);
        }
    }
}
