// The scenario's template: GameData, the countries, and one template per manager it names
// (each built in the file of its area).
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class World
    {
        /// <summary>
        /// Besides the scenario itself, the achievements use this id to tie their date and win
        /// checks to this scenario.
        /// </summary>
        public const string ScenarioId = "SCN_2000";
        /// <summary>
        /// ProjectsAsset stores this path as the projects asset's save path.
        /// </summary>
        public const string ProjectsPath = "Projects/NationalProjects";

        static Scenario Scenario()
        {
            var scenario = Prefab<Scenario>("Scenario2000");
            scenario.id = ScenarioId;
            scenario.scenarioName = "2000";
            scenario.scenarioNameKey = ScenarioId;
            scenario.scenarioGraphic = Views.BlankSprite;
            scenario.startYear = 2000;
            scenario.startMonth = 1;
            scenario.startDay = 1;
            scenario.startingMoney = 1000;
            scenario.startingActionPoints = 50;
            scenario.gameData = Data();
            scenario.countries = Countries();
            // HistoricRelations receives the whole scenario, so it is called after gameData and
            // countries are set.
            HistoricRelations(scenario);
            // The chosen countries are a new copy of CountryIds, not that collection itself.
            scenario.Set("choosenCountries", new List<string>(CountryIds));
            // Both keys are at 1, so the score multiplier stays 1 along the whole timeline.
            scenario.Set("scoreTimelineMultiplier", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f)));
            scenario.Set("gameEndSettings", EndGame());
            scenario.projectsAsset = ProjectsAsset();

            // Each manager is built by its own helper and stored as its GameObject. Separatism is
            // stored as returned, and terrorism is wrapped in a one-element list.
            scenario.Set("aiManager", AI().gameObject)
                .Set("programProjectManger", Programs().gameObject)
                .Set("eventManager", Events().gameObject)
                .Set("relationManager", Relations().gameObject)
                .Set("blockManager", Blocks().gameObject)
                .Set("worldEconomy", Economy().gameObject)
                .Set("votingRules", Voting().gameObject)
                .Set("warManager", War().gameObject)
                .Set("riotManager", Riots().gameObject)
                .Set("terrorismManager", new List<GameObject> { Terrorism().gameObject })
                .Set("taskManager", Tasks().gameObject)
                .Set("stockExchange", StockExchange().gameObject)
                .Set("warheadsManager", Warheads().gameObject)
                .Set("environmentManagerPrefab", Environment().gameObject)
                .Set("separatism", Separatism())
                .Set("globalFundingManagerPrefab", Funding().gameObject)
                .Set("scoreRankingManagerPrefab", ScoreRanking().gameObject)
                .Set("buildingsManagerPrefab", Buildings().gameObject);
            return scenario;
        }

        static GameData Data()
        {
            var data = Prefab<GameData>();
            // FillMap fills the data before the units are attached.
            FillMap(data);
            data.units = Units();
            // Weather changes come 10 to 20 days apart. The population-to-action-points curve runs
            // straight from 0 at 0 to 1 at 1.
            data.others = new GameStartData
            {
                actionPointsLimit = 100, actionPointsMultiplier = 1f, basicActionPointsBonus = 1,
                populationMultiplierForPopulationActionPointsModifier = 1f,
                populationToActionPointsModifier = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)),
                scorePointsMultiplier = 1f, daysBetweenWeaterChangesMin = 10, daysBetweenWeaterChangesMax = 20,
                provinceGdpMultiplayer = 1, provincePopulationMultiplayer = 1, unhappyChangeOverPeroid = 1f, unhappyChangeLimitTimePeroid = 30,
                populationGrowthToScoreModifier = 1f, provincesColorSelect = 0.2f, provincesBlinkScale = 1f, provincesBlinkSpeed = 1f,
                warningTooltipsTextHexColor = "ff0000", unheappyIcon = Views.BlankTexture,
            };
            data.specialCharacters = new GuiSpecialCharacters().Set("moneyCharacter", "$").Set("apCharacter", "AP").Set("timeCharacter", "d").Set("resourcesCharacter", "R");
            return data;
        }

        static EndGameSettings EndGame()
        {
            // The game-end date is set field by field. The success and fail windows each get their
            // own title and text keys.
            return new EndGameSettings().Set("yearWhenGameEnds", 2010).Set("monthWhenGameEnds", 1).Set("dayWhenGameEnds", 1)
                .Set("titleKey", "SCN_2000_TITLE").Set("scenarioDescription", "SCN_2000_DESCRIPTION")
                .Set("successTitleKey", "SCN_2000_WIN_TITLE").Set("successTextKey", "SCN_2000_WIN_TEXT")
                .Set("failTitleKey", "SCN_2000_LOSE_TITLE").Set("failTextKey", "SCN_2000_LOSE_TEXT");
        }
    }
}
