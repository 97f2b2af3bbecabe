/*
 * Side-notification icon for a NoIncomeFromStockMemberNotification. SetNotification shows the
 * stock member's country flag and builds the tooltip text from a localized format filled with that
 * country's name. The tooltip appends the notification content when it is present. The action
 * opens the stock exchange window if it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiNoIncomeFromStockMemberNotificationIcon : UiSideNotificationIcon
{
    [SerializeField] private Image flagImage = default;

    public NoIncomeFromStockMemberNotification CurrentIncomeNotification { get; private set; }

    private string TextOnTooltip { get; set; }

    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);

        tooltipLines = SplitLines(TextOnTooltip);
        SetTooltipsLines(tooltipLines);

        if (CurrentNotification.NotificationContent != null)
        {
            CurrTooltip.AddLine(CurrentNotification.NotificationContent);
        }

        return true;
    }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);
        if (CurrentNotification is NoIncomeFromStockMemberNotification)
        {
            CurrentIncomeNotification = CurrentNotification as NoIncomeFromStockMemberNotification;
            GlobalPlayer memberInPlayer = CurrentIncomeNotification.StockMember.PlayerMember;
            // Flag, icon and tooltip text are set only when the member maps to a player. Otherwise
            // TextOnTooltip keeps its earlier value, which may still be null.
            if (memberInPlayer != null)
            {
                flagImage.sprite = memberInPlayer.Country.flagSprite;
                var notifSettings = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);
                NotificationImage.sprite = notifSettings.iconSprite;
                TextOnTooltip = string.Format(LanguageManager.Instance.GetValue(notifSettings.textKey), memberInPlayer.Country.interialName);
            }
        }
    }

    public override void NotificationAction()
    {
        base.NotificationAction();
        UiStockExchangeWindow stockWindow = UnityUiRoot.Instance.StockExchangeWindow;
        // Show is called only when the window is hidden, so an already visible window is left as
        // it is.
        if (!stockWindow.IsWindowVisible)
        {
            stockWindow.Show();
        }
    }
}
