/*
 * Base for the right-hand menu buttons. On Awake each item registers itself with the nearest
 * parent MenuPage, which calls UpdateMe on every item each tick, and it caches the global manager
 * and any parent scroll view. Subclasses override UpdateMe to refresh themselves.
 */
using UnityEngine;

public delegate void MenuButtonDelegate();

/// <summary>
/// Right UI menu buttons.Script required for context locking enabling, if war or other risk.
/// </summary>
public class MenuItemView : UiContextLockedButton {

    private GlobalManager globalManager;

    private UIScrollView scrollView;

    public bool checkForHumanPlayer=true;

    public PlayerInfoProvider playerInfo {
        get {
            return GlobalManager.Instance.PlayerInfo;
        }
    }

    protected GlobalManager GlobalData {
        get {
            return this.globalManager;
        }
    }

    public UIScrollView ScrollView {
        get {
            return this.scrollView;
        }
    }

    protected virtual void Awake() {
        MenuPage pgMenu = this.GetComponentInParent<MenuPage>();

        if (pgMenu != null) {
            pgMenu.AddMenuItems(this);
        }

        this.globalManager = GlobalManager.Instance;
        this.scrollView = GetComponentInParent<UIScrollView>();
    }


    public virtual void UpdateMe() {

    }

    /// <summary>
    /// Only positive values get a plus sign: 5 gives "+5", 0 gives "0" and -3 gives "-3".
    /// </summary>
    public string GetValueString(int value) {
        string plus = "+";

        if (value <= 0) {
            plus = string.Empty;
        }

        return string.Format("{0}{1}", plus, value);
    }
}
