/*
 * Runs a map mode in which a province is picked for an initiator and a target player. Enabling it
 * switches the map context and subscribes to camera province selection, then shows the panel and
 * pauses the timer after saving whether it was already paused. Each selection redraws the map and
 * returns the chosen province, which decides whether the confirm button shows. Confirming opens
 * the spy operation window and hides, and Hide always turns the mode off: it restores the politic
 * context and unsubscribes.
 */
using UnityEngine;

public class MakeCoreProvinceMode : PopupWidget {

    private GlobalManager CurrentGlobalManager
    {
        get
        {
            return GlobalManager.Instance;
        }
    }

    private MapContextView ContexView
    {
        get
        {
            return CurrentGlobalManager.WorldData.MapContextView;
        }
    }

    private CameraController CameraSelector
    {
        get
        {
            return CurrentGlobalManager.camSelector;
        }
    }

    [SerializeField]
    private GameObject rootPanel;

    [SerializeField]
    private GameObject confirmButton;
    
    private GlobalPlayer currentInitiator;

    private GlobalPlayer currentTarget;

    private PlayerProvince selectedProvince;

    /// <summary>
    /// Timer pause state before EnableCoreProvinceMode, so that DisableCoreProvinceMode unpauses
    /// only if the game had been running.
    /// </summary>
    private bool prevPause = false;

    public override void OnSpawn(MainMenu mainMenu)
    {
        mainMenu.MakeCoreProvince = this;
    }

    public void EnableCoreProvinceMode(GlobalPlayer initiatorPlayer, GlobalPlayer targetPlayer)
    {
        currentInitiator = initiatorPlayer;

        currentTarget = targetPlayer;

        ContexView.SetContext(MapContextView.ContexView.MAKE_CORE_PROVINCE);

        ContexView.DrawCoreProvinceMode(currentInitiator, currentTarget);

        CameraSelector.OnSelectProvince += OnProvinceSelected;

        ToggleConfirmButton();

        Show();

		// Read before Pause so the saved value reflects the state before this mode started.
		prevPause = GlobalManager.Instance.timer.IsPaused;

		GlobalManager.Instance.timer.Pause();


    }

    public void DisableCoreProvinceMode()
    {
        currentInitiator = null;

        currentTarget = null;

        ContexView.SetContext(MapContextView.ContexView.POLITIC);

        selectedProvince = null;

        // Pairs with the += in EnableCoreProvinceMode; each enable needs one disable, or the
        // handler stays subscribed.
        CameraSelector.OnSelectProvince -= OnProvinceSelected;

		if (!prevPause) {
			GlobalManager.Instance.timer.Unpause();
		}
    }

    public void ConfirmCoreProvinceAction()
    {
		// Confirming does nothing until a province has been selected.
		if (selectedProvince != null) {
			GlobalManager.Instance.timer.Unpause();

			CurrentGlobalManager.programs.ShowSpyOperationWindow(currentInitiator, currentTarget, Program.ProgramType.spyMakeCoreProvince);

			Hide();
		}
    }
    

    public void OnProvinceSelected(ProvinceOnMap selectedMapProvince, bool useContext)
    {
        if (selectedMapProvince != null)
        {
            // The draw call returns the province to keep; a null return clears the selection and
            // hides the confirm button.
            selectedProvince = ContexView.DrawCoreProvinceMode(currentInitiator, currentTarget, selectedMapProvince.PlayerProv);

            ToggleConfirmButton();
        }
    }

    public override void Hide()
    {
        DisableCoreProvinceMode();

        base.Hide();
    }

    void Start()
    {
        OnStart();
    }

    private void ToggleConfirmButton()
    {
        if (selectedProvince == null)
        {
            confirmButton.SetActive(false);
        }
        else
        {
            confirmButton.SetActive(true);
        }
    }
}
