/*
 * Builds a panel that lets the human player turn AI control on or off and pick one of the player's
 * AI controllers. Awake creates one toggle per entry in the player's AiControllersList, puts them
 * all in one ToggleGroup and indexes them by controller. The panel deactivates itself when the
 * global AI object is missing or has no PlayerAi entries. The master toggle drives OnValueChange,
 * which either shows the choices and selects the first one, or clears the group and sets the
 * player's controller to null. Update then keeps the master toggle and the selected choice in line
 * with the player's AIController, and CheckToggle swaps the on and off objects and the theatre
 * label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Toggle = UnityEngine.UI.Toggle;

public class UiPlayerAiSettings : UiBasicView
{
    [SerializeField]
    private UiPlayerAiToggle togglePrefab;
    [SerializeField]
    private Toggle currentToggle;
    [SerializeField]
    private GameObject toggleOnActiveObject;
    [SerializeField]
    private GameObject toggleOffActiveObject;
    [SerializeField]
    private Text thatreName;
    [SerializeField]
    private string automaticTheatreKey = "AUTOMATIC_THEATRE";
    [SerializeField]
    private string manualTheatreKey = "MANUAL_THEATRE";

    /// <summary>
    /// Toggles in creation order; index 0 is the choice selected whenever the master toggle turns
    /// on.
    /// </summary>
    private List<UiPlayerAiToggle> ToggleList { get; set; }

    private ToggleGroup CurrentToggleGroup { get; set; }

    private GlobalPlayer Human { get; set; }

    private AIPlayer CurrentAi { get; set; }

    private Dictionary<AIPlayer, UiPlayerAiToggle> ToggleDictionary { get; set; }

    private string AutomaticTheatre { get; set; }

    private string ManualTheatre { get; set; }

    protected override void Awake()
    {
        base.Awake();

        this.ToggleList = new List<UiPlayerAiToggle>();
        this.ToggleDictionary = new Dictionary<AIPlayer, UiPlayerAiToggle>();
        // The group is added at runtime, so selecting one controller toggle turns the others off.
        this.CurrentToggleGroup = this.gameObject.AddComponent<ToggleGroup>();

        // Without a global manager or player, no toggles are built and Human stays null, so Update
        // and OnValueChange return early.
        if (GlobalManager.Instance != null && GlobalManager.Instance.Player != null)
        {
            var ai = GlobalManager.Instance.AI;
            // Once deactivated here, the panel returns before it loads its theatre strings.
            if (ai == null || ai.PlayerAi.Count == 0)
            {
                this.gameObject.SetActive(false);
                return;
            }

            this.Human = GlobalManager.Instance.Player;
            var aiControllers = this.Human.AiControllersList;

            foreach (var aiController in aiControllers)
            {
                var instantiatedToggle = Instantiate(this.togglePrefab);
                instantiatedToggle.PlayerToUse = this.Human;
                instantiatedToggle.TextToShow = aiController.AiSettingName;
                instantiatedToggle.ToggleIcon.sprite = aiController.AiSettingIcon;
                instantiatedToggle.AiController = aiController;

                instantiatedToggle.transform.SetParent(this.transform);
                instantiatedToggle.transform.localScale = Vector3.one;

                instantiatedToggle.CurrentToggle.group = this.CurrentToggleGroup;
                this.CurrentToggleGroup.RegisterToggle(instantiatedToggle.CurrentToggle);
                this.ToggleList.Add(instantiatedToggle);
                // Toggles start hidden; OnValueChange or Update shows them when the master toggle
                // is on.
                instantiatedToggle.gameObject.SetActive(false);
                // A controller listed twice in AiControllersList makes Add throw, because
                // dictionary keys must be unique.
                this.ToggleDictionary.Add(aiController, instantiatedToggle);
            }
        }

        this.AutomaticTheatre = LanguageManager.Instance.GetValue(this.automaticTheatreKey);
        this.ManualTheatre = LanguageManager.Instance.GetValue(this.manualTheatreKey);
    }

    private void Start()
    {
        // Start first runs the off branch, which clears the group and the player's controller, and
        // then simulates a click. A Unity Toggle flips isOn on a pointer click when it is
        // interactable, so the panel normally ends up switched on, as it would after a user click.
        this.currentToggle.isOn = false;
        this.OnValueChange();

        var nullPointerData = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(currentToggle.gameObject, nullPointerData, ExecuteEvents.pointerClickHandler);
    }

    private void CheckToggle()
    {
        bool boole = true;
        // Exactly one of the two indicator objects is shown, and the label reads automatic when
        // the master toggle is on and manual when it is off.
        this.toggleOnActiveObject.SetActive(this.currentToggle.isOn == boole);
        this.toggleOffActiveObject.SetActive(!this.currentToggle.isOn);

         if(this.currentToggle.isOn)
        {
            this.thatreName.text = this.AutomaticTheatre;
        }
        else
        {
            this.thatreName.text = this.ManualTheatre;
        }
    }

    protected override void Update()
    {
        base.Update();

        if (this.Human == null)
        {
            return;
        }

        // Polled every frame, so a controller change made elsewhere on the player is picked up
        // here.
        var aiController = this.Human.AIController;

        // A player left with no controller forces the master toggle off and runs the off branch of
        // OnValueChange.
        if (aiController == null && this.currentToggle.isOn)
        {
            this.currentToggle.isOn = false;
            this.OnValueChange();
            return;
        }

        // On a controller change the master toggle is turned on without calling OnValueChange, so
        // the first toggle is not forced on. Only the toggle mapped to CurrentAi is switched off
        // and the one for the player's controller is switched on. A controller that is not in the
        // dictionary leaves the choice toggles unchanged.
        if (aiController != this.CurrentAi)
        {
            if (!this.currentToggle.isOn)
            {
                this.currentToggle.isOn = true;
                this.ToggleObjects(true);
            }

            if (this.CurrentAi != null)
            {
                UiPlayerAiToggle prevAiToogle;
                this.ToggleDictionary.TryGetValue(this.CurrentAi, out prevAiToogle);
                if (prevAiToogle != null)
                    prevAiToogle.CurrentToggle.isOn = false;
            }

            UiPlayerAiToggle newAiToggle;
            this.ToggleDictionary.TryGetValue(aiController, out newAiToggle);
            if (newAiToggle != null)
                newAiToggle.CurrentToggle.isOn = true;
        }
    }

    public void OnValueChange()
    {
        // Returns early until Awake has found a player with at least one controller, so
        // CheckToggle is skipped in that case too.
        if (this.Human == null || this.currentToggle == null || this.ToggleList.Count == 0)
        {
            return;
        }

        var defaultAi = this.ToggleList[0];
        if (this.currentToggle.isOn)
        {
            this.ToggleObjects(true);
            // Turning on the first toggle and notifying the group makes it the only selected one;
            // with three controllers, for example, the second and third go off.
            defaultAi.CurrentToggle.isOn = true;
            this.CurrentToggleGroup.NotifyToggleOn(defaultAi.CurrentToggle);
        }
        else
        {
            // The group is cleared before the controller is set to null, so no choice stays
            // selected while the toggles are hidden.
            this.CurrentToggleGroup.SetAllTogglesOff();
            this.Human.ToggleAiController(null);
            this.ToggleObjects(false);
        }
        this.CheckToggle();
    }

    private void ToggleObjects(bool isActive)
    {
        foreach (var toggle in this.ToggleList)
        {
            toggle.gameObject.SetActive(isActive);
        }
    }
}
