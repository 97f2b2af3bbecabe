/*
 * Builds a debug tooltip for a stock exchange member slot listing each attraction factor, first as
 * percentages and then as raw points. It shows nothing unless the stock exchange debug flag is set
 * and the slot has a member.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiStockTooltipAttraction : UiBasicView
{   
    
    [SerializeField]
    float attractionFactorPrecision = 2f;
    [SerializeField]
    float percentageMultiplier = 100f;
    
    public UiStockExchangeMemberSlotView CurrentMemberView { get; set; }
    /// <summary>
    /// Builds a numeric format string from the precision, e.g. 2 gives "F2".
    /// </summary>
    protected string FloatPrecision { get { return string.Format("F{0}", attractionFactorPrecision); } }
    
    protected override bool SetupTooltip()
    {
        if (!GlobalManager.Instance.StockExchange.ShowDebugAttractionFactoryInfo)
            return false;

        if (CurrentMemberView == null || CurrentMemberView.CurrentMember == null)
            return false;
        this.CurrTooltip.SetLine(string.Empty);

        StockExchangeAttractionContainer attrContainer = CurrentMemberView.CurrentMember.AttractionFactorContainer;

        // Each format text comes from the slot view and receives the value as its {0} argument;
        // the same texts are reused for the raw points below.
        FormatPercent(attrContainer.PercentageOwner, CurrentMemberView.OwnerPercentageText);
        FormatPercent(attrContainer.PercentageRelations, CurrentMemberView.RelationsPercentageText);
        FormatPercent(attrContainer.PercentageDistance, CurrentMemberView.DistancePercentageText);
        FormatPercent(attrContainer.PercentageBlock, CurrentMemberView.BlockPercentageText);
        FormatPercent(attrContainer.PercentageCivilization, CurrentMemberView.CivilizationPercentageText);
        FormatPercent(attrContainer.PercentageProjects, CurrentMemberView.ProjectsPercentageText);

        CurrTooltip.AddLine("Not in percent");
        Formatfloat(attrContainer.PointsForOwner, CurrentMemberView.OwnerPercentageText);
        Formatfloat(attrContainer.PointsForRelations, CurrentMemberView.RelationsPercentageText);
        Formatfloat(attrContainer.PointsForDistance, CurrentMemberView.DistancePercentageText);
        Formatfloat(attrContainer.PointsForSameBlock, CurrentMemberView.BlockPercentageText);
        Formatfloat(attrContainer.PointsForCivilization, CurrentMemberView.CivilizationPercentageText);
        Formatfloat(attrContainer.FromOwnerProjects, CurrentMemberView.ProjectsPercentageText);
        Formatfloat(attrContainer.PointsForOwnStock, CurrentMemberView.OwnStockPercentageText);

        return true;
    }

    void FormatPercent(float value, string formatText)
    {
        // Scales a 0-to-1 share to a percentage, e.g. 0.125 times 100 with precision 2 gives
        // "12.50".
        CurrTooltip.AddLine(string.Format(formatText, (value * percentageMultiplier).ToString(FloatPrecision)));
    }

    void Formatfloat(float value, string formatText)
    {
        // Raw points always use one decimal place.
        CurrTooltip.AddLine(string.Format(formatText, value.ToString("F1")));
    }
}
