/*
 * Sets the text of the UILabel on the same object to the localized value for localizationKey,
 * upper-cased when upperCase is set, once at start.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class GuiLabelLocalizer : MonoBehaviour 
{
    #region Variables
    public string localizationKey;
    public bool upperCase;
    private UILabel label;
    #endregion Variables

    #region mono
    void Start()
    {
        if (this.label == null)
        label = gameObject.GetComponent<UILabel>();

        if (!this.upperCase)
        {
            label.text = LanguageManager.Instance.GetValue(this.localizationKey);
        }
        else
        {
            label.text = LanguageManager.Instance.GetValue(this.localizationKey).ToUpper();
        }
    }
    #endregion mono
}
