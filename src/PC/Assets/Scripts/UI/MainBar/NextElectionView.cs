/*
 * Copies the selected player's next election date text into its label on each refresh.
 */
using UnityEngine;

public class NextElectionView : MenuItemView {
	public UILabel electionDate;

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe() {
		electionDate.text = playerInfo.GetNextElectionDate(checkForHumanPlayer);
	}
	
	public void ShowElectionWindow() {
	}
	#endregion
}
