/*
 * Lays out its child CircleMenuButtons in a ring around a centre and animates the ring's radius. A
 * static list records every menu currently shown, so HideAllMenus can close them all. ShowMenu
 * refreshes each button's state, and Reposition places only the buttons marked ShowInMenu. Update
 * hides the menu while the camera is dragged and otherwise repositions every frame. The radius
 * eases toward the curve value for the current number of visible buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircularMenu : BaseGuiSpawnElement
{
    [SerializeField]
    private AnimationCurve radius;

    [SerializeField]
    private float animationSpeed = 20f;

    /// <summary>
    /// Reset to 0 on each show so the ring grows outward from the centre.
    /// </summary>
    private float currentRadius = 0.01f;

    private CircleMenuButton[] menuButtons;

    private bool isHidden = true;

    protected SoundsManager soundManager;

    /// <summary>
    /// Shared by all menus; HideMenu removes the entry that ShowMenu added.
    /// </summary>
    private static List<CircularMenu> visibleMenus = new List<CircularMenu>();

    public Vector3 Position
    {
        get
        {
            return gameObject.transform.position;
        }
        set
        {
            gameObject.transform.position = value;
        }
    }

    public CameraController CameraSelector
    {
        get
        {
            return GlobalManager.Instance.camSelector;
        }
    }

    public override void OnSpawn(MainMenu mainMenu)
    {
    }

    public void ShowMenu()
    {
        ShowMenu(Vector3.zero, true);
    }

    public void ShowMenu(Vector3 menuCenter, bool recalculatePosition)
    {    
        // Menus open only in the listed map contexts.
        if (!ShouldShowMenu())
        {
            return;
        }

        currentRadius = 0f;
        visibleMenus.Add(this);
        isHidden = false;
        if (recalculatePosition)
        {
            RecalculateCenter(menuCenter);
        }
        else
        {
            gameObject.transform.position = menuCenter;
        }

        Reposition();
        if (menuButtons != null)
        {
            foreach (CircleMenuButton button in menuButtons)
            {
                // Each button is activated before its state update and deactivated again if it
                // should not be shown.
                button.gameObject.SetActive(true);
                button.UpdateButtonState();
                if (button.ShowInMenu)
                {
                    button.ShowButton();
                }
                else
                {
                    button.gameObject.SetActive(false);
                }
            }
        }

        if (soundManager == null)
        {
            soundManager = GlobalManager.Instance.SoundManager;
        }

        if (soundManager != null)
        {
            soundManager.PlayOpenCircularMenuSound();
        }
    }

    public static void HideAllMenus()
    {
        // Iterates backwards because each HideMenu call removes its own entry from the list.
        for (int i = visibleMenus.Count - 1; i >= 0; i--)
        {
            visibleMenus[i].HideMenu();
        }
    }

    public Vector3 GetCurrentPosition()
    {
        return gameObject.transform.position;
    }

    public void HideMenu()
    {
        // Buttons are hidden only when the menu is actually open; the flag and list entry are
        // reset either way.
        if (menuButtons != null && !isHidden)
        {
            foreach (var button in menuButtons)
            {
                if (button != null)
                {
                    button.HideButton();
                }
            }
        }

        visibleMenus.Remove(this);
        isHidden = true;
    }

    private bool ShouldShowMenu()
    {
        MapContextView mapContextView = GlobalManager.Instance.WorldData.MapContextView;
        switch (mapContextView.CurrentContex)
        {
            case MapContextView.ContexView.TERRAIN:
            case MapContextView.ContexView.POLITIC:
            case MapContextView.ContexView.RELATION:
            case MapContextView.ContexView.SOCIETY:
            case MapContextView.ContexView.COMERCE:
            case MapContextView.ContexView.SCORE:
                return true;
            default:
                return false;
        }
    }

    private void RecalculateCenter(Vector3 menuCenter)
    {
        float meneX = menuCenter.x;
        float menuY = menuCenter.y;
        Vector3 menuPosition = new Vector3(meneX, menuY);
        // Maps a 0..1 input to -1..1 on each axis, and z always ends at -1. For example, (0.5,
        // 0.25) becomes (0, -0.5, -1).
        menuPosition *= 2f;
        menuPosition -= Vector3.one;
        gameObject.transform.position = menuPosition;
    }

    private void Update()
    {
        if (GlobalManager.Instance.camSelector != null)
        {
            // Dragging the camera closes the menu. While it stays still, Reposition runs every
            // frame to animate the radius and follow the centre.
            if (CameraSelector.CameraDrag)
            {
                HideMenu();
            }
            else
            {
                Reposition();
            }
        }
    }

    private void Awake()
    {
        CalculateButtons();
    }

    public void CalculateButtons()
    {
        // Includes inactive children so buttons hidden earlier are still laid out and linked to
        // this menu.
        menuButtons = GetComponentsInChildren<CircleMenuButton>(true);
        if (menuButtons != null)
        {
            foreach (CircleMenuButton button in menuButtons)
            {
                button.CurrentMenu = this;
            }
        }
    }

    private void Start()
    {
        // isHidden starts true, so this call skips the buttons' HideButton and only resets the
        // list entry and flag.
        HideMenu();
    }

    private void Reposition()
    {
        if (menuButtons != null)
        {
            int numberOfButtons = menuButtons.Length - GetInactiveButtonsNumber();
            float newRadius = radius.Evaluate(numberOfButtons);
            // Eases the radius toward its target, taking a deltaTime × animationSpeed share of the
            // gap each frame. At 60 fps with speed 20 that is about a third; Lerp caps the factor
            // at 1.
            currentRadius = Mathf.Lerp(currentRadius, newRadius, Time.deltaTime * animationSpeed);

            int currenItem = 0;
            foreach (CircleMenuButton button in menuButtons)
            {
                // An open menu keeps each button's active state matched to ShowInMenu as states
                // change.
                if (!isHidden && button.ShowInMenu != button.gameObject.activeSelf)
                {
                    button.gameObject.SetActive(button.ShowInMenu);
                }

                if (button.ShowInMenu)
                {
                    currenItem++;
                    // The division is reached only for a visible button, so numberOfButtons is at
                    // least 1. With 4 visible buttons, the angles are π/2, π, 3π/2 and 2π. The
                    // first button then sits on the right (sin→x) and the last at the top (cos→y).
                    float procent = (currenItem * 1.0f) / numberOfButtons;
                    float angle = procent * Mathf.PI * 2;
                    var x = Mathf.Sin(angle) * currentRadius;
                    var y = Mathf.Cos(angle) * currentRadius;

                    var position = new Vector3(x, y, 0) + gameObject.transform.position;
                    button.gameObject.transform.position = position;
                }
            }
        }
    }

    private int GetInactiveButtonsNumber()
    {
        int result = 0;
        if (menuButtons != null)
        {
            foreach (var button in menuButtons)
            {
                if (!button.ShowInMenu)
                {
                    result++;
                }
            }
        }

        return result;
    }
}
