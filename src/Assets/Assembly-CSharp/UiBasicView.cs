/*
 * Base class for UI views. On Awake it registers with the parent UiBaseWindow, resolves its
 * tooltip text, applies the global fonts and UI sounds to its hierarchy, and adds a
 * UiContextLockedButton. Subclasses override UpdateMe to refresh their labels and may override
 * SetupTooltip to fill the shared UiTooltip themselves. On desktop the tooltip shows on pointer
 * enter and hides a short delay after exit, driven by Update; on mobile, taps toggle it instead.
 * Only the view whose gameObject is the tooltip's CurrentObject hides or refreshes it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Current class provide routines for
/// viewing any information related to the game.
/// </summary>
public class UiBasicView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    protected const string SPEARATOR_LINE_KEYWORLD = "[s]";
    /// <summary>
    /// This is a verbatim string, so SplitLines splits on the two-character backslash-n sequence,
    /// not on a real newline.
    /// </summary>
    private static string[] separator = new string[] { @"\n" };

    [SerializeField]
    protected Text label;

    protected int lineIndex;

    /// <summary>
    /// Set on pointer exit and cleared on enter. While it is set, HandleTooltipFade counts down and
    /// then hides the tooltip.
    /// </summary>
    private bool hideTooltip;

    [SerializeField]
    protected bool checkForHumanPlayer = true;
    [SerializeField]
    protected string tooltipKey = string.Empty;
    private float timeToFadeTooltip = 0.1f;
    /// <summary>
    /// Seconds left before a pending hide. It is reset to timeToFadeTooltip on every pointer enter
    /// and exit.
    /// </summary>
    private float lastTimeTooltipVisible = -1f;

    private string tooltipBasicText = string.Empty;

    public bool DontHideTooltipOnDisable
    {
        get;
        set;
    }

    public SoundsManager CurrentSoundsManager
    {
        get { return GlobalManager.Instance.SoundManager; }
    }

    public PlayerInfoProvider PlayerInfo
    {
        get
        {
            return GlobalManager.Instance.PlayerInfo;
        }
    }

    public GlobalPlayer CurrentPlayer
    {
        get
        {
            // Resolved on every access, so it follows whichever player checkForHumanPlayer selects
            // at that moment.
            return PlayerInfo.GetPlayer(checkForHumanPlayer);
        }
    }

    public UiTooltip CurrTooltip
    {
        get
        {
            return UiTooltip.Instance;
        }
    }

    protected UiContextLockedButton ContextLocker
    {
        get;
        private set;

    }
    public Text Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }

    public string TooltipBasicText
    {
        get
        {
            return tooltipBasicText;
        }
        set
        {
            tooltipBasicText = value;
        }
    }

    protected virtual void Awake()
    {
        UiBaseWindow parentWindow = GetComponentInParent<UiBaseWindow>();
        if (parentWindow != null) {
            parentWindow.AddUiViews(this);
        }

        // Without a LanguageManager, or with an empty key, the raw key itself is used as the
        // tooltip text.
        if ((LanguageManager.Instance != null) && !string.IsNullOrEmpty(tooltipKey))
        {
            tooltipBasicText = LanguageManager.Instance.GetValue(tooltipKey);
        }
        else
        {
            tooltipBasicText = tooltipKey;
        }

        SetupFonts(transform, false);

        if ((GlobalManager.Instance != null) && (GlobalManager.Instance.SoundManager != null))
        {
            SoundsManager soundManager = GlobalManager.Instance.SoundManager;
            soundManager.AddSoundToAllButtons(gameObject);
            soundManager.AddSoundToAllToggles(gameObject);
            soundManager.AddSoundToAllSliders(gameObject);
        }
        ContextLocker = gameObject.AddComponent<UiContextLockedButton>();
    }

    public virtual void UpdateMe()
    {
    }

    /// <summary>
    /// Refreshes the tooltip only while this view owns it, so tooltips owned by other views are
    /// left untouched.
    /// </summary>
    public void UpdateTooltip()
    {
        if (CurrTooltip.CurrentObject == this.gameObject)
        {
            ShowTooltip();
        }
    }

    public virtual void Initialize()
    {
    }

    
    /// <summary>
    /// Returning true means the override has already filled the tooltip. The base returns false, so
    /// the basic text is used instead.
    /// </summary>
    protected virtual bool SetupTooltip()
    {
        return false;
    }

    public void OnClickAction()
    {

        if (GlobalManager.Instance.IsRunningOnMobile())
        {
            SwitchTooltip();
        }
    }

    protected string GetPercentFormat(float value, string format = "F2")
    {
        return string.Format("{0}%", (value * 100f).ToString(format));
    }

    protected virtual Vector3 GetTooltipPos()
    {
        return transform.position;
    }

    protected void ShowTooltip()
    {
        // If neither an override nor the basic text supplies content, nothing is shown and
        // ownership is not taken.
        bool tooltipChanged = SetupTooltip();
        
        if (tooltipChanged || !string.IsNullOrEmpty(tooltipBasicText))
        {
            if (!tooltipChanged)
                CurrTooltip.SetLine(tooltipBasicText);
            CurrTooltip.Show(GetTooltipPos());
            CurrTooltip.CurrentObject = this.gameObject;
        }
    }

    protected void HideTooltip()
    {
        if (CurrTooltip == null)
        {
            return;
        }

        GameObject oldObject = CurrTooltip.CurrentObject;
        // Hides only when no view owns the tooltip or this one does, so leaving one view cannot
        // close another view's tooltip.
        if ((oldObject == null) || (oldObject == this.gameObject))
        {
            CurrTooltip.Hide();
            CurrTooltip.CurrentObject = null;
        }
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        if ((GlobalManager.Instance != null) && !GlobalManager.Instance.IsRunningOnMobile())
        {
            lastTimeTooltipVisible = timeToFadeTooltip;
            hideTooltip = false;

            ShowTooltip();
        }
        else
        {
            SwitchTooltip();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if ((GlobalManager.Instance != null) && !GlobalManager.Instance.IsRunningOnMobile())
        {
            lastTimeTooltipVisible = timeToFadeTooltip;
            hideTooltip = true;

            // The tooltip stays visible here. The actual hide happens after the fade countdown run
            // from Update.
            ShowTooltip();
        }
    }

    protected void OnClick()
    {
        OnClickAction();
    }

    /// <summary>
    /// Tap behaviour: a tap on the owning view hides a visible tooltip or shows a hidden one, and a
    /// tap on any other view takes the tooltip over and shows it.
    /// </summary>
    protected void SwitchTooltip()
    {
        if (CurrTooltip.CurrentObject == this.gameObject)
        {
            if (CurrTooltip.IsShow)
            {
                HideTooltip();
            }
            else
            {
                ShowTooltip();
            }
        }
        else
        {
            ShowTooltip();
        }
    }

    protected virtual void Update()
    {
        if (!GlobalManager.IsRunningOnMobileStatic())
        {
            HandleTooltipFade();
        }
    }

    protected void HandleTooltipFade()
    {
        if (hideTooltip)
        {
            // At 60 frames per second each frame removes about 0.0167, so the 0.1 second delay
            // ends after about six frames.
            lastTimeTooltipVisible -= Time.deltaTime;

            if (lastTimeTooltipVisible <= 0f)
            {
                HideTooltip();
                hideTooltip = false;
            }
        }
    }

    /// <summary>
    /// Walks currentTransform and all its descendants. Text components get the global GUI font and
    /// material unless onlyMeshPro is set, and TextMeshPro components always get the province font
    /// asset.
    /// </summary>
    protected void SetupFonts(Transform currentTransform, bool onlyMeshPro)
    {
        if (GlobalManager.Instance == null)
        {
            return;
        }

        Font currFont = GlobalManager.Instance.guiFont;
        Material currMaterial = GlobalManager.Instance.guiFontMaterial;

        Text[] textComponents = null;
        if (!onlyMeshPro)
        {
            textComponents = currentTransform.GetComponents<Text>();
        }

        TMPro.TextMeshPro[] textMeshProComponents = currentTransform.GetComponents<TMPro.TextMeshPro>();

        if (!onlyMeshPro)
        {
            for (int i = 0; i < textComponents.Length; i++)
            {
                Text tempTextComponent = textComponents[i];
                tempTextComponent.font = currFont;
                tempTextComponent.material = currMaterial;
            }
        }

        for (int i = 0; i < textMeshProComponents.Length; i++)
        {
            TMPro.TextMeshPro tempTextComponent = textMeshProComponents[i];
            tempTextComponent.font = GlobalManager.Instance.ProvinceFontAsset;
        }

        for (int i = 0; i < currentTransform.childCount; i++)
        {
            SetupFonts(currentTransform.GetChild(i), onlyMeshPro);
        }
    }

    public static string[] SplitLines(string text)
    {
        return text.Split(separator, StringSplitOptions.None);
    }

    protected void SetObjectActive(GameObject currentObject, bool isActive)
    {
        // Changes the active state only when it differs from the current one, and ignores a null
        // object.
        if ((currentObject != null) && (currentObject.activeSelf != isActive))
        {
            currentObject.SetActive(isActive);
        }
    }

    private void OnDisable()
    {
        // Hides a tooltip this view owns when the view is disabled, unless
        // DontHideTooltipOnDisable is set.
        if ((CurrTooltip != null) && (CurrTooltip.CurrentObject == this.gameObject) && !DontHideTooltipOnDisable)
        {
            HideTooltip();
        }
    }
}
