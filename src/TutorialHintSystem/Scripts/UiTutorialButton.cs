/*
 * Enables or disables a Button, Toggle or CircleMenuButton on the same GameObject to follow the
 * active tutorial hint. Awake calls LoadReferences, which detects the element type and subscribes
 * to the tutorial manager's hint-change event. OnDestroy removes that subscription. While a hint
 * page is active, only elements whose id appears in that page's TutorialLockIds stay interactable
 * and show the marker object. SetBlocking sets the state directly.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UiTutorialButton : MonoBehaviour
{
	private enum ElementType
	{
		NONE,
		BUTTON,
		TOGGLE,
		NGUI_BUTTON
	}

	[SerializeField]
	private string tutorialButtonId = string.Empty;

	[SerializeField]
	private GameObject objectToShowOnEnable;

	public Button ElementButton { get; protected set; }

	public Toggle ElementToggle { get; protected set; }

	public CircleMenuButton MenuButton { get; protected set; }

	public UiCircleMenuButton UiMenuButton { get; protected set; }
    public TutorialManager Tutorials { get; protected set; }

    private ElementType CurrentType { get; set; }

    public bool CurrentButtonUnlocked { get; private set; }

    public string TutorialButtonId
    {
        get { return tutorialButtonId; }
        set { tutorialButtonId = value; }
    }

    /// <summary>
    /// Detection is tried in the order Button, Toggle, CircleMenuButton. Once Tutorials is set,
    /// later calls only reset CurrentButtonUnlocked to true and return.
    /// </summary>
    public void LoadReferences()
	{
        CurrentButtonUnlocked = true;
		if (Tutorials != null)
        {
            return;
        }
		ElementButton = GetComponent<Button>();
		if (ElementButton == null)
		{
			ElementToggle = GetComponent<Toggle>();
		}
		else 
		{
			CurrentType = ElementType.BUTTON;
			UiMenuButton = GetComponent<UiCircleMenuButton>();
			ConnectActions();
			return;
		}

		if (ElementToggle == null)
		{
			MenuButton = GetComponent<CircleMenuButton>();

			if (MenuButton != null)
			{
				CurrentType = ElementType.NGUI_BUTTON;
				
			}
			else
			{
				CurrentType = ElementType.NONE;
			}
		} 
		else
		{
			CurrentType = ElementType.TOGGLE;
		}

		ConnectActions();
	}

	void ConnectActions()
	{
		// If the manager or its tutorials is missing, Tutorials stays null, so the next
		// LoadReferences call runs detection again.
		if (GlobalManager.Instance != null && GlobalManager.Instance.tutorials != null)
		{
			Tutorials = GlobalManager.Instance.tutorials;
			// Removing the handler before adding it keeps a single subscription when this runs
			// more than once.
			Tutorials.OnTutorialHintChange -= OnTutorialHintChange;
			Tutorials.OnTutorialHintChange += OnTutorialHintChange;
		}
	}

    private void Awake()
    {
		LoadReferences(); 
    }

    private void OnDestroy()
    {
		if (Tutorials != null)
		{
			Tutorials.OnTutorialHintChange -= OnTutorialHintChange;
		}
    }

    private void OnTutorialHintChange (TutorialContainer newTutorial)
    {
		// An object with no supported component ignores hints entirely.
		if (CurrentType == ElementType.NONE)
        {
            return;
        }

		//OFF
        if (newTutorial == null || !newTutorial.IsTutorialHint)
        {
            CurrentButtonUnlocked = true;
			SetInteractable(CurrentButtonUnlocked);
            return;
        }

        TutorialPage page = newTutorial.CurrentPage;

        // With no current page, the first page decides; with neither, the element is unlocked.
        if (page == null)
        {
            page = newTutorial.FirstPage;

			if (page == null)
            {
                CurrentButtonUnlocked = true;
				SetInteractable(CurrentButtonUnlocked);
                return;
            }
        }

        List<string> ids = page.TutorialLockIds;

        // A hint page with no lock ids locks every element.
        if (ids == null || ids.Count == 0)
        {
            CurrentButtonUnlocked = false;
			SetInteractable(CurrentButtonUnlocked);
            return;
        }

        // For example, with ids {"shop","map"}, the element "map" is unlocked and shows its
        // marker, while "bag" is locked.
        CurrentButtonUnlocked = ids.Contains(tutorialButtonId);
		SetInteractable(CurrentButtonUnlocked, true);
	}

	public void SetBlocking(bool blockIt)
	{
		CurrentButtonUnlocked = !blockIt;
		SetInteractable(CurrentButtonUnlocked, true);
	}

	private void SetInteractable(bool isInteractable, bool showMarker = false)
	{
		switch (CurrentType)
		{
			case ElementType.BUTTON:
				if (ElementButton != null)
				{
					ElementButton.interactable = isInteractable;
				}
				if (UiMenuButton != null)
				{
					UiMenuButton.IsForceDisabled = !isInteractable;
				}
				break;
			case ElementType.TOGGLE:
				ElementToggle.interactable = isInteractable;
				break;
			case ElementType.NGUI_BUTTON:
				MenuButton.IsForceDisabled = !isInteractable;
				break;

		}

		// The marker appears only when showMarker is set and the element is unlocked. The unlock
		// paths that pass no marker flag hide it.
		ShowObject(showMarker && isInteractable);
	}

	private void ShowObject(bool isInteractable)
	{
		// The activeSelf comparison skips calling SetActive when the marker is already in the
		// wanted state.
		if (CurrentType != ElementType.NONE && objectToShowOnEnable != null && objectToShowOnEnable.activeSelf != isInteractable)
			objectToShowOnEnable.SetActive(isInteractable);
	}
}
