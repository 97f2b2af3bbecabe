/*
 * Holds the widgets for one country's entry in the world stock exchange list: name, flag,
 * attraction factor, world GDP coverage, participation income, embargo buttons and a modifiers
 * icon bar. The exchange shown is set through CurrentStock, and MainView holds a
 * StockExchangeWorldView reference assigned from outside.
 */
using UnityEngine;

public class StockExchangeStockSlot : MonoBehaviour {
    #region Serialized fields
    
    [SerializeField]
    private UILabel countryName;

    [SerializeField]
    private UITexture flagTexture;

    [SerializeField]
    private UILabel attractionFactor;

    [SerializeField]
    private UILabel worldGpdCoverage;

    [SerializeField]
    private UILabel incomeForParticipation;

    [SerializeField]
    private GameObject issueEmbargoButton;

    [SerializeField]
    private GameObject removeEmbargoButton;

    [SerializeField]
    private ParamterIconBar modifiersIconBar;

    [SerializeField]
    private string percentageFormat = "{0}%";

    /// <summary>
    /// An integer digit count read by FloatFormat; 2 gives "F2", so 0.5 prints as "0.50".
    /// </summary>
    [SerializeField]
    private int floatPrecision = 2;

    /// <summary>
    /// An integer here, unlike the float multipliers in the other stock exchange views; 100 turns
    /// 0.25 into 25.
    /// </summary>
    [SerializeField]
    private int percentageVisualisationMultiplier = 100;
    #endregion

    #region Public Getters and setters

    public PlayerStockExchange CurrentStock {
        get { return currentStock; }
        // Assigning a non-null exchange also points the icon bar at that exchange's owner;
        // assigning null leaves the bar with its previous player.
        set {
            currentStock = value;
            if(currentStock != null) {
                this.modifiersIconBar.CustomPlayer = this.currentStock.Owner;
            }
        }
    }
    
    public StockExchangeWorldView MainView { get; set; }
    #endregion

    #region Private Getters and seters

    private UILabel CountryName {
        get { return countryName; }
    }

    private UITexture FlagTexture {
        get { return flagTexture; }
    }

    private UILabel AttractionFactor {
        get { return attractionFactor; }
    }

    private GameObject IssueEmbargoButton {
        get { return issueEmbargoButton; }
    }

    private GameObject RemoveEmbargoButton {
        get { return removeEmbargoButton; }
    }

    private UILabel WorldGpdCoverage {
        get { return worldGpdCoverage; }
    }

    private UILabel IncomeForParticipation {
        get { return incomeForParticipation; }
    }

    private GlobalPlayer HumanPlayer { get; set; }

    private PlayerStockExchange currentStock;

    [SerializeField]
    private string issueEmbargoTitle = "STOCK_EXCHANGE_ISSUE_EMBARGO_TITLE";

    [SerializeField]
    private string issueEmbargoText = "STOCK_EXCHANGE_ISSUE_EMBARGO_TEXT";

    [SerializeField]
    private string removeEmbargoTitle = "STOCK_EXCHANGE_REMOVE_EMBARGO_TITLE";

    [SerializeField]
    private string removeEmbargoText = "STOCK_EXCHANGE_REMOVE_EMBARGO_TEXT";

    private string FloatFormat { get  { return string.Format("F{0}", floatPrecision); } }
    #endregion
}
