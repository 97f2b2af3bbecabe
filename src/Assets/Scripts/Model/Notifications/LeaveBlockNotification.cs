/// <summary>
/// Notification for move over player on map or change relations with move over on block member
/// </summary>
public class LeaveBlockNotification : GameNotification
{
    public Block CurrentBlock { get; private set; }

    public GlobalPlayer CurrentPlayer { get; private set; }

    /// <summary>
    /// Starts at 0 and is filled only by UpdateState, as the block leader's relation toward
    /// CurrentPlayer.
    /// </summary>
    public float CurrentRelation { get; protected set; }

    /// <summary>
    /// Computed by the block manager from that relation and compared against the configured
    /// threshold.
    /// </summary>
    public float CurrentChanceToLeaveBlock { get; protected set; }

    protected GlobalPlayer HumanPlayer { get; private set; }

    protected BlockManager CurrentBlockManager { get; private set; }

    protected RelationManager CurrentRelationManager { get; private set; }

    private NotificationCenter notificationCentre;

    public LeaveBlockNotification(GlobalPlayer player, Block block) : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.INTERNAL_INFO, IconNotificationType.LEAVE_BLOCK)
    {
        notificationCentre = GlobalManager.Instance.notificationCenter;
        CurrentBlock = block;
        CurrentPlayer = player;
        CurrentRelation = 0.0f;
        HumanPlayer = GlobalManager.Instance.Player;
        CurrentBlockManager = GlobalManager.Instance.blocks;
        CurrentRelationManager = GlobalManager.Instance.relations;

        // Clicking the notification focuses the map on this player's capital.
        NotificationAction = new MoveOverCountryAction(CurrentPlayer);
    }


    public override void UpdateState()
    {
        // The notification stays active only while the player is not the human and is still in the
        // block it was created for; leaving or switching blocks expires it.
        if (CurrentPlayer!= HumanPlayer && CurrentBlock != null && CurrentBlock == CurrentPlayer.MemberOfBlock)
        {
            GlobalPlayer leader = CurrentBlock.Leader;
            // A block leader cannot leave its own block, so there is nothing to warn about.
            if (CurrentPlayer == leader)
            {
                HasExpired = true;
            }
            else if (HumanPlayer.MemberOfBlock == null || (CurrentBlock != HumanPlayer.MemberOfBlock))
            {
                HasExpired = true;
            }
            else if (CurrentPlayer == null)
            {
                HasExpired = true;
            }
            else
            {
                float percentForNotification = notificationCentre.Conditions.LeaveBlockRelationPercent;
                CurrentRelation = CurrentRelationManager.GetPlayerRelation(leader, CurrentPlayer);
                CurrentChanceToLeaveBlock = CurrentBlockManager.ChanceToLeaveBlock(CurrentBlock, CurrentRelation);
                // A chance equal to the threshold keeps the notification: with a threshold of 0.3,
                // a chance of 0.3 stays and 0.29 expires it.
                HasExpired = CurrentChanceToLeaveBlock < percentForNotification;
            }
        }
        else
        {
            HasExpired = true;
        }
    }

    /// <summary>
    /// Action to move over chose player on the map
    /// </summary>
    class MoveOverCountryAction : BaseAction
    {
        private GlobalPlayer TargetPlayer { get; set; }

        public MoveOverCountryAction(GlobalPlayer player)
        {
            TargetPlayer = player;
        }

        /// <summary>
        /// Does nothing when the player or its capital is missing; otherwise the capital province
        /// is selected and the camera targets its position.
        /// </summary>
        public override void Execute()
        {
            if (TargetPlayer != null)
            {             
                CameraController cameraController = GlobalManager.Instance.camSelector;
                ProvinceOnMap captialProvince = TargetPlayer.CapialProvince;
                if (captialProvince != null)
                {
                    cameraController.SelectProvince(captialProvince);
                    cameraController.SetTarget(captialProvince.Pos);
                }
            }
        }
    }
}
