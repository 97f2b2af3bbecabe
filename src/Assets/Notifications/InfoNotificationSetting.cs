/*
 * Inspector-edited description of a triggered info popup: an id, a category, two localization keys
 * and an icon. LoadLocalization must run before TitleText or DescriptionText are read, because
 * both stay unset until then.
 */
using UnityEngine;

[System.Serializable]
public class InfoNotificationSetting 
{
    #region Fields

    [SerializeField]
    private GameNotificationCategory category;

    [SerializeField]
    private string id = string.Empty;

    [SerializeField]
    private string popupTitleKey = string.Empty;

    [SerializeField]
    private string popupDescriptionKey = string.Empty;

    [SerializeField]
    private Sprite popupIcon;

    #endregion

    #region Properties

    public string TitleText { get; set; }

    public string DescriptionText { get; set; }

    public string Id { get { return id; } }

    public GameNotificationCategory Category { get { return category; } }

    public string PopupTitleKey { get { return popupTitleKey; } }

    public string PopupDescriptionKey { get { return popupDescriptionKey; } }

    public Sprite PopupIcon { get { return popupIcon; } }

    #endregion

    public void LoadLocalization()
    {
        var lanManager = LanguageManager.Instance;

        TitleText = lanManager.GetValue(PopupTitleKey);
        DescriptionText = lanManager.GetValue(PopupDescriptionKey);

        // Turns each literal backslash-n pair in the localized text into a real line break, so a
        // table entry "A\nB" shows as two lines.
        DescriptionText = DescriptionText.Replace(@"\n", "\n");
    }
}
