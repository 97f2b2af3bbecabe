/*
 * Shows a project's maintenance breakdown in a tooltip. On Awake it looks up three localized
 * labels. When the tooltip opens, it asks the current project for its province, GDP and population
 * scale modifiers for the chosen maintenance kind. Each nonzero modifier is multiplied by the
 * project's base maintenance of that kind and added as one labeled line with its icon.
 * CurrentProject must be set before the tooltip is shown: with no project, or with all three
 * modifiers zero, no tooltip appears.
 */
using UnityEngine;

public class UiProjectMaintenanceIcon : UiBasicView
{
    #region Constants and default values used in application.
    /// <summary>
    /// Chooses which base cost GetMaintenanceValue reads, and whether the modifiers are requested
    /// as resources maintenance.
    /// </summary>
    public enum MaintenanceType
    {
        MONEY,
        ACTION_POINTS,
        RESOURCES
    }
    #endregion

    #region Properties and variables with reference objects in scene.
    [SerializeField]
    private Sprite gdpIcon;
    [SerializeField]
    private Sprite populationIcon;
    [SerializeField]
    private Sprite provinceIcon;

    public string ScaleToGdpKey
    {
        get { return scaleToGdpKey; }
    }
    [SerializeField]
    private MaintenanceType valueType;
    public MaintenanceType ValueType
    {
        get { return valueType; }
        set
        {
            valueType = value;
        }
    }
    /// <summary>
    /// Localization key; its text is resolved once, in Awake, into ScaleToGdpText.
    /// </summary>
    [SerializeField]
    private string scaleToGdpKey = "PROJECT_MAINTENANCE_GDP_SCALE";

    public string ScaleToPopulationKey
    {
        get { return scaleToPopulationKey; }
    }
    [SerializeField]
    private string scaleToPopulationKey = "PROJECT_MAINTENANCE_POPULATION_SCALE";

    public string ScaleToProvincesKey
    {
        get { return scaleToProvincesKey; }
    }
    [SerializeField]
    private string scaleToProvincesKey = "PROJECT_MAINTENANCE_PROVINCE_SCALE";

    public string ValueFormat { get { return valueFormat; } }
    /// <summary>
    /// Two placeholders: the localized label comes first, then the rounded value from GetValue.
    /// </summary>
    [SerializeField]
    private string valueFormat = "{0} {1}";

    public Sprite GdpIcon { get { return gdpIcon; } }
    public Sprite PopulationIcon { get { return populationIcon; } }
    public Sprite ProvinceIcon { get { return provinceIcon; } }
    protected string ScaleToGdpText { get; set; }
    protected string ScaleToPopulationText { get; set; }
    protected string ScaleToProvincesText { get; set; }

    public Project CurrentProject { get; set; }


    /// <summary>
    /// Labels are resolved only here. If LanguageManager is missing at Awake, the three texts stay
    /// null and string.Format prints an empty label in their place.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        LanguageManager manager = LanguageManager.Instance;
        if (manager != null)
        {
            ScaleToGdpText = manager.GetValue(ScaleToGdpKey);
            ScaleToPopulationText = manager.GetValue(ScaleToPopulationKey);
            ScaleToProvincesText = manager.GetValue(ScaleToProvincesKey);
        }
    }
    #endregion

    #region Methods and utilities used for tooltip initialization
    protected override bool SetupTooltip()
    {
        if (CurrentProject == null)
        {
            return false;
        }
        CurrTooltip.Clear();
        CurrTooltip.SetLine(null);

        GlobalPlayer player = GlobalManager.Instance.Player;

        // Only RESOURCES changes how the modifiers are computed; MONEY and ACTION_POINTS both pass
        // false.
        bool isResourcesMaintenance = (ValueType == MaintenanceType.RESOURCES);

        float provinceScaleMod = CurrentProject.GetMaintenanceProvinceScaleMod(player, isResourcesMaintenance);
        float gdpScaleMod = CurrentProject.GetMaintenanceGDPScaleMod(player, isResourcesMaintenance);
        float populationScaleMod = CurrentProject.GetMaintenancePopulationScaleMod(player, isResourcesMaintenance);
        float baseMaintenance = GetMaintenanceValue();
        // Returning false tells the base view there is nothing to show.
        bool anyMaintenanceAdded = false;
        // A modifier gets a line only when it is nonzero, and lines always appear in the order
        // provinces, GDP, population.
        if (provinceScaleMod != 0)
        {
            anyMaintenanceAdded = true;
            CurrTooltip.AddLine(string.Format(ValueFormat, ScaleToProvincesText, GetValue(baseMaintenance, provinceScaleMod)), ProvinceIcon, false);
        }
        if (gdpScaleMod != 0)
        {
            anyMaintenanceAdded = true;
            CurrTooltip.AddLine(string.Format(ValueFormat, ScaleToGdpText, GetValue(baseMaintenance, gdpScaleMod)), GdpIcon, false);
        }
        if (populationScaleMod != 0)
        {
            anyMaintenanceAdded = true;
            CurrTooltip.AddLine(string.Format(ValueFormat, ScaleToPopulationText, GetValue(baseMaintenance, populationScaleMod)), PopulationIcon, false);
        }

        return anyMaintenanceAdded;
    }
    #endregion
    #region Utility methods
    /// <summary>
    /// Rounds value times mod up to a whole number. For example, a base of 7 with mod 0.3 gives
    /// 2.1, which is shown as 3. For action points the result is then lowered to actionPointsLimit
    /// whenever that limit is smaller.
    /// </summary>
    protected string GetValue(float value, float mod)
    {
        int loadValue = Mathf.CeilToInt(value * mod);
        if (ValueType == MaintenanceType.ACTION_POINTS)
        {
            loadValue = Mathf.Min(GlobalManager.Instance.Data.others.actionPointsLimit, loadValue);
        }
        return loadValue.ToString();
    }

    /// <summary>
    /// Any ValueType outside the three cases yields 0, so every line would then show 0.
    /// </summary>
    protected float GetMaintenanceValue()
    {
        switch (ValueType)
        {
            case MaintenanceType.MONEY:
                return CurrentProject.MaintenceMoney;
            case MaintenanceType.RESOURCES:
                return CurrentProject.ResourcesCost;
            case MaintenanceType.ACTION_POINTS:
                return CurrentProject.MaintenceAP;
        }
        return 0;
    }
    #endregion
}
