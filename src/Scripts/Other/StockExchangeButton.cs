/*
 * Opens the stock exchange window on click, only in accepted map contexts.
 */
using UnityEngine;

public class StockExchangeButton : UiContextLockedButton
{
	#region Methods
	public void ShowStockExchangeWindow()
    {
		if (CheckIfActive())
		{
			UnityUiRoot.Instance.StockExchangeWindow.Show();
		}
	}
    #endregion
}
