/*
 * One button in the province building menu, bound to a single building by LoadBuilding.
 * GetProvince returns the selected province only when a building is loaded and the human player
 * owns the province. The other methods treat a null province as "not applicable".
 * UpdateButtonState sets marks, the date label and the enabled state from the province's progress
 * with this building. ButtonAction then opens either the build window or, for a building in
 * progress, the refund window. The tooltip lists the unmet requirements only for buildings that
 * are neither in progress nor finished.
 */
using UnityEngine;

public class ProvinceBuildingCircleButton : CircleMenuButton
{
    [SerializeField]
    private UITexture iconObject;

    [SerializeField]
    private UILabel dateLabel;

    [SerializeField]
    private string dateLabelTextKey;

    [SerializeField]
    private UITexture effectIcon;

    [SerializeField]
    private GameObject alreadyCompleteMark;

    [SerializeField]
    private GameObject missingProjectMark;

    [Header("Tooltip settings")]
    [SerializeField]
    private string actionPointsKey = "ACTION_POINTS";

    [SerializeField]
    private string resourcesKey = "RESOURCES";

    [SerializeField]
    private string alreadyBuildingKey = "ALREADY_BUILDING";

    [SerializeField]
    private string missingProjectKey = "MISSING_PROJECT_BUILDING";

    /// <summary>
    /// Appended after each localized label and filled with the current value and the cost.
    /// </summary>
    [SerializeField]
    private string valueFormat = "{0} / {1}";

    public ProvinceBuilding Building { get; private set; }

    /// <summary>
    /// Refreshed from the province in ButtonAction, UpdateButtonState and the tooltip, so it
    /// reflects the last of those calls.
    /// </summary>
    public ProvinceBuildingProcess BuildingProcess { get; private set; }
    
    private GlobalPlayer HumanPlayer
    {
        get
        {
            return GlobalManager.Instance.Player;
        }
    }

    /// <summary>
    /// A format string whose {0} receives the remaining time of a building in progress.
    /// </summary>
    private string DateTextToUse { get; set; }

    private string TextToUse { get; set; }

    private string ActionPointsText { get; set; }

    private string ResourcesText { get; set; }

    private string AlreadyBuildingText { get; set; }

    private string MissingProjectText { get; set; }

    public override void ButtonAction()
    {
        base.ButtonAction();
        if (IsForceDisabled)
        {
            return;
        }

        PlayerProvince currentProvince = GetProvince();
        if (currentProvince != null && Building != null)
        {
            BuildingProcess = currentProvince.GetBuildingInProcess(Building.BuildingId);
            bool isBuildingActive = currentProvince.IsBuildingActive(Building.BuildingId);
            // An already finished building opens nothing and leaves the menu open.
            if (BuildingProcess == null)
            {
                if (!isBuildingActive)
                {
                    UnityUiRoot.Instance.ProvinceBuildingWindow.ShowWindow(currentProvince, Building);
                    CurrentMenu.HideMenu();
                }
            }
            else
            {
                UnityUiRoot.Instance.ProvinceBuildingWindow.ShowRefundWindow(BuildingProcess);
                CurrentMenu.HideMenu();
            }
        }
    }

    public void LoadBuilding(ProvinceBuilding building)
    {
        // The previous process is dropped so a new building never shows another building's
        // progress.
        BuildingProcess = null;
        if (building != null)
        {
            Building = building;
            LanguageManager langManager = LanguageManager.Instance;
            TextToUse = langManager.GetValue(building.BuildingNameKey);
            iconObject.mainTexture = Building.BuildingIconNGUI;
            // Only the first effect supplies the effect icon. With no effects, or no settings for
            // that effect, the previous icon stays.
            if (Building.BuildingEffects.Count > 0)
            {
                ProvinceBuildingEffect currentEffect = Building.BuildingEffects[0];
                ProvinceBuildingEffectSettings effectSettings = GlobalManager.Instance.Buildings.GetEffectSettings(currentEffect.Effect);
                if (effectSettings != null)
                {
                    effectIcon.mainTexture = effectSettings.EffectIconNGUI;
                }
            }
        }
        else
        {
            Building = null;
            TextToUse = string.Empty;
            iconObject.mainTexture = null;
        }

        // Texts are reloaded even for a null building, so the tooltip formats always match the
        // current language.
        LoadTexts();
    }

    private void LoadTexts()
    {
        LanguageManager langManager = LanguageManager.Instance;
        DateTextToUse = langManager.GetValue(dateLabelTextKey);
        // Produces "<label> {0} / {1}" with the default format; SetApTooltip then fills in values
        // such as 2 and 5, giving "<label> 2 / 5".
        ActionPointsText = GetFormat(langManager.GetValue(actionPointsKey), valueFormat);
        ResourcesText = GetFormat(langManager.GetValue(resourcesKey), valueFormat);
        AlreadyBuildingText = langManager.GetValue(alreadyBuildingKey);
        MissingProjectText = langManager.GetValue(missingProjectKey);
    }

    private string GetFormat(string text, string format)
    {
        return string.Format("{0} {1}", text, format);
    }

    protected override void UpdateButtonState(UIButton button)
    {
        PlayerProvince province = GetProvince();

        // GetProvince guarantees a non-null Building whenever ShowInMenu is true, which the
        // Building accesses below rely on.
        ShowInMenu = province != null;
        IsEnabled = true;
        if (ShowInMenu)
        {
            bool canStartBuilding = province.CanStartBuilding(Building, true);
            bool isBuildingActive = province.IsBuildingActive(Building.BuildingId);
            bool isMissingProject = Building.IsMissingProject(HumanPlayer);
            // The missing-project mark is suppressed once the building is finished.
            SetObjectActive(missingProjectMark, isMissingProject && !isBuildingActive);
            SetObjectActive(alreadyCompleteMark, isBuildingActive);
            if (isBuildingActive)
            {
                ShowInMenu = true;
                IsEnabled = false;
            }

            // If the building cannot be started, a process for it shows its days left; otherwise
            // another construction or a missing project disables the button. The date label is
            // hidden in both of those cases.
            if (!canStartBuilding)
            {
                BuildingProcess = province.GetBuildingInProcess(Building.BuildingId);
                bool isEndOfDateShown = BuildingProcess != null;
                SetObjectActive(dateLabel.gameObject, isEndOfDateShown);
                if (isEndOfDateShown)
                {
                    int timeToEnd = BuildingProcess.TimeToEnd;
                    dateLabel.text = string.Format(DateTextToUse, timeToEnd.ToString());
                    IsEnabled = false;
                }
                else if (province.BuildingProcessList.Count > 0 || isMissingProject)
                {
                    ShowInMenu = true;
                    IsEnabled = false;
                }
            }
            else
            {
                // A startable building is enabled only if the human player can pay its cost.
                IsEnabled = Building.CanAfford(HumanPlayer);
                SetObjectActive(dateLabel.gameObject, false);
            }

            ToggleEnabled();
        }
    }

    protected override void UpdateButtonTooltip(TooltipsDescription tooltip)
    {
        if (ShowInMenu)
        {
            tooltip.Clear();
            tooltip.SetText(TextToUse);
            PlayerProvince province = GetProvince();
            if (province == null)
            {
                return;
            }

            BuildingProcess = province.GetBuildingInProcess(Building.BuildingId);
            // Finished and in-progress buildings show only their name.
            if (BuildingProcess == null && province != null && !province.IsBuildingActive(Building.BuildingId))
            {
                SetMissingProject(tooltip);
                SetAlreadyBuilding(tooltip);
                SetApTooltip(tooltip);
                SetResourcesAp(tooltip);
            }
        }
    }

    private void SetMissingProject(TooltipsDescription tooltip)
    {
        Project missingProject = Building.GetMissingProject(HumanPlayer);
        if (missingProject != null)
        {
            tooltip.AddText(string.Format(MissingProjectText, missingProject.Name), true);
        }
    }

    private void SetAlreadyBuilding(TooltipsDescription tooltip)
    {
        PlayerProvince province = GetProvince();
        if (province != null && province.BuildingProcessList.Count > 0)
        {
            tooltip.AddText(AlreadyBuildingText, true);
        }
    }

    private void SetResourcesAp(TooltipsDescription tooltip)
    {
        if (!Building.AreResourcesAvailable(HumanPlayer))
        {
            int cost = Building.ResourcesCost;
            // A zero cost adds no line, even when resources count as unavailable.
            if (cost == 0)
            {
                return;
            }

            int resourses = HumanPlayer.Economy.NaturalResources.AvailableResources;
            // Clamped to 0..cost so the text never exceeds the cost or goes negative.
            resourses = Mathf.Clamp(resourses, 0, cost);
            string valueText = string.Format(ResourcesText, resourses, cost);
            tooltip.AddText(valueText, true);
        }
    }

    private void SetApTooltip(TooltipsDescription tooltip)
    {
        if (!Building.AreActionPointsAvailable(HumanPlayer))
        {
            int cost = Building.ActionPointsCost;
            if (cost == 0)
            {
                return;
            }

            int apValue = HumanPlayer.ActionPoints.ParameterValue;
            // With cost 4 and 9 AP this would show 4/4, but the line is reached only when points
            // are unavailable.
            apValue = Mathf.Clamp(apValue, 0, cost);
            string valueText = string.Format(ActionPointsText, apValue, cost);
            tooltip.AddText(valueText, true);
        }
    }

    private PlayerProvince GetProvince()
    {
        PlayerProvince province = GlobalManager.Instance.camSelector.SelectedPlayerProvince;
        // The menu counts as open on the human player's own province only when the selected player
        // is the human player.
        bool returnProvince = Building != null && SelectedPlayer == HumanPlayer && province != null && province.Owner == HumanPlayer;
        return returnProvince ? province : null;
    }

    private void SetObjectActive(GameObject currentObject, bool setActive)
    {
        // Calls SetActive only when the state really changes.
        if (currentObject.activeSelf != setActive)
        {
            currentObject.SetActive(setActive);
        }
    }
}
