/*
 * Draws one selectable row for a block integrator, showing its name, icon, state timer and
 * effects. Load binds the integrator once, then the parent window calls Refresh on each GUI update
 * with the block and the row currently implementing. Refresh updates the timer and toggle for the
 * integrator's state and colors the background by selection and by whether another integrator is
 * busy. RefreshEffects works on whatever icon list, root and prefab it is given, so the parent
 * window also uses it for its detail panel. Effect values are computed only once Refresh has
 * stored a block.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UiBlockIntegratorView : MonoBehaviour
{
    public Image background;
    public Text title;
    public Image icon;
    public Text timeLabel;
    // Object active only when integrator have been activaded.
    public GameObject timeRoot;
    // Object active when integrator is on.
    public GameObject activateToggleObject;
    public GameObject effectsListRoot;
    public UiEffectIcon effectPrefab;

    #region Private

        // Current Integrator.
        private BlockIntergrator currIntegrator;

        // Current Block
        private Block currBlock;

        /// <summary>
        /// List of UI Effect Icons.
        /// </summary>
        private List<UiEffectIcon> effects = new List<UiEffectIcon>();
#endregion

    #region Public

        public string valueFormat = "F0";

        /// <summary>
        /// Get Current Integrator.
        /// </summary>
        public BlockIntergrator CurrIntegrator
        {
            get
            {
                return currIntegrator;
            }
        }

        /// <summary>
        /// Get and set paret window.
        /// </summary>
        public UiBlockIntegrationWindow ParentWindow
        {
            get; set;
        }

    #endregion

    #region UI Methods

    public void ClickOnMe()
    {
        if (ParentWindow != null)
        {
            // Selection is owned by the parent window; rows without a ParentWindow ignore clicks.
            ParentWindow.SelectIntegrator(this);
        }
    }

    #endregion

    #region Methods

        /// <summary>
        /// Load Integrator.
        /// </summary>
        /// <param name="integrator"></param>
        public void Load(BlockIntergrator integrator)
        {
            currIntegrator = integrator;
            title.text = currIntegrator.interialName;
            icon.sprite = currIntegrator.spriteIcon;

            // At load time no block has been stored yet, so the icons are shown without computed
            // values.
            RefreshEffects(false, effects, currIntegrator.effectsForLeader, effectsListRoot, effectPrefab);
        }

        /// <summary>
        /// Refresh Integrator.
        /// </summary>
        public void Refresh(Block block, UiBlockIntegratorView currentImplementing)
        {
            if (currIntegrator != null)
            {
                currBlock = block;
                // Refresh stores the block before refreshing state and effects, so the
                // RefreshEffects call below can use it.
                RefreshState(currentImplementing != null && currentImplementing != this);
                if (ParentWindow != null && ParentWindow.SelectedBlockIntegrator == this)
                {
                    // Colors apply in order: green when selected, white when no other integrator
                    // is implementing or this one is active, and gray otherwise.
                    background.color = Color.green;
                }
                else if (currentImplementing == null || currentImplementing == this || currIntegrator.CurrState == BlockIntergrator.State.active)
                    background.color = Color.white;
                else
                    background.color = Color.gray;
                // Refresh effects
                RefreshEffects(false, effects, currIntegrator.effectsForLeader, effectsListRoot, effectPrefab);
            }
        }

        // Refresh state.
        private void RefreshState(bool otherActivating)
        {
            BlockManager manager = GlobalManager.Instance.blocks;
            int timeToBeReady = currIntegrator.GetTimeToBeReady();

            // The toggle is reset on every refresh, and only the active state turns it back on.
            activateToggleObject.SetActive(false);
            // Set Time.
            if (currIntegrator.CurrState == BlockIntergrator.State.ready)
            {
                // Ready shows the full implementation duration, while implementing and cooldown
                // show the days remaining.
                timeLabel.text = manager.itegratorInplementationDuration.ToString();
                timeRoot.SetActive(false);
            }
            else if (currIntegrator.CurrState == BlockIntergrator.State.inplementing)
            {
                timeLabel.text = timeToBeReady.ToString();
                timeRoot.SetActive(true);
            }
            else if (currIntegrator.CurrState == BlockIntergrator.State.cooldown)
            {
                timeLabel.text = timeToBeReady.ToString();
                timeRoot.SetActive(true);
            }
            else if (currIntegrator.CurrState == BlockIntergrator.State.active)
            {
                timeLabel.text = manager.cooldownAfterIntegratorEnd.ToString();
                timeRoot.SetActive(false);
                activateToggleObject.SetActive(true);
            }
        }

        /// <summary>
        /// Refresh UI Effects.
        /// </summary>
        /// <param name="revert"></param>
        public void RefreshEffects(bool revert, List<UiEffectIcon> effectsList, List<EffectValue> currEffects, GameObject listRoot, UiEffectIcon prefab)
        {
            // Create additional amount of UI Effects.
            if (effectsList.Count < currEffects.Count)
            {
                // The list only grows: with 2 icons and 5 effects, 3 icons are added; with 5 icons
                // and 2 effects, icons 2 to 4 are hidden below.
                AddEffects(currEffects.Count - effectsList.Count, effectsList, listRoot, prefab);
            }
            // Refresh UI Effect.
            for (int i = 0; i < effectsList.Count; i++)
            {
                UiEffectIcon ui = effectsList[i];
                if (i < currEffects.Count)
                {
                    EffectValue eValue = currEffects[i];
                    ui.gameObject.SetActive(true);
                    // Loadn new Effect.
                    if (ui.HavenBeenLoadYet)
                    {
                        ui.LoadEffect(eValue, revert, null, null, null, null);
                    }
                    // Caculate ang format Value.
                    if (currBlock != null)
                    {
                        // The shared definition supplies the display element, while the leader's
                        // own parameter instance computes the value for this block.
                        BaseParameter parameter = GlobalManager.Instance.ParametersProvider.GetParameterDefinition(eValue.ParameterMapping);
                        // Get element
                        BaseParameter leaderParameter = currBlock.Leader.GetParameter(eValue.ParameterMapping);
                        BaseParameter.ElementsVisualisation element = parameter.GetElementVisualisation(eValue.ParameterToModify);
                        // With no display element, the icon stays visible but its name, value and
                        // sprite are left as they were.
                        if (element != null)
                        {
                            // The effect value is computed against the block leader's parameter,
                            // so it shows what the leader would get.
                            float finalValue = leaderParameter.GetBlockIntegratorValue(eValue.Value, eValue.ParameterToModify);
                            // Format Value.
                            string calculatedValue = element.GetFormatedValue(eValue, finalValue, revert);
                            // Set values.
                            if (ui.effectValue != null)
                                ui.effectValue.text = calculatedValue;
                            ui.effectIcon.sprite = element.IconSprite;
                            if (ui.effectName != null)
                                ui.effectName.text = element.InternalName;

                            // The same name, sprite and value are also stored on the icon itself,
                            // besides the optional text fields.
                            ui.NameText = element.InternalName;
                            ui.IconSprite = element.IconSprite;
                            ui.ValueText = calculatedValue;
                        }
                    }
                }
                else
                {
                    ui.gameObject.SetActive(false);
                }
            }
        }

        // Add Effect.
        private void AddEffects(int nr, List<UiEffectIcon> effectsList, GameObject listRoot, UiEffectIcon prefab)
        {
            for (int i = 0; i < nr; i++)
            {
                UiEffectIcon ui = Instantiate(prefab) as UiEffectIcon;
                ui.transform.SetParent(listRoot.transform);
                ui.transform.localScale = Vector3.one;
                // Every icon created here has tooltips turned on, including those built for the
                // parent window's list.
                ui.showTooltip = true;
                effectsList.Add(ui);
            }
        }
    
    /// <summary>
    /// Set active current integrator.
    /// </summary>
    public void ActiveIntergrator()
    {
        BlockManager manager = GlobalManager.Instance.blocks;
        // Does the same as the window's ActiveCurrentIntergrator, but for this row's integrator.
        manager.SwitchBlockIntegrator(currIntegrator);
    }
    #endregion
}
