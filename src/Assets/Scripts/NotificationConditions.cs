/*
 * Holds the inspector thresholds used by the notification conditions and drives the set of
 * handlers. Awake registers with the timer's GuiUpdate loop, so Tick runs DailyUpdate on each
 * handler at that rate. FixedUpdate keeps trying CreateHandlers until the game is in the
 * actualyGame stage with a player; after that, each fixed step runs FastUpdate on every handler.
 * OnDestroy lets the war handler unsubscribe from terrorism events.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationConditions : MonoBehaviour, ITick
{
    #region MemberFields
    [SerializeField]
    NotificationCenter currentNotificationCenter;

    /// <summary>
    /// A fraction between 0 and 1, set in the inspector.
    /// </summary>
    [SerializeField, Range(0, 1)]
    float stockExchangeLowPercentage;

    List<NotificationHandlerBase> notificationHandlers;

    #endregion
    #region Properties
    public NotificationCenter CurrentNotificationCenter
    {
        get { return currentNotificationCenter; }
    }

    public WarNotificationsHandler WarNotifications { get; private set; }

    [SerializeField]
    int highWarExhaustion = 5;
    public int HighWarExhaustion { get { return highWarExhaustion; } }

    [SerializeField]
    int daysBeforeElection = 7;
    public int DaysBeforeElection { get { return daysBeforeElection; } }

    [SerializeField]
    int highWarmonger = 5;
    public int HighWarmonger { get { return highWarmonger; } }

    [SerializeField]
    int highWarmongerForAi = 5;
    public int HighWarmongerForAi { get { return highWarmongerForAi; } }

    [SerializeField]
    float nearBankruptcy = 0.7f;
    public float NearBankruptcy { get { return nearBankruptcy; } }

    [SerializeField]
    float highUnemployment = 0.1f;
    public float HighUnemployment { get { return highUnemployment; } }

    [SerializeField]
    private float highAnxiety = 0.6f;
    public float HighAnxiety
    {
        get { return highAnxiety; }
        set { highAnxiety = value; }
    }

    [SerializeField]
    private float leaveBlockRelationPercent = 0.01f;
    public float LeaveBlockRelationPercent
    {
        get { return leaveBlockRelationPercent; }
        set { leaveBlockRelationPercent = value; }
    }

    public float StockExchangeLowPercentage
    {
        get { return stockExchangeLowPercentage; }
    }

    protected GlobalManager CurrentGlobalManager { get; private set; }
    /// <summary>
    /// The handler list stays null until CreateHandlers succeeds, and this gates both the timer and
    /// fixed-step loops.
    /// </summary>
    protected bool StartUpdates { get { return notificationHandlers != null; } }
    #endregion

    #region NotificationMethods

    public void Tick()
    {
        if (StartUpdates)
        {
            foreach (var notificationHandler in notificationHandlers)
            {
                notificationHandler.DailyUpdate();
            }
        }
    }
    #endregion

    #region UnityMethods
    private static TimerLoop.Type timerLoopType = TimerLoop.Type.GuiUpdate;

    private void FixedUpdate()
    {
        if (StartUpdates)
        {
            foreach (var notificationHandler in notificationHandlers)
            {
                notificationHandler.FastUpdate();
            }
            // Returning here means CreateHandlers is retried only while the list is null; once the
            // handlers exist, FixedUpdate never rebuilds them.
            return;
        }

        CreateHandlers();
    }

    /// <summary>
    /// The handlers are created in this order: internal, war, program, peace. NotifyWarsAfterLoad
    /// is called only after WarNotifications is assigned. The method is public, so calling it again
    /// replaces every handler and their tracked state.
    /// </summary>
    public void CreateHandlers()
    {
        //for now only in "actualyGame" mode
        if(GlobalManager.Instance.gameStage == GlobalManager.GameStage.actualyGame
            && GlobalManager.Instance.Player != null)
        {
            notificationHandlers = new List<NotificationHandlerBase>();
            notificationHandlers.Add(new InternalNotificationsHandler());
            WarNotifications = new WarNotificationsHandler();
            notificationHandlers.Add(WarNotifications);
            notificationHandlers.Add(new ProgramNotificationsHandler());
            notificationHandlers.Add(new PeaceNotificationsHandler());

            GlobalManager.Instance.war.NotifyWarsAfterLoad();
        }
    }

    private void Awake()
    {
        CurrentGlobalManager = GlobalManager.Instance;
        CurrentGlobalManager.timer.AddObjectToUpdate(this, timerLoopType);
    }

    private void OnDestroy()
    {
        if(WarNotifications != null)
        {
            WarNotifications.OnDestroy();
        }
    }

    #endregion
}
