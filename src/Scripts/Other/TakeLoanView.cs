/*
 * When invoked, asks the local player's economy to take a loan; this view has no display logic of
 * its own.
 */
using UnityEngine;

public class TakeLoanView : MenuItemView
{
    #region Methods
    public void TakeLoan()
    {
        GlobalManager manager = GlobalManager.Instance;
        GlobalPlayer player = manager.Player;

        player.Economy.TakeLoan();
    }
    #endregion
}
