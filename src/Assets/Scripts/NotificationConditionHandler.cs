/*
 * Base class for notification handlers. SetReferences caches game services from the GlobalManager
 * singleton, and subclasses override FastUpdate and DailyUpdate. HandleSingleNotification keeps at
 * most one side notification per icon type in a dictionary: it pushes one when its condition first
 * holds and expires it once the condition fails. SetReferences has to run before these helpers,
 * because they use CurrentNotificationCenter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NotificationHandlerBase
{
    public delegate bool CheckCondition();
    protected Dictionary<IconNotificationType, GameNotification> singleNotificationsDictionary = new Dictionary<IconNotificationType, GameNotification>();

    #region Properties
    protected NotificationCenter CurrentNotificationCenter { get; private set; }
    protected NotificationConditions Conditions { get; private set; }
    protected GlobalManager CurrentGlobalManager { get; private set; }
    protected List<TerrorismManager> Terrorism { get; private set; }
    protected GlobalPlayer HumanPlayer { get; private set; }
    protected GlobalPlayerEconomy HumanEconomy { get; private set; }
    protected Timer GameTimer { get; private set; }
    protected PeaceHandler CurrentPeaceHandler { get; private set; }
    protected RelationManager CurrentRelationsManager { get; private set; }
    protected BlockManager CurrentBlockManager { get; private set; }
    #endregion

    #region VirtualMethods
    public virtual void FastUpdate()
    {
    }

    public virtual void DailyUpdate()
    {

    }
    #endregion

    #region Methods
    public void SetReferences()
    {
        CurrentGlobalManager = GlobalManager.Instance;
        CurrentNotificationCenter = GlobalManager.Instance.notificationCenter;
        Conditions = GlobalManager.Instance.notificationCenter.Conditions;
        Terrorism = GlobalManager.Instance.terrorism;
        HumanPlayer = GlobalManager.Instance.Player;
        HumanEconomy = GlobalManager.Instance.Player.Economy;
        GameTimer = GlobalManager.Instance.timer;
        CurrentPeaceHandler = GlobalManager.Instance.war.peaceHandler;
        CurrentRelationsManager = GlobalManager.Instance.relations;
        CurrentBlockManager = GlobalManager.Instance.blocks;
    }

    /// <summary>
    /// Four cases: if the condition holds and none is stored, one is created and pushed; if the
    /// condition fails and one is stored, it is expired and forgotten; otherwise nothing happens.
    /// The icon setting is checked first, and &amp;&amp; short-circuits, so conditionCheck is not
    /// called for a disabled icon, and disabling an icon later removes a notification that is
    /// already shown.
    /// </summary>
    protected void HandleSingleNotification(GameNotificationCategory category, IconNotificationType iconType, CheckCondition conditionCheck)
    {
        GameNotification singleNotification = GetSingleNotification(iconType);
        bool conditionFulfiled = CurrentNotificationCenter.IconSettings.IsIconEnabledToShow(iconType) && conditionCheck();
        bool createNotification = singleNotification == null;

        if (conditionFulfiled == false && createNotification == false)
        {
            RemoveSingleNotification(singleNotification);
        }
        else if (conditionFulfiled && createNotification)
        {
            singleNotification = CreateNotification(category, iconType);
            CurrentNotificationCenter.PushNotification(singleNotification);
        }
    }

    /// <summary>
    /// Returns null when no notification is stored for the type.
    /// </summary>
    protected GameNotification GetSingleNotification(IconNotificationType notificationType)
    {
        GameNotification note = null;
        if (singleNotificationsDictionary.ContainsKey(notificationType))
        {
            note = singleNotificationsDictionary[notificationType];
        }

        return note;
    }

    /// <summary>
    /// Dictionary.Add throws if the type is already stored; HandleSingleNotification calls this
    /// only after GetSingleNotification returned null.
    /// </summary>
    protected GameNotification CreateNotification(GameNotificationCategory category, IconNotificationType notificationType)
    {
        GameNotification note = new GameNotification(GameNotificationType.SIDE_NOTIFICATION, category, notificationType);
        singleNotificationsDictionary.Add(notificationType, note);
        return note;
    }


    /// <summary>
    /// The notification is only flagged as expired here; NotificationCenter's fixed-step sweep then
    /// removes it from its queue and raises the removal event.
    /// </summary>
    protected void RemoveSingleNotification(GameNotification notification)
    {
        if (notification != null)
        {
            var type = notification.NotificationIconType;
            singleNotificationsDictionary.Remove(type);
            notification.HasExpired = true;
        }
    }
    #endregion
}
