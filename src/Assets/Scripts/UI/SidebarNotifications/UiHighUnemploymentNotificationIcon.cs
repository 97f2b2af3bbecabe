/*
 * Sidebar icon that, on click, jumps the side menu to the element named in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiHighUnemploymentNotificationIcon : UiSideNotificationIcon {
    [SerializeField]
    private string teleportToSideMenu = string.Empty;
    public override void NotificationAction() {
        base.NotificationAction();
        ImSideMenu.Instance.TeleportToElement(teleportToSideMenu);
    }
}
