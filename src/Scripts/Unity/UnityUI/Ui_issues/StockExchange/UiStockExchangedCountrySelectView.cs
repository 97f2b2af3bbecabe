/*
 * Runs a map selection mode in which clicking provinces toggles their owners as future members of
 * a player's stock exchange. ShowSelectionMode subscribes to camera province selection, switches
 * the map context, pauses the game and disables time controls; ClearSelection undoes all of this
 * and is reached through ConfirmSelection, HideWindow or CancelSelection. OnSpawn must have run
 * first, since it caches the global manager, timer and map context that the other methods use.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiStockExchangedCountrySelectView : UiBaseWindow
{
    [SerializeField]
    Text availableSlotsLabel = null;
    [SerializeField]
    Button confirmButton = null;

    bool wasPaused = false;
    MapContextView.ContexView prevMapView = MapContextView.ContexView.POLITIC;

    private PlayerStockExchange PlayerStock { get; set; }
    private UiStockExchangeWindow MainWindow { get; set; }
    private MapContextView ContextView { get; set; }
    private Timer GameTimer { get; set; }
    private GlobalManager CurrentGlobalManager { get; set; }
    private CameraController CameraSelector { get { return CurrentGlobalManager.camSelector; } }
    private Text AvailableSlotsLabel { get { return availableSlotsLabel; } }
    

    public override void OnSpawn()
    {
        UnityUiRoot.Instance.StockExchangeSelectCountry = this;
        CurrentGlobalManager = GlobalManager.Instance;
        GameTimer = CurrentGlobalManager.timer;
        ContextView = CurrentGlobalManager.WorldData.MapContextView;
    }

    public void ShowSelectionMode(PlayerStockExchange playerStock, UiStockExchangeWindow mainWindow)
    {
        if (playerStock == null)
            return;

        MainWindow = mainWindow;
        PlayerStock = playerStock;
        CameraSelector.OnSelectProvince += HandleSelection;
        // Called with no province so the label and confirm button reflect the current selection
        // before any click.
        HandleSelection(null, false);
        // Saved here and restored by ClearSelection.
        prevMapView = ContextView.CurrentContex;
        ContextView.SetContext(MapContextView.ContexView.STOCK_EXCHANGE_PLAYER_SELECTION);
        ContextView.DrawContext();
        // Only unpaused later if it was running now, so a game already paused stays paused.
        wasPaused = GlobalManager.Instance.timer.IsPaused;
        GameTimer.Pause();
        UiTimeControlView.Instance.SetButtonsActive(false);

        confirmButton.gameObject.SetActive(false);
        Show();
    }

    public void ConfirmSelection()
    {
        // Confirms before ClearSelection because ClearSelection sets PlayerStock to null.
        PlayerStock.ConfirmSelection();
        ClearSelection();
        if(CurrentSoundsManager != null)
            this.CurrentSoundsManager.PlaySound(CurrentSoundsManager.InviteToStockButtonSound);
        // Uses the base HideWindow to bypass this class's override, which would cancel the
        // selection just confirmed.
        base.HideWindow();
        MainWindow.Show();
    }

    public override void HideWindow()
    {
        CancelSelection();
        base.HideWindow();
        MainWindow.Show();
    }

    public void CancelSelection()
    {
        PlayerStock.CancelSelection();
        ClearSelection();
    }

    /// <summary>
    /// Each click toggles the clicked province's owner in the selection; afterwards the label and
    /// map are refreshed, and confirm is shown only when at least one future member is chosen.
    /// </summary>
    void HandleSelection(ProvinceOnMap selectedProvince, bool uselessValue)
    {
        if (selectedProvince != null)
            PlayerStock.TogglePlayerSelection(selectedProvince.PlayerProv.Owner);

        UpdateLabel();

        ContextView.DrawContext();

        confirmButton.gameObject.SetActive(PlayerStock.FutureMembersNr > 0);
    }

    void ClearSelection()
    {
        CameraSelector.OnSelectProvince -= HandleSelection;
        PlayerStock = null;
        if (!wasPaused)
            GameTimer.Unpause();
        UiTimeControlView.Instance.SetButtonsActive(true);

        ContextView.SetContext(prevMapView);
        ContextView.DrawContext();
    }

    void UpdateLabel()
    {
        if(PlayerStock != null)
        {
            int freeSpace = PlayerStock.GetAvailableSpaceForSelection();
            int currSpace = PlayerStock.FutureMembersNr;
            // Shows chosen over available, e.g. "2 / 5" for two chosen members and five free
            // slots.
            AvailableSlotsLabel.text =string.Format("{0} / {1}", currSpace.ToString(), freeSpace.ToString());
        }
    }
}
