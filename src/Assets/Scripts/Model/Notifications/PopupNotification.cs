/// <summary>
/// Side notification announcing a new popup, built either from a regular popup description or from
/// a nuclear attack popup. Each constructor stores one source, leaving the other null, and sets an
/// action that opens the matching window. Both constructors give the icon a timed lifetime taken
/// from the notification centre's side icon duration.
/// </summary>
public class PopupNotification : GameNotification
{
    private UiWindowsManager.PopupDescription currentPopup;

    private NuclearAttackBase.NuclearAttackPopup nuclearPopup;

    public PopupNotification(UiWindowsManager.PopupDescription popupDescription, GameNotificationCategory category) : base(GameNotificationType.SIDE_NOTIFICATION, category, IconNotificationType.NEW_POPUP)
    {
        currentPopup = popupDescription;
        NotificationAction = new PopupOpenAction(CurrentPopup, this);
        HasTimeDuration = true;
        TimeDuration = GlobalManager.Instance.notificationCenter.TimeDurationToRemoveSideNotificationIcons;
    }

    public PopupNotification(NuclearAttackBase.NuclearAttackPopup nuclearDescription, GameNotificationCategory category) : base(GameNotificationType.SIDE_NOTIFICATION, category, IconNotificationType.NEW_POPUP)
    {
        nuclearPopup = nuclearDescription;
        NotificationAction = new OpenNuclearAttackWindow(NuclearPopup, this);
        HasTimeDuration = true;
        TimeDuration = GlobalManager.Instance.notificationCenter.TimeDurationToRemoveSideNotificationIcons;
    }

    public UiWindowsManager.PopupDescription CurrentPopup
    {
        get { return currentPopup; }
    }

    public NuclearAttackBase.NuclearAttackPopup NuclearPopup
    {
        get { return nuclearPopup; }
    }

    /// <summary>
    /// The sprite and title fall back to the nuclear popup whenever the regular one is null, so one
    /// of the two sources must be set.
    /// </summary>
    public UnityEngine.Sprite PopupSprite { get { return CurrentPopup != null ? CurrentPopup.Icon : NuclearPopup.nuclearAttack.AtomicExplosionSprite; } }

    public string PopupTitle { get { return CurrentPopup != null ? CurrentPopup.Title : NuclearPopup.nuclearAttack.AttackName; } }
}
