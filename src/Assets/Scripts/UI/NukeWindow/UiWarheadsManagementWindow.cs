/*
 * Window for building or scrapping warheads: a slider picks the amount, labels show the totals,
 * and the button sends the amount to the human player's nuclear potential. SetReferences runs on
 * start and before every show. It reads the per-warhead values and sets the slider range for the
 * current mode, so IsAddWarheadsMode must be set before the window is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiWarheadsManagementWindow : UiBaseWindow
{    
    /// <summary>
    /// Language keys looked up in OnStart to fill AddWarheadsTitle and RemoveWarheadsTitle.
    /// </summary>
    [SerializeField]
    private string addTitleKey = "Add Warheads";

    [SerializeField]
    private string removeTitleKey = "Remove Warheads";

    [SerializeField]
    private Text windowTitleLabel = null;

    [SerializeField]
    private GameObject costRoot = null;

    [SerializeField]
    private Text resourcesLabel = null;

    [SerializeField]
    private Text maintenanceLabel = null;

    [SerializeField]
    private Text timeLabel = null;

    [SerializeField]
    private Text costLabel = null;

    [SerializeField]
    private Text valueLabel = null;

    [SerializeField]
    private string valueFormat = "{0}/{1}";

    [SerializeField]
    private Slider valueSlider = null;

    [SerializeField]
    private GameObject timeObject = null;

    #region Public

    /// <summary>
    /// Is the window for building new warheads or destroying existing ones?
    /// </summary>
    public bool IsAddWarheadsMode { get; set; }

    public string AddWarheadsTitle { get; private set; }

    public string RemoveWarheadsTitle { get; private set; }
    #endregion


    #region Private

    private int CostPerWarhead { get; set; }

    private int MaintenancePerWarhead { get; set; }

    private int ResourcesPerWarhead { get; set; }

    private int TimeToBuildWarhead { get; set; }

    private PlayerNuclearPotential NuclearPotential { get; set; }

    #endregion

    /// <summary>
    /// The slider's float value is rounded to a whole count, and a count of 0 only closes the
    /// window. Removing also plays the discard sound when a sound manager exists.
    /// </summary>
    public void OnButtonClick()
    {
        int sliderValue = Mathf.RoundToInt(valueSlider.value);

        if (sliderValue > 0)
        {
            if (IsAddWarheadsMode)
            {
                NuclearPotential.BuildWarheads(sliderValue);
            }
            else
            {
                NuclearPotential.RemoveWarheads(sliderValue);
                SoundsManager soundManager = GlobalManager.Instance.SoundManager;
                if (soundManager != null) { soundManager.PlaySound(soundManager.GenericDiscardSound); }
            }            
        }
        HideWindow();
    }

    /// <summary>
    /// Totals scale the signed per-warhead values by the count, so in remove mode 3 warheads at
    /// maintenance 5 show -15; the build time is shown per warhead and is not multiplied.
    /// </summary>
    public void OnSliderValueChange()
    {
        int sliderValue = Mathf.RoundToInt(valueSlider.value);
        costLabel.text = (CostPerWarhead * sliderValue).ToString();

        timeLabel.text = TimeToBuildWarhead.ToString();
        maintenanceLabel.text = (MaintenancePerWarhead * sliderValue).ToString();
        resourcesLabel.text = (ResourcesPerWarhead * sliderValue).ToString();

        valueLabel.text = string.Format(valueFormat, sliderValue.ToString(), valueSlider.maxValue.ToString());
    }

    protected override void OnStart()
    {
        // Add mode is the default until a caller changes it.
        IsAddWarheadsMode = true;
        SetReferences();

        LanguageManager languageManager = LanguageManager.Instance;
        if (languageManager != null)
        {
            AddWarheadsTitle = languageManager.GetValue(addTitleKey);
            RemoveWarheadsTitle = languageManager.GetValue(removeTitleKey);
        }
    }

    protected override void OnBeforeShowWindow()
    {
        SetReferences();
    }

    protected override void OnBeforeHideWindow()
    {
    }

    private void SetReferences()
    {
        NuclearPotential = HumanPlayer.NuclearPotential;

        // The sign makes per-warhead cost, maintenance and resources negative in remove mode, so
        // the labels show them as negative amounts.
        int sign = IsAddWarheadsMode ? 1 : -1;
        CostPerWarhead = NuclearPotential.CostToBuildSingleWarhead * sign;
        MaintenancePerWarhead = NuclearPotential.SingleWarheadMaintenanceCost * sign;
        ResourcesPerWarhead = NuclearPotential.ResourcesPerWarhead * sign;
        TimeToBuildWarhead = NuclearPotential.TimeToBuildWarhead;

        timeObject.SetActive(IsAddWarheadsMode);
        if (IsAddWarheadsMode)
        {
            costRoot.SetActive(true);
            windowTitleLabel.text = AddWarheadsTitle;
            // In add mode the sign is 1, so the maximum is the whole number of warheads the
            // available resources cover: 100 resources at 30 each gives 3. The clamp keeps the
            // maximum at 0 or above.
            float maxValue = Mathf.FloorToInt((float)HumanPlayer.Economy.NaturalResources.AvailableResources / (float)ResourcesPerWarhead * sign);
            maxValue = Mathf.Clamp(maxValue, 0, int.MaxValue);
            valueSlider.maxValue = maxValue;
        }
        else
        {
            costRoot.SetActive(false);
            windowTitleLabel.text = RemoveWarheadsTitle;
            // In remove mode the maximum is the number of warheads held.
            valueSlider.maxValue = Mathf.FloorToInt(HumanPlayer.NuclearPotential.WarheadsNumber);
        }

        // The slider starts at 0 on each show, so the label reads like 0/3.
        valueSlider.value = 0;
        valueLabel.text = string.Format(valueFormat, valueSlider.value.ToString(), valueSlider.maxValue.ToString());
    }

}
