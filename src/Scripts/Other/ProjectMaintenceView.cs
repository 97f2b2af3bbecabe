/*
 * On each UpdateMe, shows the viewed player's project maintenance value as unformatted text.
 */
using UnityEngine;

public class ProjectMaintenceView : MenuItemView
{
    #region Constructors
    #endregion

    #region Fields
    public UILabel projectMaintence;
    #endregion

    #region Properties
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        projectMaintence.text = playerInfo.GetPlayerProjectkMaintence(checkForHumanPlayer).ToString();
    }
    #endregion
}
