/*
 * At start, fills a Text with the localized value of a serialized key, optionally upper-cased;
 * when no label is assigned it uses the Text on this object, or else one on a child.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiLabelLocalization : MonoBehaviour
{
    [SerializeField]
    private Text label;
    [SerializeField]
    private string localizationKey;
    [SerializeField]
    private bool upperCase;

    private void Start()
    {
        if (this.label == null)
        {
            this.label = this.GetComponent<Text>();
            if (this.label == null)
            {
                this.label = this.GetComponentInChildren<Text>();
            }
        }


        string localized = LanguageManager.Instance.GetValue(this.localizationKey);
        if (this.upperCase && localized != null)
        {
            localized = localized.ToUpper();
        }

        this.label.text = localized;
    }
}
