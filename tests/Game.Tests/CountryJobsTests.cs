/*
 * Drives a running game through text commands (clicks, slider settings, keys, day counts) and
 * checks each country's economy, elections, riots, separatism and relations against the values the
 * game objects hold afterwards. Each test starts its own game from Play.RunningGame and reads
 * state through GlobalManager.Instance, so the Human and Country helpers always resolve against
 * the game that test started. The J tests play whole jobs through the screen, while the tests
 * after the divider set fields directly to pin down the limits those jobs depend on. Several tests
 * rely on a window pausing the clock, so a long day run stops at the first window and the test
 * answers it before running on.
 */
using System.Linq;
using Host;
using UnityEngine;
using Realpolitiks.Separatism;
using Xunit;

namespace Game.Tests
{
    /// <summary>J15–J22, the country's simulation, as a player runs it (Borea), then the rules the jobs rest on.</summary>
    public class CountryJobsTests
    {
        /// <summary>
        /// Read on each access rather than cached, because every test starts a fresh game and a
        /// stored player would belong to the previous one.
        /// </summary>
        static GlobalPlayer Human { get { return GlobalManager.Instance.Player; } }
        static GlobalPlayer Country(string id) { return GlobalManager.Instance.Countries.GetPlayerFromCountryId(id); }

        /// <summary>Days at fast speed until the clock stands (a window that pauses the game) or n days have passed.</summary>
        static string Fast(GameHost host, int days) { return Play.Do(host, "key 3", "days " + days); }

        static void TakeLoansToTheLimit(GameHost host)
        {
            // Borrows until GetLoanPacket reports no room left; the cap of ten clicks keeps the
            // loop finite if the packet never falls to zero.
            for (int i = 0; i < 10 && Human.Economy.GetLoanPacket() > 0; i++) Play.Do(host, "click TakeLoan");
        }

        [Fact]
        public void J15_DaysRunEveryCountrysEconomyAndADebtPastItsLimitBringsBankruptcy()
        {
            // J15 runs with every country's economy, so the start values are snapshotted per
            // player before the month passes and compared index by index afterwards.
            var host = Play.RunningGame();
            // Borrowed to the limit, the economy shrinks under the highest taxes (until the world's economy turns up in spring).
            TakeLoansToTheLimit(host);
            Play.Do(host, "set taxSlider 0.6");
            var players = GlobalManager.Instance.Countries.Gplayers.ToList();
            var money = players.Select(p => p.Economy.Money.ParameterValue).ToList();
            var gdp = players.Select(p => p.Economy.GDP.ParameterValue).ToList();
            var unemployment = players.Select(p => p.Economy.Unemployment.ParameterValue).ToList();

            // At the month's end the GDP changes, then the month's taxes come in and its costs go out; the debt
            // is now past its limit.
            Assert.Contains("The game is paused", host.Execute("days 31"));
            // One month has passed, so the monthly GDP, tax and cost step has run exactly once.
            Assert.Equal(1, GlobalManager.Instance.timer.GetCurentTimeInMonths());
            // (An AI country's AI may also have spent on its own decisions during the month, J43: no more than that.)
            for (int i = 0; i < players.Count; i++)
            {
                var own = players[i].Economy;
                Assert.NotEqual(gdp[i], own.GDP.ParameterValue);
                // Expected balance from the snapshot: start money plus this month's tax income
                // minus the monthly cost. For example 500 + 120 - 80 gives 540, which the human
                // must hold exactly.
                int balance = money[i] + own.TaxRate.GetIncome() - own.Money.GetTotalMonthyCost();
                if (players[i].IsHumanPlayer) Assert.Equal(balance, own.Money.ParameterValue);
                else Assert.InRange(own.Money.ParameterValue, 0, balance);
                Assert.NotEqual(unemployment[i], own.Unemployment.ParameterValue);
            }
            var economy = host.Execute("show Economy");
            // The economy view must show the current population as a quoted value.
            Assert.Contains("\"" + Human.Population.ParameterValue + "\"", economy);
            Assert.Contains("Low development", economy);

            // The bankruptcy condition this test reaches: the debt share of GDP exceeds the world
            // limit scaled by the political system's deficit modifier.
            Assert.True(Human.Economy.DebtPercentage > GlobalManager.Instance.economy.debtMaxPercentOfGdp * Human.PoliticSystem.possibleDeficitModifier);
            Assert.Contains("Borea is bankrupt", host.Execute("show UiEventWindow"));
            // The option on the bankruptcy event clears the whole debt and closes the window.
            Play.Do(host, "click UiEventOption", "days 2");
            Assert.Equal(0, Human.Economy.Debt.ParameterValue);
            Assert.False(UnityUiRoot.Instance.EventWindow.IsWindowVisible);
        }

        [Fact]
        public void J16_TheTaxSliderSetsTheNextMonthsTaxIncome()
        {
            var host = Play.RunningGame();
            var taxes = Human.Economy.TaxRate;

            // A value above the allowed range is clamped: the reply names 0.6, and the rate sits
            // at MaxTaxes.
            Assert.Contains("Set slider to 0.6", host.Execute("set taxSlider 0.9"));
            Assert.Equal(taxes.MaxTaxes, taxes.FloatValue);

            Play.Do(host, "set taxSlider 0.2");
            int lowIncome = taxes.GetIncome();
            Play.Do(host, "set taxSlider 0.4");
            // Compared to three decimal places, since the slider value is a float.
            Assert.Equal(0.4f, taxes.FloatValue, 3);
            Assert.True(taxes.GetIncome() > lowIncome);
            Assert.Contains("\"" + taxes.GetIncome() + "\"", host.Execute("show Taxes"));
            int money = Human.Economy.Money.ParameterValue;
            Play.Do(host, "days 31");
            // The month's money change uses the income of the rate set before the month began.
            Assert.Equal(money + taxes.GetIncome() - Human.Economy.Money.GetTotalMonthyCost(), Human.Economy.Money.ParameterValue);
        }

        [Fact]
        public void J17_LoansUpToTheLimitThenPayingBackHalfTheDebt()
        {
            var host = Play.RunningGame();
            var economy = Human.Economy;
            int money = economy.Money.ParameterValue;
            int packet = economy.GetLoanPacket();

            Play.Do(host, "click TakeLoan");
            // The first loan on a debt-free start adds exactly one packet to both debt and money.
            Assert.Equal(packet, economy.Debt.ParameterValue);
            Assert.Equal(money + packet, economy.Money.ParameterValue);

            TakeLoansToTheLimit(host);
            int debt = economy.Debt.ParameterValue;
            money = economy.Money.ParameterValue;
            // At the limit a further click changes neither debt nor money.
            Play.Do(host, "click TakeLoan");
            Assert.Equal(debt, economy.Debt.ParameterValue);
            Assert.Equal(money, economy.Money.ParameterValue);

            Play.Do(host, "click payDebtButton");
            Assert.Contains("0/" + debt, host.Execute("show UiPayDebtWindow"));
            Play.Do(host, "set debtSlider 0.5", "click confirmPayButton");
            // Half the debt, rounded up by integer arithmetic: a debt of 7 gives (7 + 1) / 2 = 4
            // paid, leaving 3.
            int paid = (debt + 1) / 2;
            Assert.Equal(debt - paid, economy.Debt.ParameterValue);
            Assert.Equal(money - paid, economy.Money.ParameterValue);
        }

        [Fact]
        public void J18_IndustryProfileChangeCancelledWithRefundThenCompleted()
        {
            var host = Play.RunningGame();
            var programs = Human.Programs;
            int money = Human.Economy.Money.ParameterValue;

            // Profile #3 is not reachable from the starting profile, so its button refuses the
            // click and no program starts.
            Assert.Contains("is disabled", host.Execute("click UiIndustryProfileViewWithButton#3/activateButton"));
            Assert.Empty(programs.RunningPrograms);

            Play.Do(host, "click UiIndustryProfileViewWithButton#2/activateButton", "click yesButton");
            var change = Assert.Single(programs.RunningPrograms);
            Assert.Equal(Program.ProgramType.industryToProduction, change.CurrentProgram.Type);
            // The change program's cost is taken from the money when it starts.
            int cost = change.CurrentProgram.GetOperationCostMoney(Human, Human);
            Assert.Equal(money - cost, Human.Economy.Money.ParameterValue);

            Play.Do(host, "click UiIndustryProfileViewWithButton#2/activateButton");
            Assert.Contains("Cancel it", host.Execute("show UiProgramInplementWindow"));
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/buttonsRoot/yesButton");
            Assert.Empty(programs.RunningPrograms);
            // Cancelling refunds half the cost with integer division: a cost of 101 refunds 50,
            // leaving money − 51.
            Assert.Equal(money - cost + cost / 2, Human.Economy.Money.ParameterValue);

            Play.Do(host, "click UiIndustryProfileViewWithButton#2/activateButton", "click yesButton");
            // Forty days is long enough for the program to finish, and its completion popup pauses
            // the clock.
            Assert.Contains("The game is paused", host.Execute("days 40"));
            Assert.Equal(IndustryLevel.Type.Mining_Production, Human.Economy.CurrentIndustryLevel.type);
            var popup = host.Execute("show UiPopup");
            Assert.Contains("Implemented", popup);
            Assert.Contains("Mining and production", popup);

            // Services come next now, but need an HDI of 2: they cannot be chosen yet; agriculture can.
            Play.Do(host, "click yesButton");
            Assert.Contains("is disabled", host.Execute("click UiIndustryProfileViewWithButton#3/activateButton"));
            // Agriculture, profile #1, is shown as a plain button, which means it is enabled.
            Assert.Contains("[button]", host.Execute("show UiIndustryProfileViewWithButton#1/activateButton"));
            Assert.Empty(programs.RunningPrograms);
        }

        [Fact]
        public void J19_AnElectionComesAndItsAcceptedResultChangesTheSystem()
        {
            var host = Play.RunningGame();
            // The opening election is a simulation, decided at once by the first decision view.
            Play.Do(host, "click showElection");
            Assert.Contains("simulation", host.Execute("show UiVotingWindow"));
            Play.Do(host, "click UiVotingDecisionView");
            // After that simulated election the economy control stands at 9 under an authoritarian
            // system.
            Assert.Equal(9, Human.EconomyControl.ParameterValue);
            Assert.Equal(PoliticSystem.Type.Autoritarism, Human.CurrentPoliticalSystem);

            // Two fast runs, because the first stops at a window that pauses the game (the
            // critical relations event of J22), which option #1 answers.
            Fast(host, 370);
            Play.Do(host, "click UiEventOption#1");
            Fast(host, 400);
            // The next election falls two years in, at month 24.
            Assert.Equal(24, GlobalManager.Instance.timer.GetCurentTimeInMonths());
            var window = host.Execute("show UiVotingWindow");
            Assert.Contains("Accept the results (the system will change to Democracy)", window);
            Assert.Contains("Revoke Economic freedom", window);

            Play.Do(host, "click UiVotingDecisionView#1");
            Assert.Equal(PoliticSystem.Type.Democracy, Human.CurrentPoliticalSystem);
            // Accepting moves all three parameters to the democratic values 7, 6 and 5, and
            // unpauses the clock.
            Assert.Equal(new[] { 7, 6, 5 }, new[] { Human.EconomyControl.ParameterValue, Human.Control.ParameterValue, Human.Militarism.ParameterValue });
            Assert.False(GlobalManager.Instance.timer.IsPaused);
        }

        [Fact]
        public void J20_HighTaxesRaiseUnhappinessUntilARiotBecomesAnInternalWar()
        {
            var host = Play.RunningGame();
            Play.Do(host, "set taxSlider 0.6");
            Fast(host, 120);
            // Four months at the highest taxes push at least one province to the riot threshold.
            Assert.True(Human.Provinces.Max(p => p.CurrentUnhappy) >= GlobalManager.Instance.riot.unhappyLevelToTryRiot);
            Assert.Contains("Riot in", host.Execute("show UiPopup"));
            var rebels = Human.RiotPlayer;
            Assert.NotNull(rebels);
            Assert.True(rebels.IsRiotPlayer);

            Play.Do(host, "click yesButton");
            // Answering the riot popup turns it into one internal war with a theatre of its own.
            var war = Assert.Single(Human.RunningWars);
            Assert.True(war.IsInternalWar);
            Assert.NotNull(war.Theatre);

            // While the rebels fight, no second riot starts.
            Play.Do(host, "days 61");
            // The same rebel player, and still a single war, after two more months.
            Assert.Same(rebels, Human.RiotPlayer);
            Assert.Single(Human.RunningWars);
        }

        [Fact]
        public void J21_SeparatismRisesDailyIsCalmedDownAndTheCultureConverted()
        {
            var host = Play.RunningGame();
            var separatism = GlobalManager.Instance.Separatism;
            // The scenario starts with one separatist province, BOR_2.
            var north = Assert.Single(separatism.ProvinceSeparatismList);
            Assert.Equal("BOR_2", north.CurrentProvince.Prov.id);

            Play.Do(host, "click Separatism");
            Assert.Contains("North Reach", host.Execute("show UiSeparatismWindow"));
            Assert.Contains("is disabled", host.Execute("click conversionButton"));
            // The process reports ready even though the window's conversion button is disabled at
            // this point.
            Assert.True(north.ConversionProcess.IsReady);

            int days = north.DaysLeft;
            Play.Do(host, "days 3");
            // The separatism countdown shrinks day by day.
            Assert.True(north.DaysLeft < days);
            Play.Do(host, "days 32");
            Assert.Equal(1, north.CurrentSeparatismLevel.Index);
            int money = Human.Economy.Money.ParameterValue;
            int cost = north.GetMoneyCostTotal();
            // Calming down resets the level to the first one and charges the full cost reported
            // just before.
            Play.Do(host, "click calmDownButton");
            Assert.True(north.CurrentSeparatismLevel.IsFirst);
            Assert.Equal(money - cost, Human.Economy.Money.ParameterValue);

            // About two months later the conversion can be started; it takes the next 12 days and
            // ends with a popup that pauses the game.
            Play.Do(host, "days 62", "click conversionButton", "click yesButton");
            Assert.True(north.ConversionProcess.IsImplement);
            Assert.Contains("The game is paused", host.Execute("days 12"));
            Assert.Equal("CUL_PLAIN", north.CurrentProvince.Prov.cultureID);
            // Once converted, the province leaves the separatism list altogether.
            Assert.Empty(separatism.ProvinceSeparatismList);
        }

        [Fact]
        public void J22_CriticalRelationsAskForASideAndTheRelationsChangeDayByDay()
        {
            var host = Play.RunningGame();
            var relations = GlobalManager.Instance.relations;
            var aldenia = Country("ALD");
            var cyrra = Country("CYR");
            // The two neighbours start at a relation of 30 or less, which is the state the
            // critical relations event asks about.
            Assert.True(relations.GetPlayerRelation(aldenia, cyrra) <= 30f);
            float withAldenia = relations.GetPlayerRelation(Human, aldenia);
            float withCyrra = relations.GetPlayerRelation(Human, cyrra);

            Assert.Contains("The game is paused", Fast(host, 370));
            var window = host.Execute("show UiEventWindow");
            Assert.Contains("Critical relations", window);
            Assert.Contains("Take the side of Aldenia", window);

            Play.Do(host, "click UiEventOption#1", "days 2");
            float first = relations.GetPlayerRelation(Human, aldenia);
            // Taking Aldenia's side raises the relation with Aldenia by more than 15 and lowers
            // the relation with Cyrra by more than 15.
            Assert.True(first > withAldenia + 15f);
            Assert.True(relations.GetPlayerRelation(Human, cyrra) < withCyrra - 15f);
            Play.Do(host, "days 1");
            float second = relations.GetPlayerRelation(Human, aldenia);
            Play.Do(host, "days 1");
            // The boost then wears off day by day: first, then second, then the current value each
            // fall.
            Assert.True(second < first);
            Assert.True(relations.GetPlayerRelation(Human, aldenia) < second);

            // The same pair is not asked again within its cooldown: a year on, the elections come, not the event.
            Fast(host, 400);
            Assert.True(UnityUiRoot.Instance.VotingWindow.IsWindowVisible);
            Assert.False(UnityUiRoot.Instance.EventWindow.IsWindowVisible);
        }

        // ---- the rules the jobs rest on ----

        [Fact]
        public void EffectsOfATakenSideLoadedFromASaveEndOnTheirSavedDay()
        {
            // Starts from the side taken in J22, whose effect is a dynamic modifier on the player
            // relation parameter.
            var host = Play.RunningGame();
            Fast(host, 370);
            Play.Do(host, "click UiEventOption#1", "days 2");
            // The latest end day among those modifiers, read again after the load to compare.
            System.Func<int> sideEnds = () => ParameterProvider.GetPlayerParameter(Human, ParameterProvider.ParameterMappingType.PLAYER_RELATION).DynamicModificator.Max(m => m.DayWhenEnd);
            int ends = sideEnds();
            Play.Do(host, "key F1", "click saveButton", "set newFileName Side", "click newFileWindowElement/saveButton", "days 5");
            // The load leaves the clock paused (J5), so Space resumes it; five days on, the end
            // day must still be the one that was saved.
            Play.Do(host, "key F1", "click loadButton", "click UiSaveEntry/standardLoadButton", "key Space", "days 5");
            Assert.Equal(ends, sideEnds());
        }

        [Fact]
        public void MoneyShortfallsBecomeDebtAndADebtPastTheSystemsLimitBankruptsHumanAndAiAlike()
        {
            var host = Play.RunningGame();
            var economy = Human.Economy;
            var world = GlobalManager.Instance.economy;

            // Spending more than there is: the money stops at 0, the rest is borrowed.
            int money = economy.Money.ParameterValue;
            // Subtracting 150 more than the money held: the test expects money to stop at 0 and
            // the 150 short to appear as debt, starting from no debt.
            economy.Money.ParameterValue -= money + 150;
            Assert.Equal(0, economy.Money.ParameterValue);
            Assert.Equal(150, economy.Debt.ParameterValue);

            // The loan packet is a tenth of the GDP, no more than the room left under the limit
            // (GDP x limit x the system's deficit modifier x the country's own debt limit modifier).
            int gdp = economy.GDP.ParameterValue;
            // With room to spare, the packet is the GDP share, floored.
            Assert.Equal(Mathf.FloorToInt(gdp * world.loanPacketPercentOfGdp), economy.GetLoanPacket());
            economy.Debt.DebtLimitMod = 0.25f;
            // Room left under the limit: for example a GDP of 4000, a limit of 0.5, a modifier of
            // 1 and 0.25 give floor(500) − 150 = 350.
            int room = Mathf.FloorToInt(gdp * world.debtMaxPercentOfGdp * Human.PoliticSystem.possibleDeficitModifier * 0.25f) - 150;
            Assert.Equal(room, economy.GetLoanPacket());
            // Borrowing exactly that room leaves a packet of 0.
            economy.Debt.ParameterValue += room;
            Assert.Equal(0, economy.GetLoanPacket());

            // Past the limit of its system an AI country goes bankrupt at once: the event's option is taken for it.
            var cyrra = Country("CYR");
            // Ceiling plus one sets the debt strictly past the limit even after rounding.
            cyrra.Economy.Debt.ParameterValue = Mathf.CeilToInt(cyrra.Economy.GDP.ParameterValue * world.debtMaxPercentOfGdp * cyrra.PoliticSystem.possibleDeficitModifier) + 1;
            Play.Do(host, "days 3");
            Assert.Equal(0, cyrra.Economy.Debt.ParameterValue);
            // The AI's bankruptcy comes out only as a hint notification; no event window stays
            // open.
            Assert.Contains(GlobalManager.Instance.notificationCenter.HintNotifications, n => n.NotificationTitle == "Cyrra has gone bankrupt");
            Assert.False(UnityUiRoot.Instance.EventWindow.IsWindowVisible);
        }

        [Fact]
        public void PayingDebtAndSettingTaxesKeepToWhatThePlayerHasAndMay()
        {
            Play.RunningGame();
            var economy = Human.Economy;
            economy.Debt.ParameterValue = 300;
            economy.Money.ParameterValue = 200;

            // 250 is more than the 200 held, so the payment is refused whole: neither value moves.
            economy.Debt.PayDebt(250);
            Assert.Equal(300, economy.Debt.ParameterValue);
            Assert.Equal(200, economy.Money.ParameterValue);
            Assert.Equal(200, economy.Debt.GetMaximumPay());
            // Paying the 200 on hand takes debt 300 to 100 and money to 0.
            economy.Debt.PayDebt(200);
            Assert.Equal(100, economy.Debt.ParameterValue);
            Assert.Equal(0, economy.Money.ParameterValue);
            economy.Money.ParameterValue = 500;
            // 150 exceeds the remaining debt of 100, so it is refused even with 500 on hand.
            economy.Debt.PayDebt(150);
            Assert.Equal(100, economy.Debt.ParameterValue);

            var taxes = economy.TaxRate;
            // Out-of-range rates are clamped to MinTaxes and MaxTaxes.
            taxes.FloatValue = 0f;
            Assert.Equal(taxes.MinTaxes, taxes.FloatValue);
            taxes.FloatValue = 1f;
            Assert.Equal(taxes.MaxTaxes, taxes.FloatValue);
            Assert.True(taxes.GetIncome() > 0);
        }

        [Fact]
        public void TheSystemDecidesWhichElectionResultsMayBeRevoked()
        {
            var host = Play.RunningGame();
            var aldenia = Country("ALD");
            var cyrra = Country("CYR");
            Assert.Equal(PoliticSystem.Type.Democracy, aldenia.CurrentPoliticalSystem);
            Assert.Equal(PoliticSystem.Type.Totalitarim, cyrra.CurrentPoliticalSystem);

            // A democracy cannot revoke: every parameter moves towards its target.
            aldenia.ApplyVotingResults(VotingRules.ParametersTypeForRevoke.EconomyControl);
            // A democracy ignores the revoke request: all three parameters end at 2.
            Assert.Equal(new[] { 2, 2, 2 }, new[] { aldenia.EconomyControl.ParameterValue, aldenia.Control.ParameterValue, aldenia.Militarism.ParameterValue });

            // An authoritarian system keeps one parameter, and its voters are angry.
            Human.ApplyVotingResults(VotingRules.ParametersTypeForRevoke.Militarism);
            // Only militarism is revoked: next to J19's accepted 7, 6, 5 it stays at 7 while the
            // other two change.
            Assert.Equal(new[] { 7, 6, 7 }, new[] { Human.EconomyControl.ParameterValue, Human.Control.ParameterValue, Human.Militarism.ParameterValue });
            // The "voters were ignored" event window takes a few frames to open.
            Play.Do(host, "frames 20");
            Assert.Contains("The voters were ignored", host.Execute("show UiEventWindow"));

            // A totalitarian system annuls the whole election; the AI takes the consequence itself.
            float unhappy = cyrra.Provinces.Max(p => p.TotalUnhappyTarget);
            // Revoking all the results leaves Cyrra at 15, 14 and 14 under its totalitarian
            // system.
            cyrra.ApplyVotingResults(VotingRules.ParametersTypeForRevoke.All);
            Assert.Equal(new[] { 15, 14, 14 }, new[] { cyrra.EconomyControl.ParameterValue, cyrra.Control.ParameterValue, cyrra.Militarism.ParameterValue });
            // Clearing the human's pending event lets three days run; the AI's answer raises its
            // unhappiness target without changing its system.
            Play.Do(host, "click UiEventOption", "days 3");
            Assert.True(cyrra.Provinces.Max(p => p.TotalUnhappyTarget) > unhappy);
            Assert.Equal(PoliticSystem.Type.Totalitarim, cyrra.CurrentPoliticalSystem);
        }

        [Fact]
        public void SeparatismCalmingAndIndustryChangesCheckMoneyAndRequirements()
        {
            var host = Play.RunningGame();
            var separatism = GlobalManager.Instance.Separatism;
            var north = separatism.ProvinceSeparatismList[0];
            // After 65 days the separatism stands at its last level, index 2.
            Play.Do(host, "days 65");
            Assert.Equal(2, north.CurrentSeparatismLevel.Index);
            Assert.True(north.CurrentSeparatismLevel.IsLast);

            // Calming down all provinces needs the money for it; the province's own button takes it anyway.
            var economy = Human.Economy;
            // One less than the total cost for all provinces, so the calm-down-all call is refused
            // and the level stays at 2.
            int money = separatism.GetCurrentTotalCost() - 1;
            economy.Money.ParameterValue = money;
            separatism.CalmDownAllSeparatisms();
            Assert.Equal(2, north.CurrentSeparatismLevel.Index);
            int total = north.GetMoneyCostTotal();
            Assert.True(total > money);
            // The province's own calm-down pays regardless: with a cost of 100 and money of 99,
            // money ends at 0 and the debt at 1, counted from no debt.
            north.CalmDownSeparatismTotal();
            Assert.True(north.CurrentSeparatismLevel.IsFirst);
            Assert.Equal(0, economy.Money.ParameterValue);
            Assert.Equal(total - money, economy.Debt.ParameterValue);

            // The next profile needs its resources and HDI: production may follow agriculture, services need an HDI of 2.
            Assert.True(economy.CheckIfCanAdvanceToNextIndustrialLevel());
            Assert.Equal(Program.ProgramType.industryToProduction, economy.GetNextIndustryLevelProgram().Type);
            // Setting the profile directly, at HDI level 1, blocks the next step, services, which
            // needs level 2.
            economy.SetIndustryLevel(IndustryLevel.Type.Mining_Production);
            Assert.Equal(1, economy.HDI.HdiLevel);
            Assert.False(economy.CheckIfCanAdvanceToNextIndustrialLevel());
        }
    }
}
