/*
 * Base for the side notification icons. Awake caches the tooltip, button, global manager, human
 * player, notification center and localizer that subclasses use. SetNotification stores the
 * notification and fills the tooltip. With icon type NONE it uses the title and content as text;
 * otherwise the icon settings provide the texture and a text key, which is kept in TipsKey and
 * localized, and any content is appended. NotificationAction hands clicks to the notification's
 * own action.
 */
using UnityEngine;

/// <summary>
/// These requirements make sure the GetComponent calls in Awake find both components.
/// </summary>
[RequireComponent(typeof(UIButton)), RequireComponent(typeof(TooltipsDescription))]
public class SideNotificationIcon : BaseGuiSpawnElement
{  
    [SerializeField]
    private UITexture notificationIcon;
    
    private TooltipsDescription tooltips;
    public UnityEngine.Texture NotificationIcon
    {
        get
        {
            return notificationIcon.mainTexture;
        }
        set
        {
            notificationIcon.mainTexture = value;
        }
    }
    public TooltipsDescription Tooltips
    {
        get
        {
            return tooltips;
        }
        protected set
        {
            tooltips = value;
        }
    }

    /// <summary>
    /// Set only when a notification has an icon type; subclasses format its localized text
    /// themselves.
    /// </summary>
    public string TipsKey
    {
        get;
        protected set;
    }
    
    private GameNotification currentNotification;
    public GameNotification CurrentNotification
    {
        get
        {
            return currentNotification;
        }
        protected set
        {
            currentNotification = value;
        }
    }
    
    private UIButton currentButton;
    protected UIButton CurrentButton
    {
        get
        {
            return currentButton;
        }
        set
        {
            currentButton = value;
        }
    }
    
    protected GlobalPlayer HumanPlayer
    {
        get;
        set;
    }
    
    protected NotificationCenter CurrentNotificationCenter
    {
        get;
        set;
    }

    protected GlobalManager CurrentGlobalManager
    {
        get;
        set;
    }

    protected LanguageManager Localizer
    {
        get;
        set;
    }
    
    /// <summary>
    /// Requires SetNotification to have been called first.
    /// </summary>
    public virtual void NotificationAction()
    {
        CurrentNotification.ExecuteAction();
    }
    
    public virtual void SetNotification(GameNotification notification)
    {
        CurrentNotification = notification;
        SetContent();
    }
    
    private void SetContent()
    {
        // The tooltip is cleared first so that assigning a new notification does not add to the
        // old text.
        Tooltips.Clear();
        if (CurrentNotification.NotificationIconType == IconNotificationType.NONE)
        {
            Tooltips.SetText(CurrentNotification.NotificationTitle);
            Tooltips.AddText(CurrentNotification.NotificationContent, false);
        }
        else
        {
            IconNotificationSettings.SingleIconSettings setting = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);        
            NotificationIcon = setting.iconTexture;
            
            TipsKey = setting.textKey;
            Tooltips.TipsText = Localizer.GetValue(TipsKey);
            if (CurrentNotification.NotificationContent != null)
            {
                Tooltips.AddText(CurrentNotification.NotificationContent, false);
            }
        }
    }
    
    /// <summary>
    /// Awake runs before any SetNotification call, so the cached references are ready for both this
    /// class and its subclasses.
    /// </summary>
    void Awake()
    {
        tooltips = GetComponent<TooltipsDescription>();
        currentButton = GetComponent<UIButton>();

        CurrentGlobalManager = GlobalManager.Instance;
        HumanPlayer = CurrentGlobalManager.Player;
        CurrentNotificationCenter = CurrentGlobalManager.notificationCenter;
        Localizer = LanguageManager.Instance;
    }
}
