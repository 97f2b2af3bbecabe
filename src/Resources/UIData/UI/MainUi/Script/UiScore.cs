/*
 * Shows the score of the player chosen through checkForHumanPlayer.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiScore : UiBasicView {
 
    public override void UpdateMe() {
        Label.text = PlayerInfo.GetScore(checkForHumanPlayer).ToString();
    }
}
