/*
 * Writes the player's military maintenance value, converted with ToString, into its label on each
 * refresh.
 */
using UnityEngine;

public class MilitaryMaintenceView : MenuItemView {
	public UILabel armyMaintence;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		armyMaintence.text = playerInfo.GetPlayerMilitaryMaintence(checkForHumanPlayer).ToString();
	}
	#endregion
}
