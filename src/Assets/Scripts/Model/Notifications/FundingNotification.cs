/// <summary>
/// Side notification whose action opens the funding window for its funding; it expires once that
/// funding reports it has finished.
/// </summary>
public class FundingNotification : GameNotification
{
    public FundingNotification(GlobalFunding funding) : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.DIPLOMATIC, IconNotificationType.GLOBAL_FUNDING)
    {
        CurrentFunding = funding;
        NotificationAction = new ShowFundingWindowAction(CurrentFunding);
    }

    public GlobalFunding CurrentFunding { get; private set; }

    public override void UpdateState() 
    {
        HasExpired = CurrentFunding.FundingFinished;
    }
}
