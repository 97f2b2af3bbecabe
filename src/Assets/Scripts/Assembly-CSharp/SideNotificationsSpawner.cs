/*
 * On Awake, takes the global notification center and adds one side notification bar under this
 * object for each category setting, telling each bar which category it shows. Because this runs in
 * Awake, GlobalManager.Instance and its notification center must already exist when this object
 * wakes.
 */
using UnityEngine;

public class SideNotificationsSpawner : MonoBehaviour
{    
    [SerializeField]
    private SideNotificationsBar iconBarPrefab;

    private NotificationCenter gameNotifications;
    public NotificationCenter GameNotifications
    {
        get { return gameNotifications; }
        set { gameNotifications = value; }
    }
    private void Awake()
    {
        this.GameNotifications = GlobalManager.Instance.notificationCenter;        

        foreach (IconNotificationSettings.NotificationCategorySettings item in GameNotifications.IconSettings.CategorySettings)
        {
            GameObject iconBarObject = NGUITools.AddChild(this.gameObject, iconBarPrefab.gameObject);
            SideNotificationsBar notificationBar = iconBarObject.GetComponent<SideNotificationsBar>();
            // A prefab copy without the bar component is still added but gets no category.
            if(notificationBar != null)
            {
                notificationBar.SetCategory(item.category);
            }
        }
    }
}
