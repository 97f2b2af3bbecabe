using System.Linq;
using Host;
using Realpolitiks.Separatism;
using Xunit;

namespace Game.Tests
{
    /// <summary>J15–J22, the country's simulation, as a player runs it (Borea), then the rules the jobs rest on.</summary>
    public class CountryJobsTests
    {
        static GlobalPlayer Human { get { return GlobalManager.Instance.Player; } }
        static GlobalPlayer Country(string id) { return GlobalManager.Instance.Countries.GetPlayerFromCountryId(id); }

        /// <summary>Days at fast speed until the clock stands (a window that pauses the game) or n days have passed.</summary>
        static string Fast(GameHost host, int days) { return Play.Do(host, "key 3", "days " + days); }

        static void TakeLoansToTheLimit(GameHost host)
        {
            for (int i = 0; i < 10 && Human.Economy.GetLoanPacket() > 0; i++) Play.Do(host, "click TakeLoan");
        }

        [Fact]
        public void J15_DaysRunEveryCountrysEconomyAndADebtPastItsLimitBringsBankruptcy()
        {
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
            Assert.Equal(1, GlobalManager.Instance.timer.GetCurentTimeInMonths());
            for (int i = 0; i < players.Count; i++)
            {
                var own = players[i].Economy;
                Assert.NotEqual(gdp[i], own.GDP.ParameterValue);
                Assert.Equal(money[i] + own.TaxRate.GetIncome() - own.Money.GetTotalMonthyCost(), own.Money.ParameterValue);
                Assert.NotEqual(unemployment[i], own.Unemployment.ParameterValue);
            }
            var economy = host.Execute("show Economy");
            Assert.Contains("\"" + Human.Population.ParameterValue + "\"", economy);
            Assert.Contains("Low development", economy);

            Assert.True(Human.Economy.DebtPercentage > GlobalManager.Instance.economy.debtMaxPercentOfGdp * Human.PoliticSystem.possibleDeficitModifier);
            Assert.Contains("Borea is bankrupt", host.Execute("show UiEventWindow"));
            Play.Do(host, "click UiEventOption", "days 2");
            Assert.Equal(0, Human.Economy.Debt.ParameterValue);
            Assert.False(UnityUiRoot.Instance.EventWindow.IsWindowVisible);
        }

        [Fact]
        public void J16_TheTaxSliderSetsTheNextMonthsTaxIncome()
        {
            var host = Play.RunningGame();
            var taxes = Human.Economy.TaxRate;

            Assert.Contains("Set slider to 0.6", host.Execute("set taxSlider 0.9"));
            Assert.Equal(taxes.MaxTaxes, taxes.FloatValue);

            Play.Do(host, "set taxSlider 0.2");
            int lowIncome = taxes.GetIncome();
            Play.Do(host, "set taxSlider 0.4");
            Assert.Equal(0.4f, taxes.FloatValue, 3);
            Assert.True(taxes.GetIncome() > lowIncome);
            Assert.Contains("\"" + taxes.GetIncome() + "\"", host.Execute("show Taxes"));
            int money = Human.Economy.Money.ParameterValue;
            Play.Do(host, "days 31");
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
            Assert.Equal(packet, economy.Debt.ParameterValue);
            Assert.Equal(money + packet, economy.Money.ParameterValue);

            TakeLoansToTheLimit(host);
            int debt = economy.Debt.ParameterValue;
            money = economy.Money.ParameterValue;
            Play.Do(host, "click TakeLoan");
            Assert.Equal(debt, economy.Debt.ParameterValue);
            Assert.Equal(money, economy.Money.ParameterValue);

            Play.Do(host, "click payDebtButton");
            Assert.Contains("0/" + debt, host.Execute("show UiPayDebtWindow"));
            Play.Do(host, "set debtSlider 0.5", "click confirmPayButton");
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

            Assert.Contains("is disabled", host.Execute("click UiIndustryProfileViewWithButton#3/activateButton"));
            Assert.Empty(programs.RunningPrograms);

            Play.Do(host, "click UiIndustryProfileViewWithButton#2/activateButton", "click yesButton");
            var change = Assert.Single(programs.RunningPrograms);
            Assert.Equal(Program.ProgramType.industryToProduction, change.CurrentProgram.Type);
            int cost = change.CurrentProgram.GetOperationCostMoney(Human, Human);
            Assert.Equal(money - cost, Human.Economy.Money.ParameterValue);

            Play.Do(host, "click UiIndustryProfileViewWithButton#2/activateButton");
            Assert.Contains("Stop and refund", host.Execute("show UiProgramInplementWindow"));
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/buttonsRoot/yesButton");
            Assert.Empty(programs.RunningPrograms);
            Assert.Equal(money - cost + cost / 2, Human.Economy.Money.ParameterValue);

            Play.Do(host, "click UiIndustryProfileViewWithButton#2/activateButton", "click yesButton");
            Assert.Contains("The game is paused", host.Execute("days 40"));
            Assert.Equal(IndustryLevel.Type.Mining_Production, Human.Economy.CurrentIndustryLevel.type);
            Assert.Contains("Industry profile changed", host.Execute("show UiPopup"));
        }

        [Fact]
        public void J19_AnElectionComesAndItsAcceptedResultChangesTheSystem()
        {
            var host = Play.RunningGame();
            Play.Do(host, "click showElection");
            Assert.Contains("simulation", host.Execute("show UiVotingWindow"));
            Play.Do(host, "click UiVotingDecisionView");
            Assert.Equal(9, Human.EconomyControl.ParameterValue);
            Assert.Equal(PoliticSystem.Type.Autoritarism, Human.CurrentPoliticalSystem);

            Fast(host, 370);
            Play.Do(host, "click UiEventOption#1");
            Fast(host, 400);
            Assert.Equal(24, GlobalManager.Instance.timer.GetCurentTimeInMonths());
            var window = host.Execute("show UiVotingWindow");
            Assert.Contains("Accept the results (the system will change to Democracy)", window);
            Assert.Contains("Revoke Economic freedom", window);

            Play.Do(host, "click UiVotingDecisionView#1");
            Assert.Equal(PoliticSystem.Type.Democracy, Human.CurrentPoliticalSystem);
            Assert.Equal(new[] { 7, 6, 5 }, new[] { Human.EconomyControl.ParameterValue, Human.Control.ParameterValue, Human.Militarism.ParameterValue });
            Assert.False(GlobalManager.Instance.timer.IsPaused);
        }

        [Fact]
        public void J20_HighTaxesRaiseUnhappinessUntilARiotBecomesAnInternalWar()
        {
            var host = Play.RunningGame();
            Play.Do(host, "set taxSlider 0.6");
            Fast(host, 120);
            Assert.True(Human.Provinces.Max(p => p.CurrentUnhappy) >= GlobalManager.Instance.riot.unhappyLevelToTryRiot);
            Assert.Contains("Riot in", host.Execute("show UiPopup"));
            var rebels = Human.RiotPlayer;
            Assert.NotNull(rebels);
            Assert.True(rebels.IsRiotPlayer);

            Play.Do(host, "click yesButton");
            var war = Assert.Single(Human.RunningWars);
            Assert.True(war.IsInternalWar);
            Assert.NotNull(war.Theatre);

            // While the rebels fight, no second riot starts.
            Play.Do(host, "days 61");
            Assert.Same(rebels, Human.RiotPlayer);
            Assert.Single(Human.RunningWars);
        }

        [Fact]
        public void J21_SeparatismRisesDailyIsCalmedDownAndTheCultureConverted()
        {
            var host = Play.RunningGame();
            var separatism = GlobalManager.Instance.Separatism;
            var north = Assert.Single(separatism.ProvinceSeparatismList);
            Assert.Equal("BOR_2", north.CurrentProvince.Prov.id);

            Play.Do(host, "click Separatism");
            Assert.Contains("North Reach", host.Execute("show UiSeparatismWindow"));
            Assert.Contains("is disabled", host.Execute("click conversionButton"));
            Assert.True(north.ConversionProcess.IsReady);

            int days = north.DaysLeft;
            Play.Do(host, "days 3");
            Assert.True(north.DaysLeft < days);
            Play.Do(host, "days 32");
            Assert.Equal(1, north.CurrentSeparatismLevel.Index);
            int money = Human.Economy.Money.ParameterValue;
            int cost = north.GetMoneyCostTotal();
            Play.Do(host, "click calmDownButton");
            Assert.True(north.CurrentSeparatismLevel.IsFirst);
            Assert.Equal(money - cost, Human.Economy.Money.ParameterValue);

            Play.Do(host, "days 62", "click conversionButton", "click yesButton");
            Assert.True(north.ConversionProcess.IsImplement);
            Assert.Contains("The game is paused", host.Execute("days 12"));
            Assert.Equal("CUL_PLAIN", north.CurrentProvince.Prov.cultureID);
            Assert.Empty(separatism.ProvinceSeparatismList);
        }

        [Fact]
        public void J22_CriticalRelationsAskForASideAndTheRelationsChangeDayByDay()
        {
            var host = Play.RunningGame();
            var relations = GlobalManager.Instance.relations;
            var aldenia = Country("ALD");
            var cyrra = Country("CYR");
            Assert.True(relations.GetPlayerRelation(aldenia, cyrra) <= 30f);
            float withAldenia = relations.GetPlayerRelation(Human, aldenia);
            float withCyrra = relations.GetPlayerRelation(Human, cyrra);

            Assert.Contains("The game is paused", Fast(host, 370));
            var window = host.Execute("show UiEventWindow");
            Assert.Contains("Critical relations", window);
            Assert.Contains("Take the side of Aldenia", window);

            Play.Do(host, "click UiEventOption#1", "days 2");
            float first = relations.GetPlayerRelation(Human, aldenia);
            Assert.True(first > withAldenia + 15f);
            Assert.True(relations.GetPlayerRelation(Human, cyrra) < withCyrra - 15f);
            Play.Do(host, "days 1");
            float second = relations.GetPlayerRelation(Human, aldenia);
            Play.Do(host, "days 1");
            Assert.True(second < first);
            Assert.True(relations.GetPlayerRelation(Human, aldenia) < second);
        }
    }
}
