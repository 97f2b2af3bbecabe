/*
 * Shows the player's unemployment rate as a percentage. With floatingPoint 1, 0.083 reads "8.3%".
 */
using UnityEngine;

public class UnemploymentView : MenuItemView
{
	public UILabel textValue;
	public int floatingPoint = 1;
	
	
	private string FloatFormat
	{
		get { return "F" + floatingPoint.ToString(); }
	}

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		textValue.text = (playerInfo.GetUnemployed(checkForHumanPlayer) * 100f).ToString(FloatFormat) + "%";
	}
	#endregion
}
