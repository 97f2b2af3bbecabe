// Politics: VotingRules with the three political systems, riots, separatism.
using System.Collections.Generic;
using UnityEngine;
using Realpolitiks.Separatism;

namespace Host
{
    public static partial class World
    {
        static VotingRules Voting()
        {
            var voting = Manager<VotingRules>();
            // Curves over the political parameters (0..1): additive bonuses at 0, multipliers at 1.
            voting.economyControlToGdbBonus = Flat(0f);
            voting.economyControlToMinTaxes = Flat(0.05f);
            voting.economyControlToMaxTaxes = Flat(0.6f);
            voting.economyControlToDebtBonus = Flat(1f);
            voting.economyControlToProjectCost = Flat(1f);
            voting.controlToUnheappy = Flat(0f);
            voting.militarismToArmyMaintenceBonus = Flat(1f);
            voting.militarismToArmyLimitMod = Flat(1f);
            voting.politicSystems = new List<PoliticSystem>
            {
                new PoliticSystem { id = "SYS_DEMOCRACY", type = PoliticSystem.Type.Democracy, localzationKey = "SYS_DEMOCRACY", icon = Views.BlankSprite, votingFrequency = 48 },
                new PoliticSystem { id = "SYS_AUTORITARISM", type = PoliticSystem.Type.Autoritarism, localzationKey = "SYS_AUTORITARISM", icon = Views.BlankSprite, votingFrequency = 72 },
                new PoliticSystem { id = "SYS_TOTALITARIM", type = PoliticSystem.Type.Totalitarim, localzationKey = "SYS_TOTALITARIM", icon = Views.BlankSprite, votingFrequency = 120 },
            };
            return voting;
        }

        static RiotManager Riots()
        {
            var riots = Manager<RiotManager>();
            riots.timeBetweenRiotCheck = 30;
            riots.unhappyLevelToTryRiot = 0.5f;
            riots.modifierForRandomization = 0.1f;
            riots.unhappyToRiotersRatio = Line(0f, 0f, 1f, 0.5f);
            riots.cooldownAfterRiots = 180;
            riots.unitsForRebels = new List<string> { "UNIT_INFANTRY" };
            riots.rebelUnitsAmount = new List<int> { 100 };
            return riots;
        }

        static SeparatismManager Separatism()
        {
            return Manager<SeparatismManager>();
        }
    }
}
