/*
 * Registers this window's start menu and buildings-in-province menu with the UI root singleton on
 * spawn, so other code reaches them through it, then prepares every tutorial button below this
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCircleMenuRoot : UiBaseWindow {
    #region public fields

    [SerializeField]
    public UiCircleMenu startMenu;
    [SerializeField]
    public UiCircleMenu buildingsInProvinceMenu;

    #endregion

    #region public method

    public override void OnSpawn() {
        UnityUiRoot.Instance.StartCircleRoot = this;
        UnityUiRoot.Instance.StartCircleMenu = startMenu;
        UnityUiRoot.Instance.BuildingInProvinceCircularMenu = buildingsInProvinceMenu;

        LoadTutorialButtons();
    }

    #endregion

    #region private method

    private void LoadTutorialButtons() {
        // The true argument also collects inactive children, so tutorial buttons on menus that are
        // currently hidden load their references too.
        UiTutorialButton[] buttons = GetComponentsInChildren<UiTutorialButton>(true);
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].LoadReferences();
        }
    }

    #endregion

}
