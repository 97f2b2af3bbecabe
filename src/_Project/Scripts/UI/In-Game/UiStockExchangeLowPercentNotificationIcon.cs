using UnityEngine;

public class UiStockExchangeLowPercentNotificationIcon : UiSideNotificationIcon
{
    public StockExchangeLowIncomNotification TriggerNotification { get; private set; }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);

        if (CurrentNotification is StockExchangeLowIncomNotification)
        {
            TriggerNotification = CurrentNotification as StockExchangeLowIncomNotification;
        }
    }
}
