using UnityEngine;
using UnityEngine.UI;

public class UiTerrorTriggerNotificationIcon : UiSideNotificationIcon
{
    public TerrorTriggerNotification TriggerNotification { get; private set; }
    public TerrorismManager CurrentTerrorManager { get; private set; }

    protected override bool SetupTooltip()
    {
        if (CurrentTerrorManager == null)
        {
            return false;
        }

        CurrTooltip.Clear();
        string terrorAlert = Localizer.GetValue(CurrentTerrorManager.NotificationTextKey);
        CurrTooltip.SetLine(string.Empty);
        CurrTooltip.AddLine(terrorAlert);

        return true;
    }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);

        if (CurrentNotification is TerrorTriggerNotification)
        {
            TriggerNotification = CurrentNotification as TerrorTriggerNotification;
            CurrentTerrorManager = TriggerNotification.CurrentTerrorManager;
            NotificationImage.sprite = CurrentTerrorManager.TriggerNotificationSprite;
        }
    }
}
