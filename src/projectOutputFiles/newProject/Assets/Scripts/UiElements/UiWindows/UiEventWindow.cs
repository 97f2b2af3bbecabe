/*
 * Shows one world event: title, text, picture, one UiEventOption per option, the owning country
 * when it is not the local player, the target countries, the owner's system parameters and
 * relation views. Load fills all of this from a WorldEvent and stores the event as CurrEvent. The
 * option views read CurrEvent while their option is assigned. Option, target-country and relation
 * views are pooled lists that only grow by instantiating prefabs; surplus entries are hidden.
 * Update resizes the window every frame, switching to a scrolling layout when the content exceeds
 * the screen. Choosing an option forwards it to the EventManager and hides the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View for event window.
/// </summary>
public class UiEventWindow : UiBaseWindow
{
    /// <summary>
    /// Margin reserved at both the top and the bottom of the screen when Update computes the space
    /// available for the content.
    /// </summary>
    [SerializeField]
    private float contentMaxHeight;

    /// <summary>
    /// Window width used when the content fits without scrolling.
    /// </summary>
    [SerializeField]
    private float normalWidth = 500;

    /// <summary>
    /// Wider window width used once the content needs a scrollbar.
    /// </summary>
    [SerializeField]
    private float scrollWidth = 520;

    public RawImage graphic;
    public Text eventTitle;
    public Text text;

    public Text mainCountry;
    public Image mainCountryFlag;

    public Transform optionsRoot;
    public UiEventOption optionPrefab;

    [SerializeField]
    private Scrollbar scrollBar;

    [SerializeField]
    private RectTransform content;

    [SerializeField]
    private LayoutElement viewport;

    [SerializeField]
    private GameObject systemParametersPanel;

    [SerializeField]
    private UiEventWindowSystemParameter economicParameter;

    [SerializeField]
    private UiEventWindowSystemParameter personalParameter;

    [SerializeField]
    private UiEventWindowSystemParameter pacifismParameter;

    [SerializeField]
    private GameObject relationsPanel;

    [SerializeField]
    private UiEventWindowCountryRelations relationsPrefab;

    [SerializeField]
    private GameObject targetCountryObject;

    [SerializeField]
    private GameObject targetCountryRoot;

    [SerializeField]
    private UiTextWithIcon tergetCountryPrefab;

    /// <summary>
    /// Set by Load before the option views are assigned, because UiEventOption reads it during its
    /// rebuild.
    /// </summary>
    private WorldEvent currEvent;
    private RectTransform mainRect;
    /// <summary>
    /// Owner of the event shown in the header, used by ClickOnMainCountryFlag. It is cleared for
    /// the local player's events.
    /// </summary>
    private GlobalPlayer currPlayer;

    /// <summary>
    /// Delay, in unscaled seconds, before option buttons become clickable after Load.
    /// </summary>
    [SerializeField]
    private float delayToOptionsActivate = 0.5f;

    [SerializeField]
    private int maxRelationsToShow = 6;

    /// <summary>
    /// Pooled target-country views.
    /// </summary>
    private List<UiTextWithIcon> targetCountrySlots = new List<UiTextWithIcon>();
    /// <summary>
    /// Pooled option views. Entries beyond the current option count are hidden, not destroyed.
    /// </summary>
    private List<UiEventOption> optionButtons = new List<UiEventOption>();
    private List<UiEventWindowCountryRelations> relationViewsList = new List<UiEventWindowCountryRelations>();

    /// <summary>
    /// Current world event.
    /// </summary>
    public WorldEvent CurrEvent
    {
        get
        {
            return currEvent;
        }
    }

    /// <summary>
    /// Event managers.
    /// </summary>
    private EventManager Events
    {
        get
        {
            return GlobalManager.Instance.events;
        }
    }

    /// <summary>
    /// Called on spawn.
    /// </summary>
    public override void OnSpawn()
    {
        // Registers this window globally and caches mainRect, which Update resizes every frame.
        UnityUiRoot.Instance.EventWindow = this;
        displayPriority = 900;
        mainRect = mainPanel.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Called before window activation.
    /// </summary>
    protected override void OnBeforeShowWindow()
    {
        // Runs every time the window is about to be shown.
        StartCoroutine(ScrollTuUp());
    }

    /// <summary>
    /// Scroll to up in the next frame after updating layout.
    /// </summary>
    private IEnumerator ScrollTuUp()
    {
        // The scroll value is set at the end of this frame and again one frame later. The layout
        // can still change the content size after the first pass, which would move the position
        // again.
        yield return new WaitForEndOfFrame();

        scrollBar.value = 1;

        yield return new WaitForEndOfFrame();

        scrollBar.value = 1;
    }

    /// <summary>
    /// Loads values.
    /// </summary>
    public void Load(WorldEvent worldEvent)
    {
        // A null event leaves the window showing whatever it last loaded.
        if(worldEvent == null)
        {
            return;
        }

        // True when IsRunningOnMobile returns false. In that case every option button is disabled
        // and later re-enabled by ActivateButtonsAfterTime.
        var runningOnMobile = !GlobalManager.Instance.IsRunningOnMobile();

        currEvent = worldEvent;

        // The title may contain {0} for the event owner's country name. A malformed format string
        // throws FormatException, and the raw title is shown instead.
        try
        {
            var player = worldEvent.eventPlayer;
            string playerCountryName = player != null ? player.Country.interialName : string.Empty;

            eventTitle.text = string.Format(CurrEvent.interialName, playerCountryName);
        }
        catch(FormatException)
        {
            eventTitle.text = CurrEvent.interialName;
        }
       
        text.text = CurrEvent.interialText;
        graphic.texture = CurrEvent.graphic;

        var availableOptions = CurrEvent.options;

        // The pool only grows. Example: 2 pooled buttons and 4 options creates 2 more.
        if (optionButtons.Count < availableOptions.Count)
        {
            AddOptions(availableOptions.Count - optionButtons.Count);
        }

        // CurrEvent is already set, so each assigned option can build its effect icons from it.
        for (int i = 0; i < optionButtons.Count; i++)
        {
            if(i < availableOptions.Count)
            {
                optionButtons[i].gameObject.SetActive(true);
                optionButtons[i].CurrentEventOption = availableOptions[i];
            }
            else
            {
                optionButtons[i].gameObject.SetActive(false);
            }

            if(runningOnMobile)
            {
                optionButtons[i].MainButton.enabled = false;
            }
        }

        // No header is shown for the local player's own events. A null owner leaves the header as
        // the previous load set it.
        if (currEvent.eventPlayer == GlobalManager.Instance.Player)
        {
            mainCountry.transform.parent.gameObject.SetActive(false);

            currPlayer = null;
        }
        else if (currEvent.eventPlayer != null)
        {
            mainCountry.transform.parent.gameObject.SetActive(true);

            var country = currEvent.eventPlayer.Country;
            mainCountry.text = country.interialName;
            mainCountryFlag.sprite = country.flagSprite;
            currPlayer = currEvent.eventPlayer;
        }

        // These read currEvent and worldEvent, which are the same event at this point.
        RefeshTargetCountries();
        LoadSystemParameters(worldEvent);
        LoadRelationViews(worldEvent);

        if (runningOnMobile)
        {
            StartCoroutine(ActivateButtonsAfterTime());
        }
    }

    /// <summary>
    /// Activates buttons after specific time. Activation of event window
    /// triggers scaling animations of window object in the same time.
    /// This is why buttons are disalbed to avoid triggering tooltips which are being decscribed
    /// within this period by delayToOptionsActivate variable.
    /// </summary>
    private IEnumerator ActivateButtonsAfterTime()
    {
        // Realtime waiting keeps the delay unaffected by Time.timeScale, such as when the game is
        // paused.
        yield return new WaitForSecondsRealtime(delayToOptionsActivate);

        foreach (var option in optionButtons)
        {
            // Enables the buttons of hidden pooled options too.
            option.MainButton.enabled = true;
        }
    }

    /// <summary>
    /// Refreshes target countries.
    /// </summary>
    private void RefeshTargetCountries()
    {
        // The target row is shown only when the event does not suppress it and has at least one
        // selected target.
        if (!currEvent.dontShowTargetCountries && currEvent.SelectedTargets != null && currEvent.SelectedTargets.Count > 0)
        {
            var targetPlayers = currEvent.SelectedTargets;

            // Creates only the missing views. Example: 3 targets and 1 slot instantiates 2 slots.
            var diff = targetPlayers.Count - targetCountrySlots.Count;

            if(diff > 0)
            {
                for (int i = 0; i < diff; i++)
                {
                    var view = Instantiate(tergetCountryPrefab);
                    view.transform.SetParent(targetCountryRoot.transform);
                    view.transform.localScale = Vector3.one;

                    targetCountrySlots.Add(view);
                }
            }

            for (int i = 0; i < targetCountrySlots.Count; i++)
            {
                var view = targetCountrySlots[i];

                if(i < targetPlayers.Count)
                {
                    var country = targetPlayers[i].TargetPlayer.Country;

                    view.Setup(country.interialName, country.flagSprite);
                    view.gameObject.SetActive(true);
                    // The view keeps the player it shows.
                    view.CurrPlayer = targetPlayers[i].TargetPlayer;
                }
                else
                {
                    view.gameObject.SetActive(false);
                }
            }

            targetCountryObject.SetActive(true);
        }
        else
        {
            targetCountryObject.SetActive(false);
        }
    }

    /// <summary>
    /// Updates the size of rect.
    /// </summary>
    private void Update()
    {
        // Free space is the screen height minus both margins. Example: screen 1080 and margin 200
        // give 680. Content 900 tall gives a viewport of 680 at the scroll width; content 400 tall
        // gives a viewport of 400 at the normal width.
        var scale = 1f;
        var mainSize = mainRect.sizeDelta;
        var freeSpace = Screen.height - 2 * contentMaxHeight;

        if (content.sizeDelta.y * scale > freeSpace)
        {
            viewport.preferredHeight = freeSpace;
            mainSize.x = scrollWidth;
        }
        else
        {
            viewport.preferredHeight = content.sizeDelta.y;
            mainSize.x = normalWidth;
        }

        // On mobile the viewport height is additionally capped by the layout's event window
        // maximum.
        if (GlobalManager.Instance.IsRunningOnMobile())
        {
            var maxHeight = viewport.preferredHeight;
            maxHeight = Mathf.Min(maxHeight, GameLayout.Instance.eventWindowMaxHeight);
            viewport.preferredHeight = maxHeight;
        }

        // Only the width of the main panel is changed here; the height follows from the viewport's
        // preferred height.
        mainRect.sizeDelta = mainSize;
    }

    /// <summary>
    /// Selects the option.
    /// </summary>
    /// <param name="eventOption"></param>
    public void SelectOption(WorldEventOption eventOption)
    {
        // Applies the choice for the event's owner before the window closes.
        Events.SelectEventOption(CurrEvent, eventOption, CurrEvent.eventPlayer, false);

        HideWindow();
    }

    /// <summary>
    /// Clicks on flag button.
    /// </summary>
    public void ClickOnMainCountryFlag()
    {
        // The camera moves only when an owner is shown, that owner has a capital province, and a
        // camera selector exists.
        if (currPlayer != null
            && currPlayer.CapialProvince != null
            && GlobalManager.Instance.camSelector != null)
        {
            GlobalManager.Instance.camSelector.SetTarget(currPlayer.CapialProvince.Pos);
        }
    }

    /// <summary>
    /// Loads system parameter values into ui.
    /// </summary>
    private void LoadSystemParameters(WorldEvent worldEvent)
    {
        var player = worldEvent.eventPlayer;

        // System parameters are shown only for a human owner, and only when the event asks for
        // them.
        if(player == null || ! player.IsHumanPlayer)
        {
            systemParametersPanel.SetActive(false);
            return;
        }

        var shouldShowSystemValues = worldEvent.showSystemParameters;

        systemParametersPanel.SetActive(shouldShowSystemValues);

        if(! shouldShowSystemValues)
        {
            return;
        }

        // Economy, control and militarism each show their clamped current and target values
        // through UiEventWindowSystemParameter.
        var economicValue = player.EconomyControl.ParameterValueClamped;
        var targetEconomicValue = player.EconomyControl.TargetValueClamped;

        economicParameter.LoadValue(economicValue, targetEconomicValue);

        var personalValue = player.Control.ParameterValueClamped;
        var targetPersonalValue = player.Control.TargetValueClamped;

        personalParameter.LoadValue(personalValue, targetPersonalValue);

        var pacifismLeft = player.Militarism.ParameterValueClamped;
        var pacifismTarget = player.Militarism.TargetValueClamped;

        pacifismParameter.LoadValue(pacifismLeft, pacifismTarget);
    }

    /// <summary>
    /// Adds specific ammount of options.
    /// </summary>
    private void AddOptions(int nr)
    {
        for (int i = 0; i < nr; i++)
        {
            AddOption();
        }
    }

    /// <summary>
    /// Adds the option.
    /// </summary>
    private void AddOption()
    {
        // Each new option is linked to this window and starts hidden until Load assigns it an
        // option.
        var option = Instantiate(optionPrefab);
        option.transform.SetParent(optionsRoot);
        option.transform.localScale = Vector3.one;
        option.EventWindow = this;
        option.gameObject.SetActive(false);

        optionButtons.Add(option);
    }
    
    /// <summary>
    /// Loads rleations views.
    /// </summary>
    /// <param name="worldEvent">World event from which we will read target country.</param>
    private void LoadRelationViews(WorldEvent worldEvent)
    {
        // The panel hides when the event has relations turned off or no selected targets.
        if(worldEvent == null || ! worldEvent.showRelations 
            || worldEvent.SelectedTargets == null || worldEvent.SelectedTargets.Count == 0)
        {
            relationsPanel.SetActive(false);
            return;
        }

        var player = worldEvent.eventPlayer;
        var targetPlayers = worldEvent.SelectedTargets;
        // Grows the pool to the number of targets. Entries beyond that count are hidden below.
        var diff = targetPlayers.Count - relationViewsList.Count;
        var allTargetPlayers = currEvent.SelectedTargets;

        if (diff > 0)
        {
            for (int i = 0; i < diff; i++)
            {
                var relView = Instantiate(relationsPrefab);

                relView.transform.SetParent(relationsPanel.transform);
                relView.transform.localScale = Vector3.one;

                relationViewsList.Add(relView);
            }
        }

        for (int i = 0; i < relationViewsList.Count; i++)
        {
            var view = relationViewsList[i];

            if (i < targetPlayers.Count)
            {
                var effectTarget = targetPlayers[i];

                // A target entry without a player hides its view rather than loading relations for
                // it.
                if (effectTarget != null && effectTarget.TargetPlayer != null)
                {
                    view.LoadRelations(player, effectTarget.TargetPlayer);
                    view.gameObject.SetActive(true);
                }
                else
                {
                    view.gameObject.SetActive(false);
                }
            }
            else
            {
                view.gameObject.SetActive(false);
            }
        }

        // The panel is shown once any relation view could have been filled.
        relationsPanel.SetActive(true);
    }
}
