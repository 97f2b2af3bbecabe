/*
 * On each UpdateMe, shows the viewed player's score points as unformatted text.
 */
using UnityEngine;

public class ScorePointsView : MenuItemView
{
    #region Constructors
    #endregion

    #region Fields
    public UILabel scorePoints;
    #endregion

    #region Properties
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        scorePoints.text = playerInfo.GetPlayerScorePoints(checkForHumanPlayer).ToString();
    }
    #endregion
}
