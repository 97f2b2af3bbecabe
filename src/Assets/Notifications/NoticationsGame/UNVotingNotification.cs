/// <summary>
/// Popup-category side notification that expires by countdown, starting from the notification
/// center's side-icon removal duration.
/// </summary>
public class UNVotingNotification : GameNotification
{
    public UNVotingNotification() :
        base (GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.POPUPS, IconNotificationType.UNITED_NATION_VOTING_RESULTS)
    {
        HasTimeDuration = true;
        TimeDuration = GlobalManager.Instance.notificationCenter.TimeDurationToRemoveSideNotificationIcons;
    }
}
