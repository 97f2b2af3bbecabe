/// <summary>
/// Side icon for a terror trigger notification: after the base setup, a notification of that type
/// has its tooltip replaced by the localized text named by its terror manager's key, while other
/// types keep the base tooltip.
/// </summary>
public class TerrorTriggerNotificationIcon : SideNotificationIcon
{
    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);
        if (notification is TerrorTriggerNotification)
        {
            TerrorTriggerNotification triggerNotification = notification as TerrorTriggerNotification;
            TerrorismManager currManager = triggerNotification.CurrentTerrorManager;
            Tooltips.Clear();
            Tooltips.TipsText = Localizer.GetValue(currManager.NotificationTextKey);
        }
    }
}
