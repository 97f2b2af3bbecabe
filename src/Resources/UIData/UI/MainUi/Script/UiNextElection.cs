/*
 * Shows the next election date as label text, and on request opens the voting window for the
 * global player.
 */
using UnityEngine;

public class UiNextElection : UiBasicView {

    public override void UpdateMe() {
        Label.text = PlayerInfo.GetNextElectionDate(checkForHumanPlayer);
    }

    public void ShowElectionWindow() {
        UnityUiRoot.Instance.VotingWindow.Show(GlobalManager.Instance.Player);
    }
}
