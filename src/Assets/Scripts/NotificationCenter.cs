//This script holds notifications so player knows it's parameters
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps three ordered queues of notifications (side, popup, hint panel) plus a list of those with
/// a time duration, and raises events when entries are added or removed. On its first FixedUpdate
/// it registers for daily timer ticks, each of which decrements durations; every fixed step it then
/// drops entries that have expired or been seen.
/// </summary>
public class NotificationCenter : MonoBehaviour, ITick
{
    #region MemberFields

    [SerializeField]
    IconNotificationSettings iconSettings;

    [SerializeField]
    NotificationConditions conditions;

    [SerializeField]
    HintsLocalization hintsLocalizationKeys;

    /// <summary>
    /// The hint queue is trimmed by one entry per push, which is enough to hold it at this size
    /// because each push adds exactly one; with 30, the 31st push removes the current last node.
    /// </summary>
    [SerializeField]
    int hintNotificationsLimit = 30;

    [SerializeField]
    private int timeDurationToRemoveSideNotificationIcons = 30;

    private LinkedList<GameNotification> hintNotifications = new LinkedList<GameNotification>();
    private LinkedList<GameNotification> sideNotifications = new LinkedList<GameNotification>();
    private LinkedList<GameNotification> popupNotifications = new LinkedList<GameNotification>();

    /// <summary>
    /// Every pushed notification with HasTimeDuration is appended here in push order, in addition
    /// to its own queue; Tick decrements TimeDuration on each one.
    /// </summary>
    private LinkedList<GameNotification> notificationsWithDuration = new LinkedList<GameNotification>();

    /// <summary>
    /// Returned for unknown types so callers get an empty list instead of null.
    /// </summary>
    private LinkedList<GameNotification> emptyList = new LinkedList<GameNotification>();

    /// <summary>
    /// Configured info notifications, looked up by Id when TriggerInfoNotification is called.
    /// </summary>
    [Space, SerializeField]
    private List<InfoNotificationSetting> triggeredInfoNotifications = new List<InfoNotificationSetting>();
    /// <summary>
    /// Instances currently pushed through TriggerInfoNotification; this list, not the queues, is
    /// what GetSaveState writes out.
    /// </summary>
    private List<TriggeredInfoNotification> triggeredRunningNotifications = new List<TriggeredInfoNotification>();

    #endregion

    public event Action<GameNotification> OnNewNotification;
    public event Action<GameNotification> OnNotificationRemoved;

    #region Properties
    public LinkedList<GameNotification> HintNotifications
    {
        get { return hintNotifications; }
        protected set { hintNotifications = value; }
    }

    public LinkedList<GameNotification> SideNotifications
    {
        get { return sideNotifications; }
        protected set
        {
            sideNotifications = value;
        }
    }

    public LinkedList<GameNotification> PopupNotifications
    {
        get { return popupNotifications; }
        protected set
        {
            popupNotifications = value;
        }
    }

    public LinkedList<GameNotification> NotificationsWithDuration
    {
        get { return notificationsWithDuration; }
        protected set
        {
            notificationsWithDuration = value;
        }
    }

    /// <summary>
    /// While true, RemoveNotifications removes nothing; only HandleNotificationsDuration sets it,
    /// around its decrement loop.
    /// </summary>
    protected bool LockRemoval { get; set; }

    public int HintNotificationsLimit { get { return hintNotificationsLimit; } }
    public int TimeDurationToRemoveSideNotificationIcons { get { return timeDurationToRemoveSideNotificationIcons; } }

    public IconNotificationSettings IconSettings
    {
        get { return iconSettings; }
    }

    public NotificationConditions Conditions
    {
        get
        {
            return conditions;
        }
    }

    public HintsLocalization HintsLocalizationKeys
    {
        get
        {
            return hintsLocalizationKeys;
        }
    }

    private bool IsInitialized { get; set; }
    #endregion


    protected void Start()
    {
        foreach (var triggeredInfo in triggeredInfoNotifications)
        {
            triggeredInfo.LoadLocalization();
        }
    }

    public void Tick()
    {
        HandleNotificationsDuration(NotificationsWithDuration);
    }

    #region methods
    /// <summary>
    /// Routes by type; a type outside the three cases is silently ignored, so it is not queued, not
    /// tracked for duration and raises no event.
    /// </summary>
    public void PushNotification(GameNotification gameNotification)
    {
        switch (gameNotification.NotificationType)
        {
            case GameNotificationType.SIDE_NOTIFICATION:
                AddToList(gameNotification, SideNotifications);
                break;

            case GameNotificationType.POPUP_NOTIFICATION:
                AddToList(gameNotification, PopupNotifications);
                break;

            case GameNotificationType.HINTPANEL_NOTIFICAITON:
                PushTopPanelNotification(gameNotification);
                break;
        }
    }

    /// <summary>
    /// Adds to the hint queue, trims it to HintNotificationsLimit, then plays the top sound only
    /// when a sound manager exists.
    /// </summary>
    private void PushTopPanelNotification(GameNotification gameNotification)
    {
        AddToList(gameNotification, HintNotifications);
        RemoveLastNotificationIfOverLimit(HintNotifications, HintNotificationsLimit);

        var soundsManager = GlobalManager.Instance.SoundManager;
        if(soundsManager != null)
        {
            soundsManager.PlaySound(soundsManager.TopNotifySound);
        }
    }


    /// <summary>
    /// Returns the head of the queue, or null when it is empty. Because of the ordering kept by
    /// AddToList, the head is the newest critical entry, or the newest non-critical one when there
    /// are no critical entries.
    /// </summary>
    public GameNotification GetFirstNotification(GameNotificationType notificationType)
    {
        GameNotification gameNotification = null;

        var notificationsList = GetNotifications(notificationType);
        if (notificationsList.Count > 0)
        {
            gameNotification = notificationsList.First.Value;
        }

        return gameNotification;
    }

    /// <summary>
    /// The category is ignored; this gives the same list as the one-argument overload.
    /// </summary>
    public LinkedList<GameNotification> GetNotifications(GameNotificationType notificationType, GameNotificationCategory notificationCategory)
    {
        return GetNotifications(notificationType);
    }

    public LinkedList<GameNotification> GetNotifications(GameNotificationType notificationType)
    {
        LinkedList<GameNotification> notifications = null;

        switch (notificationType)
        {
            case GameNotificationType.SIDE_NOTIFICATION:
                notifications = SideNotifications;
                break;

            case GameNotificationType.POPUP_NOTIFICATION:
                notifications = PopupNotifications;
                break;

            case GameNotificationType.HINTPANEL_NOTIFICAITON:
                notifications = HintNotifications;
                break;

            default:
                notifications = emptyList;
                break;
        }

        return notifications;
    }

    /// <summary>
    /// Only the first setting with a matching id is triggered, and an unknown id does nothing. Each
    /// call creates a new instance, so triggering the same id twice leaves two running entries.
    /// </summary>
    public void TriggerInfoNotification(string id)
    {
        foreach(InfoNotificationSetting infoSetting in triggeredInfoNotifications)
        {
            if(infoSetting.Id == id)
            {
                TriggeredInfoNotification infoNotification = new TriggeredInfoNotification(infoSetting, infoSetting.Category);
                PushNotification(infoNotification);
                triggeredRunningNotifications.Add(infoNotification);
                break;
            }
        }
    }

    /// <summary>
    /// Removes only the first running entry with the id, after calling its Remove; returns false
    /// when none matches.
    /// </summary>
    public bool RemoveInfoNotification(string id)
    {
        for (int i = 0; i < triggeredRunningNotifications.Count; i++)
        {
            TriggeredInfoNotification infoNotification = triggeredRunningNotifications[i];
            if (infoNotification.Id == id)
            {
                infoNotification.Remove();
                triggeredRunningNotifications.Remove(infoNotification);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Raises OnNewNotification again for each side notification so listeners can rebuild their
    /// view after a load; the other queues are not replayed.
    /// </summary>
    public void NotifyAfterLoad()
    {
        foreach(GameNotification notification in SideNotifications)
        {
            NotifyOnNewNotification(notification);
        }
    }
    #endregion
    #region privateMethods
    /// <summary>
    /// Removes at most one node, from the tail, where the oldest non-critical entries sit.
    /// </summary>
    private void RemoveLastNotificationIfOverLimit(LinkedList<GameNotification> notificationsList, int limit)
    {
        if (notificationsList.Count > limit)
        {
            notificationsList.RemoveLast();
        }
    }

    /// <summary>
    /// Critical notifications go to the very front; others are placed after the critical block. The
    /// new-notification event fires only after placement and duration tracking.
    /// </summary>
    private void AddToList(GameNotification gameNotification, LinkedList<GameNotification> destinationList)
    {
        if (gameNotification.IsCritical)
        {
            destinationList.AddFirst(gameNotification);
        }
        else
        {
            AddNonCriticalToList(gameNotification, destinationList);
        }

        if (gameNotification.HasTimeDuration)
        {
            NotificationsWithDuration.AddLast(gameNotification);
        }
        NotifyOnNewNotification(gameNotification);
    }

    /// <summary>
    /// Keeps all critical entries grouped at the front. If the list is empty or its head is not
    /// critical, the new entry goes first; otherwise it goes right after the last critical node.
    /// For example, [C1, C2, N1] plus N2 gives [C1, C2, N2, N1].
    /// </summary>
    private void AddNonCriticalToList(GameNotification gameNotification, LinkedList<GameNotification> destinationList)
    {
        if (destinationList.Count == 0 || destinationList.First.Value.IsCritical != true)
        {
            destinationList.AddFirst(gameNotification);
        }
        else
        {
            LinkedListNode<GameNotification> lastCriticalElement = GetLastCritical(destinationList);
            if (lastCriticalElement != null)
            {
                destinationList.AddAfter(lastCriticalElement, gameNotification);
            }
            else
            {
                destinationList.AddFirst(gameNotification);
            }
        }
    }

    /// <summary>
    /// Scans the whole list rather than stopping at the first non-critical node, so the last
    /// critical node anywhere is returned, or null if there is none.
    /// </summary>
    private LinkedListNode<GameNotification> GetLastCritical(LinkedList<GameNotification> sourceList)
    {
        LinkedListNode<GameNotification> lastCritical = null;
        for (LinkedListNode<GameNotification> element = sourceList.First; element != null; element = element.Next)
        {
            if (element.Value.IsCritical)
            {
                lastCritical = element;
            }
        }

        return lastCritical;
    }

    private void HandleNotificationsDuration(LinkedList<GameNotification> notificationsList)
    {
        LockRemoval = true;
        foreach (GameNotification gameNotification in notificationsList)
        {
            gameNotification.TimeDuration--;
        }
        LockRemoval = false;
    }

    /// <summary>
    /// The first fixed step registers this object with the timer's daily loop, which is how Tick
    /// gets called; IsInitialized prevents a second registration. Every step after that sweeps all
    /// three queues.
    /// </summary>
    private void FixedUpdate()
    {
        if (!IsInitialized)
        {
            IsInitialized = true;
            GlobalManager.Instance.timer.AddObjectToUpdate(this, TimerLoop.Type.DailyUpdate);
        }
        RemoveNotifications(PopupNotifications);
        RemoveNotifications(SideNotifications);
        RemoveNotifications(HintNotifications);
    }

    private void RemoveNotifications(LinkedList<GameNotification> notificationsList)
    {
        // The next node is taken before Remove because a removed LinkedListNode no longer links to
        // its successor, which would end the loop early.
        for (LinkedListNode<GameNotification> node = notificationsList.First, nextNode; node != null; node = nextNode)
        {
            nextNode = node.Next;
            GameNotification notification = node.Value;
            if (!LockRemoval)
            {
                if (notification.HasExpired || notification.SeenByPlayer)
                {
                    notificationsList.Remove(node);
                    NotifyNotificationRemoved(notification);
                }
            }
        }
    }

    /// <summary>
    /// The null check avoids a NullReferenceException when no listener has subscribed.
    /// </summary>
    private void NotifyOnNewNotification(GameNotification newNotification)
    {
        if(OnNewNotification != null)
        {
            OnNewNotification(newNotification);
        }
    }

    private void NotifyNotificationRemoved(GameNotification removedNotification)
    {
        if(OnNotificationRemoved != null)
        {
            OnNotificationRemoved(removedNotification);
        }
    }

    /// <summary>
    /// Only the ids of running triggered info notifications are saved; the queues themselves are
    /// not.
    /// </summary>
    public NotificationCentreSaveState GetSaveState()
    {
        var saveState = new NotificationCentreSaveState();
        foreach (var triggeredInfo in triggeredRunningNotifications)
        {
            saveState.TriggeredNotifications.Add(triggeredInfo.Id);
        }
        return saveState;
    }

    /// <summary>
    /// Each saved id is re-triggered through TriggerInfoNotification, so it is pushed anew and
    /// raises events, and ids no longer in the configured settings are dropped.
    /// </summary>
    public void LoadValues(NotificationCentreSaveState source)
    {
        foreach (var notificationId in source.TriggeredNotifications)
        {
            TriggerInfoNotification(notificationId);
        }
    }

    #endregion

}

#region SerializableClasses

/// <summary>
/// Stores the id list through custom ISerializable: a count under TRIGGERED_NR, then one entry per
/// id whose key is TRIGGERED plus its index, so three ids are written as TRIGGERED0, TRIGGERED1 and
/// TRIGGERED2. The deserializing constructor reads them back by the same keys, so both sides must
/// keep the same key format.
/// </summary>
[Serializable]
public class NotificationCentreSaveState : System.Runtime.Serialization.ISerializable
{
    private const string TRIGGERED_NR = "TRIGGERED_NR";
    private const string TRIGGERED = "TRIGGERED{0}";

    private List<string> triggeredNotifications = new List<string>();

    public NotificationCentreSaveState()
    {

    }

    public NotificationCentreSaveState(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
    {
        var triggeredNr = info.GetInt32(TRIGGERED_NR);

        for (int i = 0; i < triggeredNr; i++)
        {
            string triggered = info.GetString(string.Format(TRIGGERED, i.ToString()));
            TriggeredNotifications.Add(triggered);
        }
    }

    /// <summary>
    /// There is no setter, but the list is mutable; GetSaveState and the deserializing constructor
    /// fill it through this getter.
    /// </summary>
    public List<string> TriggeredNotifications
    {
        get { return triggeredNotifications; }
    }

    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        int triggeredNr = TriggeredNotifications.Count;
        info.AddValue(TRIGGERED_NR, triggeredNr);
        for (int i = 0; i < triggeredNr; i++)
        {
            info.AddValue(string.Format(TRIGGERED, i.ToString()), TriggeredNotifications[i]);
        }
    }
}
#endregion
