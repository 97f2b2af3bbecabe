/*
 * Shows both sides' scores after a white peace, with bad-boy values fixed at zero.
 */
using UnityEngine;

public class UiPeaceCategoryWhitePeace : UiPeaceNegotiationCategory
{
    public override void UpdateCategory(PeaceNegotiation negotiation)
    {
        results.Setup(CurrPeace.GetPlayerScoreAferWhitePeace(true), CurrPeace.GetPlayerScoreAferWhitePeace(false), 0, 0);
    }
}
