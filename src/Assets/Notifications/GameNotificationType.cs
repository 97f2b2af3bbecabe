/// <summary>
/// Where NotificationCenter keeps a notification: side bar icons, popups or the hint panel
/// </summary>
public enum GameNotificationType
{
    /// <summary>
    /// Values are 0, 1, 2 in declaration order.
    /// </summary>
    SIDE_NOTIFICATION,
    POPUP_NOTIFICATION,
    HINTPANEL_NOTIFICAITON
}
