/*
 * Shows army power against the total army limit as "power/limit". For example, 40 against a limit
 * of 60 reads "40/60".
 */
using UnityEngine;

public class UnitsNumberView : MenuItemView {
	public UILabel valueLabel;
	
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		valueLabel.text = GetArmyInfo();
	}
	private string GetArmyInfo() {
	    int limit = playerInfo.GetArmyLimitTotal(checkForHumanPlayer);
		int num = playerInfo.GetArmyPower(checkForHumanPlayer);
	
		string res = num.ToString() + "/" + limit;
		return res;
	}
	#endregion
}
