/*
 * Shows the GDP growth modifier of the player's development level followed by "x", so 1.5 reads
 * "1.5x".
 */
using UnityEngine;

public class GDPGrowMultiplyView : MenuItemView
{
	[SerializeField]
	private UILabel textValue;
	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		textValue.text = playerInfo.GetEconomicDevelopmentLevel(checkForHumanPlayer).gdpGrowModyfier.ToString() + "x";
	}
	#endregion
}
