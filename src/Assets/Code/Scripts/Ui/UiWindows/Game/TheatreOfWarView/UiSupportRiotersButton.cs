/*
 * Drives a button for supporting rioters, showing what that support costs and whether it can be
 * used now. UpdateGUI runs from OnEnable or from other code after RiotSupport is set; on its first
 * run it calls Init, which loads the localized format strings and caches the Button. A null
 * RiotSupport hides the whole object. Otherwise the button is interactable only when the human
 * player can afford the support and no cooldown remains, and either the cost and probability rows
 * or the cooldown row are shown. Each row is an ObjectDefinition that pairs a GameObject, its Text
 * and a localization key.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiSupportRiotersButton : MonoBehaviour
{
    #region SerializedObjects

    [SerializeField] private ObjectDefinition actionPointsObject;
    [SerializeField] private ObjectDefinition moneyObject;
    [SerializeField] private ObjectDefinition cooldownObject;
    [SerializeField] private ObjectDefinition probabilityObject;
    [SerializeField] private Color normalTextColor = Color.white;
    [SerializeField] private Color missingTextColor = Color.red;

    #endregion

    #region Variables

    /// <summary>
    /// Set by Init so localization and the Button lookup happen once, on the first UpdateGUI.
    /// </summary>
    private bool isInitialized;

    #endregion

    #region Properties

    public TheatreRiotSupport RiotSupport { get; set; }
    private Button CurrentButton { get; set; }

    #endregion

    #region MonoBehaviourCallbacks

    protected virtual void OnEnable()
    {
        this.UpdateGUI();
    }

    public void UpdateGUI()
    {
        // Init runs before any row is filled, because every SetText call formats with the
        // TextToUse strings that Init loads.
        if (isInitialized == false)
        {
            this.Init();
        }

        if (this.RiotSupport == null)
        {
            this.SetObjectActive(this.gameObject, false);
        }
        else
        {
            GlobalPlayer humanPlayer = GlobalManager.Instance.Player;

            this.SetObjectActive(this.gameObject, true);

            bool isOnCooldown = this.RiotSupport.CurrentCooldown > 0;
            // Being able to pay is not enough: while any cooldown remains the button stays
            // non-interactable.
            bool isActive = this.RiotSupport.CanPlayerAfford(humanPlayer) && isOnCooldown == false;
            this.CurrentButton.interactable = isActive;

            // The two branches show different rows, so the rows of the other branch are always
            // hidden.
            if (isOnCooldown == false)
            {
                this.SetActionPoints(humanPlayer, this.RiotSupport);

                this.SetMoney(humanPlayer, this.RiotSupport);

                this.SetProbability(this.RiotSupport);

                this.SetObjectActive(this.cooldownObject.ObjectToUse, false);
            }
            else
            {
                this.SetCooldown(this.RiotSupport);

                this.SetObjectActive(this.probabilityObject.ObjectToUse, false);
                this.SetObjectActive(this.moneyObject.ObjectToUse, false);
                this.SetObjectActive(this.actionPointsObject.ObjectToUse, false);
            }
        }
    }

    private void Init()
    {
        LanguageManager lm = LanguageManager.Instance;
        // isInitialized is still set when no LanguageManager exists, so localization is not tried
        // again on later updates.
        if (lm != null)
        {
            this.actionPointsObject.LoadLocalization(lm);
            this.moneyObject.LoadLocalization(lm);
            this.cooldownObject.LoadLocalization(lm);
            this.probabilityObject.LoadLocalization(lm);
        }
        this.CurrentButton = this.GetComponent<Button>();
        this.isInitialized = true;
    }

    private void SetCooldown(TheatreRiotSupport riotSupport)
    {
        int currCooldown = riotSupport.CurrentCooldown;
        // The cooldown format string takes the remaining cooldown as its {0} argument.
        string text = String.Format(this.cooldownObject.TextToUse, currCooldown.ToString());

        this.SetObjectActive(this.cooldownObject.ObjectToUse, true);
        this.SetText(this.cooldownObject.TextObjectToUse, text, this.normalTextColor);
    }

    private void SetProbability(TheatreRiotSupport riotSupport)
    {
        float probability = riotSupport.SuccessProbability;
        Text probabilityText = this.probabilityObject.TextObjectToUse;

        // The row shows only for a chance strictly between 0 and 1, so a certain or impossible
        // outcome hides it. For example, 0.456 becomes 45.6 and is shown as "46" with the F0
        // format.
        if (probability > 0 && probability < 1)
        {
            probability *= 100;
            this.SetObjectActive(this.probabilityObject.ObjectToUse, true);
            string probabilityStr = String.Format(this.probabilityObject.TextToUse, probability.ToString("F0"));

            Color currColor = this.normalTextColor;
            this.SetText(probabilityText, probabilityStr, currColor);
        }
        else
        {
            this.SetObjectActive(this.probabilityObject.ObjectToUse, false);
        }
    }

    private void SetMoney(GlobalPlayer humanPLayer, TheatreRiotSupport riotSupport)
    {
        int currentPlayerValue = humanPLayer.Economy.Money.ParameterValue;
        int requiredValue = riotSupport.CurrentMoneyCost;
        this.SetupObject(this.moneyObject, currentPlayerValue, requiredValue);
    }

    private void SetActionPoints(GlobalPlayer humanPlayer, TheatreRiotSupport riotSupport)
    {
        // The player's action points are cast to int to match the integer AP cost.
        int playerValue = (int)humanPlayer.ActionPoints;
        int requiredValue = riotSupport.CurrentAPCost;
        this.SetupObject(this.actionPointsObject, playerValue, requiredValue);
    }

    private void SetupObject(ObjectDefinition currentObject, int currentValue, int requiredValue)
    {
        // A cost of zero hides the row entirely instead of showing 0/0.
        bool setActive = (requiredValue > 0);
        this.SetObjectActive(currentObject.ObjectToUse, setActive);

        if (setActive)
        {
            // The shown value is clamped to the range from 0 to the cost. With a cost of 100, a
            // balance of 250 shows 100/100 in the normal color, and 40 shows 40/100 in the missing
            // color.
            int currentMoney = Mathf.Clamp(currentValue, 0, requiredValue);
            Color colorToUse = currentMoney < requiredValue ? this.missingTextColor : this.normalTextColor;
            Text textObject = currentObject.TextObjectToUse;
            // Cost format strings take the clamped current value as {0} and the required value as
            // {1}.
            string textToUse = String.Format(currentObject.TextToUse, currentMoney, requiredValue);
            this.SetText(textObject, textToUse, colorToUse);
        }
    }

    private void SetText(Text textObject, string newText, Color colorToUse)
    {
        // Text and color are assigned only when they differ, so repeated refreshes with unchanged
        // values write nothing.
        if (textObject.text != newText)
        {
            textObject.text = newText;
        }

        if (textObject.color != colorToUse)
        {
            textObject.color = colorToUse;
        }
    }

    private void SetObjectActive(GameObject currentObject, bool setActive)
    {
        // SetActive is called only when the state actually changes.
        if (currentObject.activeSelf != setActive)
        {
            currentObject.SetActive(setActive);
        }
    }

    #endregion

    #region NestedClasses

    /// <summary>
    /// Serialized so each row's object, text component and localization key can be set in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class ObjectDefinition
    {
        #region SerializedVariables

        [SerializeField] private GameObject objectToUse;
        [SerializeField] private Text textObjectToUse;
        [SerializeField] private string textKeyToUse = string.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// Filled by LoadLocalization and used as a String.Format pattern.
        /// </summary>
        public string TextToUse { get; set; }
        public Text TextObjectToUse { get { return this.textObjectToUse; } }
        public GameObject ObjectToUse { get { return this.objectToUse; } }

        #endregion

        #region Methods

        public void LoadLocalization(LanguageManager languageManager)
        {
            if (languageManager != null)
            {
                this.TextToUse = languageManager.GetValue(this.textKeyToUse);
            }
        }

        #endregion
    }

    #endregion

}
