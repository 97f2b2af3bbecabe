// Diplomacy and economy abroad: relations, blocs, UN resolutions, global funding, stock exchange.
using System.Collections.Generic;
using UnityEngine;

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

        static BlockManager Blocks()
        {
            return Manager<BlockManager>();
        }

        static ResolutionsManager ResolutionsManager()
        {
            var resolutions = Manager<ResolutionsManager>();
            Part<UnitedNationsLocalization>(resolutions, "localization");
            return resolutions;
        }

        static GlobalFundingManager Funding()
        {
            var manager = Manager<GlobalFundingManager>();
            var funding = new GlobalFunding().Set("uniqueId", "FUND_SCIENCE").Set("iconSprite", Views.BlankSprite).Set("imageTexture", Views.BlankTexture)
                .Set("fundingNameKey", "FUND_SCIENCE").Set("fundingTextKey", "FUND_SCIENCE_DESC").Set("confirmButtonTextKey", "FUND_CONFIRM")
                .Set("fundingMoneyCost", 50).Set("fundingActionPointsCost", 2).Set("fundingCooldown", 90).Set("fundingDuration", 60).Set("effectsDuration", 90)
                .Set("rewardEffects", new List<GlobalFunding.FundingRewards> { new GlobalFunding.FundingRewards(), new GlobalFunding.FundingRewards(), new GlobalFunding.FundingRewards() });
            manager.Set("fundingDefinitionList", new List<GlobalFunding> { funding });
            return manager;
        }

        static StockExchangeManager StockExchange()
        {
            var stock = Manager<StockExchangeManager>();
            stock.Set("calculationInterval", 30).Set("baseMemberSlots", 2).Set("attractionMultiplier", 1f)
                .Set("implementationAPCost", 10).Set("implementationMoneyCost", 200).Set("addMemberApCost", 2).Set("cooldownAfterMemberRemoval", 30)
                .Set("gdpParticipationToMoney", 0.01f).Set("gdpPercentageToScore", 0.01f).Set("incomePercentageForMember", 0.1f)
                .Set("actionPointsCosts", 1).Set("numberOfMemberUpgrades", 2).Set("actionPointsToUpgradeMember", 2)
                .Set("pointsForDistanceBetweenCapital", Line(0f, 1f, 1f, 0f)).Set("pointsForRelations", Line(-100f, 0f, 100f, 1f))
                .Set("economicFreedomIncomeModifier", Flat(1f)).Set("personalFreedomIncomeModifier", Flat(1f))
                .Set("_spyDisableStockExchangeProbability", Flat(0.1f)).Set("_spyDisableStockExchangeProbabilityVsPlayer", Flat(0.1f))
                .Set("programToStartAfterEmbargo", global::Program.ProgramType.issueEmbargoProgram)
                .Set("programToStartAfterAddingMember", global::Program.ProgramType.stockExchangeMemberProgram)
                .Set("stockExchangeLimitForAI", 1);
            return stock;
        }
    }
}
