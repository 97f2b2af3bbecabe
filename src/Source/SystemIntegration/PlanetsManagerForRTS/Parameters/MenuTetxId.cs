/// <summary>
/// Lines of the action points tooltip (the types of UpperMenuActionPoints.IconTypes).
/// </summary>
public enum MenuTetxId
{
	/// <summary>
	/// Each member takes the number of its icon type, so casting a value either way between the two
	/// enums keeps the same line.
	/// </summary>
	MT_PROVINCE_SCORE = (int)UpperMenuActionPoints.IconTypes.provincesAp,
	MT_INDUSTRY_LEVEL_INCOME = (int)UpperMenuActionPoints.IconTypes.additionalActionPointsFromIndustry,
	MT_POPULATION = (int)UpperMenuActionPoints.IconTypes.actionPointsFromPopulation,
	MT_PROJECT_COST = (int)UpperMenuActionPoints.IconTypes.projectAp,
	MT_STOCK_COST = (int)UpperMenuActionPoints.IconTypes.stockExchangeAp,
	MT_BLOCK_MAINTENADE_COST = (int)UpperMenuActionPoints.IconTypes.blockCost,
	MT_BASIC_AP_INCOME = (int)UpperMenuActionPoints.IconTypes.baseAp
}
