/*
 * Shows the relation between the camera-selected player (or the current player, when none is
 * selected) and the current player. It hides itself when both are the same player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiRelation : UiBasicView {

    override public void UpdateMe() {
        GlobalPlayer currPlayer = GlobalManager.Instance.camSelector.SelectedPlayer;
        if (currPlayer == null) {
            currPlayer = CurrentPlayer;
        }

        if (currPlayer == CurrentPlayer) {
            gameObject.SetActive(false);
            return;
        } else {
            gameObject.SetActive(true);
        }
        float  relation = GlobalManager.Instance.relations.GetPlayerRelation(currPlayer, CurrentPlayer);
        // The value is floored, so 42.7 shows 42 and -3.2 shows -4.
        Label.text = Mathf.FloorToInt(relation).ToString();
    }
}
