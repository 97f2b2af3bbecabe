using UnityEngine;

/// <summary>
/// Class containing settings for autosave feature which will be required by GlobalMenuController class.
/// </summary>
[System.Serializable]
public class AutosaveSettings
{
    /// <summary>
    /// Text content which will be place on OptionText object.
    /// </summary>
    [SerializeField]
    string textKey = string.Empty;

    /// <summary>
    /// Disaply for OptionText object
    /// </summary>
    public string OptionText { get; private set; }

    /// <summary>
    /// Duration in month between not force autosave (independent on ActionPointMaxCapacity)
    /// </summary>
    [SerializeField]
    int autosaveDurationInMonths = 30;
    public int AutosaveDurationInMonths { get { return autosaveDurationInMonths; } }

    /// <summary>
    /// Load localization for OptionText property
    /// </summary>
    /// <param name="languageManager"></param>
    public void LoadLocalization(LanguageManager languageManager)
    {
        if (languageManager != null)
            OptionText = languageManager.GetValue(textKey);
        else
            OptionText = textKey;
    }
}
