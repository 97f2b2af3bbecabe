/*
 * Fills a tooltip for a stock exchange member slot in one of three modes picked by tooltipType:
 * the member's GDP coloured by a slider check, a localized attraction text carrying the member's
 * global participation, or an influence breakdown of relations, distance, bloc and civilization.
 * Awake resolves every localization key once and splits the attraction text into lines;
 * SetupTooltip then builds the lines each time the tooltip opens. No tooltip is shown for an empty
 * slot or when the member is the exchange's owner.
 */
using UnityEngine;

public class UiStockTooltipAttractionSlider : UiBasicView
{
    public enum StockTooltipType
    {
        Influence,
        GDPsize,
        AttractionFactory
    }

    [SerializeField]
    StockTooltipType tooltipType;

    [Header("Tooltip icons settings")]
    [SerializeField]
    Sprite relationsIcon;
    [SerializeField]
    Sprite distanceIcon;
    [SerializeField]
    Sprite blockIcon;
    [SerializeField]
    Sprite civIcon;

    /// <summary>
    /// Lines of the localized attraction text; the first is used as a format string with the
    /// participation percentage as {0}.
    /// </summary>
    string[] attractionTooltipLines;

    [SerializeField]
    string vaulesFormat = "F0";
    [SerializeField]
    float percentageMultiplier = 100f;

    [SerializeField]
    string gdpKey = "GDP";
    [SerializeField]
    string attractionKey = "ATTRACTION_FACOTRY";
    [SerializeField]
    string influanceKey = "INFLUANCE";

    [SerializeField]
    string relationKey = "RELATION";
    [SerializeField]
    string distanceKey = "DISTANCE";

    [SerializeField]
    string inSameBlockKey = "IN_SAME_BLOCK";
    [SerializeField]
    string notInSameBlockKey = "NOT_IN_SAME_BLOCK";

    [SerializeField]
    string sameCivilizationKey = "SAME_CIVILIZATION";
    [SerializeField]
    string differentCivilizationKey = "DIFFERENT_CIVILIZATION";

    #region StockEchange Project Related values 
    [SerializeField]
    string haveOwnStokExchangeKey = "HAVE_OWN_STOCK_EXCHANGE";
    [SerializeField]
    string haventOwnStokExchangeKey = "HAVNT_OWN_STOCK_EXCHANGE";
    #endregion

    /// <summary>
    /// Endpoints for colouring, with Color.Lerp mapping a 0-to-1 score from red to green.
    /// </summary>
    Color badColor = Color.red;
    Color goodColor = Color.green;

    public UiStockExchangeMemberSlotView CurrentMemberView { get; set; }

    #region LanguageKeys
    
    string gdpText { get; set; }
    string attractionText { get; set; }

    string influanceText { get; set; }

    string relationText { get; set; }
    string distanceText { get; set; }

    string inSameBlockText { get; set; }
    string notInSameBlockText { get; set; }

    string sameCivilizationText { get; set; }
    string differentCivilizationText { get;  set; }

    #region StockEchange Project Related values 
    string haveOwnStockExchangeText { get; set; }
    string havntOwnStockExchangeText { get; set; }
    #endregion
    #endregion

    protected override void Awake()
    {
        base.Awake();

        var lang = LanguageManager.Instance;
        gdpText = lang.GetValue(gdpKey);
        attractionText = lang.GetValue(attractionKey);
        distanceText = lang.GetValue(distanceKey);
        relationText = lang.GetValue(relationKey);
        inSameBlockText = lang.GetValue(inSameBlockKey);
        notInSameBlockText = lang.GetValue(notInSameBlockKey);
        sameCivilizationText = lang.GetValue(sameCivilizationKey);
        differentCivilizationText = lang.GetValue(differentCivilizationKey);
        haveOwnStockExchangeText = lang.GetValue(haveOwnStokExchangeKey);
        havntOwnStockExchangeText = lang.GetValue(haventOwnStokExchangeKey);
        influanceText = lang.GetValue(influanceKey);

        attractionTooltipLines = SplitLines(attractionText);
    }
    protected override bool SetupTooltip()
    {
        if (CurrentMemberView == null || CurrentMemberView.CurrentMember == null)
            return false;

        var currMember = CurrentMemberView.CurrentMember;
        // A member that owns the exchange gets no tooltip.
        if (currMember.PlayerMember == currMember.CurrentStockExchange.Owner)
            return false;

        this.CurrTooltip.SetLine(string.Empty);

        var attrContainer = CurrentMemberView.CurrentMember.AttractionFactorContainer;
        // Default only; the GDP branch overwrites it through CheckGdpSlider.
        Color color = Color.red;
        StockExchangeManager manager = CurrentMemberView.CurrentMember.CurrentStockExchange.StockManager;
        if (tooltipType == StockTooltipType.GDPsize)
        {
            currMember.PlayerMember.Economy.GDP.CheckGdpSlider(out color, manager.IgnoreLowestGDPLimit, manager.IgnoreTopGdpLimit);
            CurrTooltip.AddColorLine(string.Format("{0} {1}", gdpText, currMember.PlayerMember.Economy.GDP.ParameterValue.ToString()), null, color);
        }
        else if (tooltipType == StockTooltipType.AttractionFactory)
        {
            // Only a text with more than one line is shown; a single-line text leaves the tooltip
            // empty while SetupTooltip still returns true.
            if (attractionTooltipLines.Length > 1)
            {
                // e.g. a participation of 0.42 becomes "42%" with the default multiplier and "F0"
                // format.
                string globalParticipation = string.Format("{0}%", (currMember.GlobalParticipationPercentage * percentageMultiplier).ToString(vaulesFormat));

                CurrTooltip.AddLine(string.Format(attractionTooltipLines[0], globalParticipation));
                for (int i = 1; i < attractionTooltipLines.Length; i++)
                    CurrTooltip.AddLine(attractionTooltipLines[i]);
            }
        }
        else if (tooltipType == StockTooltipType.Influence)
        {
            CurrTooltip.AddLine(influanceText);
            // With the default multiplier this yields "{0} {1}/100", filled with a name and a
            // scaled value.
            string formatText = "{0} {1}/" + percentageMultiplier.ToString("F0");

            RelationManager relMan = GlobalManager.Instance.relations;
            float relationValue = relMan.GetPlayerRelation( CurrentPlayer,  currMember.PlayerMember);
            // Maps relations onto 0..1 for the colour; Color.Lerp clamps values outside that
            // range. E.g. 75 gives 0.75, mostly green.
            float relationBetween01 = relationValue / 100f;

            color = Color.Lerp(badColor, goodColor, relationBetween01);
            CurrTooltip.AddColorLine(string.Format("{0} {1} / {2}", relationText, relationValue.ToString("F0"), 100f.ToString("F0")), relationsIcon, color);

            float distance = GetDistanceToCapital(currMember);
            float maxDistance = WorldBorders.Instance.MaxMapDistance;
            // Skipped when the map distance is zero, avoiding a division by zero.
            if (maxDistance != 0)
            {
                // Closer capitals score higher: distance 250 on a map of 1000 gives 0.75, shown as
                // 75/100.
                float invertedRelBetween01 = 1f- distance / maxDistance;
                color = Color.Lerp(badColor, goodColor, invertedRelBetween01);
                FormatPercent(invertedRelBetween01, formatText, distanceText, color, distanceIcon);
            }

            // Any positive same-bloc score counts as the same bloc; zero or below shows the
            // negative text in red.
            if (attrContainer.ForSameBlockScaleToMax > 0)
                CurrTooltip.AddColorLine(inSameBlockText, blockIcon, goodColor);
            else
                CurrTooltip.AddColorLine(notInSameBlockText, blockIcon, badColor);

            if (attrContainer.ForCivilizationScaleToMax > 0)
                CurrTooltip.AddColorLine(sameCivilizationText, civIcon, goodColor);
            else
                CurrTooltip.AddColorLine(differentCivilizationText, civIcon, badColor);
        }
        return true;
    }

    float GetDistanceToCapital(StockExchangeMember member)
    {
        // Distance is measured from the viewing player to the member's player.
        float resultDist = CurrentPlayer.GetDistanceToCapital(member.PlayerMember);
        return resultDist;
    }

    void FormatPercent(float value, string formatText, string name, Color color, Sprite icon)
    {
        // Scales a 0-to-1 value by percentageMultiplier and formats it with vaulesFormat into {1},
        // with the name in {0}.
        CurrTooltip.AddColorLine(string.Format(formatText, name, (value * percentageMultiplier).ToString(vaulesFormat)), icon, color);
    }

    void FormatPercent(float value, string formatText, string name)
    {
        CurrTooltip.AddLine(string.Format(formatText, name, (value * percentageMultiplier).ToString(vaulesFormat)));
    }

}
