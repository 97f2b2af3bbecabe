/*
 * Tracks one player's participation in a GlobalFunding pool: how often they contributed, a
 * cooldown in days between contributions, and a final position. Fund charges money and action
 * points and raises both the funder's count and the pool's count, and NextDay counts the cooldown
 * down. Save and load use four integers under keys built from SerializationPrefix and an index, so
 * the prefix must be the same for both calls.
 */
using System.Runtime.Serialization;
using UnityEngine;

public class Funder : ICustomSerializable
{
    private const string FUNDER_ID = "FUNDER_ID_{0}_{1}";
    private const string TIMES_FUNDED = "TIMES_FUNDED_{0}_{1}";
    private const string FINAL_POSITION = "FINAL_POSITION_{0}_{1}";
    private const string COOLDOWN = "COOLDOWN_{0}_{1}";

    /// <summary>
    /// The ID is kept next to the reference because only PlayerId is written when saving.
    /// </summary>
    public Funder(GlobalPlayer player, GlobalFunding funding)
    {
        Player = player;
        PlayerId = player.ID;
        Funding = funding;
        TimesFunded = 0;
    }

    public Funder()
    {

    }

    public GlobalPlayer Player { get; set; }
    public int PlayerId { get; set; }
    public GlobalFunding Funding { get; set; }
    public int TimesFunded { get; private set; }
    public int MoneyCost { get { return Funding.FundingMoneyCost; } }
    public string SerializationPrefix { get; set; }
    public int ActionPointsCost { get { return Funding.FundingActionPointsCost; } }
    public int FinalPosition { get; set; }
    public GlobalFunding.FundingRewards Rewards { get; set; }
    public int CurrentCooldown { get; private set; }

    /// <summary>
    /// Share of all pool contributions made by this funder. For example, 3 of 12 gives 0.25; an
    /// empty pool returns 0 rather than dividing by zero.
    /// </summary>
    public float ParticipationPercentage
    {
        get
        {
            if (Funding.GlobalFunds != 0)
            {
                return (float)TimesFunded / (float)Funding.GlobalFunds;
            }

            return 0;
        }
    }

    /// <summary>
    /// Returns true while the cooldown is still running after this day's decrement. A cooldown of 1
    /// becomes 0 and returns false, and the value is held at zero from then on.
    /// </summary>
    public bool NextDay()
    {
        CurrentCooldown--;
        if (CurrentCooldown <= 0)
        {
            CurrentCooldown = 0;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Succeeds only off cooldown and when CanPlayerAfford passes; a success restarts the cooldown
    /// from the pool's FundingCooldown.
    /// </summary>
    public bool Fund()
    {
        if (!IsOnCooldown() && CanPlayerAfford())
        {
            Player.Economy.Money.ParameterValue -= MoneyCost;
            Player.ActionPoints.ParameterValue -= ActionPointsCost;
            TimesFunded++;
            Funding.GlobalFunds++;
            CurrentCooldown = Funding.FundingCooldown;
            return true;
        }

        return false;
    }

    public bool IsOnCooldown()
    {
        return CurrentCooldown > 0;
    }

    public bool CanPlayerAfford()
    {
        bool actionPointsCheck = Player.ActionPoints.ParameterValue >= ActionPointsCost;
        return actionPointsCheck;
    }

    /// <summary>
    /// With prefix A and index 2, the first key read is FUNDER_ID_A_2. Only PlayerId is restored,
    /// not the Player or Funding references.
    /// </summary>
    public void DeserializeMe(int index, SerializationInfo info)
    {
        string suffix = index.ToString();

        PlayerId = info.GetInt32(string.Format(FUNDER_ID, SerializationPrefix, suffix));
        TimesFunded = info.GetInt32(string.Format(TIMES_FUNDED, SerializationPrefix, suffix));
        FinalPosition = info.GetInt32(string.Format(FINAL_POSITION, SerializationPrefix, suffix));
        CurrentCooldown = info.GetInt32(string.Format(COOLDOWN, SerializationPrefix, suffix));
    }

    public void SerializeMe(int index, SerializationInfo info)
    {
        string suffix = index.ToString();

        info.AddValue(string.Format(FUNDER_ID, SerializationPrefix, suffix), PlayerId);
        info.AddValue(string.Format(TIMES_FUNDED, SerializationPrefix, suffix), TimesFunded);
        info.AddValue(string.Format(FINAL_POSITION, SerializationPrefix, suffix), FinalPosition);
        info.AddValue(string.Format(COOLDOWN, SerializationPrefix, suffix), CurrentCooldown);
    }
}
