/*
 * Writes the player's block maintenance value, converted with ToString, into its label on each
 * refresh.
 */
using UnityEngine;

public class BlockMaintenceView : MenuItemView {
	public UILabel blockMaintence;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		blockMaintence.text = playerInfo.GetPlayerBlockMaintence(checkForHumanPlayer).ToString();
	}
	#endregion
}
