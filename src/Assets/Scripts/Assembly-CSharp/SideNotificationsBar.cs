using System.Collections.Generic;
using UnityEngine;

public class SideNotificationsBar : MonoBehaviour
{
    [SerializeField]
    private GameNotificationCategory notificationCategory;
    [SerializeField]
    private UIPanel clippingPanel;
    [SerializeField]
    private bool useMaxWidth;
    [SerializeField]
    private int maxWidth;
    [SerializeField]
    private int minWidth;
    [SerializeField]
    private int changeWidthSpeed;
    [SerializeField]
    private UIGrid notificationsGrid;
    [SerializeField]
    private GameObject notificationPrefab;    
    [SerializeField]
    private UITweener newNotificationTweener;
    [SerializeField]
    private UIButton toggleButton;
    [SerializeField]
    private UILabel unreadLabel;
    private bool showView;
    [SerializeField]
    private UITexture categoryIcon;
    [SerializeField]
    private Transform screenPosition;
    [SerializeField]
    private TooltipsDescription tooltips;

    private int MaxWidth { get; set; }
    protected NotificationCenter GameNotifications { get; set; }
    protected IconNotificationSettings NotificationSettings { get; set; }

    private int ViewWidth
    {
        get
        {
            return clippingPanel.leftAnchor.absolute;
        }
        set
        {
            clippingPanel.leftAnchor.absolute = value;            
        }
    }    

    [SerializeField]
    private int additionalWidthMargin = 30;

    private int requiredWidth = -1;
    private int iconWidth = -1;

    private int unreadNotificationsCounter;

    private Dictionary<GameNotification, SideNotificationIcon> notificationsDictionary = new Dictionary<GameNotification, SideNotificationIcon>();

    public void ToggleView()
    {
        showView = !showView;
    }

    public void SetCategory(GameNotificationCategory category)
    {
        notificationCategory = category;
        LoadSettings();
    }

    private void Update()
    {
        ChangeWidth();
    }

    private void FixedUpdate()
    {
        HandleNotificationsList();
        RemoveInactiveIcons();
        HandleButton();
        BlinkBlink();
    }

    private void HandleButton()
    {
        bool active = notificationsDictionary.Count > 0;
        if(!active)
        {
            ViewWidth = 0;
            showView = false;
        }        
        toggleButton.gameObject.SetActive(active);
    }

    private void BlinkBlink()
    {
        bool active = unreadNotificationsCounter > 0;
        newNotificationTweener.enabled = active;
        unreadLabel.gameObject.SetActive(active);
        if(!active)
        {            
            newNotificationTweener.ResetToBeginning();
        }
        else
        {
            newNotificationTweener.Play();
            unreadLabel.text = unreadNotificationsCounter.ToString();
        }        
    }


    private void HandleNotificationsList()
    {
        LinkedList<GameNotification> gameNotifications = GameNotifications.GetNotifications(GameNotificationType.SIDE_NOTIFICATION);
        int iconsOnList = 0;
        foreach (GameNotification item in gameNotifications)
        {
            if (item.NotificationCategory != notificationCategory)
            {
                continue;
            }

            if(!notificationsDictionary.ContainsKey(item))
            {
                NewNotificationArrived();
                GameObject prefab = GetPrefab(item.NotificationIconType);
                GameObject iconObject = NGUITools.AddChild(notificationsGrid.gameObject, prefab);
                SideNotificationIcon iconScript = iconObject.GetComponent<SideNotificationIcon>();
                if(iconScript != null)
                {
                    iconScript.SetNotification(item);
                    notificationsDictionary.Add(item, iconScript);
                }
            }
            else
            {
                item.UpdateState();
            }
            iconsOnList++;
        }

        requiredWidth = -iconsOnList * iconWidth - additionalWidthMargin;
        notificationsGrid.repositionNow = true;
    }

    private GameObject GetPrefab(IconNotificationType iconType)
    {
        GameObject prefab = null;
        IconNotificationSettings.SingleIconSettings Settings = NotificationSettings.GetIconSettings(iconType);
        if(Settings.iconPrefab != null)
        {
            prefab = Settings.iconPrefab;
        }
        else
        {
            prefab = NotificationSettings.DefaultIconPrefab;
        }
        return prefab;
    }

    private void RemoveInactiveIcons()
    {
        List<SideNotificationIcon> iconsToRemoveList = new List<SideNotificationIcon>();
        foreach (GameNotification item in notificationsDictionary.Keys)
        {
            if(item.HasExpired)
            {
                iconsToRemoveList.Add(notificationsDictionary[item]);
            }
        }

        if(showView == false && unreadLabel.gameObject.activeInHierarchy)
        {
            unreadNotificationsCounter -= iconsToRemoveList.Count;
        }

        for (int i = iconsToRemoveList.Count - 1; i >= 0 ; i--)
        {
            SideNotificationIcon notificationIcon = iconsToRemoveList[i];
            notificationsDictionary.Remove(notificationIcon.CurrentNotification);            
            DestroyImmediate(iconsToRemoveList[i].gameObject);
        }
    }
    
    private void NewNotificationArrived()
    {
        if(!showView)
        {
            unreadNotificationsCounter++;
        }
    }

    private void ChangeWidth()
    {
        if (showView)
        {
            notificationsGrid.gameObject.SetActive(true);
            MaximizeView(-MaxWidth, changeWidthSpeed);            
            unreadNotificationsCounter = 0;
        }
        else
        {
            MinimizeView(minWidth, changeWidthSpeed); 
        }
    }

    private void MaximizeView(int limit, int step)
    {
        int result = requiredWidth < limit ? limit : requiredWidth;
        if (ViewWidth == result)
        {
            return;
        }
        int candidate = ViewWidth - step;
        if (candidate > result)
        {
            ViewWidth = candidate;
        }
        else
        {
            ViewWidth = result;
        }
    }

    private void MinimizeView(int limit, int step)
    {
        if(ViewWidth == limit)
        {
            notificationsGrid.gameObject.SetActive(false);
            return;
        }
        int candidate = ViewWidth + step;
        if (candidate < limit)
        {
            ViewWidth = candidate;
        }
        else
        {
            ViewWidth = limit;
        }
    }

    private void LoadSettings()
    {
        IconNotificationSettings.NotificationCategorySettings categorySettings = NotificationSettings.GetCategorySettings(notificationCategory);
        if(categorySettings != null)
        {            
            categoryIcon.mainTexture = categorySettings.iconTexture;
            screenPosition.position = categorySettings.screenPosition;
            tooltips.LocalizationKey = categorySettings.textKey;
        }
    }

    private void Awake()
    {
        GameNotifications = GlobalManager.Instance.notificationCenter;
        NotificationSettings = GameNotifications.IconSettings; 
        if (useMaxWidth)
        {
            MaxWidth = maxWidth;
        }
        else
        {
            MaxWidth = Screen.width;
        }
        iconWidth = Mathf.RoundToInt(notificationsGrid.cellWidth);
    }

}
