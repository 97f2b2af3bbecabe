/// <summary>
/// Side notification for a province building process; it expires when the process is gone, has no
/// time left, or its province is no longer owned by the human player.
/// </summary>
public class ProvinceBuildingNotification : GameNotification
{
    public ProvinceBuildingNotification(ProvinceBuildingProcess buildingProcess) : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.PROGRAM, IconNotificationType.PROVINCE_BUILDING)
    {
        CurrentProcess = buildingProcess;
    }

    public ProvinceBuildingProcess CurrentProcess
    {
        get;
        private set;
    }

    public override void UpdateState()
    {   
        HasExpired = CurrentProcess == null || CurrentProcess.TimeToEnd <= 0 || !CurrentProcess.TargetProvince.Owner.IsHumanPlayer;
    }
}
