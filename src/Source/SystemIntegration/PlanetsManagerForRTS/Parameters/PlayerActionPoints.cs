/*
 * Tracks a player's action points as an integer parameter and computes their income and expenses.
 * Income sums province score points, an industry bonus and a population curve bonus, scales the
 * total by a game-wide multiplier and then adds a flat basic bonus. Expenses add project costs,
 * stock-exchange costs while the exchange is open, and block-leader costs. The block-leader costs
 * are raised by an integration bonus that RecalculateGdpFromBlock derives from
 * BlockMaintenanceActionPointsModifier. Both calculators can also write a breakdown to a tooltip.
 */
using System;
using System.Runtime.Serialization;

/// <summary>
/// Parameter for GlobalPlayer ActionPoints
/// Use get and set for change prameters values.
/// </summary>
/// <example>
/// ActionPoints.actionPoints - return value of parametrs
/// ActionPoints.actionPoints = 100 -  set value of parametrs to 100.
/// </example>
/// 
[Serializable]
public class PlayerActionPoints : IntParameter
{
	/// <summary>
	/// Effect name that GetBlockIntegratorValue handles itself instead of passing it to the base
	/// class.
	/// </summary>
	public const string BLOCK_INTEGRATOR = "BlockMaintenanceActionPointsModifier";
	/// <summary>
	/// Serialization keys for the modifier and the bonus, paired with the GetSingle reads in the
	/// serialization constructor.
	/// </summary>
	private const string SCORE_BLOCK_INTEGRATION_MODIFIER = "SCORE_BLOCK_INTEGRATION_MODIFIER";
	private const string SCORE_BLOCK_INTEGRATION_BONUS = "SCORE_BLOCK_INTEGRATION_BONUS";

	[UnityEngine.SerializeField]
	private float blockMaintenanceActionPointsModifier = 0.0f; // action points for block mechanism
	/// <summary>
	/// Not Unity-serialized; it is restored only by the SerializationInfo constructor or recomputed
	/// by RecalculateGdpFromBlock.
	/// </summary>
	private float blockMaintenaceBlockIntegrationBonus;

	/// <summary>
	/// Parameter for GlobalPlayer ActionPoints
	/// Use get and set for change prameters values.
	/// </summary>
	/// <example>
	/// ActionPoints.actionPoints - return value of parametrs
	/// ActionPoints.actionPoints = 100 -  set value of parametrs to 100.
	/// </example>
	public PlayerActionPoints(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner) :
		base(mappingType, owner)
	{
	}

	public PlayerActionPoints(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		blockMaintenaceBlockIntegrationBonus = info.GetSingle(SCORE_BLOCK_INTEGRATION_BONUS);
		BlockMaintenanceActionPointsModifier = info.GetSingle(SCORE_BLOCK_INTEGRATION_MODIFIER);
	}

	public float BlockMaintenanceActionPointsModifier
	{
		get
		{
			return blockMaintenanceActionPointsModifier;
		}
		set
		{
			blockMaintenanceActionPointsModifier = value;
		}
	}

	public float BlockMaintenaceBlockIntegrationBonus
	{
		get
		{
			// A zero modifier forces the bonus to zero whatever the field holds, so block costs
			// are not raised; GetObjectData also saves this gated value.
			if (blockMaintenanceActionPointsModifier == 0)
			{
				return 0.0f;
			}

			return blockMaintenaceBlockIntegrationBonus;
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue(SCORE_BLOCK_INTEGRATION_BONUS, BlockMaintenaceBlockIntegrationBonus);
		info.AddValue(SCORE_BLOCK_INTEGRATION_MODIFIER, BlockMaintenanceActionPointsModifier);
	}

	public override void LoadValues(GlobalPlayerDefinition playerSource)
	{
		base.LoadValues(playerSource);
		PlayerActionPoints tmpActionPoints = playerSource.ActionPoints;

		// Copies the starting value from the player definition's own ActionPoints parameter.
		ParameterValue = tmpActionPoints.ParameterValue;

		// Both results are discarded; the income call still updates Owner.CurIndustryLevelToAP as
		// a side effect.
		GetActionPointsIncome();
		GetActionPointsExpenses();
	}

	public override float GetBlockIntegratorValue(float modifierValue, string effectName)
	{
		// RecalculateBlock returns its argument unchanged, so for this effect the modifier value
		// passes straight through.
		if (effectName == BLOCK_INTEGRATOR)
		{
			// Block calculation value
			return RecalculateBlock(modifierValue);
		}

		return base.GetBlockIntegratorValue(modifierValue, effectName);
	}

	/*
	 * Rough Action Points incomes calculation
	 */
	public int GetActionPointsIncome(UpperMenuElement tooltip = null)
	{
		bool isTooltip = tooltip != null;

		int scoreForAP = 0;
		GameStartData newGameData = GlobalManager.Instance.Data.others;
		float playerIncomeCoef = newGameData.actionPointsMultiplier;
		GlobalPlayerEconomy economy = Owner.Economy;
		int income = 0;

		// Adding score points
		for (int i = 0; i < Owner.Provinces.Count; i++)
		{
			PlayerProvince playerProvince = Owner.Provinces[i];

			if (playerProvince != null && playerProvince.Prov != null)
			{
				scoreForAP += playerProvince.Prov.scorePoints;
			}
		}

		income += scoreForAP;

		// Adding Industry Level bonus
		Owner.CurIndustryLevelToAP = Owner.Economy.CurrentIndustryLevel.bonusToActionPoint;

		// Failing either the resource or the HDI requirement of the current industry level adds
		// loseToActionPoints to the factor stored on the owner.
		if (!economy.IndustryLevelResourcesMeets ||
			!economy.IndustryLevelHDIMeets)
		{
			Owner.CurIndustryLevelToAP += economy.CurrentIndustryLevel.loseToActionPoints;
		}

		// Scales the province score sum; scores 10 and 5 give 15, and a factor of 0.2 adds
		// RoundToInt(3.0) = 3.
		int industryBonus = UnityEngine.Mathf.RoundToInt(Owner.CurIndustryLevelToAP * scoreForAP);
		income += industryBonus;

		// Population bonus
		float playerPopulation = Owner.Population.ParameterValue;
		// Population is multiplied by populationMultiplierForPopulationActionPointsModifier before
		// the curve is evaluated, and the curve output is rounded next.
		float populationModifier = newGameData.populationToActionPointsModifier.Evaluate(playerPopulation * newGameData.populationMultiplierForPopulationActionPointsModifier);
		int populationBonus = UnityEngine.Mathf.RoundToInt(populationModifier);

		// PopulationBonus should be incomming to the player income
		income += populationBonus;

		// To the income multiplier applies.
		income = GlobalPlayer.Round(income * playerIncomeCoef);

		// basic Action Points income
		int basicActionPointsIncome = GlobalManager.Instance.data.others.basicActionPointsBonus;
		// Added after the multiplier, so the basic bonus is never scaled by
		// actionPointsMultiplier.
		income += basicActionPointsIncome;

		if (isTooltip)
		{
			tooltip.AddTooltipLine((int)MenuTetxId.MT_BASIC_AP_INCOME, basicActionPointsIncome);
			// Tooltip parts are scaled and rounded one by one, while the returned income rounds
			// their sum once.
			tooltip.AddTooltipLine((int)MenuTetxId.MT_PROVINCE_SCORE, GlobalPlayer.Round(scoreForAP * playerIncomeCoef));
			tooltip.AddTooltipLine((int)MenuTetxId.MT_INDUSTRY_LEVEL_INCOME, GlobalPlayer.Round(industryBonus * playerIncomeCoef));
			tooltip.AddTooltipLine((int)MenuTetxId.MT_POPULATION, GlobalPlayer.Round(populationBonus * playerIncomeCoef));
		}

		return income;
	}

	/*
	 * Rough Action Points expenses calculation
	 */
	public int GetActionPointsExpenses(UpperMenuElement tooltip = null)
	{
		bool isToolTip = tooltip != null;

		GlobalPlayerEconomy economy = Owner.Economy;
		Block playerBlock = Owner.MemberOfBlock;
		int expenses = 0;

		int projectCosts = economy.ProjectAPCost;
		expenses += projectCosts;

		PlayerStockExchange stockExchange = economy.StockExchange;
		int stockCosts = 0;
		// Stock costs count only while the exchange is open; otherwise the tooltip shows zero.
		if (stockExchange.IsStockExchangeOpen)
		{
			stockCosts = stockExchange.StockManager.ActionPointsCosts;
			expenses += stockCosts;
		}

		// Block costs logic
		int blockCosts = 0;
		// Only the block leader pays block costs; costs of 20 with a bonus of 0.25 become 20 +
		// RoundToInt(5) = 25.
		if (playerBlock != null &&
			playerBlock.Leader == Owner)
		{
			blockCosts = playerBlock.GetBlockCosts(false);
			blockCosts += UnityEngine.Mathf.RoundToInt(blockCosts * BlockMaintenaceBlockIntegrationBonus);

			expenses += blockCosts;
		}

		if (isToolTip)
		{
			tooltip.AddTooltipLine((int)MenuTetxId.MT_PROJECT_COST, projectCosts, true);
			tooltip.AddTooltipLine((int)MenuTetxId.MT_STOCK_COST, stockCosts, true);
			tooltip.AddTooltipLine((int)MenuTetxId.MT_BLOCK_MAINTENADE_COST, blockCosts, true);
		}

		return expenses;
	}

	/// <summary>
	/// Recalculates the block that affect action points income.
	/// </summary>
	public void RecalculateGdpFromBlock()
	{
		// Because RecalculateBlock returns its input, this copies the current modifier into the
		// bonus field.
		blockMaintenaceBlockIntegrationBonus = RecalculateBlock(BlockMaintenanceActionPointsModifier);
	}

	public float RecalculateBlock(float modifier)
	{
		return modifier;
	}
}
