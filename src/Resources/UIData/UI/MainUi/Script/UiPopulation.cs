/*
 * Shows the current player's population parameter value as plain text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPopulation : UiBasicView {

    public override void UpdateMe() {
        Label.text = CurrentPlayer.Population.ParameterValue.ToString();
    }
}
