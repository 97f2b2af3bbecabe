/*
 * Upper-menu element for score. The label shows the current score with the growth in brackets, and
 * the tooltip renders entries after the player's score-growth calculation has been given this
 * element.
 */
using UnityEngine;

public class UpperMenuScore : UpperMenuElement
{
    public enum IconTypes
    {
        provinceGrowth,
        StockExchange,
        blockIntegrationPoints,
        blockMemebersProvincesScorePoints,
        scoreFromPopulationGrowth,
        scoreFromScoreRank
    }

    public override string[] GetEnum()
    {
        return System.Enum.GetNames(typeof(IconTypes));
    }

    protected override bool SetupTooltip()
    {
        base.SetupTooltip();
        var player = CurrentPlayer;
        // Passing this element lets the calculation reach the tooltip entries that RefreshTooltips
        // then draws.
        int calculatedScoreGrowth = player.GetCalculatedScoreGrowth(this);

        RefreshTooltips();
        return true;
    }

    public override void UpdateMe()
    {
        var player = CurrentPlayer;
        // Growth is shown as is, with no red colouring for negative values, unlike the money and
        // action-point labels.
        Label.text = string.Format("{0}\n({1})", CurrentPlayer.ScorePoints.ParameterValue, player.ScorePointsGrow);
    }
}
