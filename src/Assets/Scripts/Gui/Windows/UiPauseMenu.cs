/*
 * Runs the in-game pause menu: opening it calls the timer's SetTimeBeforSave and stacks the
 * background blend, and closing it removes the blend. Save and load hide this menu and open the
 * save window, which must already be registered in UnityUiRoot by its own OnSpawn.
 */
using UnityEngine;

public class UiPauseMenu : UiBaseWindow
{
	public override void OnSpawn()
	{
		UnityUiRoot.Instance.PauseMenu = this;
	}

	protected override void OnBeforeShowWindow()
	{
		GlobalManager.Instance.timer.SetTimeBeforSave();
		if ((bool)UnityUiRoot.Instance.BackgroundBlend)
		{
			UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
		}
	}

	public void ContinueGame()
	{
		HideWindow();
	}

	public void ShowSaveWindow()
	{
		HideWindow();
		UnityUiRoot.Instance.SaveWindow.ShowSaveWindow();
	}

	public void ShowLoadWindow()
	{
		HideWindow();
		UnityUiRoot.Instance.SaveWindow.ShowLoadWindow();
	}

	public void ShowOptions()
	{
		UnityUiRoot.Instance.OptionsWindow.Show();
	}

	public void ShowAchievements()
	{
		if (AchievementsManager.Instance != null)
		{
			AchievementsManager.Instance.ShowAllAchievements();
		}
	}

	public void QuitToMenu()
	{
		HideWindow();
		// The waiting screen covers the scene change to the menu.
		UiWaitingScreen.Instance.Show();
		GlobalManager instance = GlobalManager.Instance;
		LoadingManager.Instance.GoToMenuScene();
	}

	protected override void OnBeforeHideWindow()
	{
		if ((bool)UnityUiRoot.Instance.BackgroundBlend)
		{
			UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
		}
	}
}
