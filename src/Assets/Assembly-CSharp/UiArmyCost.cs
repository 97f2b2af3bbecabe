using UnityEngine;

/// <summary>
/// Show total army maintence for current player
/// </summary>
public class UiArmyCost : UiBasicView
{
    [SerializeField]
    private bool withMinus = true;

    public override void UpdateMe()
    {
        int value = PlayerInfo.GetArmyCost(checkForHumanPlayer);
        // Shows the cost as an expense, so 150 becomes "-150".
        if (withMinus) {
            value *= -1;
        }
        Label.text = value.ToString();
    }
}
