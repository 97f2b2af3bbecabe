using System;
using UnityEngine;

/// <summary>
/// Achievement for changing political system from one to another. Checked when the human player's system changes.
/// </summary>
[Serializable]
public class AchievementChangeSystemFromTo : AchievementBase
{
    [SerializeField]
    private PoliticSystem.Type fromSystem = PoliticSystem.Type.Democracy;
    [SerializeField]
    private PoliticSystem.Type toSystem = PoliticSystem.Type.Totalitarim;

    [NonSerialized]
    private GlobalPlayer lastPlayer;
    [NonSerialized]
    private PoliticSystem.Type lastSystem;

    public override void CheckAchievement(GlobalPlayer player, AchievementsManager manager, GlobalManager globalManager)
    {
        if (player == null)
        {
            return;
        }

        PoliticSystem.Type currentSystem = player.CurrentPoliticalSystem;
        PoliticSystem.Type previousSystem = (lastPlayer == player) ? lastSystem : GetCrossedSystem(player, globalManager);

        lastPlayer = player;
        lastSystem = currentSystem;

        if (previousSystem == fromSystem && currentSystem == toSystem)
        {
            Unlock(manager);
        }
    }

    /// <summary>
    /// First change seen for this player: the system sum has just crossed the nearer border of the current system
    /// </summary>
    private PoliticSystem.Type GetCrossedSystem(GlobalPlayer player, GlobalManager globalManager)
    {
        if (player.CurrentPoliticalSystem != PoliticSystem.Type.Autoritarism)
        {
            return PoliticSystem.Type.Autoritarism;
        }

        VotingRules voting = globalManager.voting;
        int sum = player.PoliticSystemValue.ParameterValue;
        int lowerBorder = voting.GetPoliticSystem(PoliticSystem.Type.Autoritarism).minPolSystemLevel;
        int upperBorder = voting.GetPoliticSystem(PoliticSystem.Type.Totalitarim).minPolSystemLevel;

        return (sum - lowerBorder < upperBorder - sum) ? PoliticSystem.Type.Democracy : PoliticSystem.Type.Totalitarim;
    }
}
