/*
 * Shows the interialName of the player's economic development level on each refresh.
 */
using UnityEngine;

public class EconomicDevelopmentView : MenuItemView
{
	[SerializeField]
	private UILabel textValue;

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		textValue.text = playerInfo.GetEconomicDevelopmentLevel(checkForHumanPlayer).interialName;
	}
	#endregion
}
