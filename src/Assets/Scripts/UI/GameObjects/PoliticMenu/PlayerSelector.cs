/*
 * Lets the user pick players by clicking provinces on the map and passes the picked list to a
 * callback. EnableSelectorMode shows the panel, pauses the global timer, switches the map context
 * and subscribes OnProvinceSelected to the camera's province event. Each click runs the list
 * through MapContextView.PlayerSelectorMode. ConfirmSelection calls the callback, then
 * DisableSelectorMode undoes those steps; every enable needs a matching disable, or the handler
 * stays subscribed and the timer stays paused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSelector : MonoBehaviour
{
    [SerializeField]
    private GameObject rootPanel;
    [SerializeField]
    private GameObject confirmButton;

    private List<GlobalPlayer> disabledPlayers;
    private List<GlobalPlayer> selectedPlayers = new List<GlobalPlayer>();

    private bool hasLimit;

    private Action<List<GlobalPlayer>> ConfirmAction { get; set; }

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

    /// <summary>
    /// Only the three-argument overload sets this; the two-argument one reuses the stored value, 0
    /// at start and after a disable.
    /// </summary>
    private int PlayersLimit { get; set; }

    public void EnableSelectorMode(List<GlobalPlayer> ignoredPlayers, Action<List<GlobalPlayer>> confirmAction, int limit)
    {
        this.PlayersLimit = limit;
        this.EnableSelectorMode(ignoredPlayers, confirmAction);
    }

    public void EnableSelectorMode(List<GlobalPlayer> ignoredPlayers, Action<List<GlobalPlayer>> confirmAction)
    {
        this.rootPanel.SetActive(true);
        this.CurrentGlobalManager.timer.Pause();
        this.ConfirmAction = confirmAction;

        var tweenScale = this.rootPanel.GetComponent<TweenScale>();
        if (tweenScale != null)
        {
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
        }

        this.disabledPlayers = ignoredPlayers;

        this.ContexView.SetContext(MapContextView.ContexView.MAKE_CORE_PROVINCE);
        // Called with no province before any click; the list it returns is discarded here.
        this.ContexView.PlayerSelectorMode(this.disabledPlayers, (PlayerProvince)null, this.selectedPlayers, this.PlayersLimit);
        // Enabling twice without a disable adds this handler twice, so each click is handled
        // twice.
        this.CameraSelector.OnSelectProvince += this.OnProvinceSelected;
        this.ToggleConfirmButton();
    }

    public void DisableSelectorMode()
    {
        this.disabledPlayers = null;
        this.PlayersLimit = 0;
        this.hasLimit = true;
        this.ContexView.SetContext(MapContextView.ContexView.POLITIC);
        this.selectedPlayers.Clear();
        this.CameraSelector.OnSelectProvince -= this.OnProvinceSelected;
        var tweenScale = this.rootPanel.GetComponent<TweenScale>();
        if (tweenScale != null)
        {
            tweenScale.PlayReverse();
        }

        this.rootPanel.SetActive(false);
        this.CurrentGlobalManager.timer.Unpause();
    }

    public void ConfirmSelection()
    {
        if (this.ConfirmAction != null)
            this.ConfirmAction(this.selectedPlayers);
        this.DisableSelectorMode();
    }

    public void OnProvinceSelected(ProvinceOnMap selectedMapProvince, bool useContext)
    {
        // Clicks on no province are ignored; otherwise the returned list replaces the current one.
        if (selectedMapProvince != null)
        {
            this.selectedPlayers = this.ContexView.PlayerSelectorMode(this.disabledPlayers, selectedMapProvince.PlayerProv, this.selectedPlayers, this.PlayersLimit);
            this.ToggleConfirmButton();
        }
    }

    private void ToggleConfirmButton()
    {
        this.confirmButton.SetActive(this.selectedPlayers.Count > 0);
    }
}
