/*
 * Spawnable GUI element whose ShowSettings opens the pause menu found through UnityUiRoot.
 */
using UnityEngine;

public class SettingsButton : BaseGuiSpawnElement {
	public void ShowSettings()
	{
		UnityUiRoot.Instance.PauseMenu.Show();
	}
}
