/*
 * Lets the player pick countries on the map and passes the picks to a callback. EnableSelectorMode
 * pauses the game timer, disables the time buttons, switches the map context and subscribes to
 * province selection. Each clicked province goes to the map context view, which returns the
 * updated selection. ConfirmSelection calls the callback and then DisableSelectorMode, which
 * restores the politic map view, unsubscribes, clears the picks and unpauses only if the timer was
 * running before. Closing the window also disables selector mode and, two frames later, shows the
 * window given on open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UiCountriesSelectorWindow : UiBaseWindow {
    [SerializeField]
    private GameObject confirmButton;   

    public UiBaseWindow WindowToShowOnClose
    {
        get;
        private set;
    }

    private List<GlobalPlayer> selectedPlayers = new List<GlobalPlayer>();
    private List<GlobalPlayer> disabledPlayers;
    private System.Action<List<GlobalPlayer>> ConfirmAction
    {
        get;
        set;
    }

    private int PlayersLimit
    {
        get;
        set;
    }

    private bool wasPaused = false;
    private bool hasLimit = false;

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

    public override void OnSpawn()
    {
        UnityUiRoot.Instance.CountriesSelector = this;
    }



    
    /// <summary>
    /// The limit has to be set before the overload runs, because the overload reads PlayersLimit
    /// when it first draws the selector.
    /// </summary>
    public void EnableSelectorMode(List<GlobalPlayer> ignoredPlayers, System.Action<List<GlobalPlayer>> confirmAction, int limit, UiBaseWindow windowToShowOnClose = null)
    {
        PlayersLimit = limit;
        EnableSelectorMode(ignoredPlayers, confirmAction, windowToShowOnClose);
    }

    public void EnableSelectorMode(List<GlobalPlayer> ignoredPlayers, System.Action<List<GlobalPlayer>> confirmAction, UiBaseWindow windowToShowOnClose = null)
    {
        WindowToShowOnClose = windowToShowOnClose;
        Show();

        // Remembers whether the timer was already paused, so that DisableSelectorMode does not
        // resume a game that was paused before.
        wasPaused = CurrentGlobalManager.timer.IsPaused;
        CurrentGlobalManager.timer.Pause();
        UiTimeControlView.Instance.SetButtonsActive(false);

        ConfirmAction = confirmAction;
        disabledPlayers = ignoredPlayers;
        ContexView.SetContext(MapContextView.ContexView.MAKE_CORE_PROVINCE);
        // Draws the starting state with no province clicked and the current selection.
        ContexView.PlayerSelectorMode(disabledPlayers, null, selectedPlayers, PlayersLimit);
        // Each subscription here is paired with the removal in DisableSelectorMode.
        CameraSelector.OnSelectProvince += OnProvinceSelected;

        ToggleConfirmButton();
    }

    public void DisableSelectorMode(bool hideWindow = true)
    {
        disabledPlayers = null;
        PlayersLimit = 0;
        hasLimit = true;
        ContexView.SetContext(MapContextView.ContexView.POLITIC);
        // This is the same list object handed to the callback in ConfirmSelection, so a callback
        // that keeps the reference sees it emptied.
        selectedPlayers.Clear();

        CameraSelector.OnSelectProvince -= OnProvinceSelected;
        
        // OnBeforeHideWindow passes false because the window is already being hidden.
        if(hideWindow) HideWindow();

        if(!wasPaused) CurrentGlobalManager.timer.Unpause();

        UiTimeControlView.Instance.SetButtonsActive(true);

    }

    public void ConfirmSelection()
    {
        if (ConfirmAction != null)
            ConfirmAction(selectedPlayers);

        DisableSelectorMode();
    }

    protected override void OnBeforeHideWindow()
    {
        base.OnBeforeHideWindow();

        DisableSelectorMode(false);
        StartCoroutine(ShowWindowAfterClose());
    }

    IEnumerator ShowWindowAfterClose()
    {
        // Waits through two end-of-frame points before the follow-up window is shown.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (WindowToShowOnClose != null)
        {
            WindowToShowOnClose.Show();
            // Cleared so that a later close does not reopen the same window.
            WindowToShowOnClose = null;
        }
    }

    public void OnProvinceSelected(ProvinceOnMap selectedMapProvince, bool useContext)
    {
        if (selectedMapProvince != null)
        {
            // The map view returns the new selection, which replaces the field.
            selectedPlayers = ContexView.PlayerSelectorMode(disabledPlayers, selectedMapProvince.PlayerProv, selectedPlayers, PlayersLimit);
            ToggleConfirmButton();
        }
    }

    private void ToggleConfirmButton()
    {
        // The confirm button is shown only when at least one country is picked.
        confirmButton.SetActive(selectedPlayers.Count > 0);
    }
}
