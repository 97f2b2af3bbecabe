/// <summary>
/// Tooltip added to a gui element in code: shows TooltipBasicText, the first line as header.
/// </summary>
public class UiBasicTooltip : UiBasicView {
    private string[] tooltipLines;

    public void SplitLines() {
        tooltipLines = SplitLines(TooltipBasicText);
    }

    protected override bool SetupTooltip() {
        if (tooltipLines == null || tooltipLines.Length == 0) {
            return false;
        }

        CurrTooltip.SetLine(tooltipLines[0]);
        for (int i = 1; i < tooltipLines.Length; i++) {
            CurrTooltip.AddLine(tooltipLines[i]);
        }
        return true;
    }
}
