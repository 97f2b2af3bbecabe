/*
 * Builds a stock-exchange member upgrade tooltip and greys the upgrade button image while the
 * exchange cannot afford the upgrade. UpdateMe and SetupTooltip both reach the exchange through
 * CurrentMemberView, so it must be set before either runs. Both localized texts are fetched on the
 * first tooltip setup and reused afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiStockTooltipMissingAp : UiBasicView
{
    [SerializeField]
    Sprite apIcon;
    [SerializeField]
    Image upgradeButton;

    /// <summary>
    /// Null until the first SetupTooltip call loads it from LanguageManager.
    /// </summary>
    string missingText;

    string basicText;
    
    [SerializeField]
    string basicTooltipKey = "STOCK_RATING_TOOLTIP";
    [SerializeField]
    string missingAPKey = "STOCK_EXCHANGE_AP_COST_TOOLTIP";

    public UiStockExchangeMemberSlotView CurrentMemberView { get; set; }
    
    public override void UpdateMe()
    {
        var stockExchange = CurrentMemberView.CurrentMember.CurrentStockExchange;
        bool cannotAffordUpgrade = !stockExchange.HaveResourcesToUpgrade();
        if (cannotAffordUpgrade)
            upgradeButton.color = Color.gray;
        else
            upgradeButton.color = Color.white;
    }
    protected override bool SetupTooltip()
    {
        var stockExchange = CurrentMemberView.CurrentMember.CurrentStockExchange;
        var owner = stockExchange.Owner;

        if (basicText == null)
            basicText = LanguageManager.Instance.GetValue(basicTooltipKey);
        if (missingText == null)
            missingText = LanguageManager.Instance.GetValue(missingAPKey);

        int ownerActionPoints = owner.ActionPoints.ParameterValue;
        int apToUpgrade = stockExchange.StockManager.ActionPointsToUpgradeMember;
        string apText = missingText;
        // The owner's AP is clamped into 0..cost: with 7 AP and a cost of 5 it formats as 5 and 5,
        // and with -2 AP as 0 and 5.
        apText = string.Format(apText, Mathf.Clamp(ownerActionPoints, 0, apToUpgrade).ToString(), apToUpgrade.ToString());

        bool hasntFullFunds = !stockExchange.HaveResourcesToUpgrade();

        CurrTooltip.SetLine(string.Empty);

        CurrTooltip.AddLine(basicText);

        // The AP line is added only when the upgrade is unaffordable, so the flag passed here is
        // always true.
        if (hasntFullFunds)
            CurrTooltip.AddLine(apText, apIcon, hasntFullFunds);

        return true;
    }
}
