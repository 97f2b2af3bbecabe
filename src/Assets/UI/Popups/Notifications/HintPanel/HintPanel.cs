/*
 * Shows the first hint-panel notification from the global notification center, plus a counter of
 * how many more hints are waiting. Every FixedUpdate it picks the notification to show, drops one
 * that has no target player, and then either fills the label and plays the tween in reverse, or
 * hides the label and plays the tween forward. PanelAction marks the shown notification expired.
 * Awake caches the notification center and localizer that FixedUpdate needs.
 */
using UnityEngine;

public class HintPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel textLabel;

    [SerializeField]
    private UILabel unreadLabel;

    [SerializeField]
    private UITweener animationTween;

    private GameNotification CurrentNotification
    {
        get;
        set;
    }
    
    protected NotificationCenter Notifications
    {
        get;
        set;
    }
    
    protected LanguageManager Localizer
    {
        get;
        set;
    }
    
    public void PanelAction()
    {
        if (CurrentNotification != null)
        {
            CurrentNotification.HasExpired = true;
        }
    }

    void FixedUpdate()
    {
        int count = Notifications.HintNotifications.Count;
        // The shown hint is not counted: 3 waiting hints display "2", and the label is hidden when
        // there are one or none.
        bool showUnreadLabel = count > 1;
        
        unreadLabel.gameObject.SetActive(showUnreadLabel);
        if (showUnreadLabel)
        {
            unreadLabel.text = (count - 1).ToString();
        }
        
        GameNotification currentHintPanelNotification = Notifications.GetFirstNotification(GameNotificationType.HINTPANEL_NOTIFICAITON);
                
        // Takes the center's current first hint-panel notification when none is held, a different
        // one is first, or the held one has expired.
        if (CurrentNotification == null || CurrentNotification != currentHintPanelNotification || CurrentNotification.HasExpired)
        {
            CurrentNotification = currentHintPanelNotification;
        }
                
        // A notification without a target player is not shown at all.
        if (CurrentNotification != null && CurrentNotification.TargetPlayer == null)
        {
            CurrentNotification = null;
        }

        bool activateTextLabel = CurrentNotification != null;

        textLabel.gameObject.SetActive(activateTextLabel);
        if (activateTextLabel)
        {
            textLabel.text = GetMessage(CurrentNotification);
            animationTween.PlayReverse();
        }
        else
        {
            animationTween.Play();
        }
    }

    /// <summary>
    /// For a HintNotification, the localized title with DateString appended is used as a format
    /// string whose {0} and {1} get FirstString and SecondString (null becomes empty). For example,
    /// "{0} joined {1}" with "A" and "B" gives "A joined B" followed by the date text. Other
    /// notifications show only their localized title.
    /// </summary>
    private string GetMessage(GameNotification notification)
    {
        if (notification is HintNotification)
        {
            HintNotification hintNotification = notification as HintNotification;
            string firstString = string.Empty;
            string secondString = string.Empty;
            
            if (hintNotification.FirstString != null)
            {
                firstString = hintNotification.FirstString;
            }
            
            if (hintNotification.SecondString != null)
            {
                secondString = hintNotification.SecondString;
            }
            
            string message = Localizer.GetValue(hintNotification.NotificationTitle) + hintNotification.DateString;            
            return string.Format(message, firstString, secondString); 
        }
        else
        {
            return Localizer.GetValue(notification.NotificationTitle);
        }
    }
    
    private void Awake()
    {
        Notifications = GlobalManager.Instance.notificationCenter;
        Localizer = LanguageManager.Instance;
    }
}
