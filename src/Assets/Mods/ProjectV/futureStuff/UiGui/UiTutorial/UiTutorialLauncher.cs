/*
 * Turns its object into a button that, when clicked, asks the global tutorial manager to make the
 * configured tutorial id current; a Button is added in Awake if none exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiTutorialLauncher : MonoBehaviour
{
    [SerializeField] string tutorialIdToStart = string.Empty;
    private Button CurrentButton { get; set; }

    void Awake()
    {
        CurrentButton = this.GetComponent<Button>();
        if (CurrentButton == null)
        {
            CurrentButton = this.gameObject.AddComponent<Button>();
        }
        CurrentButton.onClick.AddListener(ButtonClick);
    }

    void ButtonClick()
    {
        TutorialManager tutorialManager = GlobalManager.Instance.tutorials;
        if (tutorialManager != null)
        {
            tutorialManager.SetCurrentTutorial(tutorialIdToStart);
        }
    }
}
