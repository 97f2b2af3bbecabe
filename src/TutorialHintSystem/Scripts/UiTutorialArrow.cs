/*
 * Shows and pulses a highlight object when the current tutorial hint or page names this arrow's
 * id. Awake subscribes to the TutorialManager's hint and page events, and OnDestroy unsubscribes.
 * Each event sets IsEnabled by checking whether the id is in the arrow-id list, then toggles the
 * object. Update animates the object's scale only while it is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiTutorialArrow : MonoBehaviour
{


    [SerializeField]
    private string tutorialArrownId = string.Empty;

    [SerializeField]
    private GameObject objectToShowOnEnable;

    [SerializeField]
    private int extraId;

    public string TutorialArrownId
    {
        get { return tutorialArrownId; }
        set { tutorialArrownId = value; }
    }

    public TutorialManager Tutorials { get; protected set; }

    public int ExtraId
    {
        get { return extraId; }
    }

    private float timeState;

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    private bool isEnabled;

    /// <summary>
    /// Removing each handler before adding it keeps a single subscription if this runs more than
    /// once. If GlobalManager or its tutorials are missing during Awake, nothing is subscribed and
    /// the arrow never reacts.
    /// </summary>
    void ConnectActions()
    {
        GlobalManager gm = GlobalManager.Instance;
        if (gm != null && gm.tutorials != null)
        {
            Tutorials = gm.tutorials;
            Tutorials.OnTutorialHintChange -= OnTutorialHintChange;
            Tutorials.OnTutorialHintChange += OnTutorialHintChange;
            Tutorials.OnTutorialPageChange -= OnTutorialPageChange;
            Tutorials.OnTutorialPageChange += OnTutorialPageChange;
        }
    }

    void Awake()
    {
        ConnectActions();
    }

    void OnDestroy()
    {
        if (Tutorials != null)
        {
            Tutorials.OnTutorialHintChange -= OnTutorialHintChange;
            Tutorials.OnTutorialPageChange -= OnTutorialPageChange;
        }
    }

    void Update()
    {
        if (objectToShowOnEnable != null && objectToShowOnEnable.activeSelf)
        {
            // timeState cycles from 0 to 2 and is folded into a triangle wave peaking at 1. For
            // example, 0.5 and 1.5 both give 0.5, a scale of 1.2, and the scale swings between 1
            // and 1.4.
            timeState += Time.deltaTime;
            if (timeState > 2f)
                timeState -= 2f;

            float normalizedTimeState = timeState > 1f ? (1f - (timeState - 1f)) : timeState;

            objectToShowOnEnable.transform.localScale = Vector3.one * (1f + 0.4f * normalizedTimeState);
        }
    }
    private void OnTutorialHintChange(TutorialContainer newTutorial)
    {
        // A null container or one that is not a tutorial hint hides the arrow.
        if (newTutorial == null || !newTutorial.IsTutorialHint)
        {
            IsEnabled = false;
            ShowObject(IsEnabled);
            return;
        }

        List<string> ids = newTutorial.TutorialArrowId;

        if (ids == null || ids.Count == 0)
        {
            IsEnabled = false;
            ShowObject(IsEnabled);
            return;
        }

        IsEnabled = ids.Contains(tutorialArrownId);
        ShowObject(IsEnabled);
    }

    private void OnTutorialPageChange(TutorialPage tutPage)
    {
        if (tutPage == null)
        {
            IsEnabled = false;
            ShowObject(IsEnabled);
            return;
        }

        List<string> ids = tutPage.TutorialArrowId;

        if (ids == null || ids.Count == 0)
        {
            IsEnabled = false;
            ShowObject(IsEnabled);
            return;
        }

        IsEnabled = ids.Contains(tutorialArrownId);
        ShowObject(IsEnabled);
    }

    public void ShowObject(bool isVisble)
    {
        // Calls SetActive only when the visibility actually changes.
        if (objectToShowOnEnable != null && objectToShowOnEnable.activeSelf != isVisble)
            objectToShowOnEnable.SetActive(isVisble);
    }
}
