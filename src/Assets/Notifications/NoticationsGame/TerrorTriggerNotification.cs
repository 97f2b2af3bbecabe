/*
 * War-category side notification that keeps the terrorism manager it was raised for. It sets no
 * action and does not override UpdateState.
 */
using UnityEngine;

public class TerrorTriggerNotification : GameNotification
{
    public TerrorTriggerNotification(TerrorismManager terrorismManager)
        : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.WAR, IconNotificationType.TERRORISTS_TRIGGER)
    {
        CurrentTerrorManager = terrorismManager;
    }

    public TerrorismManager CurrentTerrorManager { get; private set; }
}
