/*
 * Shows the current player's warhead maintenance cost, negated by default so that it reads as an
 * expense.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiNuclearWarheadsCost : UiBasicView
{
    [SerializeField]
    private bool withMinus = true;

    public override void UpdateMe()
    {
        int maintenanceCost = CurrentPlayer.NuclearPotential.WarheadsMaintenanceCost;
        // With withMinus on, a cost of 25 shows as "-25".
        if (withMinus) {
            maintenanceCost *= -1;
        }
        Label.text = maintenanceCost.ToString();

    }
}
