using System;
using UnityEngine;

/// <summary>
/// Achievement for leading a block with given number of countries
/// </summary>
[Serializable]
public class AchievementCreateBlock : AchievementBase
{
    [SerializeField]
    private int countriesInBlock = 2;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (player == null)
        {
            return;
        }

        Block block = player.MemberOfBlock;
        if (block != null && block.Leader == player && block.PlayersInBlock.Count >= countriesInBlock)
        {
            Unlock(manager);
        }
    }
}
