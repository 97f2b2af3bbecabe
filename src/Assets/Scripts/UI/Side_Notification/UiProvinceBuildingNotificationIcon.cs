/*
 * Side-notification icon for a ProvinceBuildingNotification. SetNotification caches the building
 * process, uses the building's icon, localizes its name and overwrites the notification title from
 * the icon settings. The tooltip picks an earth or space format by target province, fills it with
 * the building and province names, and adds the days left. UpdateMe mirrors the process percentage
 * into the progress bar and refreshes the tooltip. The action opens the refund window for the
 * process.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProvinceBuildingNotificationIcon : UiSideNotificationIcon
{
    [SerializeField] private Slider progressBar = default;

    private string dayLeftText;
    [SerializeField] private string dayLeftKey = "DAYS_LEFT";

    [SerializeField] private string buildInEarthProvinceKey = "PROVINCE_BUILDING";
    [SerializeField] private string buildOnSpaceProvinceKey = "PROVINCE_BUILDING_SPACE";

    public ProvinceBuildingNotification CurrentBuildingNotification { get; private set; }
    public ProvinceBuildingProcess CurrentProcess { get; private set; }

    private string BuildingName { get; set; }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);

        if (CurrentNotification is ProvinceBuildingNotification)
        {
            CurrentBuildingNotification = CurrentNotification as ProvinceBuildingNotification;
            CurrentProcess = CurrentBuildingNotification.CurrentProcess;
            NotificationImage.sprite = CurrentProcess.BuildingDefinition.BuildingIcon;

            var localizer = LanguageManager.Instance;
            BuildingName = localizer.GetValue(CurrentProcess.BuildingDefinition.BuildingNameKey);
            if (IconSettings != null)
            {
                // The notification's title is replaced with the localized icon text. SetupTooltip
                // later declines to run when this title is empty.
                CurrentNotification.NotificationTitle = localizer.GetValue(IconSettings.textKey);
            }
        }

        if (dayLeftText == null)
        {
            dayLeftText = LanguageManager.Instance.GetValue(dayLeftKey);
        }
    }

    public override void NotificationAction()
    {
        base.NotificationAction();
        if (CurrentProcess != null)
        {
            UnityUiRoot.Instance.ProvinceBuildingWindow.ShowRefundWindow(CurrentProcess);
        }
    }

    protected override bool SetupTooltip()
    {
        // Setup returns false without touching the tooltip when no process is cached or the title
        // is empty.
        if (CurrentProcess == null || string.IsNullOrEmpty(CurrentNotification.NotificationTitle))
        {
            return false;
        }

        Province prov = CurrentProcess.TargetProvince.Prov;
        string mainTooltipText = null;
        // The province's isSpaceProvince flag picks between the two keys. Either format receives
        // {0} as the building name and {1} as the province name.
        if (!prov.isSpaceProvince)
        {
            mainTooltipText = LanguageManager.Instance.GetValue(buildInEarthProvinceKey);
        }
        else
        {
            mainTooltipText = LanguageManager.Instance.GetValue(buildOnSpaceProvinceKey);
        }

        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);

        string textOnLines = string.Format(mainTooltipText, BuildingName, CurrentProcess.TargetProvince.Prov.interialName);
        tooltipLines = SplitLines(textOnLines);
        SetTooltipsLines(tooltipLines);

        // TimeToEnd is printed as is, before the days-left text; for example "12 " followed by
        // that text.
        CurrTooltip.AddLine(string.Format("{0} {1}", CurrentProcess.TimeToEnd, dayLeftText));

        return true;
    }

    public override void UpdateMe()
    {
        base.UpdateMe();

        if (CurrentProcess != null)
        {
            // Percentage is copied straight into the slider, whereas the program icon inverts its
            // stage.
            float progress = CurrentProcess.Percentage;
            if (progressBar.value != progress)
            {
                progressBar.value = progress;
            }
        }

        UpdateTooltip();
    }
}
