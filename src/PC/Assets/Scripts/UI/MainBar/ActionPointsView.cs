/*
 * Shows the player's action points in a label and refreshes them on every fixed-timestep tick.
 * When showMonthlyBalance is set, the monthly balance follows in parentheses.
 */
using UnityEngine;

public class ActionPointsView : MenuItemView
{
	[SerializeField]
	private UILabel textValue;
	[SerializeField]
	private bool showMonthlyBalance;
	
	#region ------------------------[ Unity Event Function ]-------------------------
	/// <summary>
	/// Refreshing here keeps the label current even if nothing outside calls UpdateMe.
	/// </summary>
	private void FixedUpdate()
	{
		UpdateMe();
	}
	#endregion

	#region -----------------------------[ Methods ]-----------------------------
	public override void UpdateMe()
	{
		int AP = playerInfo.GetActionPoints(checkForHumanPlayer);
		if (showMonthlyBalance)
		{
			int mb = playerInfo.GetActionPointsMonthlyBalance(checkForHumanPlayer);
			string balance = GetValueString(mb);
			// With 12 points the label reads "12 (x)", where x is the text GetValueString builds
			// from the monthly balance.
			textValue.text = string.Format("{0} ({1})", AP, balance);
		}
		else
		{
			textValue.text = AP.ToString();
		}
	}
	#endregion

}
