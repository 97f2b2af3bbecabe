using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base class for all notification icons.
/// Can have a tooltip and a custom icon.
/// </summary>
public class UiSideNotificationIcon : UiBasicView
{
    [SerializeField]
    private Image notificationImage;
    [SerializeField]
    protected Image notificationBackground;
    [SerializeField]
    private Sprite defaultBackground;
    [SerializeField]
    private Sprite secondaryBackground;

    protected string[] tooltipLines;

    public UiSideNotificationBar NotificationBar { get; set; }
    public GameNotification CurrentNotification { get; protected set; }
    public Image NotificationImage { get { return notificationImage; } }
    protected GlobalPlayer HumanPlayer { get; set; }
    protected NotificationCenter CurrentNotificationCenter { get; set; }
    protected GlobalManager CurrentGlobalManager { get; set; }
    protected Button CurrentButton { get; set; }
    protected IconNotificationSettings.SingleIconSettings IconSettings { get; set; }
    protected LanguageManager Localizer { get; private set; }
    protected string OverrideTooltipTitle { get; set; }

    public virtual void SetNotification(GameNotification notification)
    {
        CurrentNotification = notification;
        SetupContent();

        LayoutElement rt = GetComponent<LayoutElement>();
        if (rt != null)
        {
            rt.minHeight = rt.preferredHeight;
            rt.minWidth = rt.preferredWidth;
        }
    }

    public virtual void NotificationAction()
    {
        CurrentNotification.ExecuteAction();
    }

    protected void SetupContent()
    {
        CurrentGlobalManager = GlobalManager.Instance;
        CurrentNotificationCenter = CurrentGlobalManager.notificationCenter;
        Localizer = LanguageManager.Instance;
        HumanPlayer = CurrentGlobalManager.Player;
        IconSettings = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);

        NotificationImage.sprite = IconSettings.iconSprite;

        SetupBackground();
    }

    protected void SetupBackground()
    {
        if (IconSettings == null)
        {
            IconSettings = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);
        }

        if (IconSettings != null && notificationBackground != null)
        {
            Sprite background = IconSettings.isClickable ? secondaryBackground : defaultBackground;
            notificationBackground.sprite = background;
        }
    }

    protected override bool SetupTooltip()
    {
        UiTooltip tip = CurrTooltip;

        if (CurrentNotification.NotificationIconType == IconNotificationType.NONE)
        {
            tip.Clear();
            tip.SetLine(CurrentNotification.NotificationTitle, null);
            tip.AddLine(CurrentNotification.NotificationContent, null);
        }
        else
        {
            string tooltipString = string.IsNullOrEmpty(OverrideTooltipTitle) ?
                                    Localizer.GetValue(IconSettings.textKey) :
                                    Localizer.GetValue(OverrideTooltipTitle);
            string[] lines = UiBasicView.SplitLines(tooltipString);
            CurrTooltip.Clear();
            CurrTooltip.SetLine(string.Empty, null);
            SetTooltipsLines(lines);

            if (CurrentNotification.NotificationContent != null)
            {
                tip.AddLine(CurrentNotification.NotificationContent, null);
            }
        }

        return true;
    }

    protected override void Update()
    {
        base.Update();
        UpdateMe();
    }

    protected void SetTooltipsLines(string[] lines)
    {
        if (lines != null)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                CurrTooltip.AddLine(lines[i]);
            }
        }
    }
}
