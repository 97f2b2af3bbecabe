/*
 * When spawned, the window registers itself with the UI root and wires the events of its four
 * lists. It can run a one-off callback the next time it hides, and it shows and closes a stacked
 * background blend along with itself.
 */
using UnityEngine;

public class UiStatisticsWindow : UiBaseWindow {
    [SerializeField]
    private UiCountryStatisticsList countriesList;

    [SerializeField]
    private UiActiveProjectsStatisticsList projectsList;

    [SerializeField]
    private UiProvincePlayerStatisticsList provoncePlayerList;

    [SerializeField]
    private UiProvinceStatisticsList provinceStatisticsList;

    private System.Action _actionOnClose;

    public override void OnSpawn()
    {
		UnityUiRoot.Instance.WindowStatistics = this;
        countriesList.InitEvents();
        projectsList.InitEvents();
        provoncePlayerList.InitEvents();
        provinceStatisticsList.InitEvents();
    }

    public void ShowWithAction(System.Action onWindowClose) {
        _actionOnClose = onWindowClose;

        Show();
    }

    protected override void OnBeforeHideWindow() {
        System.Action tempAction = _actionOnClose;

        // Cleared before the call, so the callback runs only once even if it hides the window
        // again.
        _actionOnClose = null;

        if (tempAction != null) {
            tempAction();
        }

        base.OnBeforeHideWindow();

        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
    }

    protected override void OnBeforeShowWindow() {
        if (countriesList.isActiveAndEnabled) {
            // Disabling and re-enabling makes Unity run the list's OnDisable and OnEnable again
            // around RefreshViews.
            countriesList.enabled = false;
            countriesList.RefreshViews();
            countriesList.enabled = true;
        }

        UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
    }
}
