/*
 * Backs one row of the stock exchange members list for a single StockExchangeMember. It holds the
 * row's labels, flag texture, upgrade and degrade buttons, rating grid and tooltip components,
 * along with the key strings and number-format settings used to fill them. The member shown is set
 * from outside through CurrentMember. Per-factor participation tooltip strings are kept in public
 * properties that other code can set and read.
 */
using System.Collections.Generic;
using UnityEngine;

public class StockExchangeMemberSlotView : MonoBehaviour {
    /// <summary>
    /// Unity does not serialize this private field, so it stays null until CurrentMember is
    /// assigned.
    /// </summary>
    private StockExchangeMember currentMember;

    #region Serialized fields

    [SerializeField]
    private UILabel countryNameLabel;

    [SerializeField]
    private UILabel attractionFactorLabel;

    [SerializeField]
    private UILabel globalGdpPercentageLabel;

    [SerializeField]
    private UILabel gdpParticipationLabel;

    [SerializeField]
    private UITexture flagTexture;

    [SerializeField]
    private UIButton upgradeButton;

    [SerializeField]
    private UIButton degradeButton;

    [SerializeField]
    private UIGrid ratingObject;

    [SerializeField]
    private GameObject ratingIcon;

    /// <summary>
    /// A one-placeholder format; "{0}%" turns 42 into "42%".
    /// </summary>
    [SerializeField]
    private string percentageFormat = "{0}%";

    /// <summary>
    /// Separate from percentageVisualisationMultiplier below; both default to 100 and can be set
    /// independently in the Inspector.
    /// </summary>
    [SerializeField]
    private float percentageMultiplier = 100;

    /// <summary>
    /// The default is an upper-case identifier rather than readable text, in the same style as the
    /// LocalizationKey values that TooltipsDescription passes to LanguageManager.GetValue.
    /// </summary>
    [SerializeField]
    private string upgradeMemberKey = "STOCK_EXCHANGE_UPGRADE_POPUP";

    [SerializeField]
    private string degradeMemberKey = "STOCK_EXCHANGE_DEGRADE_POPUP";

    [SerializeField]
    private string missingAPKey = "STOCK_EXCHANGE_AP_COST_TOOLTIP";

    /// <summary>
    /// Each TooltipsDescription shows its localized tipsText followed by what SetText or AddText
    /// has put in its builder, and AddText can colour warning lines red.
    /// </summary>
    [SerializeField]
    private TooltipsDescription tooltipMissingAp;

    [SerializeField]
    private TooltipsDescription tooltipOnButton;

    [SerializeField]
    private TooltipsDescription tooltipAttraction;

    [SerializeField]
    private string removeMemberTitleKey = "STOCK_EXCHANGE_REMOVE_MEMBER_TITLE";

    [SerializeField]
    private string removeMemberKey = "STOCK_EXCHANGE_REMOVE_MEMBER_TEXT";

    /// <summary>
    /// Read only by FloatPrecision, which turns it into a fixed-point format string.
    /// </summary>
    [SerializeField]
    private float attractionFactorPrecision = 2;

    [SerializeField]
    private float percentageVisualisationMultiplier = 100.0f;

    [SerializeField]
    private string blockPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_BLOCK";

    [SerializeField]
    private string civilizationPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_CIVILIZATION";

    [SerializeField]
    private string distancePercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_DISTANCE";

    [SerializeField]
    private string projectsPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_PROJECTS";

    [SerializeField]
    private string ownerPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_OWNER";

    [SerializeField]
    private string relationsPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_RELATIONS";

    [SerializeField]
    private string ownStockPercentageKey = "STOCK_EXCHANGE_PARTICIPATION_TOOLTIP_OWN_STOCK";
    #endregion
    
    #region Tooltips
    /// <summary>
    /// These auto-properties have no serialized backing field, so they start as null and keep
    /// whatever text other code assigns to them.
    /// </summary>
    public string BlockPercentageText {
        get;
        set;
    }

    public string CivilizationPercentageText {
        get;
        set;
    }

    public string DistancePercentageText {
        get;
        set;
    }

    public string ProjectsPercentageText {
        get;
        set;
    }

    public string OwnerPercentageText {
        get;
        set;
    }

    public string RelationsPercentageText {
        get;
        set;
    }

    public string OwnStockPercentageText {
        get;
        set;
    }
    #endregion

    #region Protected Getters and setters

    /// <summary>
    /// Public, unlike the rest of this region; assigning it only stores the member and refreshes no
    /// label.
    /// </summary>
    public StockExchangeMember CurrentMember {
        get { return currentMember; }
        set { currentMember = value; }
    }

    protected UILabel CountryNameLabel {
        get { return countryNameLabel; }
    }

    protected UILabel AttractionFactorLabel {
        get { return attractionFactorLabel; }
    }

    protected UILabel GlobalGdpPercentageLabel {
        get { return globalGdpPercentageLabel; }
    }

    /// <summary>
    /// Despite its name this returns a format string, not a number: attractionFactorPrecision 2
    /// gives "F2", so 1.2345 prints as "1.23".
    /// </summary>
    protected string FloatPrecision { get { return string.Format("F{0}", attractionFactorPrecision); } }


    protected UITexture FlagTexture {
        get { return flagTexture; }
    }

    protected UILabel GdpParticipationLabel {
        get { return gdpParticipationLabel; }
    }

    protected float PercentageVisualisationMultiplier {
        get { return percentageVisualisationMultiplier; }
    }

    protected UIButton UpgradeButton {
        get { return upgradeButton; }
    }

    protected UIButton DegradeButton {
        get { return degradeButton; }
    }

    /// <summary>
    /// An NGUI UIGrid lays out its child objects in a grid when it is repositioned.
    /// </summary>
    protected UIGrid RatingObject {
        get { return ratingObject; }
    }

    protected GameObject RatingIcon {
        get { return ratingIcon; }
    }

    protected string UpgradeMemberKey {
        get { return upgradeMemberKey; }
    }

    protected string DegradeMemberKey {
        get { return degradeMemberKey; }
    }

    protected string MissingAPKey {
        get { return missingAPKey; }
    }

    protected TooltipsDescription TooltipMissingAp {
        get { return tooltipMissingAp; }
    }

    #endregion

    /// <summary>
    /// Created empty with the component, so code can add to it without a null check.
    /// </summary>
    private List<GameObject> ratingList = new List<GameObject>();
}
