/*
 * Refreshes a label with the player's debt maintenance, read from playerInfo with
 * checkForHumanPlayer, converted to text whenever UpdateMe runs.
 */
using UnityEngine;

public class DebtMaintenceView : MenuItemView {
	public UILabel debtMaintence;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		debtMaintence.text = playerInfo.GetPlayerDebtMaintence(checkForHumanPlayer).ToString();
	}
	#endregion
}
