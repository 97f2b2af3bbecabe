/*
 * Opens the nuclear window on click, but only when CheckIfActive allows it.
 */
using UnityEngine;

public class NuclearWarheadsButton : UiContextLockedButton
{
	#region ------------------------[ Methods ]--------------------------
	public void ShowNuclearWindow() {
		if (CheckIfActive()) { 
			UnityUiRoot.Instance.NuclearWindow.Show();
		}
	}
	#endregion
}
