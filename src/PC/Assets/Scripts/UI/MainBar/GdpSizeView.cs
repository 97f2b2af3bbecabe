/*
 * Writes the player's GDP size, converted with ToString, into its label on each refresh.
 */
using UnityEngine;

public class GdpSizeView : MenuItemView {
	public UILabel gdpSize;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		gdpSize.text = playerInfo.GetPlayerGdpSize(checkForHumanPlayer).ToString();
	}
	#endregion
}
