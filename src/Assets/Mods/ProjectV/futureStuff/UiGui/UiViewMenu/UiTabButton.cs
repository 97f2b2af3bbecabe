/*
 * Tab button that shows one of two backgrounds. Setting Active shows the activate image and hides
 * the other, or the reverse, and toggles only objects whose state differs. Awake caches the Button
 * and starts the tab inactive.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UITabButton : MonoBehaviour
{
    public Image activateBackground;
    public Image deactivateBackground;

    private Button currentButton;

    private bool active;

    public Button CurrentButton { get { return currentButton; } }

    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
            if (activateBackground.gameObject.activeSelf != active)
            {
                activateBackground.gameObject.SetActive(active);
            }
            if (deactivateBackground.gameObject.activeSelf != !active)
            {
                deactivateBackground.gameObject.SetActive(!active);
            }
        }
    }


    void Awake()
    {
        currentButton = GetComponent<Button>();
        this.Active = false;
    }
}
