/*
 * Side-notification icon for a PopupNotification. SetNotification caches the notification and
 * shows its PopupSprite as the icon. The tooltip lists only the popup title.
 */
using UnityEngine;

public class UiPopupNotificationIcon : UiSideNotificationIcon
{
    public PopupNotification CurrentPopupNotification { get; private set; }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);
        if (CurrentNotification is PopupNotification)
        {
            CurrentPopupNotification = CurrentNotification as PopupNotification;
        }

        SetIcons();
    }

    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);

        CurrTooltip.AddLine(CurrentPopupNotification.PopupTitle);

        return true;
    }

    private void SetIcons()
    {
        // Without a PopupNotification, the icon image is left unchanged.
        if(CurrentPopupNotification == null)
        {
            return;
        }

        NotificationImage.overrideSprite = CurrentPopupNotification.PopupSprite;
    }
}
