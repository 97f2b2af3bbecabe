/*
 * Side icon for a peace notification. It fills its own flag texture, icon and tooltip, formatting
 * the localized text with the player's name and appending the notification content when present.
 */
using UnityEngine;

public class PeaceNotificationIcon : SideNotificationIcon
{
    [SerializeField]
    private UITexture countryFlag;
    
    protected PeaceNotification CurrentPeaceNotification
    {
        get;
        set;
    }

    public override void SetNotification(GameNotification notification)
    {
        // Sets the notification directly instead of calling the base version, so the generic
        // tooltip fill is skipped.
        CurrentNotification = notification;
        
        if (notification is PeaceNotification)
        {
            CurrentPeaceNotification = notification as PeaceNotification;
            countryFlag.mainTexture = CurrentPeaceNotification.PlayerFlag;
            
            IconNotificationSettings.SingleIconSettings setting = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);        
            NotificationIcon = setting.iconTexture;
            
            Tooltips.TipsText = string.Format(Localizer.GetValue(setting.textKey), CurrentPeaceNotification.PlayerName);
            if (CurrentNotification.NotificationContent != null)
            {
                Tooltips.AddText(CurrentNotification.NotificationContent, false);
            }
        }
    }
}
