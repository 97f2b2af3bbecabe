/*
 * Unity component that turns the inspector-edited list of per-icon settings into a lookup by icon
 * type at Awake, and answers queries for icon and category settings. Icon lookups never return
 * null: unknown icon types get a fresh default entry, which IsIconEnabledToShow relies on during a
 * tutorial scenario. Category lookups return null for any category missing from their dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class IconNotificationSettings : MonoBehaviour
{
    #region FIELDS

    [SerializeField]
    private GameObject defaultIconPrefab;

    /// <summary>
    /// Read only once, in Awake, so edits made after Awake do not reach the lookups.
    /// </summary>
    [SerializeField]
    private List<SingleIconSettings> notificationIconSettings = new List<SingleIconSettings>();

    private List<NotificationCategorySettings> categorySettings;

    private Dictionary<IconNotificationType, SingleIconSettings> iconSettingsDictionary = new Dictionary<IconNotificationType, SingleIconSettings>();

    private Dictionary<GameNotificationCategory, NotificationCategorySettings> categorySettingsDictionary = new Dictionary<GameNotificationCategory, NotificationCategorySettings>();

    #endregion

    #region PROPERTIES

    public GameObject DefaultIconPrefab { get { return defaultIconPrefab; } }

    public List<NotificationCategorySettings> CategorySettings { get { return categorySettings; } }
    #endregion

    #region Types

    [System.Serializable]
    public class SingleIconSettings
    {
        public IconNotificationType iconType;

        public Texture iconTexture;
        public Sprite iconSprite;

        public string textKey;

        public bool isClickable;

        public GameObject iconPrefab;

        public bool blinkOnRedWhenShow;
        public bool hideInTutorial;
    }

    [System.Serializable]
    public class NotificationCategorySettings
    {
        public GameNotificationCategory category;

        public Texture iconTexture;

        public string textKey;

        public Vector3 screenPosition;
    }

    #endregion

    /// <summary>
    /// Falls back to a new all-default SingleIconSettings for unknown types, so callers need no
    /// null check. The fallback is built on each call, is not stored, and has hideInTutorial false
    /// and no sprite or prefab.
    /// </summary>
    public SingleIconSettings GetIconSettings(IconNotificationType iconType)
    {
        SingleIconSettings iconSettings = null;
        if (iconSettingsDictionary.ContainsKey(iconType))
        {
            iconSettings = iconSettingsDictionary[iconType];
        }
        else
        {
            iconSettings = new SingleIconSettings();
        }

        return iconSettings;
    }

	/// <summary>
	/// Outside a tutorial every icon may show. In a tutorial an icon is hidden only if its settings
	/// set hideInTutorial, so unknown types still show through the default entry.
	/// </summary>
	public bool IsIconEnabledToShow(IconNotificationType iconType)
	{
		bool isTutorial = GlobalManager.Instance.Scenario.isTutorial;

		if (isTutorial)
		{
			SingleIconSettings iconSettings = GetIconSettings(iconType);
			return !iconSettings.hideInTutorial;
		}

		return true;
	}

    public NotificationCategorySettings GetCategorySettings(GameNotificationCategory category)
    {
        NotificationCategorySettings categorySettings = null;
        if (categorySettingsDictionary.ContainsKey(category))
        {
            categorySettings = categorySettingsDictionary[category];
        }

        return categorySettings;
    }
    #region MonoBehavourMethods
    void Awake()
    {
        LoadIconSettings();
        LoadCategorySettings();
        categorySettings = new List<NotificationCategorySettings>();

    }


    #endregion

    #region PRIVATE_METHODS

    private void LoadCategorySettings()
    {
    }

    /// <summary>
    /// Walks the list in order and skips icon types already added, so when two entries share an
    /// icon type the first one wins.
    /// </summary>
    private void LoadIconSettings()
    {
        foreach (var singleIconSetting in notificationIconSettings)
        {
            var iconType = singleIconSetting.iconType;
            if (!iconSettingsDictionary.ContainsKey(iconType))
            {
                iconSettingsDictionary.Add(iconType, singleIconSetting);
            }
        }
    }

    #endregion
}
