/*
 * Shows the integrators of a block together with its member countries, plus a detail panel for the
 * selected integrator. OnSpawn registers the window in UnityUiRoot and caches three localized
 * button captions. OnStart creates one row per integrator held by the block manager. Before the
 * window is shown, the first row is selected if nothing is selected and the integrator bonus is
 * recalculated. Each GUI update then refreshes members, rows and the detail panel, and hides the
 * window once the block has fewer than two players. Rows report clicks back through
 * SelectIntegrator, which is the only way the selection changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UiBlockIntegrationWindow : UiBaseWindow
{
    #region Private

        // Current Block.
        private Block currBlock;

        /// <summary>
        /// List of UI Effect Icons.
        /// </summary>
        private List<UiEffectIcon> effects = new List<UiEffectIcon>();

        /// <summary>
        /// List of UI Integrators.
        /// </summary>
        private List<UiBlockIntegratorView> integrators= new List<UiBlockIntegratorView>();

        /// <summary>
        /// List of UI Countries.
        /// </summary>
        private List<UiBlockMemberView> members = new List<UiBlockMemberView>();

    #endregion

    #region Public

        // Neded Relation
        [SerializeField]
        private Text neededRelation;

        [Space]
        [SerializeField]
        private GameObject integratorListRoot;
        [SerializeField]
        private UiBlockIntegratorView integratorPrefab;

        [Space]
        [SerializeField]
        private GameObject contriesListRoot;
        [SerializeField]
        private UiBlockMemberView countryPrefab;

        [Space]
        [SerializeField]
        private Text currentIntegratorTitle;
        [SerializeField]
        private Text currentIntegratorDesctiption;
        [SerializeField]
        private Image currentIntegratorIcon;
        [SerializeField]
        private Text currentIntegratorNeededReation;

        [SerializeField]
        private Image currentIntegratorProgress;
        [SerializeField]
        private Text currentIntegratorTime;

        // Effect list
        [SerializeField]
        private GameObject effectsListRoot;
        [SerializeField]
        private UiEffectIcon effectPrefab;

        [Space]
        [SerializeField]
        private Button activateButton;
        [SerializeField]
        private Text activateButtonText;

        /// <summary>
        /// These keys are resolved once in OnSpawn into the matching private strings below, which
        /// become the action button captions.
        /// </summary>
        [Space]
        // Key for turning integrator on.
        public string activateProgramKey;
        // Key for refuse integration.
        public string refuseProgramKey;
        // Key for switch off integration.
        public string deactivateProgramKey;

        // Strings
        private string activateProgramString;
        private string refuseProgramString;
        private string deactivateProgramString;

        /// <summary>
        /// Get and set current block.
        /// </summary>
        public Block CurrBlock
        {
            get
            {
                return currBlock;
            }
            set
            {
                // The setter rebuilds the member list at once, so the value must be a non-null
                // block with a PlayersInBlock list.
                currBlock = value;
                RefreshCountries();
            }
        }

        /// <summary>
        /// Get and set selected  block integrator.
        /// </summary>
        public UiBlockIntegratorView SelectedBlockIntegrator
        {
            // Only SelectIntegrator assigns this, and only with a row that already has a loaded
            // integrator.
            get; 
            private set;
        }

        // Current Integrator.
        private BlockIntergrator CurrentIntegrator
        {
            get;
            set;
        }

    #endregion

    #region Methods

    public override void OnSpawn()
        {
            // Registering here lets other code reach this window through UnityUiRoot.BlockWindow.
            UnityUiRoot.Instance.BlockWindow = this;
            LanguageManager lang = LanguageManager.Instance;
            activateProgramString = lang.GetValue(activateProgramKey);
            refuseProgramString = lang.GetValue(refuseProgramKey);
            deactivateProgramString = lang.GetValue(deactivateProgramKey);
        }
        
        /// <summary>
        /// Set selected integrator.
        /// </summary>
        /// <param name="guiIntegrator"></param>
        public void SelectIntegrator(UiBlockIntegratorView guiIntegrator)
        {
            // Clicks on rows without an integrator are ignored, and the previous selection stays
            // as it was.
            if (guiIntegrator != null && guiIntegrator.CurrIntegrator != null)
            {
                SelectedBlockIntegrator = guiIntegrator;
                CurrentIntegrator = SelectedBlockIntegrator.CurrIntegrator;
                // Set current Integrator
                SetCurrentIntegrator();
            }
        }

        protected override void OnStart()
        {
            // Rows are created once per window, in the order of the manager's Integrators list.
            LoadIntegrators();
        }

        protected override void OnBeforeShowWindow()
        {
            base.OnBeforeShowWindow();
            // Opening the window for the first time selects the first row, so the detail panel is
            // never blank while any integrators exist.
            if (SelectedBlockIntegrator == null && integrators.Count > 0)
            {
                SelectIntegrator(integrators[0]);
            }
            // Calculate Integrator Bonus.
            if (GlobalManager.Instance != null && GlobalManager.Instance.blocks != null)
            {
                GlobalManager.Instance.blocks.CalculateBonusIntegrator(null);
            }
        }

        protected override void OnGuiUpdate()
        {
            // Nothing is drawn until CurrBlock has been assigned.
            if (currBlock == null)
            {
                return;
            }

            // "F0" rounds to a whole number, so 42.6 shows as "43".
            neededRelation.text = currBlock.MinimumNeededRelation.ToString("F0");

            // Refresh countries.
            RefreshCountries();

            UiBlockIntegratorView currInplementingInetgrator = null;
            // Only one row is treated as implementing; if several integrators were in that state,
            // the last one in the list would win.
            foreach (UiBlockIntegratorView integrator in integrators)
            {
                if (integrator.CurrIntegrator != null && integrator.CurrIntegrator.CurrState == BlockIntergrator.State.inplementing)
                    currInplementingInetgrator = integrator;
            }
            foreach (UiBlockIntegratorView integrator in integrators)
            {
                // Every row gets the implementing row so it can gray itself out while another
                // integrator is busy.
                integrator.Refresh(currBlock, currInplementingInetgrator);
            }

            RefreshCurrentIntegrator(currInplementingInetgrator);  

            // Close window if block was destroyed
            if (currBlock.PlayersInBlock.Count < 2)
                HideWindow();
        }

        // Setup current integrator.
        private void SetCurrentIntegrator()
        {
            if (CurrentIntegrator != null)
            {
                currentIntegratorTitle.text = CurrentIntegrator.interialName;
                currentIntegratorDesctiption.text = CurrentIntegrator.description;
                currentIntegratorIcon.sprite = CurrentIntegrator.spriteIcon;
                currentIntegratorNeededReation.text = CurrentIntegrator.addedMinimalBlockRelation.ToString("F0");

                // Set time.
                if (CurrentIntegrator.CurrState == BlockIntergrator.State.ready)
                {
                    // Only the ready state sets the time here; the other states get their time in
                    // RefreshCurrentIntegrator on the next GUI update.
                    currentIntegratorTime.text = GlobalManager.Instance.blocks.itegratorInplementationDuration.ToString();
                }

                // Effects.
                SelectedBlockIntegrator.RefreshEffects(false, effects, CurrentIntegrator.effectsForLeader, effectsListRoot, effectPrefab);
            }
        }

        // Set active activation toggle on current integrator.
        private void SetButtonActive(bool isActive)
        {
            // The button is only touched on a change, so calling this every frame with the same
            // value does nothing.
            if (activateButton.interactable != isActive)
            {
                activateButton.interactable = isActive;
                if (isActive)
                    activateButton.targetGraphic.color = Color.white;
                else
                    activateButton.targetGraphic.color = Color.gray;
            }           
        }

        // Refresh current integrator.
        private void RefreshCurrentIntegrator(UiBlockIntegratorView currentImplementing)
        {
            if (CurrentIntegrator != null)
            {
                BlockManager manager = GlobalManager.Instance.blocks;
                // Read once and shared by the implementing and cooldown branches, which both show
                // a countdown.
                int timeToBeReady = CurrentIntegrator.GetTimeToBeReady();
                // Set Time.
                if (CurrentIntegrator.CurrState == BlockIntergrator.State.ready)
                {
                    currentIntegratorTime.text = manager.itegratorInplementationDuration.ToString();
                    // Ready state: no progress bar, and the activate button is disabled only while
                    // a different integrator is implementing.
                    currentIntegratorProgress.fillAmount = 0;
                    currentIntegratorProgress.gameObject.SetActive(false);
                    // Set Activate Text.
                    activateButtonText.text = activateProgramString;
                    // Set Button Active.
                    if (currentImplementing != null && currentImplementing != SelectedBlockIntegrator)
                        SetButtonActive(false);
                    else
                        SetButtonActive(true);
                }
                else if (CurrentIntegrator.CurrState == BlockIntergrator.State.inplementing)
                {
                    // Implementing state: the action button can cancel only when the selected row
                    // is itself the implementing one.
                    currentIntegratorTime.text = timeToBeReady.ToString();
                    // The bar fills as time passes: duration 10 with 4 days left gives 1 − 4/10 =
                    // 0.6.
                    currentIntegratorProgress.fillAmount = 1 - (float)timeToBeReady / (float)manager.itegratorInplementationDuration;
                    currentIntegratorProgress.gameObject.SetActive(true);
                    // Set Activate Text.
                    activateButtonText.text = refuseProgramString;
                    // Set Button Active.
                    if (currentImplementing != SelectedBlockIntegrator)
                        SetButtonActive(false);
                    else
                        SetButtonActive(true);
                }
                else if (CurrentIntegrator.CurrState == BlockIntergrator.State.cooldown)
                {
                    currentIntegratorTime.text = timeToBeReady.ToString();
                    // The cooldown bar empties as time passes: cooldown 20 with 5 days left gives
                    // 5/20 = 0.25.
                    currentIntegratorProgress.fillAmount = (float)timeToBeReady / (float)manager.cooldownAfterIntegratorEnd;
                    currentIntegratorProgress.gameObject.SetActive(true);
                    // set Activate Text.
                    activateButtonText.text = deactivateProgramString;
                    // No action is possible during cooldown, whatever is selected.
                    SetButtonActive(false);
                }
                else if (CurrentIntegrator.CurrState == BlockIntergrator.State.active)
                {
                    // Active state shows the length of the cooldown that will follow and keeps the
                    // button enabled to switch the integrator off.
                    currentIntegratorTime.text = manager.cooldownAfterIntegratorEnd.ToString();
                    currentIntegratorProgress.fillAmount = 1;
                    currentIntegratorProgress.gameObject.SetActive(false);
                    // Set Activate Text.
                    activateButtonText.text = deactivateProgramString;
                    // Set Button Active.
                    SetButtonActive(true);
                }

                // Effects
                SelectedBlockIntegrator.RefreshEffects(false, effects, CurrentIntegrator.effectsForLeader, effectsListRoot, effectPrefab);
            }
        }

        /// <summary>
        /// Set active current integrator.
        /// </summary>
        public void ActiveCurrentIntergrator()
        {
            if (CurrentIntegrator != null)
            {
                BlockManager manager = GlobalManager.Instance.blocks;
                // The state change is left to the block manager; this panel picks up the new state
                // on the next GUI update.
                manager.SwitchBlockIntegrator(CurrentIntegrator);
            }
        }

        // Load all Integrators
        private void LoadIntegrators()
        {
            // Rows are appended without reusing any existing ones, so this runs only from OnStart.
            foreach (BlockIntergrator integrator in GlobalManager.Instance.blocks.Integrators)
            {
                UiBlockIntegratorView iu = AddIntegrator();
                iu.Load(integrator);
            }
        }

        // Refresh Countries list.
        private void RefreshCountries()
        {
            // if we don't have enough UI refresh
            if (currBlock.PlayersInBlock.Count > members.Count)
            {
                // The member row pool only grows; when the block shrinks, spare rows are hidden
                // rather than destroyed.
                AddCountries(currBlock.PlayersInBlock.Count - members.Count);
            }
            GlobalPlayer leader = currBlock.Leader;
            for (int i = 0; i < currBlock.PlayersInBlock.Count; i++)
            {
                if (i < members.Count)
                {
                    UiBlockMemberView ui = members[i];
                    GlobalPlayer player = currBlock.PlayersInBlock[i];
                    // The leader's row is still loaded but kept hidden, so only the other members
                    // appear in the list.
                    ui.gameObject.SetActive(player != leader);
                    ui.LoadGlobalPlayer(player, leader);
                }
            }
            // disable rest of the UI
            for (int i = currBlock.PlayersInBlock.Count; i < members.Count; i++)
            {
                // Rows past the current member count are hidden, e.g. 5 rows for 3 players leaves
                // rows 3 and 4 inactive.
                members[i].gameObject.SetActive(false);
            }
        }

        // Add Countries.
        private void AddCountries(int nr)
        {
            for (int i = 0; i < nr; i++)
            {
                AddCountryUi();
            }
        }

        // Setup new country UI element.
        private void AddCountryUi()
        {
            // Instantiating a component clones its whole GameObject and returns the copy's
            // component.
            UiBlockMemberView ui = Instantiate(countryPrefab) as UiBlockMemberView;
            ui.transform.SetParent(contriesListRoot.transform);
            ui.transform.localScale = Vector3.one;
            members.Add(ui);
        }
        
        /// <summary>
        /// Add Integrator.
        /// </summary>
        /// <returns></returns>
        private UiBlockIntegratorView AddIntegrator()
        {
            UiBlockIntegratorView ui = Instantiate(integratorPrefab) as UiBlockIntegratorView;
            ui.transform.SetParent(integratorListRoot.transform);
            ui.transform.localScale = Vector3.one;
            // Giving the row a back-reference lets its click handler call SelectIntegrator on this
            // window.
            ui.ParentWindow = this;
            integrators.Add(ui);
            return ui;
        }

        /// <summary>
        /// Add UI Effect.
        /// </summary>
        private void AddEffect()
        {
            UiEffectIcon ui = Instantiate(effectPrefab) as UiEffectIcon;
            ui.transform.SetParent(effectsListRoot.transform);
            ui.transform.localScale = Vector3.one;
            effects.Add(ui);
        }
    
    #endregion
}
