/*
 * Side-notification icon for a NearBankruptcyNotification. SetNotification caches the notification
 * and two localized texts. UpdateMe copies its DebtToBankrupt on each refresh. The tooltip shows
 * the main text plus a "label : value" debt line. The action scrolls the side menu to the debt
 * element.
 */
using UnityEngine;

public class UiNearBankruptcyNotification : UiSideNotificationIcon
{
    [SerializeField] private string placeInSideMenu = "debt";
    [SerializeField] private string currTooltipKey = "NOTIF_BANKRUPTCY";
    [SerializeField] private string maxDebtKey = "MAX_DEBT";

    public NearBankruptcyNotification CurrentPeaceNotification { get; private set; }
    public string MainTooltipText { get; private set; }
    public string DebtTooltipText { get; private set; }
    public int CurrMaxDebt { get; set; }

    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);

        tooltipLines = SplitLines(MainTooltipText);
        SetTooltipsLines(tooltipLines);
        // CurrMaxDebt holds the value from the last UpdateMe. With a debt of 500, this line reads
        // the localized debt text, then " : ", then 500.
        CurrTooltip.AddLine(string.Format("{0} : {1}", DebtTooltipText, CurrMaxDebt));

        return true;
    }

    public override void UpdateMe()
    {
        if(CurrentPeaceNotification != null)
        {
            CurrMaxDebt = CurrentPeaceNotification.DebtToBankrupt;
        }
    }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);
        if (CurrentNotification is NearBankruptcyNotification)
        {
            CurrentPeaceNotification = CurrentNotification as NearBankruptcyNotification;
            MainTooltipText = Localizer.GetValue(currTooltipKey);
            DebtTooltipText = Localizer.GetValue(maxDebtKey);
        }
    }

    public override void NotificationAction()
    {
        base.NotificationAction();
        ImSideMenu.Instance.TeleportToElement(placeInSideMenu);
    }
}
