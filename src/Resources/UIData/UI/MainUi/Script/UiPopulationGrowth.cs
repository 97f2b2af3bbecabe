/*
 * Shows the current player's total population growth as a percentage, using format F2.
 */
using UnityEngine;
using UnityEngine.UI;


public class UiPopulationGrowth : UiBasicView {

    public override void UpdateMe() {
        Label.text = GetPercentFormat(CurrentPlayer.Population.TotalPopulationGrow, "F2");
    }
}
