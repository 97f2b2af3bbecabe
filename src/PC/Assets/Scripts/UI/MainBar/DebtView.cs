/*
 * Shows the player's debt and hides the pay button when the debt is exactly zero. PayDebt opens
 * the pay window for the global player.
 */
using UnityEngine;

public class DebtView : MenuItemView
{
	public UILabel debt;
	public UIButton payDebtButton;

	#region ------------------------[ Methods ]--------------------------
	public override void UpdateMe()
	{
		int debtValue = playerInfo.GetPlayerDebt(checkForHumanPlayer);
		debt.text = debtValue.ToString();
		if (debtValue == 0)
		{
			payDebtButton.gameObject.SetActive(false);
		}
		else
		{
			payDebtButton.gameObject.SetActive(true);
		}
	}
	public void PayDebt()
	{
		GlobalPlayer player = GlobalManager.Instance.Player;
		UiPayDebtWindow window = UnityUiRoot.Instance.PayDabtWindow;
		// The window opens only when the global player's debt is above zero, whichever player the
		// label shows.
		if (player.Economy.Debt.ParameterValue > 0)
		{
			window.ShowPayDebt(player);
		}
	}
	#endregion
}
