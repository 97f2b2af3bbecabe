/*
 * Shows the player's money, optionally followed by the monthly balance in parentheses when
 * showMonthlyBalance is set.
 */
using UnityEngine;

public class MoneyView : MenuItemView {
	public UILabel money;
	public bool showMonthlyBalance;

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		int m = playerInfo.GetPlayerMoney(checkForHumanPlayer);
		
		if (showMonthlyBalance)
		{
			int mb = playerInfo.GetPlayerMoneyBillance(checkForHumanPlayer);
			string balance = GetValueString(mb);
			// With 500 money the label reads "500 (x)", where x is GetValueString's text for the
			// balance.
			money.text = string.Format("{0} ({1})", m, balance);
		}
		else
		{
			money.text = m.ToString();
		}
	}
	#endregion
}
