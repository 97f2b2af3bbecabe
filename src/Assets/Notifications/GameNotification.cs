/*
 * Holds the data for one in-game notification: its type, category and icon fixed at construction,
 * its title and text, an optional countdown, a seen flag, a target player and an optional action
 * run when the player uses it. Expiry is worked out in two ways. With a countdown, the
 * notification is expired once the count reaches zero or below. Without one, a stored flag
 * decides. Subclasses set their action in their constructors and override UpdateState to set
 * HasExpired from game state.
 */
using UnityEngine;

[System.Serializable]
public class GameNotification
{
    private GameNotificationType notificationType;
    private GameNotificationCategory notificationCategory;

    private string notificationTitle;
    private string notificationContent;

    private bool isCritical;

    private bool hasTimeDuration;
    private int timeDuration;

    private bool seenByPlayer;
    private bool hasExpired;

    private BaseAction notificationAction;

    private IconNotificationType notificationIconType;

    #region Properties

    public GameNotificationType NotificationType
    {
        get { return notificationType; }
        protected set { notificationType = value; }
    }

    public GameNotificationCategory NotificationCategory
    {
        get { return notificationCategory; }
        protected set { notificationCategory = value; }
    }

    public string NotificationTitle
    {
        get { return notificationTitle; }
        set { notificationTitle = value; }
    }

    public string NotificationContent
    {
        get { return notificationContent; }
        set { notificationContent = value; }
    }

    public bool IsCritical
    {
        get { return isCritical; }
        set { isCritical = value; }
    }

    public bool HasTimeDuration
    {
        get { return hasTimeDuration; }
        set { hasTimeDuration = value; }
    }

    /// <summary>
    /// Writes are dropped unless HasTimeDuration is already true, so HasTimeDuration must be set
    /// before TimeDuration, as UNVotingNotification does.
    /// </summary>
    public int TimeDuration
    {
        get { return timeDuration; }
        set 
        {
            if (HasTimeDuration)
            {
                timeDuration = value;
            }
        }
    }

    public bool SeenByPlayer
    {
        get { return seenByPlayer; }
        set { seenByPlayer = value; }
    }

    /// <summary>
    /// With a countdown, expiry comes only from TimeDuration: 3 is live, while 0 or -1 is expired,
    /// and the stored flag is ignored. Setting true forces the count to -1. Setting false with a
    /// countdown does nothing, so a count can only be revived by writing TimeDuration.
    /// </summary>
    public bool HasExpired
    {
        get
        {
            if (HasTimeDuration)
            {
                return TimeDuration <= 0;
            }
            else
            {
                return hasExpired;
            }
        }
        set 
        {
            if (HasTimeDuration)
            {
                if (value)
                {
                    TimeDuration = -1;
                }
            }
            else
            {
                hasExpired = value;
            }
        }
    }

    public BaseAction NotificationAction
    {
        get { return notificationAction; }
        set { notificationAction = value; }
    }

    public bool HasAction { get { return NotificationAction != null; } }

    public IconNotificationType NotificationIconType
    {
        get { return notificationIconType; }
        private set { notificationIconType = value; }
    }

    public GlobalPlayer TargetPlayer { get; set; }

    #endregion

    public GameNotification(GameNotificationType notificationType, GameNotificationCategory notificationCategory, IconNotificationType iconType)
    {
        NotificationType = notificationType;
        NotificationCategory = notificationCategory;
        NotificationIconType = iconType;
    }

    /// <summary>
    /// Does nothing when no action is set, so callers can invoke it on any notification without
    /// checking HasAction.
    /// </summary>
    public void ExecuteAction()
    {
        if (HasAction)
        {
            NotificationAction.Execute();
        }
    }

    public virtual void UpdateState()
    {

    }

}
