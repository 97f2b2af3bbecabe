/*
 * Drives one funding button. SetFunding binds a GlobalFunding and looks up the Funder for
 * CurrentPlayer. UpdateView, which does nothing until both exist, then refreshes the money cost,
 * cooldown and action-point labels. It hides each label whose value is zero and swaps the
 * background to the disabled color when action points are short or the funder is on cooldown.
 * Awake captures the default background and text colors that UpdateView restores. A click asks the
 * funder to fund and plays a sound only when funding succeeds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View for funding button.
/// </summary>
[RequireComponent(typeof(Button), typeof(Image))]
public class UiFundingButton : UiBasicView
{
    /// <summary>
    /// Background color used while the player lacks action points or the funder is on cooldown.
    /// </summary>
    [SerializeField]
    private Color disabledButtonColor;

    /// <summary>
    /// Action-point label color used while the player has fewer points than required.
    /// </summary>
    [SerializeField]
    private Color missingRequirementsLabelColor;

    [SerializeField]
    private Text moneyLabel;

    [SerializeField]
    private Text actionPointsLabel;

    [SerializeField]
    private GameObject moneyObject;

    [SerializeField]
    private GameObject actionPointsObject;

    [SerializeField]
    private GameObject cooldownObject;

    [SerializeField]
    private Text cooldownLabel;

    /// <summary>
    /// Action-point text as current/required, for example "3/5".
    /// </summary>
    [SerializeField]
    private string costFormat = "{0}/{1}";

    /// <summary>
    /// Reference to the background image.
    /// </summary>
    private Image BackgroundImage
    {
        get;
        set;
    }

    /// <summary>
    /// Default background color.
    /// </summary>
    private Color DefaultBackgroundColor
    {
        // Captured in Awake from the Image and restored whenever funding becomes possible.
        get;
        set;
    }

    /// <summary>
    /// Default text color.
    /// </summary>
    private Color DefaultTextColor
    {
        get;
        set;
    }

    /// <summary>
    /// Reference to the button component.
    /// </summary>
    private Button CurrentButton
    {
        get;
        set;
    }

    /// <summary>
    /// Current funding.
    /// </summary>
    public GlobalFunding CurrentFunding
    {
        get;
        private set;
    }

    /// <summary>
    /// Current funder.
    /// </summary>
    public Funder CurrentFunder
    {
        get;
        private set;
    }

    /// <summary>
    /// Sets the new funding.
    /// </summary>
    /// <param name="funding">New funding.</param>
    public void SetFunding(GlobalFunding funding)
    {
        CurrentFunding = funding;

        // A null funding leaves the previous funder in place. UpdateView still does nothing,
        // because it checks the funding as well.
        if(CurrentFunding != null)
        {
            CurrentFunder = CurrentFunding.GetFunder(CurrentPlayer);
        }
    }

    /// <summary>
    /// Called on button click.
    /// </summary>
    public void OnButtonClick()
    {
        if(CurrentFunder != null)
        {
            // Fund reports success. The money sound plays only when it succeeded and a sounds
            // manager exists.
            var result = CurrentFunder.Fund();

            if (CurrentSoundsManager != null && result)
            {
                CurrentSoundsManager.PlaySound(CurrentSoundsManager.MoneyTakeSound);
            }
        }
    }

    /// <summary>
    /// Updates the view.
    /// </summary>
    public void UpdateView()
    {
        if(CurrentFunding == null || CurrentFunder == null)
        {
            return;
        }
        
        // A zero money cost or a zero cooldown hides that element entirely.
        SetLabelValue(moneyLabel, moneyObject, CurrentFunding.FundingMoneyCost);
        SetLabelValue(cooldownLabel, cooldownObject, CurrentFunder.CurrentCooldown);

        var hasRequiredResources = SetApLabel(actionPointsLabel, actionPointsObject, CurrentPlayer.ActionPoints.ParameterValue, CurrentFunding.FundingActionPointsCost);
        var isOnCooldown = CurrentFunder.IsOnCooldown();

        // Funding is treated as possible only when action points suffice and no cooldown runs.
        // Otherwise the disabled color is shown.
        var backgroundColor = hasRequiredResources && ! isOnCooldown ? DefaultBackgroundColor : disabledButtonColor;

        if (BackgroundImage != null && BackgroundImage.color != backgroundColor)
        {
            BackgroundImage.color = backgroundColor;
        }
    }

    /// <summary>
    /// Sets the label value.
    /// </summary>
    /// <param name="label">Object do labolization.</param>
    /// <param name="gameObject">Game object.</param>
    /// <param name="value">Value.</param>
    private void SetLabelValue(Text label, GameObject gameObject, int value)
    {
        // The object is toggled and the text written only when they differ from the current state,
        // since this runs on every refresh.
        var isValueUsed = value != 0;

        if (gameObject.activeSelf != isValueUsed)
        {
            gameObject.SetActive(isValueUsed);
        }

        if (isValueUsed)
        {
            var newText = value.ToString();

            if (label.text != newText)
            {
                label.text = newText;
            }
        }
    }

    /// <summary>
    /// Sets the ap label.
    /// </summary>
    /// <returns>The ap label.</returns>
    /// <param name="label">Label.</param>
    /// <param name="gameObject">Game object.</param>
    /// <param name="value">Value.</param>
    /// <param name="requiredValue">Required value.</param>
    private bool SetApLabel(Text label, GameObject gameObject, int value, int requiredValue)
    {
        // A zero action-point cost hides the label and counts as having enough resources.
        var isValueUsed = requiredValue != 0;

        if (gameObject.activeSelf != isValueUsed)
        {
            gameObject.SetActive(isValueUsed);
        }

        if (isValueUsed)
        {
            // The current value is clamped into 0..required. Example: 7 points against 5 required
            // shows "5/5" in the default color and returns true. 3 points shows "3/5" in the
            // missing color and returns false. A negative value shows as 0.
            var clampedValue = Mathf.Clamp(value, 0, requiredValue);
            var hasRequiredResources = clampedValue >= requiredValue;
            var newColor = hasRequiredResources ? DefaultTextColor : missingRequirementsLabelColor;

            if(label.color != newColor)
            {
                label.color = newColor;
            }

            var newText = string.Format(costFormat, clampedValue.ToString(), requiredValue.ToString());

            if (label.text != newText)
            {
                label.text = newText;
            }

            return hasRequiredResources;
        }

        return true;
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // RequireComponent guarantees the Image and Button exist. The default colors are read
        // before any UpdateView changes them.
        BackgroundImage = GetComponent<Image>();
        DefaultBackgroundColor = BackgroundImage.color;
        DefaultTextColor = moneyLabel.color;
        CurrentButton = GetComponent<Button>();
    }
}
