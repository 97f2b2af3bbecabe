/// <summary>
/// Writes the player's war exhaustion, converted with ToString, into its label on each refresh.
/// </summary>
public class WarExhaustionView : MenuItemView
{
	public UILabel valueLabel;

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		valueLabel.text = playerInfo.GetWarExhaustion(checkForHumanPlayer).ToString();
	}
	#endregion
}
