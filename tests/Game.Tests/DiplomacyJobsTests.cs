using System.Linq;
using Host;
using Xunit;
using ProgramType = global::Program.ProgramType;

namespace Game.Tests
{
    /// <summary>J23–J29: programs, spy operations, blocs, the UN, global funding, the stock exchange and liberation,
    /// played as Borea from the map's circle menu and the diplomacy bar.</summary>
    public class DiplomacyJobsTests
    {
        /// <summary>
        /// Resolves a country by its id through the country registry, so every call reads the
        /// current owner object rather than one cached at the start of a test.
        /// </summary>
        static GlobalPlayer Country(string id) { return GlobalManager.Instance.Countries.GetPlayerFromCountryId(id); }
        static GlobalPlayer Me { get { return GlobalManager.Instance.Player; } }
        static float Relation(string id) { return GlobalManager.Instance.relations.GetPlayerRelation(Me, Country(id)); }
        static int Money { get { return Me.Economy.Money.ParameterValue; } }
        static int ActionPoints { get { return Me.ActionPoints.ParameterValue; } }

        /// <summary>The program window's accept button (wherever its prefab puts it).</summary>
        static string Accept { get { return "click " + Commands.PathOf(UnityUiRoot.Instance.ProgramWindow.yesButton.transform); } }

        /// <summary>Right-clicks a country's capital and clicks a button of its circle menu.</summary>
        static string Circle(GameHost host, string country, string button)
        {
            // The capital's province is "<id>_1" (for example "ALD_1"), and right-clicking it
            // opens the circle menu that the button click then uses.
            return Play.Do(host, "rclick " + country + "_1", "click " + button);
        }

        /// <summary>Reads the popups waiting on screen (each OK'd); returns their texts.</summary>
        static string ReadPopups(GameHost host)
        {
            string texts = string.Empty;
            // Visibility is checked again on every pass because OK'ing one popup can uncover the
            // next. The cap of five keeps a popup that never closes from hanging the test.
            for (int i = 0; i < 5 && UnityUiRoot.Instance.PopupWindow.IsWindowVisible; i++)
                texts += Play.Do(host, "show UiPopup", "click UiPopup/mainPanel/yesButton");
            return texts;
        }

        /// <summary>Reads the news waiting in the side bar, oldest first (other news, e.g. an AI's new stock exchange, is read
        /// and closed), up to the one saying the expected; leaves that one open and returns its text.</summary>
        static string ReadNewsUpTo(GameHost host, string expected)
        {
            string news = string.Empty;
            // The loop stops as soon as the text read contains the expected phrase, so that news
            // stays open for the caller. The cap of five bounds how many unrelated news items get
            // skipped.
            for (int i = 0; i < 5 && !news.Contains(expected); i++)
            {
                // Sibling order in the side bar decides which item counts as oldest. First()
                // throws if no icon is present, so the test fails at once instead of looping on an
                // empty bar.
                var icon = UnityEngine.Object.FindObjectsOfType<UiPopupNotificationIcon>().OrderBy(v => v.transform.GetSiblingIndex()).First();
                news = Play.Do(host, "click " + Commands.PathOf(icon.transform), "show UiPopup");
                // Only news that is not the one sought is OK'd. The match is left on screen for
                // the caller to act on, such as voting from it.
                if (!news.Contains(expected)) Play.Do(host, "click UiPopup/mainPanel/yesButton");
            }
            return news;
        }

        /// <summary>Reads a funding's results when they show; returns their texts.</summary>
        static string ReadFundingResults(GameHost host)
        {
            var window = UnityUiRoot.Instance.FundingWindow;
            // The funding window also opens in a non-result mode, for funding itself. That one is
            // left alone here, and the call then returns an empty string.
            return window.IsWindowVisible && window.IsResultMode ? Play.Do(host, "show UiFundingWindow", "click UiFundingWindow/mainPanel/closeButton") : string.Empty;
        }

        /// <summary>Lets n days pass, reading the popups and funding results that pause the game on the way; returns their texts.</summary>
        static string Days(GameHost host, int n)
        {
            var timer = GlobalManager.Instance.timer;
            // The target day is fixed here. A popup or funding result can pause the game before n
            // days pass, so each pass asks for only the days still remaining.
            int end = timer.CurrTime + n;
            string texts = string.Empty;
            // Twenty passes allow for up to twenty pauses in the span. A run that keeps pausing
            // beyond that returns early, and the caller's assertions then fail.
            for (int i = 0; i < 20 && timer.CurrTime < end; i++)
            {
                Play.Do(host, "days " + (end - timer.CurrTime));
                // Texts pile up across passes, so a message shown on any day of the span can be
                // asserted.
                texts += ReadPopups(host) + ReadFundingResults(host);
            }
            return texts;
        }

        [Fact]
        public void J23_ProgramAgainstACountryCompletesWithItsEffectAndACancelRefunds()
        {
            var host = Play.RunningGame();
            float relation = Relation("ALD");
            int money = Money, ap = ActionPoints;

            Circle(host, "ALD", "ImproveRelations");
            Assert.Contains("Improve relations", host.Execute("show UiProgramInplementWindow"));
            Play.Do(host, Accept);
            Assert.NotNull(Me.Programs.GetRunningProgram(ProgramType.diplRelationAdd, Country("ALD")));
            // Starting the program costs 50 money and 5 action points.
            Assert.Equal(money - 50, Money);
            Assert.Equal(ap - 5, ActionPoints);

            // The mistake: the same program against the same country again; its button is off and nothing opens.
            Circle(host, "ALD", "ImproveRelations");
            Assert.False(UnityUiRoot.Instance.ProgramWindow.IsWindowVisible);
            // A disabled button must not start a second program. Exactly one relation program
            // still runs.
            Assert.Single(Me.Programs.RunningPrograms, p => p.CurrentProgram.Type == ProgramType.diplRelationAdd);

            // A second one against Cyrra, cancelled from its side icon: half the costs come back.
            Circle(host, "CYR", "ImproveRelations");
            Play.Do(host, Accept);
            // Money and points are read again after paying for Cyrra's program, so the refund is
            // measured on its own: half of 50 is 25, and half of 5 action points comes back as 2.
            money = Money;
            ap = ActionPoints;
            // Aldenia's program holds the first side icon, so Cyrra's is "#2".
            Assert.Contains("ProgramIcon#2", host.Execute("show DIPLOMATIC"));
            Play.Do(host, "click ProgramIcon#2");
            Assert.Contains("Cancel it", host.Execute("show UiProgramInplementWindow"));
            Play.Do(host, Accept);
            Assert.Null(Me.Programs.GetRunningProgram(ProgramType.diplRelationAdd, Country("CYR")));
            Assert.Equal(money + 25, Money);
            Assert.Equal(ap + 2, ActionPoints);

            // Thirty-one days cover the program's run, one more than its 30. Its effect is a
            // relation gain of exactly 30.
            Assert.Contains("Improve relations: done in Aldenia.", Days(host, 31));
            Assert.Equal(relation + 30f, Relation("ALD"));
        }

        [Fact]
        public void J24_SpyOperationsSucceedFailAndClaimANeighbouringProvince()
        {
            var host = Play.RunningGame();
            var aldenia = Country("ALD");
            // Baseline unrest, summed over all of Aldenia's provinces, for comparison once the
            // dissent operation succeeds.
            float unrest = aldenia.Provinces.Sum(p => p.UnhappyAdditional);
            int warmonger = Me.BadBoy.ParameterValue;

            // Dissent (never fails) and the army's morale (always fails) against Aldenia.
            Circle(host, "ALD", "CreateDissent");
            Assert.Contains("Spy operation", host.Execute("show UiProgramInplementWindow"));
            Play.Do(host, Accept);
            Circle(host, "ALD", "BreakMorale");
            Play.Do(host, Accept);

            // Make-core mode: a province away from the border is no choice (the mistake), the neighbouring one is.
            Circle(host, "ALD", "MakeCore");
            Assert.True(UnityUiRoot.Instance.ChooseCountriesConfirm.IsWindowVisible);
            Play.Do(host, "click ALD_1");
            Assert.DoesNotContain("confirmButton", host.Execute("show UiChooseCountriesConfirm"));
            Play.Do(host, "click ALD_2");
            Assert.Contains("Marsh", host.Execute("show UiChooseCountriesConfirm"));
            Play.Do(host, "click confirmButton");
            Assert.Contains("Marsh", host.Execute("show UiProgramInplementWindow"));
            Play.Do(host, Accept);
            // The claim takes effect only when the operation completes, not on accepting it.
            Assert.False(Me.Country.ProvinceInCountryCore("ALD_2"));

            string popups = Days(host, 31);
            Assert.Contains("Create dissent in Aldenia succeeded.", popups);
            Assert.Contains("Our agents were caught in Aldenia: Break the army's morale failed.", popups);
            Assert.Contains("Claim a province in Aldenia succeeded.", popups);
            Assert.True(aldenia.Provinces.Sum(p => p.UnhappyAdditional) > unrest);
            // The shown operations add 5 to Borea's warmonger value in total.
            Assert.Equal(warmonger + 5, Me.BadBoy.ParameterValue);
            Assert.True(Me.Country.ProvinceInCountryCore("ALD_2"));
            // Only the picked province becomes core. The capital, which is not on the border,
            // stays Aldenia's.
            Assert.False(Me.Country.ProvinceInCountryCore("ALD_1"));
        }

        [Fact]
        public void J25_BlocCreatedInvitesRefusedThenJoinedIntegratorSwitchedMemberExpelled()
        {
            var host = Play.RunningGame();
            var blocks = GlobalManager.Instance.blocks;

            // The mistake: relations below the 75 the bloc needs; the window says so and its button is off.
            Assert.True(Relation("ALD") < 75f);
            Circle(host, "ALD", "Bloc");
            string window = host.Execute("show UiBlockJoinWindow");
            // The window prints the relation cut to an integer against the 75 needed. A relation
            // of 42.7, for example, shows as "42/75".
            Assert.Contains("relation  \"" + (int)Relation("ALD") + "/75\"", window);
            Assert.Contains("yesButton  [button, disabled]", window);
            // The yes click on the disabled button must have no effect, and no then closes the
            // window.
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton", "click UiBlockJoinWindow/mainPanel/noButton");
            Assert.Null(Me.MemberOfBlock);

            // Better relations with both first, then a bloc with Aldenia.
            Circle(host, "ALD", "ImproveRelations");
            Play.Do(host, Accept);
            Circle(host, "CYR", "ImproveRelations");
            Play.Do(host, Accept);
            // After 31 days both relation programs have completed, lifting relations over the 75
            // threshold.
            Days(host, 31);
            int money = Money, ap = ActionPoints;
            Circle(host, "ALD", "Bloc");
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton");
            var bloc = Me.MemberOfBlock;
            Assert.NotNull(bloc);
            Assert.Same(Me, bloc.Leader);
            Assert.Same(bloc, Country("ALD").MemberOfBlock);
            // Forming a bloc costs 100 money and 10 action points.
            Assert.Equal(money - 100, Money);
            Assert.Equal(ap - 10, ActionPoints);

            // A bloc that just took a member waits 30 days before the next invitation.
            Circle(host, "CYR", "Bloc");
            window = host.Execute("show UiBlockJoinWindow");
            Assert.Contains("dateWhenJoiningBeAviable", window);
            Assert.Contains("yesButton  [button, disabled]", window);
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/noButton");

            // Meanwhile the bloc window: the common market integrator, implemented in 30 days.
            Play.Do(host, "click BlocButton");
            Assert.Contains("Common market", host.Execute("show UiBlockIntegrationWindow"));
            Play.Do(host, "click UiBlockIntegrationWindow/mainPanel/activateButton");
            var integrator = blocks.Integrators[0];
            Assert.Equal(BlockIntergrator.State.inplementing, integrator.CurrState);
            Play.Do(host, "click UiBlockIntegrationWindow/mainPanel/closeButton");
            // The integrator needs 30 days in the implementing state. Its activation shows up as a
            // popup within the 31 days.
            Assert.Contains("Integrator in force:", Days(host, 31));
            Assert.Equal(BlockIntergrator.State.active, integrator.CurrState);

            // Cyrra joins, then is expelled: the bloc goes on with Aldenia.
            Circle(host, "CYR", "Bloc");
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton");
            Assert.Same(bloc, Country("CYR").MemberOfBlock);
            // The count includes the leader: Borea, Aldenia and Cyrra.
            Assert.Equal(3, bloc.PlayersInBlock.Count);
            Days(host, 1);
            Circle(host, "CYR", "Bloc");
            // On a country already in the bloc, the same circle-menu button offers expulsion
            // instead of an invitation.
            Assert.Contains("Cyrra leaves Bloc of Borea", host.Execute("show UiBlockJoinWindow"));
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton");
            Assert.Null(Country("CYR").MemberOfBlock);
            Assert.Equal(2, bloc.PlayersInBlock.Count);
        }

        [Fact]
        public void J26_UnResolutionProposedVotedPassedWithItsEffectAndExpiredAndOneTheAiProposes()
        {
            var host = Play.RunningGame();
            var un = GlobalManager.Instance.resolutionsManager;
            // The test checks UN membership only after a day has passed, so this day is passed
            // before anything else.
            Days(host, 1);
            Assert.True(un.IsMember(Me));
            Play.Do(host, "click UnitedNationsButton");

            // The mistake: disarmament needs a target picked on the map (Borea itself is none).
            Play.Do(host, "click UiUNAviableResolutionView#2");
            Assert.Contains("targetName  \"-\"", host.Execute("show currentResolutionView"));
            // Clicking a disabled button returns a message rather than acting, and no proposal is
            // recorded.
            Assert.Contains("is disabled", host.Execute("click proposeButton"));
            Assert.Empty(un.CurrentPropositions);

            int money = Money, ap = ActionPoints;
            Play.Do(host, "click UiUNAviableResolutionView#1", "click proposeButton");
            Assert.Contains("World science fund", host.Execute("show UiResolutionConfirmPopup"));
            Play.Do(host, "click UiResolutionConfirmPopup/mainPanel/confirmButton");
            var proposal = un.GetPropositionFromPlayer(Me);
            Assert.Equal("RES_SCIENCE_FUND", proposal.ResolutionId);
            Assert.Equal(money - 100, Money);
            Assert.Equal(ap - 5, ActionPoints);
            // Only Borea has voted, so support is 100% against the 50% needed.
            Assert.Contains("100% / 50%", host.Execute("show votingList"));
            Play.Do(host, "click UiUnitedNationWindow/mainPanel/closeButton");

            // Ten days of voting: it passes, and its effect starts the science funding.
            Assert.Contains("The UN passed: World science fund.", Days(host, 11));
            Assert.Contains(proposal, un.ApprovedResolutions);
            // Once passed, the resolution runs for a span between 50 and 60 days.
            Assert.InRange(proposal.TimeDuration, 50, 60);
            Assert.Contains(GlobalManager.Instance.FundingManager.FundingList, f => f.UniqueId == "FUND_SCIENCE");
            Assert.Contains("Science fund", host.Execute("show UiFundingWindow"));
            Play.Do(host, "click UiFundingWindow/mainPanel/closeButton");

            // The AI proposes aid; the player reads the news and votes for it, which carries it.
            for (int i = 0; i < 60 && un.CurrentPropositions.Count == 0; i++) Days(host, 1);
            var aid = un.CurrentPropositions.Values.Single();
            Assert.Equal("RES_AID", aid.ResolutionId);
            Assert.False(aid.Proposer.IsHumanPlayer);
            Assert.Contains("proposes: Aid for the poor.", ReadNewsUpTo(host, "proposes: Aid for the poor."));
            // The news's other button opens the UN window on the proposal.
            Play.Do(host, "click UiPopup/mainPanel/otherButton");
            // Before Borea votes, support stands at 33% against the 50% needed. Borea's vote then
            // carries it.
            Assert.Contains("33% / 50%", host.Execute("show votingList"));
            Play.Do(host, "set aproveVoting on");
            Assert.Contains(Me, aid.SupportersList);
            Play.Do(host, "click UiUnitedNationWindow/mainPanel/closeButton");
            Days(host, 11);
            Assert.Contains(aid, un.ApprovedResolutions);
            Assert.Contains("The UN passed: Aid for the poor.", ReadNewsUpTo(host, "The UN passed: Aid for the poor."));
            Play.Do(host, "click UiPopup/mainPanel/yesButton");

            // Sixty days after passing, the science fund expires.
            int left = proposal.TimeDuration, day = GlobalManager.Instance.timer.CurrTime;
            // Days are passed one at a time, so the check sees the day the fund expires. The cap
            // of 40 must exceed the days still left at this point.
            for (int i = 0; i < 40 && un.ApprovedResolutions.Contains(proposal); i++) Days(host, 1);
            Assert.DoesNotContain(proposal, un.ApprovedResolutions);
            // The elapsed days may be one fewer or two more than the duration read, which allows
            // for how the timer counts days.
            Assert.InRange(GlobalManager.Instance.timer.CurrTime - day, left - 1, left + 2);
        }

        [Fact]
        public void J27_GlobalFundingFundedRankedAndRewarded()
        {
            var host = Play.RunningGame();
            Days(host, 1);
            // Proposing the science fund, whose passing creates the "FUND_SCIENCE" funding.
            Play.Do(host, "click UnitedNationsButton", "click UiUNAviableResolutionView#1", "click proposeButton",
                "click UiResolutionConfirmPopup/mainPanel/confirmButton", "click UiUnitedNationWindow/mainPanel/closeButton");
            Days(host, 11);
            var funding = GlobalManager.Instance.FundingManager.FundingList.Single(f => f.UniqueId == "FUND_SCIENCE");
            // When the fund passes, the funding window opens by itself, so the button below is
            // already on screen.
            Assert.True(UnityUiRoot.Instance.FundingWindow.IsWindowVisible);

            int money = Money, ap = ActionPoints;
            Play.Do(host, "click FundingButton");
            var funder = funding.GetFunder(Me);
            Assert.Equal(1, funder.TimesFunded);
            Assert.Equal(money - 50, Money);
            // One funding costs 50 money and 2 action points.
            Assert.Equal(ap - 2, ActionPoints);
            // As the sole funder so far, Borea holds 100% of the participation.
            Assert.Contains("participationLabel  \"100%\"", host.Execute("show UiFundingWindow"));

            // The mistake: funding again the same day; the funder is on cooldown and nothing is paid.
            Play.Do(host, "click FundingButton");
            Assert.Equal(1, funder.TimesFunded);
            Assert.Equal(money - 50, Money);
            Assert.Contains("cooldownLabel", host.Execute("show UiFundingWindow"));

            // Ten days later once more, from the funding's side icon.
            Play.Do(host, "click UiFundingWindow/mainPanel/closeButton");
            Days(host, 10);
            Play.Do(host, "click FundingIcon", "click FundingButton");
            Assert.Equal(2, funder.TimesFunded);
            Play.Do(host, "click UiFundingWindow/mainPanel/closeButton");

            // At the end the ranking: Borea first, rewarded with the first place's 200.
            string results = Days(host, 30);
            Assert.True(funding.FundingFinished);
            Assert.Equal(1, funder.FinalPosition);
            // RewardEffects[0] is the first place's reward, handed out as the same object.
            Assert.Same(funding.RewardEffects[0], funder.Rewards);
            Assert.Contains(funder, funding.WinnersList);
            Assert.Contains("Global funding: results", results);
            Assert.Contains("countryNameLabel  \"Borea\"", results);
            Assert.Contains("positionLabel  \"#1\"", results);
        }

        [Fact]
        public void J28_StockExchangeOpenedMembersInvitedUpgradedDegradedIncomePaidClosed()
        {
            var host = Play.RunningGame();
            var stock = Me.Economy.StockExchange;
            int money = Money, ap = ActionPoints;

            Play.Do(host, "click StockExchangeButton", "click openStockButton");
            Assert.Contains("Open the stock exchange?", host.Execute("show UiPopup"));
            Play.Do(host, "click UiPopup/mainPanel/yesButton");
            Assert.True(stock.IsStockExchangeOpen);
            // Opening the exchange costs 200 money and 10 action points.
            Assert.Equal(money - 200, Money);
            Assert.Equal(ap - 10, ActionPoints);

            // Inviting on the map: Borea itself is no choice (the mistake), Aldenia and Cyrra are.
            Play.Do(host, "click UiStockExchangeEmptySlotView#1");
            Assert.True(UnityUiRoot.Instance.StockExchangeSelectCountry.IsWindowVisible);
            Play.Do(host, "click BOR_2");
            // Clicking Borea's own province selects nothing, so the count stays at 0 of 2.
            Assert.Contains("0 / 2", host.Execute("show UiStockExchangedCountrySelectView"));
            Play.Do(host, "click ALD_1", "click CYR_1");
            Assert.Contains("2 / 2", host.Execute("show UiStockExchangedCountrySelectView"));
            Play.Do(host, "click UiStockExchangedCountrySelectView/mainPanel/confirmButton");
            Assert.NotNull(stock.GetMember(Country("ALD")));
            Assert.NotNull(stock.GetMember(Country("CYR")));
            // The two invitations cost 2 action points each, on top of the opening's 10: 10 + 2 +
            // 2 = 14.
            Assert.Equal(ap - 14, ActionPoints);
            Assert.NotNull(Me.Programs.GetRunningProgram(ProgramType.stockExchangeMemberProgram, Country("ALD")));

            // Aldenia's rating up, and down again; one step is all the rating takes, then its button goes.
            var aldenia = stock.GetMember(Country("ALD"));
            // The row is found by its member because the slot order is not fixed. Its path stays
            // valid for the clicks below.
            var row = Commands.PathOf(UnityEngine.Object.FindObjectsOfType<UiStockExchangeMemberSlotView>().Single(v => v.CurrentMember == aldenia).transform);
            Play.Do(host, "click " + row + "/ratingRoot/upgradeButton");
            Assert.Contains("Raise the rating of Aldenia?", host.Execute("show UiPopup"));
            Play.Do(host, "click UiPopup/mainPanel/yesButton");
            Assert.Equal(1, aldenia.UpgradeLevel);
            // Raising the rating costs 2 more action points: 14 + 2 = 16.
            Assert.Equal(ap - 16, ActionPoints);
            Assert.DoesNotContain("upgradeButton", host.Execute("show " + row));
            Play.Do(host, "click " + row + "/ratingRoot/degradeButton", "click UiPopup/mainPanel/yesButton");
            Assert.Equal(0, aldenia.UpgradeLevel);
            Play.Do(host, "click UiStockExchangeWindow/mainPanel/closeButton");

            // The month's last day pays the exchange's income to its owner and members.
            int income = stock.EstimatedMoneyIncome;
            Assert.True(income > 0);
            money = Money;
            int aldeniaMoney = Country("ALD").Economy.Money.ParameterValue;
            Days(host, 31);
            // The checks use ">=" because other income arrives over the same 31 days. Only a
            // shortfall below the exchange's share fails.
            Assert.True(Money - money >= income);
            Assert.True(Country("ALD").Economy.Money.ParameterValue - aldeniaMoney >= stock.EstimatedMoneyIncomeForMember);

            Play.Do(host, "click StockExchangeButton", "click closeStockButton", "click UiPopup/mainPanel/yesButton");
            Assert.False(stock.IsStockExchangeOpen);
            // Closing the exchange also drops every member.
            Assert.Empty(stock.Members);
            Assert.Contains("openStockButton", host.Execute("show UiStockExchangeWindow"));
        }

        [Fact]
        public void J29_ProvinceLiberatedAsANewCountry()
        {
            var host = Play.RunningGame();
            var countries = GlobalManager.Instance.Countries;
            int players = countries.Gplayers.Count;

            Play.Do(host, "click LiberateProvinces");
            Assert.True(UnityUiRoot.Instance.ProvinceLiberation.IsWindowVisible);
            // The game stays paused while the liberation window is open.
            Assert.True(GlobalManager.Instance.timer.IsPaused);

            // The mistakes: the capital and a foreign province cannot be liberated; nothing is selected.
            Play.Do(host, "click BOR_1", "click ALD_2");
            // Clicking the capital or a foreign province selects nothing, so there is nothing to
            // confirm.
            Assert.DoesNotContain("confirmButton", host.Execute("show UiProvinceLiberationWindow"));
            Play.Do(host, "click BOR_2");
            Assert.Contains("Warmonger change : -1", host.Execute("show UiProvinceLiberationWindow"));
            Play.Do(host, "click UiProvinceLiberationWindow/mainPanel/confirmButton");

            Assert.Equal(players + 1, countries.Gplayers.Count);
            var liberated = GlobalManager.Instance.WorldData.GetProvince("BOR_2").ProvinceContainer.Owner;
            Assert.NotSame(Me, liberated);
            Assert.Equal("North Reach", liberated.Country.interialName);
            Assert.Same(Me, liberated.PlayerLiberator);
            // Borea started with two provinces, so after freeing one it holds only its capital.
            Assert.Single(Me.Provinces);
            Assert.False(GlobalManager.Instance.timer.IsPaused);
            Assert.Contains("North Reach", host.Execute("show North Reach"));
        }

        [Fact]
        public void UnResolutionOnlyItsProposerBacksIsRejectedThenCarriedByLobbying()
        {
            var host = Play.RunningGame();
            var un = GlobalManager.Instance.resolutionsManager;
            var cyrra = Country("CYR");
            Days(host, 1);

            // Disarmament of Cyrra, picked on the map while the UN window is open: no member but Borea backs it.
            Play.Do(host, "click UnitedNationsButton", "click UiUNAviableResolutionView#2", "click CYR_1");
            Assert.Contains("targetName  \"Cyrra\"", host.Execute("show currentResolutionView"));
            Play.Do(host, "click proposeButton", "click UiResolutionConfirmPopup/mainPanel/confirmButton", "click UiUnitedNationWindow/mainPanel/closeButton");
            var proposal = un.GetPropositionFromPlayer(Me);
            Assert.Contains(cyrra, proposal.DefinedTargetPlayers);
            Assert.Contains("The UN rejected: Disarmament.", Days(host, 11));
            Assert.DoesNotContain(proposal, un.ApprovedResolutions);
            // A rejected resolution leaves Cyrra's army untouched.
            Assert.Equal(0, cyrra.Army.ArmyPower.ArmyDemilitarisationLose);

            // The proposer waits ten days before the next proposal.
            Play.Do(host, "click UnitedNationsButton");
            Assert.True(un.GetProposerCooldown(Me) > 0);
            Assert.Contains("Next proposal in", host.Execute("show aviableList"));
            Play.Do(host, "click UiUnitedNationWindow/mainPanel/closeButton");
            // Eleven days cover the proposer's ten-day cooldown.
            Days(host, 11);

            // Again, lobbying the members this time: they vote for it and Cyrra's army limit drops.
            int money = Money;
            Play.Do(host, "click UnitedNationsButton", "click UiUNAviableResolutionView#2", "click CYR_1", "click proposeButton",
                "click UiResolutionConfirmPopup/mainPanel/confirmButton", "click lobbyButton");
            Assert.Contains("votingChange  \"+10%\"", host.Execute("show UiLobbingResultWindow"));
            // One 100 is the proposal's cost and the other 100 is the lobbying's.
            Assert.Equal(money - 100 - 100, Money);
            Play.Do(host, "click UiLobbingResultWindow/mainPanel/closeButton");
            Assert.Contains("100% / 50%", host.Execute("show votingList"));
            Play.Do(host, "click UiUnitedNationWindow/mainPanel/closeButton");
            Assert.Contains("The UN passed: Disarmament.", Days(host, 11));
            Assert.True(cyrra.Army.ArmyPower.ArmyDemilitarisationLose < 0);
        }

        [Fact]
        public void BlocRefusesAFourthMemberAndBreaksUpWhenItsLastMemberIsExpelled()
        {
            var host = Play.RunningGame();
            var blocks = GlobalManager.Instance.blocks;
            foreach (var province in new[] { "ALD_1", "CYR_1" })
                Play.Do(host, "rclick " + province, "click ImproveRelations", Accept);
            Days(host, 31);

            Circle(host, "ALD", "Bloc");
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton");
            var bloc = Me.MemberOfBlock;
            // North Reach freed now, not at the start: Cyrra's AI would have had time to make war on it and take the province.
            Play.Do(host, "click LiberateProvinces", "click BOR_2", "click UiProvinceLiberationWindow/mainPanel/confirmButton",
                "rclick BOR_2", "click ImproveRelations", Accept);
            // These 31 days complete the relation program with North Reach as well as the
            // integrator's wait after Aldenia joined.
            Days(host, 31);
            Circle(host, "CYR", "Bloc");
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton");
            Assert.Equal(3, bloc.PlayersInBlock.Count);
            Play.Do(host, "click BlocButton", "click UiBlockIntegrationWindow/mainPanel/activateButton", "click UiBlockIntegrationWindow/mainPanel/closeButton");
            Days(host, 31);

            // A fourth member: the odds fall to nothing at three members; North Reach refuses and the bloc waits 30 days.
            var northReach = GlobalManager.Instance.WorldData.GetProvince("BOR_2").ProvinceContainer.Owner;
            // With three members the success chance is exactly 0, so the refusal is certain and
            // not left to chance.
            Assert.Equal(0f, blocks.GetSuccessProbability(Me, northReach));
            Play.Do(host, "rclick BOR_2", "click Bloc", "click UiBlockJoinWindow/mainPanel/yesButton");
            Assert.Contains("North Reach refuses to join our bloc.", ReadPopups(host));
            Assert.Null(northReach.MemberOfBlock);
            // A refused invitation also starts the 30-day wait.
            Assert.False(Me.IsJoiningToBlockAvailable());

            // Expelling Cyrra, then Aldenia: with one country left the bloc breaks up and its integrator stops.
            Assert.Equal(BlockIntergrator.State.active, blocks.Integrators[0].CurrState);
            Play.Do(host, "rclick CYR_1", "click Bloc", "click UiBlockJoinWindow/mainPanel/yesButton");
            // A day passes between the two expulsions.
            Days(host, 1);
            Play.Do(host, "rclick ALD_1", "click Bloc", "click UiBlockJoinWindow/mainPanel/yesButton");
            Assert.Contains("Bloc of Borea has broken up", ReadPopups(host));
            Assert.Null(Me.MemberOfBlock);
            Assert.Null(Country("ALD").MemberOfBlock);
            Assert.DoesNotContain(bloc, blocks.Blocks);
            // When the bloc breaks up, the integrator goes back to ready, not merely inactive.
            Assert.Equal(BlockIntergrator.State.ready, blocks.Integrators[0].CurrState);
        }

        [Fact]
        public void J25_InvitedByAnAiBlocThePlayerJoinsThenLeaves()
        {
            var host = Play.RunningGame();
            var blocks = GlobalManager.Instance.blocks;
            // What the AI's BlockBehaviour does (J43): Cyrra forms a bloc with Aldenia, then invites Borea.
            blocks.AddPlayerToBlock(Country("CYR"), Country("ALD"));
            var bloc = Country("CYR").MemberOfBlock;
            Assert.NotNull(bloc);
            // Thirty-one days cover the bloc's 30-day wait after taking Aldenia, before it can
            // invite again.
            Days(host, 31);
            blocks.AddPlayerToBlock(Country("CYR"), Me);
            // The invitation popup appears only after a frame or two.
            Play.Do(host, "frames 2");
            Assert.Contains("invites us to its bloc. Join?", host.Execute("show UiPopup"));
            Play.Do(host, "click UiPopup/mainPanel/yesButton");
            Assert.Same(bloc, Me.MemberOfBlock);
            Assert.Equal(3, bloc.PlayersInBlock.Count);

            // The member leaves from the leader's circle menu: the bloc goes on without Borea.
            Circle(host, "CYR", "Bloc");
            // A member, not the leader, gets a leave option in the leader's circle menu instead of
            // an expel option.
            Assert.Contains("Leave the bloc Bloc of Cyrra", host.Execute("show UiBlockJoinWindow"));
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton");
            Assert.Null(Me.MemberOfBlock);
            Assert.Equal(2, bloc.PlayersInBlock.Count);
            Assert.Contains(bloc, blocks.Blocks);
        }

        [Fact]
        public void J28_EmbargoOnAnAiStockExchangeTakesThePlayerOutAndIsLifted()
        {
            var host = Play.RunningGame();
            var cyrra = Country("CYR").Economy.StockExchange;
            // What the AI's StockExchangeHandler does (J43): Cyrra opens its exchange and invites Borea.
            cyrra.OpenStockExchange(true, false);
            cyrra.AddMember(Me);
            Assert.NotNull(cyrra.GetMember(Me));
            float relation = Relation("CYR");

            Play.Do(host, "click StockExchangeButton");
            Assert.Contains("issueEmbargoButton", host.Execute("show UiStockExchangeStockSlot"));
            Play.Do(host, "click issueEmbargoButton");
            Assert.Contains("Leave the stock exchange of Cyrra and ban it?", host.Execute("show UiPopup"));
            Play.Do(host, "click UiPopup/mainPanel/yesButton");
            Assert.Null(cyrra.GetMember(Me));
            Assert.True(Me.Economy.StockExchange.IsEmbargoActive(cyrra));
            Assert.NotNull(Me.Programs.GetRunningProgram(ProgramType.issueEmbargoProgram, Country("CYR")));
            // Issuing the embargo lowers the relation with Cyrra.
            Assert.True(Relation("CYR") < relation);

            // Lifting the embargo ends the embargo program.
            Play.Do(host, "click removeEmbargoButton", "click UiPopup/mainPanel/yesButton");
            Assert.False(Me.Economy.StockExchange.IsEmbargoActive(cyrra));
            // The embargo program is removed only on the next day's update, not when the embargo
            // is lifted.
            Days(host, 1);
            Assert.Null(Me.Programs.GetRunningProgram(ProgramType.issueEmbargoProgram, Country("CYR")));
        }
    }
}
