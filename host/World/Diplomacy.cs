// Diplomacy and economy abroad: relations, blocs, UN resolutions, global funding, stock exchange,
// and the diplomatic programs and spy operations (their effects, costs and chances).
using System.Collections.Generic;
using UnityEngine;
using GameProgram = global::Program;
using ProgramType = global::Program.ProgramType;

namespace Host
{
    public static partial class World
    {
        static RelationManager Relations()
        {
            var relations = Manager<RelationManager>();
            RelationRules(relations);
            return relations;
        }

        // Blocs: a country joins with relations of 75 (the base is 50) and an army a fiftieth of its army limit;
        // a bloc takes up to three members; one integrator (a common market) for its leader.
        static BlockManager Blocks()
        {
            var blocks = Manager<BlockManager>();
            blocks.blockIcon = Views.BlankSprite;
            blocks.jointToNeededRelation = 75f;
            blocks.creationMonyCost = 100;
            blocks.creationAPtCost = 10;
            blocks.maintenceMoneyPercentGPD = 0.01f;
            blocks.maintenceAPtCost = 1;
            blocks.leaderMilitaryComparsion = 0.02f;
            blocks.militaryRequirementModifier = 0.01f;
            blocks.itegratorInplementationDuration = 30;
            blocks.cooldownAfterIntegratorEnd = 30;
            blocks.cooldownAfterBlockJoiningNewCountry = 30;
            blocks.Set("cooldownAfterInvitationFailure", 30);
            blocks.chanceToLeaveBlock = Line(-1f, 1f, 0f, 0f);
            blocks.addToBlockSuccessProbability = Flat(50f);
            blocks.addToBlockDistanceProbability = Flat(0f);
            blocks.addToBlockMembersCountProbability = new AnimationCurve(new Keyframe(1f, 50f), new Keyframe(2f, 50f), new Keyframe(3f, -100f));
            blocks.addToMemberWarStateProbability = Flat(0f);
            blocks.integrators = new List<BlockIntergrator>
            {
                new BlockIntergrator
                {
                    id = "INT_MARKET", nameKey = "INT_MARKET", descriptionKey = "INT_MARKET_DESC", icon = Views.BlankTexture, spriteIcon = Views.BlankSprite,
                    addedMinimalBlockRelation = 5f,
                    effectsForLeader = new List<EffectValue> { Effect(ParameterProvider.ParameterMappingType.PLAYER_MONEY, "ParameterValue", 10f, EffectValue.EffBehaviour.applyOnce) },
                },
            };
            return blocks;
        }

        // The diplomatic programs and spy operations: what the editor set on each (the rest keep ProgramOf's plain values).
        static T Diplomatic<T>(T program) where T : GameProgram
        {
            var relation = ParameterProvider.ParameterMappingType.PLAYER_RELATION;
            switch (program.Type)
            {
                case ProgramType.diplRelationAdd:
                    program.Effects.Add(Effect(relation, PlayerRelation.ADD_RELATION_EFFECT, 30f, EffectValue.EffBehaviour.applyOnce, target: EffectValue.TargetIdSource.SelectedCountry));
                    break;
                case ProgramType.afterSpyFailRelation:
                case ProgramType.afterLeaveBlock:
                    Hidden(program, 0).Effects.Add(Effect(relation, PlayerRelation.ADD_RELATION_EFFECT, -10f, EffectValue.EffBehaviour.applyOnce));
                    break;
                case ProgramType.stockExchangeMemberProgram:
                    Hidden(program, 0).Set("stayForever", true).Effects.Add(Effect(relation, PlayerRelation.ADD_RELATION_EFFECT, 5f, EffectValue.EffBehaviour.resetOnEnd));
                    break;
                case ProgramType.issueEmbargoProgram:
                    Hidden(program, 0).Set("stayForever", true).Effects.Add(Effect(relation, PlayerRelation.ADD_RELATION_EFFECT, -10f, EffectValue.EffBehaviour.resetOnEnd));
                    break;
                // Spy operations: creating dissent always works, breaking an army's morale never does,
                // making a core province fails one time in ten (never in a province of the spy's culture).
                case ProgramType.spyCreateDissent:
                    program.Set("chanceToFail", 0).Effects.Add(Effect(ParameterProvider.ParameterMappingType.PLAYER_UNHAPPY, "AddDissentToCountry", 0.1f, EffectValue.EffBehaviour.applyOnce, target: EffectValue.TargetIdSource.SelectedCountry));
                    break;
                // Supporting a country's rioters always works, in 5 days: the player then leads them, with half their army again.
                case ProgramType.spySupportRiot:
                    var support = Effect(ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, PlayerCustomSettings.SPY_SUPPORT_RIOT, 0.5f, EffectValue.EffBehaviour.applyOnce);
                    support.ToOtherPlayer = true;
                    program.Set("chanceToFail", 0).Set("inplementationTime", 5).Effects.Add(support);
                    break;
                case ProgramType.spyLoseArmyMorale:
                    program.Set("chanceToFail", 100).Set("loseRelationAfterFail", -15f).Set("badBoyAfterFail", 5);
                    break;
                case ProgramType.spyMakeCoreProvince:
                    program.Set("chanceToFail", 10).Set("loseRelationAfterFail", -10f).Set("badBoyAfterFail", 5)
                        .Effects.Add(Effect(ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, "AddProvinceToCoreBySpy", 1f, EffectValue.EffBehaviour.applyOnce, target: EffectValue.TargetIdSource.SelectedProvince));
                    break;
            }
            return program;
        }

        static T Hidden<T>(T program, int days) where T : GameProgram
        {
            return program.Set("isHiden", true).Set("showPopupWhenActivate", false).Set("inplementationTime", days)
                .Set("inplementationMoney", 0).Set("inplementationAP", 0).Set("coldownTime", 0);
        }

        // The United Nations: the three countries sit in it (the top three economies), a proposal costs
        // 100 and 5 AP and is voted on for 10 days; a member supports it with 10 points.
        static ResolutionsManager ResolutionsManager()
        {
            var resolutions = Manager<ResolutionsManager>();
            Part<UnitedNationsLocalization>(resolutions, "localization");
            resolutions.Set("membersAmount", 3).Set("cadenceDuration", 365).Set("daysBetweenAiPropositions", 45)
                .Set("aiProposeProbabilityBySupport", Flat(1f)).Set("votingTime", 10).Set("votingTimeTutorial", 10)
                .Set("pointsToAcceptProposition", 10f).Set("cooldownTimeAfterProposition", 10)
                .Set("propositionCost", 100).Set("propositionActionPointsCost", 5)
                .Set("lobbyCostPerPlayer", 50).Set("lobbyApCostPerPlayer", 5).Set("lobbyCooldown", 30).Set("lobbyAdditionalPoints", 10f).Set("lobbySuccessProbability", 1f);
            resolutions.Set("availableResolutions", new List<ResolutionDefinition>
            {
                // A world science fund: every member supports it; it starts the science funding and lasts 60 days.
                Resolution("RES_SCIENCE_FUND", 10f, 0f, StartFunding("FUND_SCIENCE", true)).Set("hasDuration", true).Set("duration", 60),
                // Disarming a country the proposer picks on the map: no member backs it but the proposer.
                Resolution("RES_DISARM", 0f, 0f, ScriptableObject.CreateInstance<DemilitarizationEffect>())
                    .Set("targetSelectedByPlayer", true).Set("hasTargetLimit", true).Set("targetLimit", 1),
                // Aid for the poor: what the AI proposes; it passes when a second member votes for it.
                Resolution("RES_AID", 0f, 1f, StartFunding("FUND_AID", false)),
            });
            return resolutions;
        }

        static ResolutionDefinition Resolution(string id, float support, float aiProposes, ResolutionEffect effect)
        {
            var rating = ScriptableObject.CreateInstance<ResolutionRating>();
            rating.name = id + "_RATING";
            foreach (var system in rating.supportAsSystem) system.Value = support;
            return new ResolutionDefinition().Set("resolutionId", id).Set("resolutionNameKey", id).Set("resolutionTextKey", id + "_DESC")
                .Set("rating", rating).Set("requiredSupport", 50f)
                .Set("proposeProbability", new ResolutionProposeProbability { proposeProbability = aiProposes, cancelProbability = 0f })
                .Set("effects", new List<ResolutionEffect> { effect })
                .Set("effectsToDisplay", new List<ResolutionEffectToDisplay> { new ResolutionEffectToDisplay { Icon = Views.BlankSprite, EffectNameKey = id + "_EFFECT" } });
        }

        static StartFundingEffect StartFunding(string funding, bool showWindow)
        {
            var effect = ScriptableObject.CreateInstance<StartFundingEffect>();
            effect.FundingId = funding;
            effect.ShowEventWindow = showWindow;
            return effect;
        }

        // Global fundings: a country pays 50 and 2 AP to fund (again 10 days later); after 30 days the three
        // biggest funders get 200, 100 and 50 (held for 90 days).
        static GlobalFundingManager Funding()
        {
            var manager = Manager<GlobalFundingManager>();
            manager.Set("fundingDefinitionList", new List<GlobalFunding> { Fund("FUND_SCIENCE"), Fund("FUND_AID") });
            return manager;
        }

        static GlobalFunding Fund(string id)
        {
            var rewards = new List<GlobalFunding.FundingRewards>();
            foreach (var money in new[] { 200f, 100f, 50f })
                rewards.Add(new GlobalFunding.FundingRewards { EffectsList = { Effect(ParameterProvider.ParameterMappingType.PLAYER_MONEY, "ParameterValue", money, EffectValue.EffBehaviour.applyOnce) } });
            return new GlobalFunding().Set("uniqueId", id).Set("iconSprite", Views.BlankSprite).Set("imageTexture", Views.BlankTexture)
                .Set("fundingNameKey", id).Set("fundingTextKey", id + "_DESC").Set("confirmButtonTextKey", "FUND_CONFIRM")
                .Set("fundingMoneyCost", 50).Set("fundingActionPointsCost", 2).Set("fundingCooldown", 10).Set("fundingDuration", 30).Set("effectsDuration", 90)
                .Set("rewardEffects", rewards);
        }

        static StockExchangeManager StockExchange()
        {
            var stock = Manager<StockExchangeManager>();
            stock.Set("calculationInterval", 30).Set("baseMemberSlots", 2).Set("attractionMultiplier", 1f)
                .Set("implementationAPCost", 10).Set("implementationMoneyCost", 200).Set("addMemberApCost", 2).Set("cooldownAfterMemberRemoval", 30)
                .Set("gdpParticipationToMoney", 0.01f).Set("gdpPercentageToScore", 0.01f).Set("incomePercentageForMember", 0.1f)
                .Set("actionPointsCosts", 1).Set("numberOfMemberUpgrades", 2).Set("actionPointsToUpgradeMember", 2)
                // A country is drawn to an exchange only by friendly relations (70 of 100; an AI exchange invites no one it is merely at peace with).
                .Set("pointsForDistanceBetweenCapital", Line(0f, 1f, 1f, 0f)).Set("pointsForRelations", Line(70f, 0f, 100f, 1f)).Set("pointsForSameCivilization", 0f)
                .Set("economicFreedomIncomeModifier", Flat(1f)).Set("personalFreedomIncomeModifier", Flat(1f))
                .Set("_spyDisableStockExchangeProbability", Flat(0.1f)).Set("_spyDisableStockExchangeProbabilityVsPlayer", Flat(0.1f))
                .Set("programToStartAfterEmbargo", global::Program.ProgramType.issueEmbargoProgram)
                .Set("programToStartAfterAddingMember", global::Program.ProgramType.stockExchangeMemberProgram)
                .Set("stockExchangeLimitForAI", 1);
            return stock;
        }
    }
}
