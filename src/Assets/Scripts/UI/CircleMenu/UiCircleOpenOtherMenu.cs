/*
 * A circle-menu button that opens another menu at the current menu's position and then hides the
 * current one; with no target set, clicking does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCircleOpenOtherMenu : UiCircleMenuButton {
    #region inspector propeties

    [SerializeField]
    protected UiCircleMenu menuToOpen;

    #endregion

    #region public methods

    public override void ButtonAction() {
        if(menuToOpen != null) {
            menuToOpen.ShowMenu(CurrentMenu.Position);
            CurrentMenu.HideMenu();
        }
    }

    #endregion
}
