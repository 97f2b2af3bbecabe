/*
 * Makes an AI country pay down its debt every handlerInterval days, one capped installment at a
 * time, while it keeps a cash reserve tied to its GDP. The installment is a share of monthly
 * income, or a share of GDP when income is zero or negative. GetAvailableFunds then limits that
 * amount to the money held above the reserve. Initialize caches the timer and economy objects that
 * HandleAction reads.
 */
using UnityEngine;

public class DebtHandler : ActionHandler {

	/// <summary>
	/// Fraction of GDP kept as cash that debt payments never touch.
	/// </summary>
	public float moneyGdpPercentageReserve = 0.1f;
	public int handlerInterval = 10;
	public float singleInstallmentGPDPercentage = 0.2f;
    public float singleInstallmentIncomePercentage = 0.2f;
    protected Timer GameTimer{ get; set; }
    protected GlobalPlayerEconomy PlayerEconomy{ get; set; }
    protected PlayerGDP CurrentGDP{ get; set; }
    protected PlayerDebt CurrentDebt{ get; set; }
	protected int HandlerInterval { get { return handlerInterval; } }
	protected float MoneyGdpPercentageReserve { get { return moneyGdpPercentageReserve; } }
	protected bool ShouldHandle {
		get {
			return GameTimer.IsIntervalueHit (HandlerInterval) == true;
		}
	}

	public DebtHandler ()
	{
		handlerName = "Debt handler";
		HandlerType = ActionHandler.Type.DebtHandler;
	}

	public override void Initialize (AIPlayer aiPlayer)
	{
		SetAIPlayer (aiPlayer);
		// Without a GlobalManager or player, the cached objects stay null, yet HandleAction
		// expects them to be set.
		if (GlobalManager.Instance != null && CurrentPlayer != null) {
			GameTimer = GlobalManager.Instance.timer;
			PlayerEconomy = CurrentPlayer.Economy;
			CurrentGDP = CurrentPlayer.Economy.GDP;
			CurrentDebt = CurrentPlayer.Economy.Debt;
		}
	}

	public override void HandleAction ()
	{
		if (ShouldHandle) {
			int debtSize = CurrentDebt.ParameterValue;
			// Nothing is paid while the debt is zero.
			if (debtSize > 0) {
                int incomeToExpensesRatio = CurrentPlayer.Economy.Money.GetTotalMonthyIncome();
                int singleInstallment;
                // For example, with income 500 the installment is floor(500 × 0.2) = 100; with
                // income -50 and GDP 1000, it is floor(1000 × 0.2) = 200.
                if (incomeToExpensesRatio <= 0)
                {
                    singleInstallment = Mathf.FloorToInt(CurrentGDP.ParameterValue * singleInstallmentGPDPercentage);
                }
                else
                {
                    singleInstallment = Mathf.FloorToInt(incomeToExpensesRatio * singleInstallmentIncomePercentage);
                }
				int availableFunds = GetAvailableFunds (singleInstallment);
				CurrentDebt.PayDebt (availableFunds);
			}
				
		}
	}

	public override ActionHandler GetCopyFor (AIPlayer aiPlayer)
	{
		GameObject result = new GameObject ();
		DebtHandler copy = result.AddComponent<DebtHandler> ();
		copy.moneyGdpPercentageReserve = moneyGdpPercentageReserve;
		copy.handlerInterval = handlerInterval;
		copy.singleInstallmentGPDPercentage = singleInstallmentGPDPercentage;
		copy.singleInstallmentIncomePercentage = singleInstallmentIncomePercentage;
		copy.Initialize (aiPlayer);
		return copy;
	}

	/// <summary>
	/// Pays only money above the GDP reserve, capped by the installment. For example, GDP 1000
	/// gives a reserve of 100; with money 350, 250 is free and an installment of 100 pays 100; with
	/// money 80, nothing is paid.
	/// </summary>
	private int GetAvailableFunds (int singleInstallment)
	{
		/*getting amount of money represented by reserved proportion of aiplayer's GDP*/
		int gdpReserve = Mathf.FloorToInt (CurrentGDP.ParameterValue * MoneyGdpPercentageReserve);
		int availableFunds = PlayerEconomy.Money.ParameterValue;
		int result = 0;
		/* How much money can currently aiplayer spend on paying its debts?*/
		if (availableFunds > gdpReserve) {
			result = availableFunds - gdpReserve;
		}
		result = Mathf.Clamp (result, 0, singleInstallment);
		return result;
	}
}
