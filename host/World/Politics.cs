// Politics: VotingRules with the three political systems, riots, separatism, and the rules of the
// relations between countries.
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
            // Each election moves a parameter by up to 2 towards its target (no modifiers: a target of 0).
            voting.maxParemetersChange = 2;
            // A democracy (parameters' sum under 20) may not be changed at the polls; an authoritarian system
            // may revoke one parameter's result, a totalitarian one the whole election.
            voting.politicSystems = new List<PoliticSystem>
            {
                PoliticalSystem("SYS_DEMOCRACY", PoliticSystem.Type.Democracy, 0, 48, PoliticSystem.ElectionInfluence.NoInfluence, 1f, 0f),
                PoliticalSystem("SYS_AUTORITARISM", PoliticSystem.Type.Autoritarism, 20, 72, PoliticSystem.ElectionInfluence.BanParameter, 0.8f, 0.05f),
                PoliticalSystem("SYS_TOTALITARIM", PoliticSystem.Type.Totalitarim, 40, 120, PoliticSystem.ElectionInfluence.BanElection, 0.6f, 0.1f),
            };
            // Ignoring the voters: unrest in every province for three months, fading day by day.
            voting.politicSystems[PoliticSystem.AUTORITARISM_INDEX].useIgnoreParameterEvent = true;
            // Revoking a whole election gives twice the unhappiness of revoking one parameter, 0.2
            // against 0.1.
            voting.politicSystems[PoliticSystem.AUTORITARISM_INDEX].afterIgnoreParameter = IgnoredVotersEvent("EVT_IGNORED_PARAMETER", 0.1f);
            voting.politicSystems[PoliticSystem.TOTALITARISM_INDEX].useIgnoreVotingEvent = true;
            voting.politicSystems[PoliticSystem.TOTALITARISM_INDEX].afterIgnoreVoting = IgnoredVotersEvent("EVT_IGNORED_VOTING", 0.2f);
            voting.votingResultKey = "VOTING";
            voting.votingSimulationKey = "VOTING_SIMULATION";
            voting.electionChangeKey = "ELECTION_CHANGES";
            voting.incomingElectionChangeKey = "INCOMING_ELECTION_CHANGES";
            return voting;
        }

        static PoliticSystem PoliticalSystem(string id, PoliticSystem.Type type, int minLevel, int votingFrequency,
            PoliticSystem.ElectionInfluence influence, float possibleDeficit, float dissent)
        {
            return new PoliticSystem
            {
                id = id, type = type, localzationKey = id, systemSpecficDescriptionOnChangeKey = id + "_DESC", icon = Views.BlankSprite,
                minPolSystemLevel = minLevel, votingFrequency = votingFrequency, electionInfluence = influence,
                possibleDeficitModifier = possibleDeficit, populationDissent = dissent,
                democraciesRelationModifier = type == PoliticSystem.Type.Democracy ? 0f : -10f,
                afterIgnoreVoting = new WorldEvent(), afterIgnoreParameter = new WorldEvent(),
            };
        }

        static WorldEvent IgnoredVotersEvent(string id, float unhappy)
        {
            var option = new WorldEventOption { localzationKey = "EVT_OK", interialText = "EVT_OK", durationTime = 90 };
            // Value and CurrentValue start equal, so the unrest begins at full strength and
            // neutralize takes it down over the option's 90 days.
            var unrest = new EffectValue { ParameterMapping = ParameterProvider.ParameterMappingType.PLAYER_UNHAPPY, ParameterToModify = "AdditionalUnhappy",
                Value = unhappy, CurrentValue = unhappy, Behaviour = EffectValue.EffBehaviour.neutralize };
            option.effects.Add(unrest);
            var evt = new WorldEvent { id = id, localzationKey = id, localzationKeyText = id + "_DESC", canBeOnlyTriggered = true,
                graphic = Views.BlankTexture, eventIcon = Views.BlankTexture, eventSprite = Views.BlankSprite };
            evt.options.Add(option);
            return evt;
        }

        static RiotManager Riots()
        {
            var riots = Manager<RiotManager>();
            // Every 90 days a province at least half unhappy riots with a chance of its unhappiness.
            riots.timeBetweenRiotCheck = 90;
            riots.unhappyLevelToTryRiot = 0.5f;
            riots.modifierForRandomization = 1f;
            // Rioters grow with unhappiness: half unhappy gives 0.25 and fully unhappy gives 0.5.
            riots.unhappyToRiotersRatio = Line(0f, 0f, 1f, 0.5f);
            // A province that has rioted waits 180 days before it can riot again.
            riots.cooldownAfterRiots = 180;
            riots.unitsForRebels = new List<string> { "UNIT_INFANTRY" };
            // One amount for the one unit id. The two lists are kept the same length.
            riots.rebelUnitsAmount = new List<int> { 100 };
            // Set by name because the fields are private. Each key is built from the field name,
            // for example "RIOT_whatAfterWinEvent" and "RIOT_whatAfterWinEvent_DESC".
            foreach (var field in new[] { "whatAfterWinEvent", "whatAfterWinEventBlockLeader", "whatAfterLoseEvent", "whatAfterLoseEventBlockLeader", "whatAfterWinAsSupportedRiot" })
                riots.Set(field, new RiotManager.CustomEventSettings { TitleKey = "RIOT_" + field, TextKey = "RIOT_" + field + "_DESC", ButtonKey = "EVT_OK", Duration = 30 });
            return riots;
        }

        /// <summary>Separatism in a province of a culture its owner does not accept: calm, unrest, revolt,
        /// a month each; calming down costs by the province's GDP, a culture conversion takes 10 days.</summary>
        static SeparatismManager Separatism()
        {
            var separatism = Manager<SeparatismManager>();
            // Levels in rising order: anxiety 0, 0.1 and 0.2, with base costs of 0, 10 and 20
            // money.
            separatism.Set("separatismLevelsList", new List<SeparatismLevel>
            {
                SeparatismLevel("SEP_CALM", Color.green, 0f, 0),
                SeparatismLevel("SEP_UNREST", Color.yellow, 0.1f, 10),
                SeparatismLevel("SEP_REVOLT", Color.red, 0.2f, 20),
            });
            separatism.Set("startConversionPopupKey", "SEP_CONVERT").Set("startConversionDifferentCulturePopupKey", "SEP_CONVERT_CIV")
                .Set("refuseConversionPopupKey", "SEP_CONVERT_STOP").Set("completeConversionPopupKey", "SEP_CONVERTED")
                .Set("moneyCostPerProvinceGDP", 0.1f).Set("moneyCostPerProvincePopulation", 0f)
                .Set("actionPointsCostPerProvinceGDP", 0.03f).Set("actionPointsCostPerProvincePopulation", 0.03f)
                .Set("conversionTimeLenght", 10).Set("dissentInProvinceDuringConverion", 0.05f);
            return separatism;
        }

        static SeparatismLevel SeparatismLevel(string id, Color color, float anxiety, int baseMoney)
        {
            // The cost grows with GDP and reaches a multiplier of 1 at GDP 1000, so GDP 500 gives
            // 0.5. Population and score add nothing.
            var costs = new ProvinceSeparatismCosts().Set("baseMoneyValue", baseMoney).Set("gdpModifier", Line(0f, 0f, 1000f, 1f))
                .Set("populationModifier", Flat(0f)).Set("scoreModifier", Flat(0f));
            return new SeparatismLevel().Set("id", id).Set("localizationKey", id).Set("time", 30).Set("mapColor", color)
                .Set("provinceAnxietyModifier", anxiety).Set("costs", costs).Set("eventsSettings", new SeparatismEventSetting());
        }

        /// <summary>The relations' rules (RelationManager's settings): same culture and civilization, wars,
        /// friends and enemies, and critical relations between two AI countries, which ask the player to take a side.</summary>
        static void RelationRules(RelationManager relations)
        {
            relations.sameCulture = 10f;
            relations.sameCivilization = 5f;
            relations.provinceUnheappyCulture = 0.1f;
            relations.provinceUnheappyCivilization = 0.1f;
            relations.inWarRelation = -40f;
            relations.alianceInWarRelation = 10f;
            // Below 30 counts as enemies and above 70 as friends. Critical relations share the 30.
            relations.enemyRelationLevel = 30f;
            relations.friendRelationLevlel = 70f;
            relations.hightMilitarismLevel = 15;
            relations.hightMilitarismRelationMod = -10f;
            // 3650 days is ten years of 365 days between two critical events for the same pair.
            relations.Set("criticalRelationsLimit", 30f).Set("criticalRelationsEventProbability", Flat(1f))
                .Set("cooldownBetweenPairEvent", 3650);
            // Taking a side: better relations with the one, worse with the other, fading back day by day over three months.
            var side = new WorldEventOption { localzationKey = "EVT_CRITICAL_SIDE", interialText = "EVT_CRITICAL_SIDE", durationTime = 90 };
            // The effects go to the side taken and the secondary effects to the other, +20 against
            // -20.
            side.effects.Add(RelationEffect(20f));
            side.secondaryEffects.Add(RelationEffect(-20f));
            relations.CriticalRelationsOption = side;
            // 365 is the event's checkingDuration.
            relations.CriticalRelationsEvent = new WorldEvent { id = "EVT_CRITICAL", localzationKey = "EVT_CRITICAL", localzationKeyText = "EVT_CRITICAL_DESC",
                checkingDuration = 365, showRelations = true, graphic = Views.BlankTexture, eventIcon = Views.BlankTexture, eventSprite = Views.BlankSprite };
        }

        static EffectValue RelationEffect(float value)
        {
            return new EffectValue { ParameterMapping = ParameterProvider.ParameterMappingType.PLAYER_RELATION, ParameterToModify = PlayerRelation.ADD_RELATION_EFFECT,
                Value = value, CurrentValue = value, TargetByConditions = true, Behaviour = EffectValue.EffBehaviour.neutralize };
        }
    }
}
