using System;
using UnityEngine;

/// <summary>
/// Achievement for given number of integrators active at the same time in player's block
/// </summary>
[Serializable]
public class AchievementActiveBlockIntegrators : AchievementBase
{
    [SerializeField]
    private int activeIntegrators = 1;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (player == null)
        {
            return;
        }

        Block block = player.MemberOfBlock;
        if (block != null && block.GetActiveIntegrators().Count >= activeIntegrators)
        {
            Unlock(manager);
        }
    }
}
