using System;
using UnityEngine;

/// <summary>
/// Achievement for given number of member slots in player's stock exchange
/// </summary>
[Serializable]
public class AchievementStockExchangeSlots : AchievementBase
{
    [SerializeField]
    private int memberSlots = 1;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (player != null && player.Economy != null && player.Economy.StockExchange != null
            && player.Economy.StockExchange.MemberSlotsAmount >= memberSlots)
        {
            Unlock(manager);
        }
    }
}
