/*
 * Holds the Inspector-assigned widgets, labels and display settings for the player's stock
 * exchange management panel, and exposes them to subclasses through protected properties. The
 * human player's stock exchange is not stored here: HumanPlayerStock reads it through
 * GlobalManager on every access, so it follows the current global state. The class implements the
 * members-list and stock-exchange-modified listener interfaces, so it can be passed to code that
 * raises those notifications.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// As a MonoBehaviour it is created by Unity as a component, and its serialized fields are filled
/// from the scene or prefab rather than by a constructor.
/// </summary>
public class StockExchangeManagementView : MonoBehaviour, PlayerStockExchange.IMembersListChanged, StockExchangeManager.IOnStockExchangeModifiedListener {
    #region Serialized fields

    [SerializeField]
    private GameObject requiredProjectsView;

    [SerializeField]
    private GameObject implementationCostView;

    [SerializeField]
    private GameObject incomeView;

    [SerializeField]
    private GameObject scoreIncomeView;

    [SerializeField]
    private GameObject monthlyCostsView;

    [SerializeField]
    private UILabel implementationMoney;

    [SerializeField]
    private UILabel implementationActionPoints;

    [SerializeField]
    private UILabel incomeMoney;

    [SerializeField]
    private UILabel incomeScore;

    [SerializeField]
    private UILabel maintenanceCosts;

    [SerializeField]
    private UILabel worldGdpCoverageLabel;

    [SerializeField]
    private GameObject missingProjectsPrefab;

    [SerializeField]
    private GameObject openStockContainer;

    [SerializeField]
    private UIButton openStockButton;

    [SerializeField]
    private GameObject closeStockContainer;

    [SerializeField]
    private GameObject worldGdpCoverageView;

    [SerializeField]
    private StockExchangeMembersView membersView;

    /// <summary>
    /// A composite format with one placeholder; the default "{0}%" turns 25 into "25%".
    /// </summary>
    [SerializeField]
    private string percentageFormat = "{0}%";

    /// <summary>
    /// Kept as a float but read only by FloatFormat, where it becomes the digit count of a
    /// fixed-point format string.
    /// </summary>
    [SerializeField]
    private float floatPrecision = 2;

    /// <summary>
    /// The default 100 is the factor that turns a fraction such as 0.25 into 25 for a percentage
    /// display.
    /// </summary>
    [SerializeField]
    private float floatVisualisationMultiplier = 100;

    #endregion

    #region Protected getters and setters

    protected GameObject RequiredProjectsView
    {
        get { return requiredProjectsView; }
        set { requiredProjectsView = value; }
    }

    protected GameObject ImplementationCostView
    {
        get { return implementationCostView; }
        set { implementationCostView = value; }
    }

    protected GameObject IncomeView
    {
        get { return incomeView; }
        set { incomeView = value; }
    }

    /// <summary>
    /// Read-only, unlike most neighbouring view properties: subclasses can read this view but
    /// cannot replace it.
    /// </summary>
    protected GameObject ScoreIncomeView
    {
        get { return scoreIncomeView; }
    }

    protected GameObject MonthlyCostsView
    {
        get { return monthlyCostsView; }
        set { monthlyCostsView = value; }
    }

    protected UILabel ImplementationMoney
    {
        get { return implementationMoney; }
        set { implementationMoney = value; }
    }

    protected UILabel ImplementationActionPoints
    {
        get { return implementationActionPoints; }
        set { implementationActionPoints = value; }
    }

    protected UILabel IncomeMoney
    {
        get { return incomeMoney; }
        set { incomeMoney = value; }
    }

    protected UILabel IncomeScore
    {
        get { return incomeScore; }
        set { incomeScore = value; }
    }

    /// <summary>
    /// Not cached; each read goes through GlobalManager.Instance, its Player and Economy, so all of
    /// them must be available when it is read.
    /// </summary>
    protected PlayerStockExchange HumanPlayerStock
    {
        get { return GlobalManager.Instance.Player.Economy.StockExchange; }
    }
    
    protected GameObject MissingProjectsPrefab
    {
        get { return missingProjectsPrefab; }
    }

    /// <summary>
    /// The backing list is created with the component, so it starts empty rather than null; the
    /// setter can replace it as a whole.
    /// </summary>
    protected List<RequiredProjectView> RequiredProjectsList
    {
        get { return requiredProjectsList; }
        set { requiredProjectsList = value; }
    }

    protected UILabel MaintenanceCosts
    {
        get { return maintenanceCosts; }
        set { maintenanceCosts = value; }
    }

    protected GameObject OpenStockContainer
    {
        get { return openStockContainer; }
        set { openStockContainer = value; }
    }

    protected UIButton OpenStockButton
    {
        get { return openStockButton; }
        set { openStockButton = value; }
    }

    protected GameObject CloseStockContainer
    {
        get { return closeStockContainer; }
        set { closeStockContainer = value; }
    }

    protected StockExchangeMembersView MembersView
    {
        get { return membersView; }
    }

    protected UILabel WorldGdpCoverageLabel
    {
        get { return worldGdpCoverageLabel; }
    }

    protected GameObject WorldGdpCoverageView
    {
        get { return worldGdpCoverageView; }
    }

    private List<RequiredProjectView> requiredProjectsList = new List<RequiredProjectView>();

    /// <summary>
    /// Builds a .NET numeric format string from floatPrecision; the default 2 gives "F2", so
    /// 3.14159 formats as "3.14".
    /// </summary>
    protected string FloatFormat { get { return string.Format("F{0}", floatPrecision); } }

    #endregion

    #region IMembersListChanged

    public void OnMembersListChanged(PlayerStockExchange stockExchange) {
    }

    #endregion

    #region IOnStockExchangeModifiedListener

    public void OnStockExchangeListModified() {
    }

    #endregion
}
