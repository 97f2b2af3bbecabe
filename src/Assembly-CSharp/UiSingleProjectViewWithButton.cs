/*
 * Displays a project with an optional localized description and a single activate/deactivate
 * button. LoadProject runs the base loading, fills the description, then caches the localized
 * button texts from the serialized keys. SetState reads those cached texts, so its label is only
 * meaningful after LoadProject has run. SetState first picks the label and enabled flag from the
 * state. It then recolors the button from the project's end and resource checks, which replaces
 * the color it set just before.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSingleProjectViewWithButton : UiSingleProjectView
{
    #region design variables
    [SerializeField]
    private Text buttonLabel = null;

    [SerializeField]
    private Button button = null;

    [SerializeField]
    private GameObject descriptionObject = null;

    [SerializeField]
    private Text descriptionLabel = null;
    #endregion

    #region public variables
    [SerializeField]
    private string activateKey = "ACTIVATE_PROJECT_BUTTON";

    [SerializeField]
    private string deactivateKey = "DEACTIVATE_PROJECT_BUTTON";

    [SerializeField]
    private Color activeButtonColor = Color.white;

    [SerializeField]
    private Color disabledButtonColor = Color.gray;
    #endregion

    #region public properties
    private string ActivateText { get; set; }

    private string DeactivateText { get; set; }
    #endregion

    #region methods

    #region overriden methods
    public override void LoadProject(Project currentProject)
    {
        base.LoadProject(currentProject);
        LoadDescription(currentProject);
        LanguageManager lm = LanguageManager.Instance;

        ActivateText = lm.GetValue(activateKey);
        DeactivateText = lm.GetValue(deactivateKey);
    }

    private void LoadDescription(Project project)
    {
        // If any of these references is missing, it returns without touching the description's
        // visibility.
        if (CurrentProject == null ||
            descriptionObject == null ||
            descriptionLabel == null)
        {
            return;
        }

        // A non-empty DescriptionKey takes precedence and is localized. Otherwise the raw
        // Description text is used.
        string description = string.IsNullOrEmpty(project.DescriptionKey) ?
            project.Description : LanguageManager.Instance.GetValue(project.DescriptionKey);

        if (string.IsNullOrEmpty(description))
        {
            descriptionObject.SetActive(false);
        }
        else
        {
            descriptionObject.SetActive(true);
            descriptionLabel.text = description;
        }
    }

    protected override void SetState(Program.ProgramState state)
    {
        base.SetState(state);
        // States not listed below, such as Ready, keep an enabled button with the activate label.
        bool interactable = true;

        string tmpButtonText = ActivateText;
        switch (state)
        {
            case Program.ProgramState.Inplementing:
            case Program.ProgramState.Cooldown:
            case Program.ProgramState.Disable:
                interactable = false;
                break;
            // An active project offers deactivation, but the button stays enabled only when the
            // project can be ended.
            case Program.ProgramState.Active:
                tmpButtonText = DeactivateText;
                if (CurrentProject.CanBeEnded)
                {
                    interactable = true;
                }
                else
                {
                    interactable = false;
                }
                break;
        }

        button.enabled = interactable;
        // This color is overwritten by the white or gray chosen further down.
        button.targetGraphic.color = interactable ? activeButtonColor : disabledButtonColor;
        buttonLabel.text = tmpButtonText;

        // This value affects only the color. Active is tested on CurrentProject.State, while Ready
        // is tested on the state argument. Example: Ready with too few resources leaves the button
        // enabled but gray.
        bool state2 = interactable;
        if (CurrentProject.State == Program.ProgramState.Active)
        {
            state2 = CurrentProject.CanBeEnded && CurrentProject.ProjectCanBeDisabled(CurrentPlayer);
        }
        else if (state == Program.ProgramState.Ready)
        {
            state2 = CurrentProject.HaveResources(CurrentPlayer);
        }

        if (state2)
        {
            button.targetGraphic.color = Color.white;
        }
        else
        {
            button.targetGraphic.color = Color.gray;
        }
    }
    #endregion
    #endregion
}
