/*
 * Shows the human player's score rank in a label formatted with textFormat, and rewrites the text
 * only when the rank differs from the last one shown.
 */
using UnityEngine;

/// <summary>
/// UI component. Displays player's current detente score rank.
/// </summary>
public class ScoreRankView : MonoBehaviour {
    [SerializeField]
    private UILabel rankLabel;
    [SerializeField]
    private string textFormat = "#{0}";

    /// <summary>
    /// Starts at -1 so the first FixedUpdate writes the label, unless the rank is itself -1.
    /// </summary>
    private int previousRank = -1;

    private GlobalPlayer HumanPlayer { get; set; }

    private void OnEnable() {
        HumanPlayer = GlobalManager.Instance.Player;
    }

    /// <summary>
    /// Polls the rank every physics step; HumanPlayer is set in OnEnable, which Unity runs before
    /// this component's FixedUpdate.
    /// </summary>
    private void FixedUpdate() {
        int newRank = HumanPlayer.CurrentScoreRank;
        if (newRank != previousRank) {
            previousRank = newRank;
            rankLabel.text = string.Format(textFormat, newRank.ToString());
        }
    }

}
