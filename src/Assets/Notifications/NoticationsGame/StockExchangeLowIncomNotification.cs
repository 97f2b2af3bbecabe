/*
 * Side notification for a low stock exchange percentage. Its action opens the stock exchange
 * window if that window is hidden. Expiry is re-evaluated by calling the condition delegate given
 * at construction.
 */
using UnityEngine;

public class StockExchangeLowIncomNotification : GameNotification {

    #region Types

    public class LowPercentInStockAction : BaseAction
    {
        public LowPercentInStockAction()
        {

        }

        public override void Execute()
        {
            var stockWindow = UnityUiRoot.Instance.StockExchangeWindow;
            if (!stockWindow.IsWindowVisible)
            {
                stockWindow.Show();
            }
        }
    }

    #endregion

    NotificationHandlerBase.CheckCondition checkContion = null;

    /// <summary>
    /// Built without a condition or an action, so UpdateState marks it expired and using it does
    /// nothing.
    /// </summary>
    public StockExchangeLowIncomNotification() : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.INTERNAL_INFO, IconNotificationType.STOCK_EXCHANGE_LOW_PERCENTAGE)
    {
    }

    public StockExchangeLowIncomNotification(NotificationHandlerBase.CheckCondition condition)
        : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.INTERNAL_INFO, IconNotificationType.STOCK_EXCHANGE_LOW_PERCENTAGE)
    {
        checkContion = condition;
        NotificationAction = new LowPercentInStockAction();
    }

    /// <summary>
    /// Stays live only while the condition returns true. A null condition counts as false.
    /// </summary>
    public override void UpdateState()
    {
        if (checkContion != null && checkContion())
        {
            HasExpired = false;
        }
        else
        {
            HasExpired = true;
        }
    }
}
