/*
 * Side-notification icon that shows, as a whole-number percentage, the unhappiness of the human
 * player's province with the highest unhappy level. Its tooltip names that province. Its action
 * switches the map to the society context and moves the camera to that province. Each method looks
 * up the province again and skips its own work when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiHighestUnhappyNotificationIcon : UiSideNotificationIcon
{
    [SerializeField] private Text percentLabel = default;

    [SerializeField] private string valueFormat = "{0}%";

    [SerializeField] private float percentageMultiplier = 100f;

    public override void UpdateMe()
    {
        base.UpdateMe();

        PlayerProvince province = HumanPlayer.TotalUnhappy.ProvinceWithHighestUnhappyLevel;
        if (province != null)
        {
            // CurrentUnhappy is clamped to 0..1 before scaling. With the default multiplier of
            // 100, a value of 0.734 becomes 73.4 and is printed as "73%" through F0. Any value
            // above 1 shows as 100%.
            float clampedUnhappy = Mathf.Clamp01(province.CurrentUnhappy) * percentageMultiplier;
            percentLabel.text = string.Format(valueFormat, clampedUnhappy.ToString("F0"));
        }
    }

    protected override bool SetupTooltip()
    {
        UiTooltip tooltip = CurrTooltip;
        // The tooltip is cleared, given an empty first line, and then filled with the split text
        // lines and the optional notification content, in that order.
        tooltip.Clear();
        NotificationImage.overrideSprite = IconSettings.iconSprite;

        string textToLines = Localizer.GetValue(IconSettings.textKey);
        PlayerProvince toUnhappyProvince = HumanPlayer.TotalUnhappy.ProvinceWithHighestUnhappyLevel;
        if (toUnhappyProvince != null)
        {
            // The localized text is a format string whose {0} receives the province name. When
            // there is no province, the raw localized text is kept.
            textToLines = string.Format(textToLines, toUnhappyProvince.Prov.interialName);
        }
        tooltipLines = SplitLines(textToLines);
        tooltip.SetLine(string.Empty, null);
        SetTooltipsLines(tooltipLines);
        if (CurrentNotification.NotificationContent != null)
        {
            tooltip.AddLine(CurrentNotification.NotificationContent);
        }
        return true;
    }

    public override void NotificationAction()
    {
        base.NotificationAction();

        PlayerProvince province = HumanPlayer.TotalUnhappy.ProvinceWithHighestUnhappyLevel;
        if (province != null)
        {
            CameraController cam = GlobalManager.Instance.camSelector;
            // The world map view and the UI context menu are both set to SOCIETY, so they agree
            // before the camera selects and targets the province.
            GlobalManager.Instance.WorldData.MapContextView.SetContext(MapContextView.ContexView.SOCIETY);
            UnityUiRoot.Instance.ContextViewMenu.SetMapContex(MapContextView.ContexView.SOCIETY);

            cam.SelectProvince(province.InstanceOnMap);
            cam.SetTarget(province.InstanceOnMap.Pos);
        }
    }
}
