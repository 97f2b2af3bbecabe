/*
 * Shows the player's GDP per capita against the minimum of the next development level. Both use
 * floatingPoint decimals and are followed by a localized per-capita word.
 */
using UnityEngine;

public class NextEDLevelView : MenuItemView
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
		string minCap = playerInfo.GetNextEconomicDevelopmentLevel(checkForHumanPlayer).minimumGDPpreCapita.ToString(FloatFormat);
		string currCap = playerInfo.GetGDPPerCapita(checkForHumanPlayer).ToString(FloatFormat);
		
		// With 2 decimals, 812.5 against 1000 reads "812.50/1000.00 - " plus the localized text.
		textValue.text = string.Format("{0}/{1} - {2}", currCap, minCap, LanguageManager.Instance.GetValue("PER_CAPITA"));
	}
	#endregion

}
