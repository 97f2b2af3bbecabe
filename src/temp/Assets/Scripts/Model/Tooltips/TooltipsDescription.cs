using System.Text;
using UnityEngine;


/// <summary>
/// Tooltip source. The text it shows is the fixed tip text, then a space, then the text built
/// through SetText and AddText.
/// </summary>
public class TooltipsDescription : MonoBehaviour {
    /// <summary>
    /// The gameobject localizator
    /// </summary>
    protected LanguageManager Localizer { get; private set; }

    [SerializeField]
    /// <summary>
    /// Text that is shown in the tooltips window
    /// </summary>
    private string tipsText = string.Empty;

    /// <summary>
    /// Text that is represent in the tooltips window
    /// </summary>
    public string TipsText {
        get { return tipsText; }
        set { tipsText = value; }
    }

    /// <summary>
    /// Key in the language files
    /// </summary>
    [SerializeField]
    private string localizationKey = string.Empty;
    #region public getter and setter

    /// <summary>
    /// Localization Key stored in the language file
    /// </summary>
    public string LocalizationKey {
        get { return localizationKey; }
        set {
            localizationKey = value;
            // Setting the key reloads tipsText at once. A non-empty key needs Localizer, which is
            // only cached in Awake.
            LoadText();
        }
    }
    #endregion

    /// <summary>
    /// util to build string that will be shown in the tooltip window
    /// </summary>
    StringBuilder stringBuildier = new StringBuilder();

    /// <summary>
    /// Currently visible tooltip text in the Tooltiper
    /// </summary>
    private string toolTipsText = string.Empty;

    /// <summary>
    /// PIIS getter for tooltip text (ony part)
    /// </summary>
    public string ToolTipsText {
        get { return toolTipsText; }
    }

    /// <summary>
    /// Full text have a predfined tip text and a calculated part
    /// </summary>
    public string ToolTipTotalText {
        // For example, tipsText "Cost" with built text "12" gives "Cost 12". With nothing built,
        // the result still ends in a space.
        get { return string.Format("{0} {1}", tipsText, stringBuildier.ToString()); }
    }
    

    /// <summary>
    /// clears calculated values
    /// </summary>
    public void Clear() {
        // Empties the builder without replacing it, so the same instance is reused.
        this.stringBuildier.Remove(0,stringBuildier.Length);
    }

    public void SetText(string text) {
        Clear();
        firstAfterNew = true;
        // The text is used as a format string with no arguments. It must not contain unescaped
        // braces, or AppendFormat throws a FormatException.
        this.stringBuildier.AppendFormat(text);
        TooltipsWidget.UpdateText(this, ToolTipTotalText);
    }

    private int itemsAdd = 0;

    private bool firstAfterNew;

    public void AddText(string text,bool isWarning) {
        // Each added line is preceded by a line break, so it starts below the text set before it.
        this.stringBuildier.AppendLine();
        if(!isWarning) {
            this.stringBuildier.AppendFormat(text);
        }
        else {
            GameStartData data = GlobalManager.Instance.Data.others;
            // NGUI colour markup. "[FF0000]" starts red and "[-]" restores the previous colour.
            string color = "[FF0000]";
                
            this.stringBuildier.AppendFormat("{0}{1}{2}", color, text, "[-]");
        }
        // The widget applies this only if this description is the current source and the tooltip
        // is fully visible.
        TooltipsWidget.UpdateText(this, ToolTipTotalText);
    }
    /// <summary>
    /// In awake cache the localizer
    /// </summary>
    void Awake() {
        // Cached in Awake so LoadText in Start, or the LocalizationKey setter, can use it.
        this.Localizer = LanguageManager.Instance;
    }

    /// <summary>
    /// Cache and set text
    /// </summary>
    void Start() {
        LoadText();
    }

    /// <summary>
    /// Loads text from the Localization file
    /// </summary>
    void LoadText() {
        // An empty key keeps the tipsText serialized in the Inspector.
        if(this.localizationKey != string.Empty) {
            this.tipsText = this.Localizer.GetValue(this.localizationKey);
        }
    }

    /// <summary>
    /// Enables and disables Tooltipper True - Shows text, false - hides
    /// </summary>
    /// <param name="onIt">TRue enable, false disable</param>
    void OnTooltip(bool onIt) {
        // NGUI sends OnTooltip with true on hover and false when it ends.
        if(onIt) {
            TooltipsWidget.ShowText(this, ToolTipTotalText);
        }
        else {
            TooltipsWidget.HideText();
        }
    }
}
