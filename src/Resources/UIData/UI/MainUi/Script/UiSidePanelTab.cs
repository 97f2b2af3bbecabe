/*
 * A button for one side panel tab that shows its content and hides or shows other objects. A click
 * activates it through the owning UiSidePanelTabPanel, which deactivates the previous tab and
 * updates the title and the scroll. This tab then shows its objects and may set a tutorial. The
 * panel fills in most references when it spawns the tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiSidePanelTab : MonoBehaviour {
    [SerializeField]
    private Button buttonToUse;
    [SerializeField]
    private GameObject objectToActivate;
    [SerializeField]
    private List<GameObject> objectsToHideList;
    [SerializeField]
    private List<GameObject> objectsToShowList;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private string textToShow;

    /// <summary>
    /// Counts the end-of-frame scroll resets. The panel sets it to 0 on activation, and the panel's
    /// coroutine increments it until it reaches 30.
    /// </summary>
    [HideInInspector]
    public int viewTimes = 0;

    private SideMenuTab currentTab;

    public RectTransform TransRect { get; set; }
    /// <summary>
    /// TransRect must be assigned before this is read; the panel sets it to the tab's content rect.
    /// </summary>
    public float PanelHeight { get { return TransRect.sizeDelta.y; } }

    public Button CurrentButton { get; private set; }
    public GameObject ObjectToActivate { get { return objectToActivate; } set { objectToActivate = value; } }
    public List<GameObject> ObjectsToHideList { get { return objectsToHideList; } }
    public List<GameObject> ObjectsToShowList { get { return objectsToShowList; } }
    public Image Icon { get { return icon; } }
    public string TextToShow {
        get {
            return textToShow;
        }
        set {
        	textToShow = value;
        }
    }
    public SideMenuTab CurrentTab  {
        get {
            return currentTab;
        }
        set {
            currentTab = value;
        }
    }

    public UiSidePanelTabPanel RootTabPanel { get; set; }

    private void Awake() {
        ButtonSetup();
    }
    private void ButtonSetup() {
        // A button set in the inspector takes priority; otherwise the Button on this GameObject is
        // used. With neither, the tab gets no click handler.
        if (buttonToUse != null) {
            CurrentButton = buttonToUse;
        } else {
            CurrentButton = GetComponent<Button>();
        }

        if (CurrentButton != null) {
            CurrentButton.onClick.AddListener(ActivateObjectSimple);
        }
    }

    public void ActivateObjectSimple() {
        ActivateObject(1);
    }

    public void ActivateObject(float scrollState = 1f) {
        // The root panel runs first because it deactivates its current tab. When that tab is this
        // one, the SetObjectState call below shows it again.
        if (RootTabPanel != null) {
            RootTabPanel.SetActiveTab(this, scrollState);
         }
            
        SetObjectState(true);
        ShowTutorialWindow();
    }

    public void DeactivateObject() {
        SetObjectState(false);
    }

    private void SetObjectState(bool setActive) {
        if (ObjectToActivate != null) {
            ObjectToActivate.SetActive(setActive);
        }

        // Objects in the hide list take the opposite state, so activating the tab hides them and
        // deactivating it shows them again.
        SetListState(ObjectsToHideList, !setActive);
        SetListState(ObjectsToShowList, setActive);
    }

    private void SetListState(List<GameObject> objectsList, bool setActive) {
        foreach (GameObject currObject in objectsList) {
            currObject.SetActive(setActive);
        }
    }

    private TutorialWindow CurrentTutorialWindow { get; set; }
    private TutorialContainer CurrentTutorial { get; set; }
    private TutorialManager CurrentManager { get; set; }

    public string TutorialToShow { get; set; }

    public void ShowTutorialWindow() {
        // A null or empty name leaves the current tutorial unchanged.
        if (!string.IsNullOrEmpty(TutorialToShow)) {
            GlobalManager.Instance.tutorials.SetCurrentTutorial(TutorialToShow);
        }
    }
}
