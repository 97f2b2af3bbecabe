/*
 * Shows the player's GDP growth as a percentage with floatingPoint decimals. With 2 decimals,
 * 0.034 reads "3.40%".
 */
using UnityEngine;

public class GDPGrowthView : MenuItemView
{
	[SerializeField]
	private UILabel textValue;
	[SerializeField]
	private int floatingPoint = 2;


	private string FloatFormat
	{
		get { return "F" + floatingPoint.ToString(); }
	}

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		textValue.text = (playerInfo.GetPlayerGdpGrow(checkForHumanPlayer) * 100f).ToString(FloatFormat) + "%";
	}
	#endregion
}
