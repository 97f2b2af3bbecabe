using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>J43–J48: the AI countries, the AI playing the player's war, map modes and selection, statistics, the top bar, the locks.</summary>
    public class MapJobsTests
    {
        static GlobalPlayer Country(string id) { return GlobalManager.Instance.Countries.GetPlayerFromCountryId(id); }

        /// <summary>Runs days ten at a time until the condition holds (or the limit passes).</summary>
        static void DaysUntil(GameHost host, Func<bool> done, int limit)
        {
            // The condition is checked before each batch, so one already true runs no days; the
            // limit counts days, so 200 allows at most 20 batches of ten.
            for (int days = 0; days < limit && !done(); days += 10) host.Execute("days 10");
        }

        /// <summary>Cyrra (totalitarian: it needs no casus belli, unlike the democracy Aldenia) falls out with Borea (the
        /// player, its land neighbour) and with Aldenia (no land between them): its AI declares war on Borea; the war
        /// popup's OK opens the theatre to accept.</summary>
        static void CyrraAttacksBorea(GameHost host)
        {
            var gm = GlobalManager.Instance;
            // Both relations are lowered so Cyrra has grounds against each, yet only Borea is
            // attacked: J44 checks that Aldenia has no war.
            gm.relations.AddPlayerRelation(Country("CYR"), Country("BOR"), -65f);
            gm.relations.AddPlayerRelation(Country("CYR"), Country("ALD"), -65f);
            DaysUntil(host, () => Country("CYR").RunningWars.Count > 0, 200);
            // The war popup names the attacker.
            Assert.Contains("Cyrra", host.Execute("show UiPopup"));
        }

        [Fact]
        public void J43_AiCountriesActEveryMonth()
        {
            var host = Play.RunningGame();
            var ald = Country("ALD");
            var cyr = Country("CYR");
            var bor = GlobalManager.Instance.Player;
            // The handler counts follow the AI setup: twelve peacetime handlers, seven war
            // handlers. The human country has no AI controller until a war theatre turns one on
            // (J44).
            Assert.Equal(12, ald.AIController.normalActionHandlers.Count);
            Assert.Equal(7, cyr.AIController.warActionHandlers.Count);
            Assert.Null(bor.AIController);

            // 65 days span at least two month turns, so every monthly AI action has run.
            Assert.Contains("65 days passed", host.Execute("days 65"));
            foreach (var ai in new[] { ald, cyr })
            {
                var taxes = ai.Economy.TaxRate;
                // The AI puts its tax rate at the middle of its range: with MinTaxes 0.1 and
                // MaxTaxes 0.3 that is 0.2, compared to three places.
                Assert.Equal(taxes.MinTaxes + (taxes.MaxTaxes - taxes.MinTaxes) * 0.5f, taxes.FloatValue, 3);
                Assert.True(ai.Army.GetUnitNumber(GlobalManager.Instance.WorldData.GetUnit("UNIT_INFANTRY")) > 10);
                Assert.True(ai.Programs.IsProjectActive("PRJ_ROADS"));
                Assert.NotEqual("IND_AGRICULTURE", ai.Economy.CurrentIndustryLevel.id);
                // Warheads are only checked for a country whose nuclear potential is active.
                if (ai.NuclearPotential.IsNuclearPotentialActive) Assert.True(ai.NuclearPotential.WarheadsNumber >= 2);
            }
            // Only as many AI stock exchanges as the limit allows: past it an AI is refused.
            int open = new[] { ald, cyr }.Count(ai => ai.Economy.StockExchange.IsStockExchangeOpen);
            // At least one AI opened an exchange, and never more than the limit allows.
            Assert.InRange(open, 1, GlobalManager.Instance.StockExchange.StockExchangeLimitForAI);
            // Nothing acts for the human country: its tax rate is 0.2 and none of its projects is
            // active.
            Assert.Equal(0.2f, bor.Economy.TaxRate.FloatValue, 3);
            Assert.DoesNotContain(bor.Programs.Projects, p => p.IsProjectActive);
        }

        [Fact]
        public void J43_AiPaysDebtAboveItsReserveAnswersElectionsAndFunds()
        {
            var host = Play.RunningGame();
            var ald = Country("ALD");
            // A debt of 500 and a vote due in month 1 give the AI a debt to pay and an election to
            // answer within 35 days.
            ald.Economy.Debt.ParameterValue = 500;
            ald.MonthWhenWillBeVoting = 1;
            host.Execute("days 35");
            // paid is what the first monthly installment took off the debt.
            int paid = 500 - ald.Economy.Debt.ParameterValue;
            // One installment a month: a fifth of the monthly income, never dipping under a tenth of the GDP.
            Assert.InRange(paid, 1, 500);
            Assert.True(ald.Economy.Money.ParameterValue >= ald.Economy.GDP.ParameterValue / 10);
            Assert.False(ald.ShouldReactElections);
            // Once the election is answered, the next vote is set votingFrequency months after
            // month 1.
            Assert.Equal(1 + ald.PoliticSystem.votingFrequency, ald.MonthWhenWillBeVoting);
            // A funding starts (as its event would start it): the top economies join it.
            var funding = GlobalManager.Instance.FundingManager.ActivateFunding("FUND_SCIENCE", false);
            host.Execute("days 30");
            // Another month must take at least one more off the debt.
            Assert.InRange(ald.Economy.Debt.ParameterValue, 0, 500 - paid - 1);
            Assert.Contains(funding.FundersList, f => f.Player == ald && f.TimesFunded > 0);
            // The human country never joins a funding on its own.
            Assert.DoesNotContain(funding.FundersList, f => f.Player.IsHumanPlayer && f.TimesFunded > 0);
        }

        [Fact]
        public void J44_TheAiFightsThePlayersWarUntilTakenBack()
        {
            var host = Play.RunningGame();
            var bor = GlobalManager.Instance.Player;
            CyrraAttacksBorea(host);
            Assert.Empty(Country("ALD").RunningWars);
            // Yes on the war popup, accept in the theatre, then three days so the AI has time to
            // order units.
            Play.Do(host, "click yesButton", "click acceptButton", "days 3");

            // The theatre opens in automatic mode: the player's own AI behaviour fights (it orders units).
            Assert.Contains("\"Automatic\"", host.Execute("show humanAiToggle"));
            Assert.NotNull(bor.AIController);
            Assert.Equal(ActionHandler.Type.UnitHandlerWarDefault, bor.AIController.warActionHandlers[0].HandlerType);
            Assert.NotEmpty(bor.Army.GetUnitsBeingBuilt());

            // Clicking the chosen behaviour again changes nothing; the switch takes the country back.
            Play.Do(host, "click UiPlayerAiToggle");
            Assert.NotNull(bor.AIController);
            Assert.Contains("\"Manual\"", Play.Do(host, "click currentToggle", "show humanAiToggle"));
            Assert.Null(bor.AIController);
            // Without an AI controller no new units are ordered, so the count being built can only
            // stay or fall as units finish.
            int ordered = bor.Army.GetUnitsBeingBuilt().Values.Sum();
            host.Execute("days 5");
            Assert.True(bor.Army.GetUnitsBeingBuilt().Values.Sum() <= ordered);
            Play.Do(host, "click currentToggle");
            Assert.NotNull(bor.AIController);
        }

        [Fact]
        public void J45_MapModesSelectionAndCircleMenu()
        {
            var host = Play.RunningGame();
            host.Execute("days 3");
            var gm = GlobalManager.Instance;
            var map = gm.WorldData.MapContextView;
            var ald1 = GameObject.Find("ALD_1").GetComponent<ProvinceOnMap>();
            // outCol is the colour the province is currently drawn with.
            Color Shown(ProvinceOnMap province) { return (Color)Fields.Get(province, "outCol"); }
            Assert.Equal(MapContextView.ContexView.POLITIC, map.CurrentContex);
            // In the politic mode a province shows its owner's colour; the red channel is compared
            // to three places.
            Assert.Equal(Country("ALD").Country.colorOnMap.r, Shown(ald1).r, 3);

            host.Execute("click TerrainMap");
            Assert.Equal(MapContextView.ContexView.TERRAIN, map.CurrentContex);
            // The terrain mode draws this province green.
            Assert.Equal(Color.green.g, Shown(ald1).g, 3);
            Assert.Contains("[selected]", host.Execute("show TerrainMap"));

            host.Execute("click RelationsMap");
            host.Execute("click ALD_1");
            Assert.Equal(ald1, gm.camSelector.SelectedProvince);
            Assert.Equal("ALD", gm.camSelector.SelectedPlayer.Country.id);
            // The context menu shows the relation cut to a whole number.
            Assert.Contains("contexRelationLabel  \"" + (int)gm.relations.GetPlayerRelation(gm.Player, Country("ALD")) + "\"", host.Execute("show UIContextViewMenu"));
            foreach (var mode in new[] { "SocietyMap", "CommerceMap", "ScoreMap", "PoliticMap" }) host.Execute("click " + mode);
            Assert.Equal(MapContextView.ContexView.POLITIC, map.CurrentContex);

            // Right click: a foreign province opens the start menu, an own province its buildings menu.
            var circles = UnityUiRoot.Instance;
            host.Execute("rclick ALD_1");
            // isHidden is the start circle menu's own flag; false means the menu is open.
            Assert.False((bool)Fields.Get(circles.StartCircleMenu, "isHidden"));
            host.Execute("rclick BOR_1");
            Assert.Equal("BOR", gm.camSelector.SelectedPlayer.Country.id);
            Assert.Contains("UiCircleBuildingAtProvince", host.Execute("show UiCircleMenuRoot"));
            host.Execute("click BOR_2");
            // A left click on another province shuts the circle menu.
            Assert.Equal("Nothing to show.", host.Execute("show UiCircleMenuRoot").Trim());

            // With a window open the circle menu stays shut.
            host.Execute("click Statistics");
            host.Execute("rclick ALD_1");
            // With the statistics window open, the right click leaves the menu hidden.
            Assert.True((bool)Fields.Get(circles.StartCircleMenu, "isHidden"));
        }

        [Fact]
        public void J45_ASpecialMapContextLocksModesCircleMenuAndStatistics()
        {
            var host = Play.RunningGame();
            host.Execute("days 3");
            var map = GlobalManager.Instance.WorldData.MapContextView;
            // The mode a spy operation's province choice puts the map in (J24).
            map.SetContext(MapContextView.ContexView.MAKE_CORE_PROVINCE);
            // In that mode the mode buttons, the right click and the statistics button all do
            // nothing.
            Play.Do(host, "click TerrainMap", "rclick ALD_1", "click Statistics");
            Assert.Equal(MapContextView.ContexView.MAKE_CORE_PROVINCE, map.CurrentContex);
            Assert.True((bool)Fields.Get(UnityUiRoot.Instance.StartCircleMenu, "isHidden"));
            Assert.False(UnityUiRoot.Instance.WindowStatistics.IsWindowVisible);

            // Back in the politic mode the same clicks work again.
            map.SetContext(MapContextView.ContexView.POLITIC);
            Play.Do(host, "click TerrainMap", "rclick ALD_1");
            Assert.Equal(MapContextView.ContexView.TERRAIN, map.CurrentContex);
            Assert.False((bool)Fields.Get(UnityUiRoot.Instance.StartCircleMenu, "isHidden"));
        }

        [Fact]
        public void J46_StatisticsWindowListsAndSorts()
        {
            var host = Play.RunningGame();
            host.Execute("days 35");
            var window = UnityUiRoot.Instance.WindowStatistics;
            Assert.False(window.IsWindowVisible);
            var shown = Play.Do(host, "click Statistics", "show countriesList");
            Assert.True(window.IsWindowVisible);
            // Rows carry their position, counted from 1.
            Assert.Contains("\"1. Aldenia\"", shown);
            Assert.Contains("\"3. Cyrra\"", shown);

            // Closed and opened again a month later (the clock paused), the rows show the day's values.
            var player = GlobalManager.Instance.Player;
            int Balance() { return player.Economy.Money.ParameterValue - player.Economy.Debt.ParameterValue; }
            int before = Balance();
            // Space pauses the clock after 31 days, so the balance read here is the one the
            // reopened window shows.
            Play.Do(host, "click UiStatisticsWindow/mainPanel/closeButton", "days 31", "key Space");
            // The balance must have moved, or the check below would pass on rows that were never
            // refreshed.
            Assert.NotEqual(before, Balance());
            Assert.Contains("moneyLabel  \"" + Balance() + "\"", Play.Do(host, "click Statistics", "show countriesList"));

            // The money column (money less debt): the first click puts the richest first, the next the poorest.
            var list = (UiCountryStatisticsList)Fields.Get(window, "countriesList");
            int[] Money() { return list.ValuesList.Select(p => p.Economy.Money.ParameterValue - p.Economy.Debt.ParameterValue).ToArray(); }
            host.Execute("click Columns#1/Money");
            // The values the list holds are checked for order, not the text; the first label then
            // checks the text follows.
            Assert.Equal(Money().OrderByDescending(m => m), Money());
            Assert.Contains("\"1. " + list.ValuesList[0].Country.interialName + "\"", host.Execute("show countriesList"));
            Assert.Contains("ascendingArrow", host.Execute("show Columns#1/Money"));
            host.Execute("click Columns#1/Money");
            Assert.Equal(Money().OrderBy(m => m), Money());
            Assert.Contains("\"1. " + list.ValuesList[0].Country.interialName + "\"", host.Execute("show countriesList"));

            // The player's projects: none yet, so sorting them changes nothing.
            host.Execute("click Columns#2/Money");
            // The projects list is empty, so the sort click on it must not throw or add rows.
            Assert.Empty(((UiActiveProjectsStatisticsList)Fields.Get(window, "projectsList")).ValuesList);

            // A row takes the camera to its country and closes the window.
            host.Execute("click countriesList/UiCountryStatisticsRow#1");
            // Clicking a row closes the window.
            Assert.False(window.IsWindowVisible);

            // A new game in the same run: the window is built once, one close button and one header per list.
            Play.Do(host, "key F1", "click quitToMenuButton", "click NewGame", "click noButton", "click UiScenarioButton", "click UiCountryToChoose#2", "click startScenarioButton");
            var again = Play.Do(host, "click Statistics", "show UiStatisticsWindow");
            Assert.Single(again.Split('\n'), line => line.Trim() == "closeButton  [button]");
            // Exactly four lines start with Columns; a window built twice would show more.
            Assert.Equal(4, again.Split('\n').Count(line => line.Trim().StartsWith("Columns")));
        }

        [Fact]
        public void J47_TopBarValuesAndTooltipsFollowThePlayer()
        {
            var host = Play.RunningGame();
            var player = GlobalManager.Instance.Player;
            host.Execute("days 10");
            var bar = host.Execute("show TopBar");
            Assert.Contains("\"Borea\"", bar);
            // The bar shows the points and, on a second line in brackets, income less expenses,
            // both asked with null. The dump escapes the newline, so 12 points with income 5 and
            // expenses 2 read "12\n(3)".
            int apBalance = player.ActionPoints.GetActionPointsIncome(null) - player.ActionPoints.GetActionPointsExpenses(null);
            Assert.Contains("\"" + player.ActionPoints.ParameterValue + "\\n(" + apBalance + ")\"", bar);
            Assert.Contains("\"" + player.Economy.HDI.HdiLevel + "\"", Play.Do(host, "show TopBar/mainPanel/Hdi"));
            Assert.Contains("\"" + player.Economy.NaturalResources.AvailableResources + "\"", Play.Do(host, "show Resources"));
            // Only the score and the opening bracket are checked.
            Assert.Contains("\"" + player.ScorePoints.ParameterValue + "\\n(", Play.Do(host, "show TopBar/mainPanel/Score"));

            host.Execute("hover Money");
            var tooltip = host.Execute("show UiTooltip");
            Assert.Contains("\"Money\"", tooltip);
            // Only the ends of these tooltip lines are matched.
            Assert.Contains(" Taxes\"", tooltip);
            Assert.Contains(" Army upkeep\"", tooltip);
            host.Execute("hover ActionPoints");
            Assert.Contains("\"Action points\"", host.Execute("show UiTooltip"));

            // The date has no tooltip: moving there hides the last one.
            host.Execute("hover Date");
            // Hovering an element without a tooltip hides the one shown before.
            Assert.Contains("Nothing on screen", host.Execute("show UiTooltip"));
        }

        [Fact]
        public void J48_ExpiryLocksQuitTheRun()
        {
            var host = Play.RunningGame();
            // A scene holding a lock as shipped: its date has long passed.
            new GameObject("DateGameLock").AddComponent<DateGameLock>();
            Assert.True(host.HasQuit);
            // Once the run has quit, every command answers with the end message.
            Assert.Contains("The program has ended.", host.Execute("days 1"));

            // A new host is needed for the second lock, since the first one has quit.
            host = Play.Start();
            new GameObject("BlockApplicationAfterDate").AddComponent<BlockApplicationAfterDate>();
            Assert.True(host.HasQuit);
        }

        [Fact]
        public void J48_DemoModeRefusesWhatItDoesNotList()
        {
            var host = Play.Start();
            Play.Do(host, "click UiLanguageFlag#1", "click NewGame", "click noButton");
            // Demo mode, set by the test's own call: the one scenario, Aldenia only.
            var gm = GlobalManager.Instance;
            var demo = gm.DemoOptions;
            // Set returns the options, so the three settings chain.
            demo.Set("isDemoMode", true).Set("availableCountries", new System.Collections.Generic.List<string> { "ALD" })
                .Set("availableScenarioList", new System.Collections.Generic.List<Scenario> { gm.scenarious[0] });
            Play.Do(host, "click UiScenarioButton", "click UiCountryToChoose#2", "click startScenarioButton");
            // The second country is not Aldenia, so the start is refused and the game never
            // reaches its playing stage.
            Assert.NotEqual(GlobalManager.GameStage.actualyGame, gm.gameStage);
            Assert.Contains("Not available in the demo", host.Execute("show UiPopup"));
            Assert.False(demo.IsScenarioAvailable("SCN_OTHER"));
            Assert.False(demo.IsCountryAvailable("ALD", "SCN_OTHER"));
            // Aldenia is allowed only in the listed scenario.
            Assert.True(demo.IsCountryAvailable("ALD", World.ScenarioId));

            // Aldenia is in the demo, but the demo lists no missions manager for it: refused as well.
            Play.Do(host, "click UiCountryToChoose#1", "click startScenarioButton");
            // Aldenia is selected, yet the start is still refused.
            Assert.Equal("ALD", gm.camSelector.SelectedPlayer.Country.id);
            Assert.Contains("Not available in the demo", host.Execute("show UiPopup"));
            Assert.NotEqual(GlobalManager.GameStage.actualyGame, gm.gameStage);
        }
    }
}
