/*
 * Shows the player's GDP growth as a percentage with exactly two decimals, so 0.1 reads "10.00%".
 */
using UnityEngine;

public class GdpGrowView : MenuItemView {
	public UILabel gdpGrow;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		gdpGrow.text = (playerInfo.GetPlayerGdpGrow(checkForHumanPlayer) * 100f).ToString("F2") + "%";
	}
	#endregion
}
