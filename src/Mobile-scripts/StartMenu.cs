/*
 * Registers the menu with the global manager on start and picks the NGUI root's scaling style by
 * platform. It also handles the menu buttons: start shows the waiting screen and loads the game
 * scene, while continue only shows the waiting screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenu : BaseGuiSpawnElement
{
	public UIRoot nguiRoot;

    protected override void Start()
    {
        GlobalManager.Instance.startMenu = this;

        SetupFonts(transform);

        if (GlobalManager.Instance.IsRunningOnMobile())
        {
            nguiRoot.scalingStyle = UIRoot.Scaling.ConstrainedOnMobiles;
        }
        else
        {
            nguiRoot.scalingStyle = UIRoot.Scaling.Flexible;
        }
    }

	public void StartGame()
	{
        UiWaitingScreen.Instance.Show();

        LoadingManager.Instance.GoToGameScene ();
	}

	public void ContinueGame()
	{
        UiWaitingScreen.Instance.Show();
	}
		
	public void QuitGame()
	{
		Application.Quit ();
	}
}
