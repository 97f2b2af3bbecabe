/// <summary>
/// Side notification with the triggered-info icon that wraps one InfoNotificationSetting and
/// exposes its Id. It has no action and no countdown, and it does not override UpdateState; Remove
/// marks it expired.
/// </summary>
public class TriggeredInfoNotification : GameNotification
{
    private InfoNotificationSetting currSetting = null;

    public TriggeredInfoNotification(InfoNotificationSetting setting, GameNotificationCategory category) :
        base(GameNotificationType.SIDE_NOTIFICATION, category, IconNotificationType.TRIGGERED_INFO)
    {
        currSetting = setting;
    }

    public string Id
    {
        get
        {
            return currSetting.Id;
        }
    }

    public InfoNotificationSetting CurrSetting
    {
        get
        {
            return currSetting;
        }
    }

    public void Remove()
    {
        HasExpired = true;
    }
}
