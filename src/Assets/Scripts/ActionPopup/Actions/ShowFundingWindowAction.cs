/*
 * Loads the given funding into the funding window and then shows the window; a null funding makes
 * Execute do nothing.
 */
using UnityEngine;

public class ShowFundingWindowAction : BaseAction
{
    public ShowFundingWindowAction(GlobalFunding funding)
    {
        this.CurrentFunding = funding;
    }

    #region Properties

    public GlobalFunding CurrentFunding
    {
        get;
        private set;
    }

    #endregion


    public override void Execute()
    {
        if (this.CurrentFunding != null)
        {
            UnityUiRoot.Instance.FundingWindow.LoadFunding(this.CurrentFunding);
            UnityUiRoot.Instance.FundingWindow.Show();
        }
    }
}
