/*
 * Switches a button between two background sprites. Setting Active shows activateBackground and
 * hides deactivateBackground, or does the reverse. Awake caches the required UIButton and starts
 * the tab inactive.
 */
using UnityEngine;

/// <summary>
/// Two skin sprites UI button
/// </summary>
[RequireComponent(typeof(UIButton))]
public class TabButton : MonoBehaviour {
    public UISprite activateBackground;
    public UISprite deactivateBackground;


    private UIButton currentButton;

    public UIButton CurrentButton {
        get {
            return currentButton;
        }
    }

    private bool active;
    public bool Active {
        get {
            return active;
        }

        set {
            active = value;
            activateBackground.gameObject.SetActive(active);
            deactivateBackground.gameObject.SetActive(!active);
        }
    }

    void Awake() {
        currentButton = this.GetComponent<UIButton>();
        Active = false;
    }
}
