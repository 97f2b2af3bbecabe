/*
 * Keeps a UI toggle and the tutorial manager's EnableTutorials flag in step: the toggle handler
 * writes its value into the manager, while Start and each FixedUpdate copy the flag back onto the
 * toggle.
 */
using UnityEngine;

public class TutorialToggle : BaseGuiSpawnElement {

	// Variables
    [SerializeField]
    private UIToggle tutorialToggle;

    // Propiedades
    private TutorialManager CurrentTutorialManager { get; set; }

    public void ToggleTutorialSettings()
    {
        CurrentTutorialManager.EnableTutorials = tutorialToggle.value;
    }

    private void Awake()
    {
        CurrentTutorialManager = GlobalManager.Instance.tutorials;
    }

    private void Start()
    {
        tutorialToggle.value = CurrentTutorialManager.EnableTutorials;
    }

    private void FixedUpdate()
    {
        tutorialToggle.value = CurrentTutorialManager.EnableTutorials;
    }
}
