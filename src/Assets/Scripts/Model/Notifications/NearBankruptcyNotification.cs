/// <summary>
/// Side notification for a player whose public debt nears the bankruptcy limit; each update
/// recomputes that limit and the debt amount shown.
/// </summary>
public class NearBankruptcyNotification : GameNotification
{
    private NotificationCenter notificationCentre;
    public NearBankruptcyNotification(GlobalPlayer player) : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.INTERNAL_INFO, IconNotificationType.NEAR_BANKRUPTCY)
    {
        notificationCentre = GlobalManager.Instance.notificationCenter;
        TargetPlayer = player;
    }

    public int DebtToBankrupt { get; set; }

    public override void UpdateState() 
    {
        // The limit share of GDP is the economy's maximum scaled by the political system's
        // modifier: 0.9 × 1.2 = 1.08. A debt share of 0.9 gives a ratio of about 0.83, which stays
        // active against a threshold of 0.8.
        var maxPublicDebt = GlobalManager.Instance.economy.debtMaxPercentOfGdp * TargetPlayer.PoliticSystem.possibleDeficitModifier;

        float debtPercentage = TargetPlayer.Economy.DebtPercentage;

        DebtToBankrupt = (int)(maxPublicDebt * TargetPlayer.Economy.GDP.ParameterValue);
        HasExpired = (debtPercentage / maxPublicDebt ) < notificationCentre.Conditions.NearBankruptcy;
    }
}
