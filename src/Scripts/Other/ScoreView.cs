/*
 * Shows the viewed player's score. When showMonthlyBalance is set in the inspector, it appends the
 * monthly balance in parentheses.
 */
using UnityEngine;

public class ScoreView : MenuItemView
{
    #region Fields
    [SerializeField]
    private UILabel textValue;
    [SerializeField]
    private bool showMonthlyBalance;
    #endregion

    #region Methods
    public override void UpdateMe()
    {
        int scoreValue = playerInfo.GetScore(checkForHumanPlayer);

        if (showMonthlyBalance)
        {
            int balance = playerInfo.GetScoreMonthlyBalance(checkForHumanPlayer);
            // GetValueString is inherited and formats the balance before it goes inside the
            // parentheses.
            string balanceString = GetValueString(balance);
            textValue.text = string.Format("{0} ({1})", scoreValue, balanceString);
        }
        else
        {
            textValue.text = scoreValue.ToString();
        }
    }
    #endregion
}
