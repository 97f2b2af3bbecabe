/*
 * Side-notification icon whose action, after the base action, scrolls the side menu to the element
 * named by teleportToSideMenu.
 */
using UnityEngine;

public class UiHightWarLosesIcon : UiSideNotificationIcon
{
    [SerializeField] string teleportToSideMenu = string.Empty;

    public override void NotificationAction()
    {
        base.NotificationAction();
        ImSideMenu.Instance.TeleportToElement(teleportToSideMenu);
    }
}
