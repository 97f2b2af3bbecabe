/*
 * Writes the player's bad boy value, converted with ToString, into its label on each refresh.
 */
using UnityEngine;

public class BadBoyView : MenuItemView {
	public UILabel badBoy;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		badBoy.text = playerInfo.GetBadBoy(checkForHumanPlayer).ToString();
	}
	#endregion
}
