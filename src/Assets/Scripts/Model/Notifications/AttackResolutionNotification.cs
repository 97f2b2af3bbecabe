/// <summary>
/// Diplomatic side notification for an attack-resolution proposition; it expires once the
/// proposition has expired or any of its target players is null or no longer exists.
/// </summary>
public class AttackResolutionNotification : GameNotification
{
    public AttackResolutionNotification(GlobalPlayer targetPlayer, ResolutionProposition proposition) : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.DIPLOMATIC, IconNotificationType.ATTACK_RESOLUTION)
    {
        TargetPlayer = targetPlayer;
        Proposition = proposition;
    }

    public ResolutionProposition        Proposition { get; private set; }
    
    public GlobalPlayer                 HumanPlayer { get { return GlobalManager.Instance.Player; } }

    public override void UpdateState() 
    {
        bool countriesNotExist = false;
        // The loop does not stop at the first missing country; one is enough to expire the
        // notification.
        for (int i = 0; i < Proposition.TargetPlayers.Count; ++i)
        {
            GlobalPlayer gp = Proposition.TargetPlayers[i];
            if(gp == null || gp.NoneExist)
            {
                countriesNotExist = true;
            }
        }
        HasExpired = countriesNotExist || Proposition.ResolutionExpired; 
    }
}
