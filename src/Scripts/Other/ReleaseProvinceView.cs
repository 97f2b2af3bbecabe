/*
 * Shows the release-province button only when the human player may use it. On click, it opens the
 * liberation window if the map context allows it.
 */
using UnityEngine;

public class ReleaseProvinceView : MenuItemView
{
    #region Fields
    [SerializeField]
    private UIButton button;
    #endregion

    #region Properties
    protected UIButton CurrentButton
    {
        get { return button; }
    }

    protected GlobalPlayer HumanPlayer
    {
        get { return playerInfo.HumanPlayer; }
    }

    /// <summary>
    /// A block leader always qualifies. Anyone else needs at least two provinces, so a non-leader
    /// with one province gets no button.
    /// </summary>
    protected bool ShouldBeEnabled
    {
        get
        {
            Block block = HumanPlayer.MemberOfBlock;
            if ((block != null) && (block.Leader == HumanPlayer))
            {
                return true;
            }

            return HumanPlayer.Provinces.Count > 1;
        }
    }
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        // With no button assigned, UpdateMe does nothing.
        if (CurrentButton != null)
        {
            CurrentButton.gameObject.SetActive(ShouldBeEnabled);
        }
    }

    public void ShowCountryCreation()
    {
        if (CheckIfActive())
        {
            UnityUiRoot.Instance.ProvinceLiberation.ShowLiberationWindow();
        }
    }
    #endregion
}
