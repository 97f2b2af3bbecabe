/*
 * Popup that presents a world event. Load fills the title, text, graphic and a pooled list of
 * option buttons, and choosing one reports it to the event manager and hides the window. The
 * content container is activated and laid out only once the opening animation has ended while the
 * window is showing or opening, and Hide deactivates it again. FixedUpdate retries that layout
 * while an animation end is recorded but the content is still hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventWindow : PopupWidget
{
    public UILabel eventTitle;
    public UITexture graphic;
    public UILabel text;
    public UIGrid optionsList;
    public GameObject optionPrefab;
    public ObjectContainer mainContainer;
    public UIWidget background;
    public Vector3 fullScreenCollder;

    private WorldEvent currEvent;
    private bool isContentVisible;
    private bool isAnimationEnd;

    private List<EventOption> optionButtons = new List<EventOption>();

    public WorldEvent CurrEvent
    {
        get { return currEvent; }
    }

    private EventManager Events
    {
        get { return GlobalManager.Instance.events; }
    }

    /// <summary>
    /// True once an animation end was recorded while the content is still hidden.
    /// </summary>
    private bool ShouldRecalculateContent
    {
        get { return isAnimationEnd && isContentVisible == false; }
    }

    private bool WindowIsVisible { get { return PopupState == State.Visible || PopupState == State.Opening; } }

    public override void OnSpawn(MainMenu mainMenu)
    {
        mainMenu.EventWindow = this;
    }

    private void FixedUpdate()
    {
        if (ShouldRecalculateContent && WindowIsVisible)
        {
            RecalculateDynamicElements();
        }
    }

    void Start()
    {
        OnStart();
    }

    /// <summary>
    /// Declared without override, so it hides the base method; a call through a PopupWidget
    /// reference skips the collider resize.
    /// </summary>
    public void Show()
    {
        base.Show();
        BoxCollider collider = root.GetComponent<BoxCollider>();
        collider.size = fullScreenCollder;
    }

    public void OnEventAnimationEnd()
    {
        AnimationEnd();
        // Only records the end while the window is shown or opening, so a closing animation does
        // not trigger layout.
        isAnimationEnd = WindowIsVisible;
        if (WindowIsVisible)
            RecalculateDynamicElements();
    }

    public void RecalculateDynamicElements()
    {
        if (mainContainer != null)
        {
            if (State.Opening == PopupState || State.Visible == PopupState)
            {
                mainContainer.gameObject.SetActive(true);
                mainContainer.CalculateChildren();
                isContentVisible = true;
            }
        }

    }

    public override void Hide()
    {
        if (mainContainer != null)
        {
            mainContainer.gameObject.SetActive(false);
            isContentVisible = false;
        }
        base.Hide();
    }

    public void Load(WorldEvent worldEvent)
    {
        currEvent = worldEvent;
        GlobalPlayer player = worldEvent.eventPlayer;
        // The title is a format string: {0} becomes the player's country name, or is left empty
        // when the event has no player.
        string playerName = player != null ? player.Country.interialName : string.Empty;
        eventTitle.text = string.Format(CurrEvent.interialName, playerName);
        text.text = CurrEvent.interialText;
        graphic.mainTexture = CurrEvent.graphic;
        var options = CurrEvent.options;
        // Moves the list up by one cell height per option; for example, 3 options with cell height
        // 40 put it at y 120.
        optionsList.transform.localPosition = Vector3.up * (optionsList.cellHeight*options.Count);
       
        // The pool only grows; buttons past the option count are hidden below.
        if (optionButtons.Count < options.Count)
            AddOptions(options.Count - optionButtons.Count);

        for (int i = 0; i < optionButtons.Count; i++)
        {
            if (i < options.Count)
            {

                optionButtons[i].gameObject.SetActive(true);
                // Setting the option loads it, which relies on EventWindow having been set earlier
                // in AddOption.
                optionButtons[i].CurrentEventOption = options[i];
            }
            else
            {
                optionButtons[i].gameObject.SetActive(false);
            }
        }
        optionsList.repositionNow = true;
    }

    public void SelectOption(WorldEventOption eventOption)
    {
        // Applies the choice for the local player, then closes the window.
        Events.SelectEventOption(CurrEvent, eventOption, GlobalManager.Instance.Player, false);
        Hide();
    }
    private void AddOptions(int nr)
    {
        for (int i = 0; i < nr; i++)
        {
            AddOption();
        }
    }

    private void AddOption()
    {
        // Buttons are placed under mainContainer, so they are hidden with it on Hide.
        GameObject newObject = NGUITools.AddChild(mainContainer.gameObject, optionPrefab);
        EventOption newOption = newObject.GetComponent<EventOption>();
        newOption.EventWindow = this;
        newOption.gameObject.SetActive(false);
        optionButtons.Add(newOption);
        optionsList.repositionNow = true;
    }
}
