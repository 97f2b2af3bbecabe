/*
 * Holds one member's attraction breakdown toward one stock exchange and turns it into shares and
 * ratios for display. The manager's CalculateAttractionFactor writes the raw points, the
 * multipliers and the Scaled* values, and calls the PointFor...ScaleToMax methods with its cached
 * maxima. HandlePlayerAttractionFactors then adds each returned factor into the member's
 * GlobalStockAttraction. Only after that does it call CalculateValues on every container, so the
 * Percentage* values are shares of the finished total.
 */
using System;
using UnityEngine;

/// <summary>
/// Container (and value calculator) on GlobalPlayer stock attraction factor to one 
/// PlayerStockExchange.
/// </summary>
public class StockExchangeAttractionContainer {

    /// <summary>
    /// Both references are set once, by HandlePlayerAttractionFactors, when the container is
    /// created and stored in the member's AttractionFactors dictionary under this exchange.
    /// </summary>
    [NonSerialized]
    private GlobalPlayer currentMember;
    [NonSerialized]
    private PlayerStockExchange currentStockExchange;
    /// <summary>
    /// Raw sum times the upgrade multiplier (only when the member is listed and the exchange is
    /// open) times the manager multiplier. Unlike the manager's return value, it is not clamped at
    /// zero.
    /// </summary>
    private float attractionFactorValue;
    /// <summary>
    /// Sum of all point components plus the owner's project modifier, taken before any multiplier
    /// is applied.
    /// </summary>
    private float attractionFactorRaw;
    private float pointsForDistance;
    private float pointsForCivilization;
    private float pointsForRelations;
    private float pointsForSameBlock;
    private float pointsForOwner;
    /// <summary>
    /// For a non-owner, this holds the configured penalty when the member has its own exchange
    /// open, otherwise 0. For the owner it is always 0.
    /// </summary>
    private float pointsForOwnStock;
    private float fromOwnerProjects;
    /// <summary>
    /// Both multipliers stay 0 until the manager first fills the container, so CalculateValues
    /// before that yields only zero shares.
    /// </summary>
    private float multiplierFromUpgrades;
    private float multiplierFromManager;

    //Calculated values
    public float PercentageOwner { get; private set; }
    public float PercentageRelations { get; private set; }
    public float PercentageDistance { get; private set; }
    public float PercentageBlock { get; private set; }
    public float PercentageCivilization { get; private set; }
    public float PercentageProjects { get; private set; }
    public float PercentageOwnStock { get; private set; }
    /// <summary>
    /// Written directly by the manager, not derived here. They compare distance, relations and
    /// shared civilization or block against fixed caps.
    /// </summary>
    public float ScaledPercentageMax { get; set; }
    public float ScaledPercentageRelations { get; set; }
    public float ScaledPercentageDistance { get; set; }
    public float ScaledPercentageSameCiv { get; set; }
    public float ScaledPercentageSameBlock { get; set; }
    /// <summary>
    /// Set only by the ScaleToMax methods below, each dividing a point value by a maximum supplied
    /// by the caller.
    /// </summary>
    public float ScaleToMax { get; private set; }
    public float ForDistanceScaleToMax { get; private set; }
    public float ForCivilizationScaleToMax { get; private set; }
    public float ForRelationScaleToMax { get; private set; }
    public float ForSameBlockScaleToMax { get; private set; }
    public float ForOwnStockScaleToMax { get; private set; }

    //Properties
    public GlobalPlayer CurrentMember { get { return currentMember; } set { currentMember = value; } }
    public PlayerStockExchange CurrentStockExchange { get { return currentStockExchange; } set { currentStockExchange = value; } }
    
    #region Raw values from attraction calculations
    public float AttractionFactorValue { get { return attractionFactorValue; } set { attractionFactorValue = value; } }
    public float AttractionFactorRaw { get { return attractionFactorRaw; } set { attractionFactorRaw = value;  } }
    public float PointsForDistance { get { return pointsForDistance; } set { pointsForDistance = value; } }
    public float PointsForCivilization { get { return pointsForCivilization; } set { pointsForCivilization = value; } }
    public float PointsForRelations { get { return pointsForRelations; } set { pointsForRelations = value; } }
    public float PointsForSameBlock { get { return pointsForSameBlock; } set { pointsForSameBlock = value; } }
    public float PointsForOwner { get { return pointsForOwner; } set { pointsForOwner = value; } }
    public float FromOwnerProjects { get { return fromOwnerProjects; } set { fromOwnerProjects = value; } }
    public float MultiplierFromUpgrades { get { return multiplierFromUpgrades; } set { multiplierFromUpgrades = value; } }
    public float MultiplierFromManager { get { return multiplierFromManager; } set { multiplierFromManager = value; } }
    public float PointsForOwnStock { get { return pointsForOwnStock; } set { pointsForOwnStock = value; } }
    #endregion
       
    /// <summary>
    /// Calculates ScaleToMax property.
    /// </summary>
    /// <param name="max"></param>
    public void TotalScaleToMax(float max) {
        // The total counts pointsForOwner but not pointsForOwnStock or fromOwnerProjects.
        float toScale = pointsForDistance + pointsForCivilization + pointsForRelations + pointsForSameBlock + pointsForOwner;
        // The divisor is never below 1. With toScale 2 and max 0.5, the result is 2, not 4, and a
        // max of 0 cannot divide by zero.
        ScaleToMax = toScale / Mathf.Max(1f, max);
    }

    /// <summary>
    /// Calculates ForDistanceScaleToMax property.
    /// </summary>
    /// <param name="max"></param>
    public void PointForDistanceScaleToMax(float max) {
        // The manager passes the distance curve's value at 0. With 3 points against a maximum of
        // 6, the ratio is 0.5.
        ForDistanceScaleToMax = pointsForDistance / Mathf.Max(1f, max);
    }

    /// <summary>
    /// Calculates ForCivilizationScaleToMax property
    /// </summary>
    /// <param name="max"></param>
    public void PointForCivilizationScaleToMax(float max) {
        ForCivilizationScaleToMax = pointsForCivilization / Mathf.Max(1f, max);
    }

    /// <summary>
    /// Calculates ForRelationScaleToMax property
    /// </summary>
    /// <param name="max"></param>
    public void PointForRelationScaleToMax(float max) {
        ForRelationScaleToMax = pointsForRelations / Mathf.Max(1f, max);
    }

    /// <summary>
    /// Calculates ForSameBlockScaleToMax property
    /// </summary>
    /// <param name="max"></param>
    public void PointForSameBlockScaleToMax(float max) {
        ForSameBlockScaleToMax = pointsForSameBlock / Mathf.Max(1f, max);
    }

    /// <summary>
    /// Calculates ForOwnStockScaleToMax property
    /// </summary>
    /// <param name="max"></param>
    public void PointForOwnStockScaleToMax(float max) {
        // Own-stock points can be negative. With -100 points and any max at or below 1, the ratio
        // is -100.
        ForOwnStockScaleToMax = pointsForOwnStock / Mathf.Max(1f, max);
    }

    /// <summary>
    /// PercentageOwner, PercentageRelations, PercentageDistance, PercentageCivilization ...
    /// properties.
    /// </summary>
    public void CalculateValues() {

        // GlobalStockAttraction is this member's factor summed over every exchange. A zero total
        // would otherwise divide by zero, so all seven shares drop to 0 instead.
        if (CurrentMember == null || CurrentMember.Economy.StockExchange.GlobalStockAttraction == 0) {
            PercentageOwner = 0;
            PercentageRelations = 0;
            PercentageDistance = 0;
            PercentageBlock = 0;
            PercentageCivilization = 0;
            PercentageProjects = 0;
            PercentageOwnStock = 0;
        } else {
            float total = CurrentMember.Economy.StockExchange.GlobalStockAttraction;
            // Each component is scaled by the same multipliers the factor received, then divided
            // by the total. For example, 2 points with upgrades 1.5, manager 1 and total 10 give 2
            // × 1.5 / 10 = 0.3.
            float multipliers = MultiplierFromManager * MultiplierFromUpgrades;
            float inverseAttractionMultiplied = multipliers / total;

            PercentageOwner = PointsForOwner * inverseAttractionMultiplied;
            PercentageRelations = PointsForRelations * inverseAttractionMultiplied;
            PercentageDistance = PointsForDistance * inverseAttractionMultiplied;
            PercentageBlock = PointsForSameBlock * inverseAttractionMultiplied;
            PercentageCivilization = PointsForCivilization * inverseAttractionMultiplied;
            PercentageProjects = FromOwnerProjects * inverseAttractionMultiplied;
            PercentageOwnStock = PointsForOwnStock * inverseAttractionMultiplied;
        }
    }

    /// <summary>
    /// Dereferences both the member's and the owner's Country without checks, so it needs both
    /// references set.
    /// </summary>
    public override string ToString() {
        return string.Format("member: {0}, stock owner {1}",
            CurrentMember.Country.interialName,
            CurrentStockExchange.Owner.Country.interialName);
    }
}
