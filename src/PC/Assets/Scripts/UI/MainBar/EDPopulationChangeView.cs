/*
 * Shows the population growth modifier of the player's development level as a percentage. With
 * floatingPoint 2, a modifier of 0.015 reads "1.50%".
 */
using UnityEngine;

public class EDPopulationChangeView : MenuItemView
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
		textValue.text = (playerInfo.GetEconomicDevelopmentLevel(checkForHumanPlayer).populationGrowModyfier * 100f).ToString(FloatFormat) + "%";
	}
	#endregion
}
