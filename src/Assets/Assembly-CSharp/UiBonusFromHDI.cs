/*
 * Shows how the player's HDI level changes project implementation time and unit recruitment time.
 * Each manager's HDI curve is evaluated and the result is formatted as a signed percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBonusFromHDI : UiBasicView {
    [SerializeField]
    private Text projectsTimeText;
    [SerializeField]
    private Text unitsTimeText;

    [SerializeField]
    private float percentageMultiplier = -100f;

    [SerializeField]
    private string floatFormat = "F2";
    [SerializeField]
    private string textFormat = "{0}{1}%";

    private string plusSymbol = "+";

    public override void UpdateMe()
    {
        ProgramManager pManager = GlobalManager.Instance.programs;
        int hdiLevel = CurrentPlayer.Economy.HDI.HdiLevel;
        float percentage = pManager.ProjectImplementationTimeModifierToHDI.Evaluate(hdiLevel);
        string text = GetValue(percentage);
        projectsTimeText.text = text;

        WarManager wManager = GlobalManager.Instance.war;
        percentage = wManager.UnitRecruitmentTimeModifierToHDI.Evaluate(hdiLevel);
        text = GetValue(percentage);
        unitsTimeText.text = text;
    }

    private string GetValue(float percentage) {
        float result = percentage * percentageMultiplier;
        string text = result.ToString(floatFormat);
        // Example with the default multiplier of -100: 0.05 gives "-5.00%", -0.1 gives "+10.00%",
        // and zero gets no sign.
        string signText = result > 0f ? plusSymbol : string.Empty;
        text = string.Format(textFormat, signText, text);

        return text;
    }
}
