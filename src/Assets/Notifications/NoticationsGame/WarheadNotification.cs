/*
 * War-category side notification for one warhead building task. Its action cancels warhead tasks
 * through the nuclear manager of the task's owner.
 */
using UnityEngine;


public class WarheadNotification : GameNotification
{
    public WarheadNotification(PlayerNuclearPotential.WarheadBuildingTask currentTask) :
        base (GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.WAR, IconNotificationType.WARHEAD_BUILDING)
    {
        CurrentTask = currentTask;
        NotificationAction = new CancelWarheadTasksAction(CurrentTask, CurrentTask.Owner.NuclearPotential.NuclearManager, UnityUiRoot.Instance);
    }

    public PlayerNuclearPotential.WarheadBuildingTask CurrentTask { get; private set; }

    public override void UpdateState()
    {
        base.UpdateState();

        // Expires when the task is gone, flagged for cancellation, or has no days left; for
        // example, DaysLeft 0 counts as expired.
        HasExpired = CurrentTask == null || CurrentTask.CancelNow || !(CurrentTask.DaysLeft > 0);
    }
}
