using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiSideNotificationBar : BlinkingButton
{
    [Space]
    [SerializeField]
    private GameObject mobileAlternativePrefab;

    [Space]
    [SerializeField]
    private GameNotificationCategory notificationCategory;
    [SerializeField]
    private HorizontalLayoutGroup notificationsGrid;
    [SerializeField]
    private RectTransform gridMask;
    [SerializeField]
    private GameObject unreadGameObject;
    [SerializeField]
    private Text unreadLabel;
    [SerializeField]
    private RectTransform screenPositionObject;
    [SerializeField]
    private UiBarScrollingArrowButton scrollArrowPrefab;

    [SerializeField]
    private float animationSpeed = 0.25f;
    [SerializeField]
    private float iconWidth = 58f;
    [SerializeField]
    private float iconSpacing = 5f;
    [SerializeField]
    private int maxVisibleIcons = 10;

    private UiBarScrollingArrowButton leftArrow;
    private UiBarScrollingArrowButton rightArrow;

    private int firstVisibleIcon;

    private bool isGridVisible = false;
    public bool IconsNrOverLimit { get { return NotificationsList.Count > maxVisibleIcons; } }
    public bool MaxOnRight { get { return firstVisibleIcon == 0; } }
    public bool MaxOnLeft { get { return firstVisibleIcon == NotificationsList.Count - maxVisibleIcons; } }
    public GameObject MobileAlternativePrefab { get { return mobileAlternativePrefab; } }

    public List<UiSideNotificationIcon> NotificationsList { get; private set; }
    public IconNotificationSettings NotificationSettings { get; private set; }
    public NotificationCenter Notifications { get; private set; }
    public float MaxWidth { get; private set; }
    public bool IsGridVisible
    {
        get
        {
            return isGridVisible;
        }

        private set
        {
            isGridVisible = value;
            if (GlobalManager.Instance.IsRunningOnMobile())
            {
                notificationsGrid.gameObject.SetActive(isGridVisible);
            }
        }
    }

    private int UnreadCount { get; set; }
    private bool IsActualGame { get; set; }

    public void OnMainButtonClick()
    {
        if (!IsGridVisible && NotificationsList.Count > 0)
        {
            IsGridVisible = true;
        }
        else
        {
            IsGridVisible = false;
        }
        AddUnreadCount(-UnreadCount, null);

        StopBlink();
    }

    public void AddUnreadCount(int number, GameNotification notification = null)
    {
        if (IsGridVisible)
        {
            UnreadCount = 0;
        }
        else
        {
            UnreadCount += number;
        }

        UnreadCount = Mathf.Clamp(UnreadCount, 0, int.MaxValue);
        unreadLabel.text = UnreadCount.ToString();

        if (!IsGridVisible && UnreadCount > 0)
        {
            unreadGameObject.SetActive(true);

            if (notification != null)
            {
                IconNotificationSettings.SingleIconSettings settig = GlobalManager.Instance.notificationCenter.IconSettings.GetIconSettings(notification.NotificationIconType);

                if (settig.blinkOnRedWhenShow)
                {
                    StartBlink();
                }
            }
        }
        else
        {
            unreadGameObject.SetActive(false);
        }
    }

    public void MoveFirstVisibleIconsIndex(UiBarScrollingArrowButton.ArrowSide side)
    {
        int fvi = firstVisibleIcon;
        if (side == UiBarScrollingArrowButton.ArrowSide.Right)
        {
            fvi++;
        }
        else
        {
            fvi--;
        }
        fvi = Mathf.Clamp(fvi, 0, NotificationsList.Count - maxVisibleIcons);
        firstVisibleIcon = fvi;
    }

    private void Update()
    {
        if (!GlobalManager.IsRunningOnMobileStatic())
        {
            if (!IsGridVisible)
            {
                MinimizeWidget(Time.deltaTime);
            }
            else
            {
                float desiredSize = (iconWidth + iconSpacing) * NotificationsList.Count;
                if (MaxOnLeft)
                {
                    desiredSize += (iconWidth * 0.5f) + iconSpacing;
                }
                if (MaxOnRight)
                {
                    desiredSize += (iconWidth * 0.5f) + iconSpacing;
                }

                desiredSize = Mathf.Clamp(desiredSize, 0, MaxWidth);
                MaximizeWidget(desiredSize, Time.deltaTime);
            }
        }
    }

    private void FixedUpdate()
    {
        base.FixedUpdate();

        int nrDeletedIcons = 0;
        bool showArrow = IconsNrOverLimit;

        for (int i = NotificationsList.Count - 1; i >= 0; i--)
        {
            UiSideNotificationIcon notification = NotificationsList[i];
            if (notification != null && notification.CurrentNotification != null && !notification.CurrentNotification.HasExpired)
            {
                HandleIconVisibility(notification, i, showArrow);
            }
            else
            {
                if (notification != null)
                {
                    notification.transform.SetParent(null);
                    notification.gameObject.SetActive(true);
                    Destroy(notification.gameObject);
                }
                NotificationsList.RemoveAt(i);
                nrDeletedIcons++;
            }
        }

        ShowArrow(leftArrow, showArrow && !MaxOnRight);
        ShowArrow(rightArrow, showArrow && !MaxOnLeft);

        if (!IsActualGame)
        {
            IsActualGame = true;
            UnreadCount = 0;
        }

        ToggleButton();
    }

    private void HandleIconVisibility(UiSideNotificationIcon notification, int indexer, bool showArrow)
    {
        if (!showArrow)
        {
            notification.CurrentNotification.UpdateState();
            notification.gameObject.SetActive(true);
        }
        else
        {
            if (indexer >= firstVisibleIcon && indexer < firstVisibleIcon + maxVisibleIcons)
            {
                notification.CurrentNotification.UpdateState();
                notification.gameObject.SetActive(true);
            }
            else
            {
                notification.gameObject.SetActive(false);
            }
        }
    }

    private void ShowArrow(UiBarScrollingArrowButton arrow, bool showIt)
    {
        if (arrow != null && arrow.gameObject.activeSelf != showIt)
        {
            arrow.gameObject.SetActive(showIt);
        }
    }

    private void OnNewNotification(GameNotification newNotification)
    {
        if (newNotification == null || newNotification.NotificationType != GameNotificationType.SIDE_NOTIFICATION || newNotification.NotificationCategory != notificationCategory)
        {
            return;
        }

        GameObject iconPrefab = GetPrefab(newNotification.NotificationIconType);
        GameObject newIcon = Instantiate(iconPrefab);
        newIcon.transform.SetParent(notificationsGrid.transform);
        newIcon.transform.localScale = Vector3.one;
        UiSideNotificationIcon notIcon = newIcon.GetComponent<UiSideNotificationIcon>();

        if (notIcon != null)
        {
            notIcon.NotificationBar = this;
            notIcon.SetNotification(newNotification);
            NotificationsList.Add(notIcon);
            AddUnreadCount(1, newNotification);
        }

        if (IconsNrOverLimit && leftArrow == null && rightArrow == null)
        {
            leftArrow = Instantiate(scrollArrowPrefab);
            leftArrow.transform.SetParent(notificationsGrid.transform);
            leftArrow.transform.localScale = Vector3.one;
            leftArrow.Setup(this, UiBarScrollingArrowButton.ArrowSide.Left);

            rightArrow = Instantiate(scrollArrowPrefab);
            rightArrow.transform.SetParent(notificationsGrid.transform);
            rightArrow.transform.localScale = Vector3.one;
            rightArrow.Setup(this, UiBarScrollingArrowButton.ArrowSide.Right);
        }

        RefreshArrowPositions();

        MoveFirstVisibleIconsIndex(UiBarScrollingArrowButton.ArrowSide.Right);
    }

    private void OnNotificationRemoved(GameNotification removedNotification)
    {
        if (removedNotification == null)
        {
            return;
        }

        for (int i = NotificationsList.Count - 1; i >= 0; i--)
        {
            UiSideNotificationIcon notification = NotificationsList[i];
            if (notification != null)
            {
                if (notification.CurrentNotification == removedNotification || notification.CurrentNotification == null)
                {
                    notification.transform.SetParent(null);
                    notification.gameObject.SetActive(true);
                    Destroy(notification.gameObject);
                    AddUnreadCount(-1);
                    break;
                }
            }
        }

        RefreshArrowPositions();
    }

    private void RefreshArrowPositions()
    {
        if (leftArrow != null)
        {
            leftArrow.transform.SetAsFirstSibling();
        }
        if (rightArrow != null)
        {
            rightArrow.transform.SetAsLastSibling();
        }
    }

    private GameObject GetPrefab(IconNotificationType iconType)
    {
        GameObject iconPrefab = null;

        IconNotificationSettings.SingleIconSettings setting = NotificationSettings.GetIconSettings(iconType);

        if (setting.iconPrefab != null)
        {
            iconPrefab = setting.iconPrefab;
        }
        else
        {
            iconPrefab = NotificationSettings.DefaultIconPrefab;
        }

        return iconPrefab;
    }

    private void ResizeWidget(float desiredSize, float deltaTime)
    {
        float currentSize = gridMask.sizeDelta.x;
        float newSize = Mathf.Clamp(currentSize - animationSpeed * deltaTime, desiredSize, MaxWidth);
        gridMask.sizeDelta = new Vector2(newSize, gridMask.sizeDelta.y);
    }

    private void MaximizeWidget(float maxSize, float deltaTime)
    {
        if (!notificationsGrid.gameObject.activeInHierarchy)
        {
            notificationsGrid.gameObject.SetActive(true);
        }

        float currentSize = gridMask.sizeDelta.x;
        float newSize = Mathf.Clamp(currentSize + animationSpeed * deltaTime, 0, maxSize);
        gridMask.sizeDelta = new Vector2(newSize, gridMask.sizeDelta.y);
    }

    private void MinimizeWidget(float deltaTime)
    {
        float currentSize = gridMask.sizeDelta.x;

        if (currentSize <= 0)
        {
            return;
        }

        float newSize = Mathf.Clamp(currentSize - animationSpeed * deltaTime, 0, MaxWidth);
        gridMask.sizeDelta = new Vector2(newSize, gridMask.sizeDelta.y);

        if (!notificationsGrid.gameObject.activeInHierarchy && newSize <= 0)
        {
            notificationsGrid.gameObject.SetActive(false);
        }
    }

    private void ToggleButton()
    {
        bool toggle = NotificationsList == null || NotificationsList.Count > 0;
        if (screenPositionObject.gameObject.activeInHierarchy != toggle)
        {
            screenPositionObject.gameObject.SetActive(toggle);
        }
    }

    private void Awake()
    {
        MaxWidth = gridMask.sizeDelta.x;
        gridMask.sizeDelta = new Vector2(0, gridMask.sizeDelta.y);

        IsGridVisible = false;
        UnreadCount = 0;
        AddUnreadCount(-1);

        Notifications = GlobalManager.Instance.notificationCenter;
        NotificationSettings = Notifications.IconSettings;
        Notifications.OnNewNotification += OnNewNotification;
        Notifications.OnNotificationRemoved += OnNotificationRemoved;

        NotificationsList = new List<UiSideNotificationIcon>();
        ToggleButton();

        if (GlobalManager.Instance.IsRunningOnMobile())
        {
            Mask m = notificationsGrid.transform.parent.gameObject.GetComponent<Mask>();
            if (m != null)
            {
                m.enabled = false;
            }
        }
    }

    new void OnDestroy()
    {
        if (GlobalManager.Instance != null && GlobalManager.Instance.notificationCenter != null)
        {
            GlobalManager.Instance.notificationCenter.OnNewNotification -= OnNewNotification;
            GlobalManager.Instance.notificationCenter.OnNotificationRemoved -= OnNotificationRemoved;
        }
    }
}
