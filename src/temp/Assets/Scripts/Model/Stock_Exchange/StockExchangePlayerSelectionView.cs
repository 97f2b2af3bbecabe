/*
 * Runs a map-based mode where the player picks players for a stock exchange by clicking provinces.
 * ShowSelectionMode pauses the game timer, subscribes to province clicks and switches the map to
 * the selection context. ConfirmSelection or CancelSelection then passes the outcome to
 * PlayerStockExchange, and ClearSelection undoes the subscription and the context switch and shows
 * the main window again. OnSpawn must run first, because it caches the timer and the map context
 * view used here.
 */
using UnityEngine;

public class StockExchangePlayerSelectionView : PopupWidget {
    #region Serialized fields

    [SerializeField]
    private UILabel availableSlotsLabel;

    #endregion

    #region Private Getters and setters
    private PlayerStockExchange PlayerStock { get; set; }

    private StockExchangeWindow MainWindow { get; set; }

    private MapContextView ContextView { get; set; }

    private Timer GameTimer { get; set; }

    /// <summary>
    /// ShowSelectionMode overwrites this before it changes the map context, so ClearSelection can
    /// restore the context that was active before.
    /// </summary>
    MapContextView.ContexView prevMapView = MapContextView.ContexView.POLITIC;

    private GlobalManager CurrentGlobalManager { get; set; }

    private CameraController CameraSelector {
        get { return CurrentGlobalManager.camSelector; }
    }

    private UILabel AvailableSlotsLabel {
        get { return availableSlotsLabel; }
    }
    #endregion

    #region Overriden public functions
    public override void OnSpawn(MainMenu mainMenu) {
        mainMenu.StockExchangePlayerSelectionView = this;
        CurrentGlobalManager = GlobalManager.Instance;
        GameTimer = CurrentGlobalManager.timer;
        ContextView = CurrentGlobalManager.WorldData.MapContextView;
        base.OnSpawn(mainMenu);
    }
    #endregion

    #region Public functions

    public void ShowSelectionMode(PlayerStockExchange playerStock, StockExchangeWindow mainWindow) {
        if(playerStock == null) {
            return;
        }
        MainWindow = mainWindow;
        PlayerStock = playerStock;
        GameTimer.Pause();
        CameraSelector.OnSelectProvince += HandleSelection;
        // Called with no province, so nothing is toggled, but the slot count and the map
        // highlighting are drawn for the starting state.
        HandleSelection(null,false);
        prevMapView = ContextView.CurrentContex;
        ContextView.SetContext(MapContextView.ContexView.STOCK_EXCHANGE_PLAYER_SELECTION);
        ContextView.DrawContext();
        Show();
    }

    public void ConfirmSelection() {
        this.PlayerStock.ConfirmSelection();
        ClearSelection();
    }

    public void CancelSelection() {
        this.PlayerStock.CancelSelection();
        ClearSelection();
    }
    #endregion

    #region Private functions
    /// <summary>
    /// The second parameter is ignored; a clicked province passes its owner to
    /// TogglePlayerSelection.
    /// </summary>
    private void HandleSelection(ProvinceOnMap selectedProvince,bool uselessValue) {
        if(selectedProvince != null) {
            this.PlayerStock.TogglePlayerSelection(selectedProvince.PlayerProv.Owner);
        }
        UpdateLabel();
        this.ContextView.DrawStockExchangePlayerSelectionMode();
    }

    /// <summary>
    /// Unsubscribing here is needed because PlayerStock is set to null next, and a later province
    /// click reaching HandleSelection would dereference it.
    /// </summary>
    private void ClearSelection() {
        this.MainWindow.Show();
        this.CameraSelector.OnSelectProvince -= HandleSelection;
        this.PlayerStock = null;
        this.ContextView.SetContext(this.prevMapView);
        this.ContextView.DrawContext();
        Hide();
    }

    private void UpdateLabel() {
        if(PlayerStock != null) {
            this.AvailableSlotsLabel.text = PlayerStock.GetAvailableSpaceForSelection().ToString();
        }
    }

    #endregion
}
