using UnityEngine;
using UnityEngine.UI;

public class UiWarLoses : UiBasicView {
    [SerializeField]
    private Text decreaseValue;

    private string monthText;
    [SerializeField]
    private string monthKey = "MONTH";
    private const string valueFormatFull = "F0";
    private const string valueFormatDigts = "F2";

    #region Overrided Methods
    protected override void Awake() {
        base.Awake();
        monthText = LanguageManager.Instance.GetValue(monthKey);
    }
    #endregion

    #region Public Methods
    public override void UpdateMe() {
        PlayerWarExhaustion warExhauiston = CurrentPlayer.WarExhaustion;

        string formatText = "";
        float dif = Mathf.Round(warExhauiston.ParameterValue) - warExhauiston.ParameterValue;
        if (dif == 0) {
            formatText = valueFormatFull;
        } else {
            formatText = valueFormatDigts;
        }
        Label.text = warExhauiston.ParameterValue.ToString(formatText);

        dif = Mathf.Round(warExhauiston.DecreseValue) - warExhauiston.DecreseValue;
        if (dif == 0) {
            formatText = valueFormatFull;
        } else {
            formatText = valueFormatDigts;
        }
        decreaseValue.text = string.Format("{0}/{1}",
            warExhauiston.DecreseValue.ToString(formatText), monthText);
    }
    #endregion
}
