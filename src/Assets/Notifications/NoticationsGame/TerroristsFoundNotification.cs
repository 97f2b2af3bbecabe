/*
 * War-category side notification for a detected terrorism preparation, with a
 * ConfirmTerrorismAttack action for that preparation. Expiry is set by UpdateExpired, not by
 * UpdateState.
 */
using UnityEngine;

public class TerroristsFoundNotification : GameNotification
{
    TerrorismManager.TerrorismPreparation currentPreparation = null;

    public TerroristsFoundNotification(TerrorismManager.TerrorismPreparation preparation)
        : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.WAR, IconNotificationType.FOUND_TERROISTS)
    {
        CurrentPreparation = preparation;
        NotificationAction = new ConfirmTerrorismAttack(CurrentPreparation);
    }

    public TerrorismManager.TerrorismPreparation CurrentPreparation
    {
        get { return currentPreparation; }
        private set { currentPreparation = value; }
    }

    public void UpdateExpired()
    {
        bool confirmVal = true;
        // Expired once preparation progress reaches 100 or the preparation is confirmed; for
        // example, progress 100 with no confirmation still counts as expired.
        HasExpired = (CurrentPreparation.PreparationProgress >= 100f || CurrentPreparation.Confirmed == confirmVal);
    }
}
