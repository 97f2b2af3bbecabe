/*
 * Sidebar icon warning about a country with a high warmonger value. SetNotification keeps the
 * HighWarmongerNotification, takes the icon sprite from the notification center's settings and
 * shows the target's flag. UpdateMe refreshes the value label and the flag on each update. The
 * tooltip fills the localized warning with the country's name. Clicking selects the target's
 * capital and moves the camera there, and also jumps the side menu to the warmonger element when
 * the target is human-controlled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiHighWarmongerNotificationIcon : UiSideNotificationIcon {
    #region public properties

    public HighWarmongerNotification CurrentWarmongerNotification {
        get;
        private set;
    }

    #endregion
    [SerializeField]
    private Text warmongerLabel;
    [SerializeField]
    private Image countryFlag;
    [SerializeField]
    private string placeInSideMenu = "warmonger";
    [SerializeField]
    private string tooltipWarmongerKey = "NOTIF_HIGH_WARMONGER";
    /// <summary>
    /// Localized warning format, read once in Awake; SetupTooltip fills it with the target
    /// country's name.
    /// </summary>
    private string tooltipText;

    #region public methods

    protected override void Awake() {
        base.Awake();
        tooltipText = LanguageManager.Instance.GetValue(tooltipWarmongerKey);
    }

    public override void SetNotification(GameNotification notification) {
        base.SetNotification(notification);
        if(CurrentNotification is HighWarmongerNotification) {
            CurrentWarmongerNotification = CurrentNotification as HighWarmongerNotification;
            IconNotificationSettings.SingleIconSettings icon = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);
            NotificationImage.sprite = icon.iconSprite;
            countryFlag.overrideSprite = CurrentWarmongerNotification.TargetPlayer.Country.flagSprite;
        }
    }

    public override void UpdateMe() {
        base.UpdateMe();
        if(CurrentWarmongerNotification != null && CurrentWarmongerNotification.TargetPlayer != null) {
            // Shows the target's warmonger parameter as its plain numeric text.
            warmongerLabel.text = CurrentWarmongerNotification.TargetPlayer.BadBoy.ParameterValue.ToString();
            countryFlag.overrideSprite = CurrentWarmongerNotification.TargetPlayer.Country.flagSprite;
        }
    }

    protected override bool SetupTooltip() {
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);
        string notifText = string.Format(tooltipText, CurrentWarmongerNotification.TargetPlayer.Country.interialName);
        tooltipLines = UiBasicView.SplitLines(notifText);
        SetTooltipsLines(tooltipLines);
        return true;
    }

    public override void NotificationAction() {
        base.NotificationAction();
        GlobalPlayer targetWarmonger = CurrentWarmongerNotification.TargetPlayer;
        if(targetWarmonger != null) {
            CameraController cam = GlobalManager.Instance.camSelector;
            cam.SelectProvince(targetWarmonger.CapialProvince);
            cam.SetTarget(targetWarmonger.CapialProvince.Pos);
            // The side menu jump happens only for a human-controlled target; any other target only
            // gets the province selection and camera move.
            if(targetWarmonger.IsHumanPlayer) {
                ImSideMenu.Instance.TeleportToElement(placeInSideMenu);
            }
            
        }
    }
    #endregion
}
