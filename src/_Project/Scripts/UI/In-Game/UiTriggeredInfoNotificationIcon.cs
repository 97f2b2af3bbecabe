using UnityEngine;
using UnityEngine.UI;

public class UiTriggeredInfoNotificationIcon : UiSideNotificationIcon
{
    public TriggeredInfoNotification CurrentInfoNotification { get; private set; }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);

        if (CurrentNotification is TriggeredInfoNotification)
        {
            CurrentInfoNotification = CurrentNotification as TriggeredInfoNotification;
        }

        SetIcons();
    }

    protected override bool SetupTooltip()
    {
        if (CurrentInfoNotification == null)
        {
            return false;
        }

        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);
        CurrTooltip.AddLine(CurrentInfoNotification.CurrSetting.TitleText);

        return true;
    }

    private void SetIcons()
    {
        if (CurrentInfoNotification == null)
        {
            return;
        }

        NotificationImage.overrideSprite = CurrentInfoNotification.CurrSetting.PopupIcon;
    }

    public override void NotificationAction()
    {
        if (CurrentInfoNotification != null)
        {
            UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, CurrentInfoNotification.CurrSetting.TitleText, CurrentInfoNotification.CurrSetting.DescriptionText, UiPopupSetupManager.PopupType.empty, true, CurrentInfoNotification.CurrSetting.PopupIcon);
        }
    }
}
