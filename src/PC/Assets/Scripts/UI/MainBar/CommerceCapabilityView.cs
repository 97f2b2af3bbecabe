/*
 * Shows export efficiency, clamped to 0–1, against the development level's minimum trade
 * efficiency, both as percentages.
 */
using UnityEngine;

public class CommerceCapabilityView : MenuItemView
{
	[SerializeField]
	private UILabel textValue;
	[SerializeField]
	private int floatingPoint = 1;
	
	private string FloatFormat
	{
		get { return "F" + floatingPoint.ToString(); }
	}

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		GlobalPlayerEconomy ge = playerInfo.GetPlayer(checkForHumanPlayer).Economy;
		
		// With floatingPoint 1, an efficiency of 0.456 and a minimum of 0.3 read "45.6 / 30.0%".
		// An efficiency of 1.2 is clamped to 100.0.
		textValue.text = (Mathf.Clamp01(ge.ExportEffiency) * 100f).ToString(FloatFormat)  + " / " + 
						(ge.EconomicDevelopment.EDLevel.minTradeEffiency * 100f).ToString(FloatFormat) + "%";
	}
	#endregion
}
