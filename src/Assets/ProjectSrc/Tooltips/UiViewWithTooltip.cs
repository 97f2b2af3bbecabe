/// <summary>
/// Fills the tooltip with TooltipText after SetLine(string.Empty), and returns false when that text
/// is null or empty.
/// </summary>
public class UiViewWithTooltip : UiBasicView
{
	public string TooltipText { get; set; }

	protected override bool SetupTooltip()
	{
		if (!string.IsNullOrEmpty(TooltipText))
		{
			CurrTooltip.SetLine(string.Empty);
			CurrTooltip.AddLine(TooltipText);
			return true;
		}
		return false;
	}
}
