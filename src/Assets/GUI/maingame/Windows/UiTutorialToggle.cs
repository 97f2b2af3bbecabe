/*
 * Keeps a UI toggle in sync with the tutorial manager's enable flag. Awake caches the manager,
 * while Start and Update copy the flag to the toggle. ToggleTutorialSettings writes the user's
 * choice back to the manager and opens the tutorial window if tutorials are on and it has data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTutorialToggle : UiBasicView
{

    [SerializeField]
    private Toggle tutorialToggle;

    private TutorialManager CurrentTutorialManager { get; set; }

    public void ToggleTutorialSettings(bool isOn)
    {
        CurrentTutorialManager.EnableTutorials = isOn;

        if (CurrentTutorialManager.EnableTutorials && UnityUiRoot.Instance.TutorialWindow.HaveAnyData)
        {
            UnityUiRoot.Instance.TutorialWindow.Show();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        CurrentTutorialManager = GlobalManager.Instance.tutorials;
    }

    private void Start()
    {

        tutorialToggle.isOn = CurrentTutorialManager.EnableTutorials;
    }

    /// <summary>
    /// Polling picks up changes made elsewhere to EnableTutorials while this view is alive.
    /// </summary>
    private void Update()
    {
        if (CurrentTutorialManager.EnableTutorials != tutorialToggle.isOn)
        {
            tutorialToggle.isOn = CurrentTutorialManager.EnableTutorials;
        }
    }
}
