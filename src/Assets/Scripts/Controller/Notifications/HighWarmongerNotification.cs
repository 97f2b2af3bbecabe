//Nofiticaiton for high warmonger situation  
public class HighWarmongerNotification : GameNotification
{
    private NotificationCenter notificationCentre;
    public HighWarmongerNotification(GlobalPlayer player) : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.WAR, IconNotificationType.HIGH_WARMONGER)
    {
        notificationCentre = GlobalManager.Instance.notificationCenter;
        TargetPlayer = player;
    }

    public override void UpdateState()
    {
        if (TargetPlayer != null)
        {
            // AI players are checked against their own threshold, so the same warmonger value can
            // keep a notification alive for the human and expire it for an AI.
            int maxAllowedWarmonger = TargetPlayer.IsHumanPlayer ? notificationCentre.Conditions.HighWarmonger : notificationCentre.Conditions.HighWarmongerForAi;
            // Equal counts as high. With a threshold of 50, a value of 50 is not low, so the
            // notification stays; 49 expires it.
            bool lowWarmonger = TargetPlayer.BadBoy.ParameterValue < maxAllowedWarmonger;
            HasExpired = TargetPlayer == null || TargetPlayer.NoneExist || lowWarmonger;
        }
        else
        {
            HasExpired = true;
        }
    }
}
