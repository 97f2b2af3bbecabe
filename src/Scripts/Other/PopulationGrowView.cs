/*
 * On each UpdateMe, shows the viewed player's population growth as a percentage with two decimals;
 * 0.0125 becomes "1.25%".
 */
using UnityEngine;

public class PopulationGrowView : MenuItemView
{
    #region Constructors
    #endregion

    #region Fields
    public UILabel populationGrow;
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        populationGrow.text = (playerInfo.GetPopulationGrow(checkForHumanPlayer) * 100).ToString("F2") + "%";
    }
    #endregion
}
