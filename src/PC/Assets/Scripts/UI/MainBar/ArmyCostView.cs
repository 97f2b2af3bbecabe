/*
 * Writes the player's army cost, converted with ToString, into valueLabel on each UpdateMe call.
 */
using UnityEngine;

public class ArmyCostView : MenuItemView {
	public UILabel valueLabel;
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		valueLabel.text =  playerInfo.GetArmyCost(checkForHumanPlayer).ToString();
	}
	#endregion
}
