/*
 * Shows the player's unemployment growth as a percentage. With floatingPoint 1, 0.025 reads
 * "2.5%".
 */
using UnityEngine;

public class UnemploymentGrowView : MenuItemView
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
		textValue.text = (playerInfo.GetUnemployedGrow(checkForHumanPlayer) * 100f).ToString(FloatFormat) + "%";
	}
	#endregion

}
