/*
 * Side icon for a chance of leaving a bloc. It shows the flag of the notification's player and the
 * current leave chance as a whole percentage, refreshed every FixedUpdate into both the label and
 * the tooltip.
 */
using UnityEngine;

public class LeaveBlockNotificationIcon : SideNotificationIcon
{
    [SerializeField]
    private UILabel percentLabel;

    [SerializeField]
    private UITexture countryFlag;

    private string tooltipsText = string.Empty;
    private string countryName = string.Empty;

    protected LeaveBlockNotification CurrentLeaveBlockNotification
    {
        get;
        private set;
    }
    
    public override void SetNotification(GameNotification notification)
    {
        // Does not call the base version, so the generic tooltip fill is skipped and the icon and
        // text are set up here.
        CurrentNotification = notification;
        if (notification is LeaveBlockNotification)
        {
            CurrentLeaveBlockNotification = notification as LeaveBlockNotification;

            Country country = CurrentLeaveBlockNotification.CurrentPlayer.Country;
            countryFlag.mainTexture = country.flagTex;
            countryName = country.interialName;

            IconNotificationSettings.SingleIconSettings setting = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);        
            NotificationIcon = setting.iconTexture;
            
            tooltipsText = Localizer.GetValue(setting.textKey);
            // The localized text is kept as a format string: FixedUpdate fills {0} with the
            // percentage and {1} with the country name.
            Tooltips.TipsText = tooltipsText;
        }
    }

    private void FixedUpdate()
    {
        float productModifierPercent = CurrentLeaveBlockNotification.CurrentChanceToLeaveBlock;
        // Clamps the chance to at least 1%, so a chance of 0.004 is shown as "1%".
        if (productModifierPercent < 0.01f)
        {
            productModifierPercent = 0.01f;
        }
        // "F0" rounds to a whole number: 0.256 becomes 25.6 and then "26".
        string value = (productModifierPercent * 100).ToString("F0");

        Tooltips.Clear();
        Tooltips.TipsText = string.Format(tooltipsText, value, countryName);
        percentLabel.text = value + "%";
    }
}
