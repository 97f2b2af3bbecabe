/*
 * Upper-menu counter for action points. The label shows the current value and the net balance, in
 * red when it is negative. The tooltip renders the entries listed in IconTypes after the
 * action-point calculations have been given this element.
 */
using UnityEngine;

public class UpperMenuActionPoints : UpperMenuElement
{
    /// <summary>
    /// Ordinals are the integer types that AddTooltipLine matches against iconsKeys entries, and
    /// GetEnum exposes the names in declared order.
    /// </summary>
    public enum IconTypes
    {
        provincesAp,
        additionalActionPointsFromIndustry,
        actionPointsFromPopulation,
        projectAp,
        stockExchangeAp,
        blockCost,
        baseAp
    }

    public override string[] GetEnum()
    {
        return System.Enum.GetNames(typeof(IconTypes));
    }

    protected override bool SetupTooltip()
    {
        base.SetupTooltip();
        var player = CurrentPlayer;
        // Unlike the null passed in UpdateMe, passing this element lets the calculation reach its
        // tooltip entries; RefreshTooltips then draws whatever values the entries hold.
        int income = player.ActionPoints.GetActionPointsIncome(this);
        int expenses = player.ActionPoints.GetActionPointsExpenses(this);

        RefreshTooltips();
        return true;
    }

    public override void UpdateMe()
    {
        var player = CurrentPlayer;
        int income = player.ActionPoints.GetActionPointsIncome(null);
        int expenses = player.ActionPoints.GetActionPointsExpenses(null);
        // For example, an income of 5 and expenses of 8 give -3, shown red as "(-3)" under the
        // current value.
        int bilance = income - expenses;
        if (bilance >= 0)
        {
            Label.text = string.Format("{0}\n({1})", player.ActionPoints.ParameterValue, bilance);
        }
        else
        {
            Label.text = string.Format("{0}\n<color=#ff0000ff>({1})</color>", player.ActionPoints.ParameterValue, bilance);
        }
    }
}
