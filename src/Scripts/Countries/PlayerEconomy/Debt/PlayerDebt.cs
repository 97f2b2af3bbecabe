/*
 * Tracks a player's debt as an integer parameter, together with two float multipliers for interest
 * and debt limit that are saved alongside the base data and copied from a player definition on
 * load. The monthly cost multiplies the debt by the world's monthly interest, the interest
 * multiplier and the voting debt bonus for the owner's clamped economy control. Paying moves money
 * out of the owner's Money parameter and reduces the debt by the same amount. Voting and
 * GlobalEconomy are assigned only in the first constructor, and only when GlobalManager.Instance
 * exists; GetMonthlyCosts reads both.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class PlayerDebt : IntParameter
{
    private const string DEBT_INTREST_MOD = "DEBT_INTREST_MOD";
    private const string DEBT_LIMIT_MOD = "DEBT_LIMIT_MOD";

    private float debtIntrestMod = 1;
    private float debtLimitMod = 1;

    public enum DebtModificators
    {
        EconomicControl
    }

    #region Properties
    public PlayerDebt(ParameterProvider.ParameterMappingType mappingType, GlobalPlayer owner)
        : base(mappingType, owner)
    {
        if (GlobalManager.Instance != null)
        {
            Voting = GlobalManager.Instance.voting;
            GlobalEconomy = GlobalManager.Instance.economy;
        }
    }

    public PlayerDebt(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        // Reads the two multipliers under the keys GetObjectData writes them with.
        DebtIntrestMod = info.GetSingle(DEBT_INTREST_MOD);
        DebtLimitMod = info.GetSingle(DEBT_LIMIT_MOD);
    }

    public float DebtIntrestMod
    {
        get { return debtIntrestMod; }
        set { debtIntrestMod = value; }
    }

    public float DebtLimitMod
    {
        get { return debtLimitMod; }
        set { debtLimitMod = value; }
    }

    private GlobalPlayerEconomy PlayerEconomy
    {
        get { return Owner.Economy; }
    }

    private VotingRules Voting { get; set; }

    private WorldEconomy GlobalEconomy { get; set; }

    #endregion

    #region Initialization

    public override Type ModifierTypes
    {
        get { return typeof(DebtModificators); }
    }

    #endregion

    #region Saving

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);

        info.AddValue(DEBT_INTREST_MOD, DebtIntrestMod);
        info.AddValue(DEBT_LIMIT_MOD, DebtLimitMod);
    }

    #endregion

    public override void LoadValues(GlobalPlayerDefinition playerSource)
    {
        base.LoadValues(playerSource);

        PlayerDebt debt = playerSource.Debt;

        this.ParameterValue = debt.ParameterValue;
        this.DebtIntrestMod = debt.DebtIntrestMod;
        this.DebtLimitMod = debt.DebtLimitMod;
    }

    public int GetMaximumPay()
    {
        // The largest payment PayDebt would accept; for example, money 500 and debt 800 gives 500.
        int maxPay = Mathf.Min(PlayerEconomy.Money.ParameterValue, ParameterValue);
        return maxPay;
    }

    public int GetMonthlyCosts()
    {
        // Rounds up, so any fractional cost counts as a whole unit: debt 1000 at interest 0.01,
        // multiplier 1 and bonus 1.05 gives 10.5, charged as 11.
        return Mathf.CeilToInt((float)((float)ParameterValue * (GlobalEconomy.debtMonthIntres * DebtIntrestMod * Voting.GetDebtBonus(Owner.EconomyControl.ParameterValueClamped))));
    }

    public void PayDebt(int value)
    {
        // Rejects the whole payment, changing nothing, when either the owner's money or the debt
        // is smaller than the amount.
        if (PlayerEconomy.Money.ParameterValue < value || ParameterValue < value)
        {
            return;
        }

        this.ParameterValue -= value;
        PlayerEconomy.Money.ParameterValue -= value;

        SoundsManager soundMan = GlobalManager.Instance.SoundManager;
        // The sound plays only for the human player, and only when a sound manager exists.
        if (Owner.IsHumanPlayer && soundMan != null)
        {
            soundMan.PlaySound(soundMan.MoneyTakeSound);
        }
    }
}
