/*
 * Writes the player's HDI level, converted with ToString, into its label on each refresh.
 */
using UnityEngine;

public class HdiLevelView : MenuItemView {
	public UILabel hdiLevelValue;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		hdiLevelValue.text = playerInfo.GetHDILevel(checkForHumanPlayer).ToString();
	}
	#endregion
}
