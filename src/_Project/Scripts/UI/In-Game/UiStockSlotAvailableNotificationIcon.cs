using UnityEngine;
using UnityEngine.UI;

public class UiStockSlotAvailableNotificationIcon : UiSideNotificationIcon
{
    [SerializeField]
    private Text slotsCountLabel;
    [SerializeField]
    private string valueFormat = "{0}/{1}";

    private string firstString = string.Empty;
    private string secondString = string.Empty;

    public override void UpdateMe()
    {
        base.UpdateMe();

        PlayerStockExchange stock = HumanPlayer.Economy.StockExchange;
        firstString = stock.GetAvailableSpaceForSelection().ToString();
        secondString = stock.GetAvailableSlotNumber().ToString();

        slotsCountLabel.text = string.Format(valueFormat, firstString, secondString);
    }

    protected override bool SetupTooltip()
    {
        UiTooltip tip = CurrTooltip;

        tip.Clear();

        NotificationImage.overrideSprite = IconSettings.iconSprite;
        string rawTooltipLines = IconSettings.textKey;
        rawTooltipLines = Localizer.GetValue(rawTooltipLines);
        rawTooltipLines = string.Format(rawTooltipLines, firstString, secondString);
        tip.SetLine(string.Empty);
        tooltipLines = UiBasicView.SplitLines(rawTooltipLines);
        SetTooltipsLines(tooltipLines);

        return true;
    }

    public override void NotificationAction()
    {
        base.NotificationAction();

        UiStockExchangeWindow win = UnityUiRoot.Instance.StockExchangeWindow;
        if (!win.IsWindowVisible)
        {
            win.Show();
        }
    }
}
