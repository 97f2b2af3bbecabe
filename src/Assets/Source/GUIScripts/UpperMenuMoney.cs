/*
 * Upper-menu element for money. The label shows the current amount with the net balance in
 * brackets, in red when it is negative. The tooltip passes this element to the monthly income and
 * cost calculations, then renders the iconsKeys entries.
 */
using UnityEngine;

public class UpperMenuMoney : UpperMenuElement
{
    public enum IconTypes
    {
        taxIncome,
        stockExchangeEstimatedMoneyIncome,
        stockExchangeParticipationMembersIncome,
        itereativeMoneyAdd,
        debtCost,
        blockCost,
        ProjectMoneyTotalCost,
        ArmyUpkeepCost,
        warheadsCost
    }

    public override string[] GetEnum()
    {
        return System.Enum.GetNames(typeof(IconTypes));
    }

    /*
    * 0 - incomeMoneyFromTax
    * 1 - StockExchangeEstimatedMoneyIncome
    * 2 - StockExchangeParticipationMembersIncome
    * 3 - ItereativeMoneyAdd
    * 4️ - DebtCost
    * 5️ - BlockCost
    * 6️ - ProjectMoneyTotalCost
    * 7️ - armyUpkeepCost
    * 8️ - warheadsCost
    */

    protected override bool SetupTooltip()
    {
        base.SetupTooltip();
        var player = CurrentPlayer;
        // Only the side effects on this element's entries are used; RefreshTooltips renders
        // whatever values the entries hold afterwards.
        player.Economy.Money.GetTotalMonthyIncome(this);
        player.Economy.Money.GetTotalMonthyCost(this);
        RefreshTooltips();
        return true;
    }

    public override void UpdateMe()
    {
        var player = CurrentPlayer;
        // For example, a balance of -250 produces rich text "<color=#ff0000ff>(-250)</color>",
        // which shows in red under the amount.
        int bilance = player.Economy.Money.GetMoneyBillanse();
        if (bilance >= 0)
        {
            Label.text = string.Format("{0}\n({1})", player.Economy.Money.ParameterValue, bilance);
        }
        else
        {
            Label.text = string.Format("{0}\n<color=#ff0000ff>({1})</color>", player.Economy.Money.ParameterValue, bilance);
        }
    }
}
