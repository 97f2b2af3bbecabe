using System;
using UnityEngine;

/// <summary>
/// Achievement for reaching given level of war loses (war exhaustion)
/// </summary>
[Serializable]
public class AchievementWarLosesLevel : AchievementBase
{
    [SerializeField]
    private float warLosesLevel = 0f;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (player != null && player.WarExhaustion != null && player.WarExhaustion.ParameterValue >= warLosesLevel)
        {
            Unlock(manager);
        }
    }
}
