/*
 * Sidebar icon whose click opens the nuclear window without calling the base notification action.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiEnviromentDamageNotificationIcon : UiSideNotificationIcon {

    #region public methods

    public override void SetNotification(GameNotification notification) {
        base.SetNotification(notification);
    }

    public override void NotificationAction() {
        UnityUiRoot.Instance.NuclearWindow.Show();
    }

    #endregion
}
