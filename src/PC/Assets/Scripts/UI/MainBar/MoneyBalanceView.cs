/*
 * Writes the player's monthly money balance, converted with ToString, into its label on each
 * refresh.
 */
using UnityEngine;

public class MoneyBalanceView : MenuItemView {
	public UILabel moneyBalance;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		moneyBalance.text = playerInfo.GetPlayerMoneyBillance(checkForHumanPlayer).ToString();
	}
	#endregion
}
