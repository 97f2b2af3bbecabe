using UnityEngine;

public class UiUnitedNationVoitingNotificationIcon : UiSideNotificationIcon
{
    public UNVotingNotification CurrentPopupNotification { get; private set; }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);

        if (CurrentNotification is UNVotingNotification)
        {
            CurrentPopupNotification = CurrentNotification as UNVotingNotification;
        }
    }

    public override void NotificationAction()
    {
        if (CurrentPopupNotification != null)
        {
            CurrentPopupNotification.HasExpired = true;

            UnityUiRoot.Instance.UnityNationsWindow.ShowWindowWithMemebers();
        }
    }
}
