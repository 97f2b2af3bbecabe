/*
 * Base class for buttons of the NGUI circular menu. Each frame, Update calls the virtual state and
 * tooltip hooks that subclasses override, then ToggleEnabled sets the UIButton to the disabled or
 * normal state to match IsEnabled. ButtonAction plays the enabled or inactive click sound, and
 * subclasses can extend it by overriding. Showing and hiding use an optional TweenScale: hiding
 * plays the tween in reverse and deactivates the object when the tween finishes.
 */
using UnityEngine;

// Button of the NGUI circular menu: shown or hidden for the selected player, greyed out when disabled,
// runs ButtonAction on click. Subclasses set ShowInMenu and IsEnabled in UpdateButtonState.
[RequireComponent(typeof(UIButton)), RequireComponent(typeof(TooltipsDescription))]
public class CircleMenuButton : MonoBehaviour
{
    [SerializeField]
    private UITexture icon;

    protected SoundsManager soundManager;

    private UIButton button;

    private TooltipsDescription tooltip;

    private TweenScale tweenScale;

    /// <summary>
    /// Set by HideButton and cleared by ShowButton. HideSelf is the tween's finish callback and
    /// deactivates the object only when this flag is set, so finishing the forward play keeps the
    /// button visible.
    /// </summary>
    private bool hideMe;

    private bool isEnabled = true;

    public CircularMenu CurrentMenu { get; set; }

    public bool ShowInMenu { get; protected set; }

    public bool IsForceDisabled { get; set; }

    /// <summary>
    /// Reads false whenever IsForceDisabled is set, whatever value was last assigned; the setter
    /// only stores its own flag.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return isEnabled && !IsForceDisabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    protected GlobalManager CurrentGlobalManager { get; private set; }

    /// <summary>
    /// Both player properties read through the GlobalManager cached in Awake; SelectedPlayer
    /// requires camSelector to be non-null.
    /// </summary>
    protected GlobalPlayer Player
    {
        get
        {
            return CurrentGlobalManager.Player;
        }
    }

    protected GlobalPlayer SelectedPlayer
    {
        get
        {
            return CurrentGlobalManager.camSelector.SelectedPlayer;
        }
    }

    protected bool IsPlayerSelected
    {
        get
        {
            return SelectedPlayer != null;
        }
    }

    private void Awake()
    {
        CurrentGlobalManager = GlobalManager.Instance;
        IsEnabled = true;
        ShowInMenu = true;

        button = GetComponent<UIButton>();
        // ButtonAction is registered through NGUI's EventDelegate, so a subclass override runs on
        // click.
        EventDelegate.Add(button.onClick, ButtonAction);
        tooltip = GetComponent<TooltipsDescription>();

        tweenScale = GetComponent<TweenScale>();
        if (tweenScale != null)
        {
            tweenScale.SetOnFinished(new EventDelegate(HideSelf));
        }
    }

    private void Start()
    {
        if (icon != null)
        {
            SetupIcon(icon);
        }
    }

    private void Update()
    {
        UpdateButtonState();
        ToggleEnabled();
    }

    /// <summary>
    /// The sound manager is fetched on the first click and cached. The base does not block clicks
    /// on a disabled button; it plays the inactive sound and leaves overrides to decide whether to
    /// act.
    /// </summary>
    public virtual void ButtonAction()
    {
        if (soundManager == null)
        {
            soundManager = GlobalManager.Instance.SoundManager;
        }

        if (soundManager != null)
        {
            if (IsEnabled)
            {
                soundManager.PlayCirculatMenuClick();
            }
            else
            {
                soundManager.PlayCirculatInactiveMenuClick();
            }
        }
    }

    public void UpdateButtonState()
    {
        UpdateButtonState(button);
        UpdateButtonTooltip(tooltip);
    }

    protected virtual void UpdateButtonState(UIButton button)
    {
    }

    protected virtual void UpdateButtonTooltip(TooltipsDescription tooltip)
    {
    }

    protected virtual void SetupIcon(UITexture iconSlot)
    {
    }

    public void ShowButton()
    {
        if (tweenScale != null)
        {
            hideMe = false;
            // The enabled state is synced before the tween starts, so the button appears with the
            // right look.
            ToggleEnabled();
            tweenScale.PlayForward();
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    public void HideButton()
    {
        if (tweenScale != null)
        {
            hideMe = true;
            tweenScale.PlayReverse();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void HideSelf()
    {
        if (hideMe)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// SetState is called only when the state must change, so the per-frame call from Update does
    /// not reapply the state every frame.
    /// </summary>
    protected void ToggleEnabled()
    {
        if (!IsEnabled)
        {
            if (button.state != UIButtonColor.State.Disabled)
            {
                button.SetState(UIButtonColor.State.Disabled, true);
            }
        }
        else if (button.state == UIButtonColor.State.Disabled)
        {
            button.SetState(UIButtonColor.State.Normal, true);
        }
    }
}
