/*
 * Shows, as a percentage, the trade-efficiency bonus the economy computes from the player's
 * development level and export efficiency. Every refresh also activates the view's own object.
 */
using UnityEngine;

public class InsufficientCommerceView : MenuItemView
{
	[SerializeField]
	private GameObject viewRoot;
	[SerializeField]
	private UILabel textValue;
	[SerializeField]
	private int floatingPoint = 2;
	
	private string FloatFormat
	{
		get { return "F" + floatingPoint.ToString(); }
	}

	#region ------------------------[ Methods ]-----------------------------
	public override void UpdateMe()
	{
		GlobalPlayerEconomy ge = playerInfo.GetPlayer(checkForHumanPlayer).Economy;

		gameObject.SetActive(true);
		textValue.text = (GlobalManager.Instance.economy.GetBonusFromTradeEff(ge.EconomicDevelopment.EDLevel, ge.ExportEffiency) * 100f).ToString(FloatFormat) + "%";
	}
	#endregion
}
