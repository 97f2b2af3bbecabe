using System;
using System.Linq;
using Host;
using Xunit;

namespace Game.Tests
{
    /// <summary>The war jobs (J30–J36) through the console's commands, then the rules they rest on.</summary>
    public class WarJobsTests
    {
        // J34: five transport planes (the theatre has no land border, so ground units fly there).
        static readonly string[] BuyTransports =
        {
            "click UiMilitaryUnitIcon#3", "click UiMilitaryUnitWindow/mainPanel/buyButton", "set uslider 0.2",
            "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton",
        };

        // J30 and J31: declare war on Cyrra from the circle menu, commit all units, accept the theatre; the theatre
        // opens in automatic mode (J44), its switch takes the war back.
        static readonly string[] DeclareWar =
        {
            "rclick CYR_1", "click DeclareWar", "click acceptButton", "click fixedLevelText",
            "click UiCreateTheatreWindow/mainPanel/acceptButton", "frames 2", "click currentToggle", "days 2",
        };

        /// <summary>
        /// First throws if no country has this id, so a wrong id fails the test here.
        /// </summary>
        static GlobalPlayer Country(string id) { return GlobalManager.Instance.Countries.Gplayers.First(p => p.Country.id == id); }
        static GlobalPlayer Cyrra { get { return Country("CYR"); } }
        static GlobalPlayer Me { get { return GlobalManager.Instance.Player; } }
        static int Money { get { return Me.Economy.Money.ParameterValue; } }

        static int Available(string unit)
        {
            // This is what the player can still use of that unit. Once war is declared with all
            // units committed, it is 0 for infantry (J31).
            return Me.Army.GetUnit(GlobalManager.Instance.WorldData.GetUnit(unit)).AviableNumber;
        }

        /// <summary>Days pass one at a time until done; the OK popups shown meanwhile are read and closed. Returns their texts.</summary>
        static string Until(GameHost host, Func<bool> done, int maxDays = 120)
        {
            // Popups are closed after every day so that none is left open while more days pass.
            // Their texts are kept for the failure message and the callers' checks.
            string texts = string.Empty;
            for (int i = 0; i < maxDays && !done(); i++)
            {
                host.Execute("days 1");
                texts += ClosePopups(host);
            }
            // Running out of maxDays (120 unless given) fails here, and the message carries every
            // popup text seen.
            Assert.True(done(), "the game never got there; popups: " + texts);
            // A few frames let the last day's windows appear, so the final ClosePopups also
            // catches them.
            host.Execute("frames 3");
            return texts + ClosePopups(host);
        }

        static string ClosePopups(GameHost host)
        {
            string texts = string.Empty;
            var popup = UnityUiRoot.Instance.PopupWindow;
            // Only OK popups are closed; a yes/no popup is a decision left to the caller. The
            // limit of 5 stops the loop if popups keep reopening.
            for (int i = 0; i < 5 && popup.IsWindowVisible && !popup.IsYesNoType; i++)
                texts += host.Execute("show UiPopup") + host.Execute("click UiPopup/mainPanel/yesButton");
            return texts;
        }

        /// <summary>The assault the automatic mode started before the player took the war back, called off from its view.</summary>
        static void CallOffAssault(GameHost host, TheatreParticipator us)
        {
            // The automatic mode had started the assault before the player took the war back.
            Assert.Equal("OP_ASSAULT", us.CurrentOperation.OperationDefinition.name);
            Assert.Contains("Do you want to call off the operation?", Play.Do(host, "click leftPlayerOperation/quitButton", "show UiPopup"));
            Play.Do(host, "click yesButton");
            // Calling off ends the operation, and the popup that follows names the operation
            // against Cyrra.
            Assert.Contains("operation against Cyrra", ClosePopups(host));
            Assert.Null(us.CurrentOperation);
        }

        /// <summary>A war on Cyrra, the player's theatre in manual mode, the automatic mode's assault called off.</summary>
        static GameHost AtWar()
        {
            var host = Play.RunningGame();
            Play.Do(host, BuyTransports);
            // The transports take 6 days to build (J34), so after 9 days they are ready when war
            // is declared.
            Play.Do(host, "days 9");
            Play.Do(host, DeclareWar);
            // With no AI controller the player runs the theatre by hand.
            Assert.Null(Me.AIController);
            CallOffAssault(host, GlobalManager.Instance.war.CountriesIsInWar(Me, Cyrra).Theatre.LeftSidePlayer);
            return host;
        }

        [Fact]
        public void J30_DeclareWarFromTheCircleMenuAndNotWithoutActionPoints()
        {
            var host = Play.RunningGame();
            var gm = GlobalManager.Instance;
            int money = Money;
            Play.Do(host, "rclick CYR_1", "click DeclareWar");
            Assert.Contains("Declare war on Cyrra", host.Execute("show UiDeclatrateWarWindow"));
            Play.Do(host, "click acceptButton");
            var war = gm.war.CountriesIsInWar(Me, Cyrra);
            Assert.NotNull(war);
            Assert.Equal(Me, war.AttackersLider);
            Assert.Contains(Cyrra, Me.InWarWith);
            // Declaring war costs exactly the theatre's starting money cost.
            Assert.Equal(money - war.Theatre.StartingMoneyCost, Money);
            Assert.Contains("Theatre of war against Cyrra", host.Execute("show UiCreateTheatreWindow"));

            // The mistake: AP spent on units first; the theatre's 36 AP are missing, the accept button is off.
            host = Play.RunningGame();
            gm = GlobalManager.Instance;
            Play.Do(host, "click UiMilitaryUnitIcon#3", "click UiMilitaryUnitWindow/mainPanel/buyButton", "set uslider 0.5", "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton",
                "click UiMilitaryUnitIcon#2", "click UiMilitaryUnitWindow/mainPanel/buyButton", "set uslider 1", "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton",
                "rclick CYR_1", "click DeclareWar");
            // With the units bought first, fewer than the 36 AP the theatre needs are left.
            Assert.True(Me.ActionPoints.ParameterValue < 36);
            Assert.Contains("is disabled: nothing happens", host.Execute("click acceptButton"));
            Assert.Null(gm.war.CountriesIsInWar(Me, Cyrra));
        }

        [Fact]
        public void J31_AnOperationIsFoughtUnitsAreRecalledAndOneSideWins()
        {
            var host = AtWar();
            var theatre = GlobalManager.Instance.war.CountriesIsInWar(Me, Cyrra).Theatre;
            Assert.Equal(TheatreOfWar.State.WasStarted, theatre.TheatreState);
            // All units were committed to the theatre, so no infantry is left at home.
            Assert.Equal(0, Available("UNIT_INFANTRY"));
            var us = theatre.LeftSidePlayer;

            Play.Do(host, "click leftOperationSlotButton", "click UiOperationStarter#1/activationButton");
            Assert.Equal("OP_ASSAULT", us.CurrentOperation.OperationDefinition.name);
            var texts = Until(host, () => us.CurrentOperation == null);
            Assert.Matches("You (won|lost) the operation against Cyrra", texts);
            // One operation fought: progress is +50 if it was won and -50 if it was lost.
            Assert.Equal(us.OperationsWon.Count > 0 ? 50 : -50, theatre.Progress);

            // recall the tanks: the slider to 0
            var tanks = GlobalManager.Instance.WorldData.GetUnit("UNIT_TANKS");
            // All tanks were committed, so once the recall arrives the available tanks equal those
            // that were in the theatre. It may take up to 5 days.
            int inTheatre = us.CurrentArmy.GetUnits(tanks).UnitsAmount;
            Play.Do(host, "click leftSideArmy/unitsListRoot/UiTheatreUnitView#2/changeUnitsButton", "set leftSideArmy/sliderRoot/unitsSlider 0",
                "click leftSideArmy/sliderRoot/sliderAcceptButton");
            Until(host, () => Available("UNIT_TANKS") == inTheatre, 5);

            // Up to 200 days are allowed for one side to win the theatre.
            texts = Until(host, () => theatre.TheatreState == TheatreOfWar.State.WasEnded, 200);
            Assert.True(theatre.WinByLeftPlayer || theatre.WinByRightPlayer);
            Assert.Contains(theatre.WinByLeftPlayer ? "You won the theatre of war!" : "You lost the theatre of war.", texts);
        }

        [Fact]
        public void J31_AnOperationWithNoUnitsInTheTheatreIsRefused()
        {
            // the infantry and the tanks called back from the theatre: none of the assault's units is left
            var host = AtWar();
            foreach (var unit in new[] { "#1", "#2" })
                Play.Do(host, "click leftSideArmy/unitsListRoot/UiTheatreUnitView" + unit + "/changeUnitsButton", "set leftSideArmy/sliderRoot/unitsSlider 0",
                    "click leftSideArmy/sliderRoot/sliderAcceptButton");
            // The recalls may leave popups, and these are closed before the operation is started.
            ClosePopups(host);
            Play.Do(host, "click leftOperationSlotButton", "click UiOperationStarter#1/activationButton");
            var theatre = GlobalManager.Instance.war.CountriesIsInWar(Me, Cyrra).Theatre;
            Assert.Null(theatre.LeftSidePlayer.CurrentOperation);
            Assert.Contains("Not enough units in the theatre for this operation.", host.Execute("show UiPopup"));
        }

        [Fact]
        public void J32_ThePlayerBacksCyrrasRiotersAndSendsThemSupport()
        {
            var host = Play.RunningGame();
            string accept = null;
            // Dissent spread in Cyrra until its people riot (J24's spy operation, again whenever it is over).
            for (int day = 0; day < 200 && Cyrra.RiotPlayer == null; day++)
            {
                // The dissent operation is started again each time the previous one is over, until
                // Cyrra's people riot or 200 days pass.
                if (Me.Programs.GetRunningProgram(Program.ProgramType.spyCreateDissent, Cyrra) == null)
                {
                    Play.Do(host, "rclick CYR_1", "click CreateDissent");
                    // The path of the program window's yes button is resolved once. It is reused
                    // to accept the support operation later.
                    accept = accept ?? "click " + Commands.PathOf(UnityUiRoot.Instance.ProgramWindow.yesButton.transform);
                    Play.Do(host, accept);
                }
                host.Execute("days 1");
                ClosePopups(host);
            }
            var rebels = Cyrra.RiotPlayer;
            Assert.NotNull(rebels);
            // (the half-year's score contest results, when shown with the riot, closed)
            if (UnityUiRoot.Instance.RankingWindow.IsWindowVisible) Play.Do(host, "click UiScoreRankingWindow/mainPanel/closeButton");
            // The rebels are in exactly one war; Single fails otherwise.
            var theatre = rebels.RunningWars.Single().Theatre;
            var rioters = theatre.GetParticipator(rebels);
            int units = rioters.CurrentArmy.TotalUnitsInTheatreNr;

            // The spy operation that supports them (5 days): the player leads the rioters, half their army again.
            // (the half-year's score contest results shown meanwhile, closed)
            Play.Do(host, "rclick CYR_1", "click SupportRioters", accept);
            Until(host, () => rioters.IsRiotControlledByHuman, 10);
            Assert.True(rioters.CurrentArmy.TotalUnitsInTheatreNr > units);

            // The war's side bar icon opens their theatre; the rebels' army view sends support (AP and money for 10% of their army).
            Assert.Contains("Rebels", Play.Do(host, "click WAR/screenPositionObject/icons/gridMask/notificationsGrid/NotificationIcon", "show UiRunningTheatreView"));
            int ap = Me.ActionPoints.ParameterValue, money = Money;
            units = rioters.CurrentArmy.TotalUnitsInTheatreNr;
            Play.Do(host, "click rightSideArmy/supportRiotersButton");
            var answer = host.Execute("show UiPopup");
            Assert.Contains("Support for the rioters", answer);
            // Support can fail. Only when the weapons arrive must AP and money drop and the army
            // grow; otherwise no AP is spent.
            if (answer.Contains("Our weapons reached the rioters."))
            {
                Assert.True(Me.ActionPoints.ParameterValue < ap && Money < money);
                Assert.True(rioters.CurrentArmy.TotalUnitsInTheatreNr > units);
            }
            else Assert.Equal(ap, Me.ActionPoints.ParameterValue);

            // The mistake: support again at once; the button waits out its 30 days.
            Play.Do(host, "click yesButton");
            Assert.Contains("Ready in", host.Execute("show rightSideArmy/supportRiotersButton"));
            Assert.Contains("is disabled: nothing happens", host.Execute("click rightSideArmy/supportRiotersButton"));
        }

        [Fact]
        public void J33_WhitePeaceIsRefusedTheAiOffersTermsAndTheTreatyRunsOut()
        {
            var host = AtWar();
            var gm = GlobalManager.Instance;
            var war = gm.war.CountriesIsInWar(Me, Cyrra);
            var window = UnityUiRoot.Instance.PeaceNegotiationWindow;
            Assert.Contains("Propose", Play.Do(host, "click closeButton", "rclick CYR_1", "click PeaceNegotiation", "show UiPeaceNegotiationWindow"));
            // The negotiation opens on white peace.
            Assert.Equal(PeaceNegotiation.PeacePropoposeCategory.WhitePeace, war.PeaceNegotiationAttacker.PeaceCategory);
            Play.Do(host, "click propouseButton");
            Assert.Contains("Your peace proposal was refused.", ClosePopups(host));
            // The refusal leaves the same war running.
            Assert.Same(war, gm.war.CountriesIsInWar(Me, Cyrra));

            // The mistake: proposing again at once; the circle menu's button says when it can be, and opens nothing.
            // (the clock paused: the theatre's closing, the menu and the mouse take no days)
            Play.Do(host, "key Space", "click UiRunningTheatreView/mainPanel/closeButton", "rclick CYR_1", "hover PeaceNegotiation");
            Assert.Contains("Peace can be proposed in", host.Execute("show UiTooltip"));
            Play.Do(host, "click PeaceNegotiation");
            Assert.False(window.IsWindowVisible);
            Play.Do(host, "key Space");

            // Cyrra wins ground (the called-off assault lost) and asks for North Reach; refused once, then accepted.
            var northReach = Me.GetProvince("BOR_2");
            // The wait is for Cyrra's offer that the player has to decide on, not for any open
            // peace window.
            Until(host, () => window.IsWindowVisible && window.HummanPlayerTakingDecision);
            Assert.Contains("Cyrra takes provinces of Borea. : (North Reach)", host.Execute("show UiPeaceNegotiationWindow"));
            Play.Do(host, "click UiPeaceNegotiationWindow/mainPanel/cancelButton");
            // Cancelling the first offer keeps North Reach with Borea. The second offer, within
            // 200 days, is accepted.
            Assert.Same(Me, northReach.Owner);
            Until(host, () => window.IsWindowVisible && window.HummanPlayerTakingDecision, 200);
            Play.Do(host, "click propouseButton");
            Assert.Same(Cyrra, northReach.Owner);
            Assert.Null(gm.war.CountriesIsInWar(Me, Cyrra));
            var treaty = gm.war.peaceHandler.GetPeaceBetween(Me, Cyrra);
            // The treaty lasts between 25 and 30 days, so 35 days are enough to see it end.
            Assert.InRange(treaty.Duration, 25, 30);

            Until(host, () => gm.war.peaceHandler.GetPeaceBetween(Me, Cyrra) == null, 35);
            Assert.Contains("The peace treaty between Borea and Cyrra has ended", host.Execute("show UiHintPanel"));
        }

        [Fact]
        public void J34_BuyDisbandAndCancelUnits()
        {
            var host = Play.RunningGame();
            var player = Me;
            int money = player.Economy.Money.ParameterValue;
            Play.Do(host, BuyTransports);
            // Five transports at 20 money each cost 100.
            Assert.Equal(money - 5 * 20, player.Economy.Money.ParameterValue);
            Assert.Contains("days left", host.Execute("show UnitBuilds"));
            Assert.Equal(5, player.Army.GetUnitsBeingBuilt()["UNIT_TRANSPORT"]);
            // The build finishes within 6 days.
            Play.Do(host, "days 6");
            Assert.Equal(5, Available("UNIT_TRANSPORT"));

            // The slider at 0.5 disbands half the infantry, leaving 5.
            Play.Do(host, "click UiMilitaryUnitIcon#1", "click UiMilitaryUnitWindow/mainPanel/discardButton", "set uslider 0.5",
                "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton");
            Assert.Equal(5, Available("UNIT_INFANTRY"));

            // The mistake: buying none (the slider left at 0) builds nothing and costs nothing.
            money = player.Economy.Money.ParameterValue;
            // The slider is left at 0, so no units are ordered.
            Play.Do(host, "click UiMilitaryUnitIcon#2", "click UiMilitaryUnitWindow/mainPanel/buyButton", "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton");
            Assert.Equal(money, player.Economy.Money.ParameterValue);
            Assert.Empty(player.Army.GetUnitsBeingBuilt());

            // Cancel a build: 13 tanks ordered (30 money, 2 AP and 2 resources each), half the money and AP back, all the resources.
            Play.Do(host, "click pauseButton", "click UiMilitaryUnitIcon#2", "click UiMilitaryUnitWindow/mainPanel/buyButton", "set uslider 1",
                "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton");
            int tanks = player.Army.GetUnitsBeingBuilt()["UNIT_TANKS"];
            money = player.Economy.Money.ParameterValue;
            int ap = player.ActionPoints.ParameterValue, resources = player.Economy.NaturalResources.AvailableResources;
            Assert.Contains("Cancel it", Play.Do(host, "click UiUnitBuildTaskProgressView", "show UiProgramInplementWindow"));
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/buttonsRoot/yesButton");
            // Cancelling 13 tanks returns 13 × 15 = 195 money (half of 30 each), 13 AP (half of 2
            // each) and 26 resources (all of 2 each).
            Assert.Equal(money + tanks * 15, player.Economy.Money.ParameterValue);
            Assert.Equal(ap + tanks * 1, player.ActionPoints.ParameterValue);
            Assert.Equal(resources + tanks * 2, player.Economy.NaturalResources.AvailableResources);
            Assert.Contains("Nothing to show", host.Execute("show UnitBuilds"));
            Play.Do(host, "click normalSpeedButton", "days 22");
            // Only the 2 tanks already owned remain; the cancelled build adds none.
            Assert.Equal(2, Available("UNIT_TANKS"));
        }

        [Fact]
        public void J35_WarheadsAreBuiltScrappedAndAStrikeDamagesTheEnvironment()
        {
            var host = Play.RunningGame();
            var gm = GlobalManager.Instance;
            var potential = Me.NuclearPotential;

            // The mistake: no satellite programme yet; the window shows the missing project instead of the arsenal.
            Assert.Contains("Satellite programme", Play.Do(host, "click NuclearButton", "show UiNuclearWindow"));
            Assert.False(potential.IsNuclearPotentialActive);
            Play.Do(host, "click UiNuclearWindow/mainPanel/closeButton", "click ProjectsButton", "click PRJ_SATELLITE", "click yesButton", "click closeButton");
            // The satellite project must finish within 50 days before warheads can be built.
            Until(host, () => potential.IsNuclearPotentialActive, 50);

            // six warheads ordered (20 money each), one scrapped once built
            int money = Money;
            Play.Do(host, "click NuclearButton", "click buildWarheads", "set valueSlider 6", "click UiWarheadsManagementWindow/mainPanel/acceptButton");
            // Six warheads at 20 money each cost 120.
            Assert.Equal(money - 6 * 20, Money);
            Assert.Contains("warheadsNumberLabel  \"6\"", host.Execute("show UiWarheadTaskView"));
            Play.Do(host, "click UiNuclearWindow/mainPanel/closeButton");
            Until(host, () => potential.WarheadsNumber == 6, 15);
            Play.Do(host, "click NuclearButton", "click scrapWarheads", "set valueSlider 1", "click UiWarheadsManagementWindow/mainPanel/acceptButton",
                "click UiNuclearWindow/mainPanel/closeButton");
            // The scrap is checked right after the window closes, with no day passing in between.
            Assert.Equal(5, potential.WarheadsNumber);

            // At war: the strike on the cities takes 4 warheads, prepares 3 days and damages the environment 8%.
            Play.Do(host, BuyTransports);
            Play.Do(host, "days 9");
            Play.Do(host, DeclareWar);
            var strikes = Play.Do(host, "click nukeAttackButton", "show attacksViewObject");
            Assert.Contains("Strike on the cities", strikes);
            Play.Do(host, "click UiNuclearAttackType#2/attackButton");
            Assert.Contains("Launch the Strike on the cities on Cyrra?", host.Execute("show UiPopup"));
            int badBoy = Me.BadBoy.ParameterValue;
            Play.Do(host, "click yesButton", "click UiNuclearWindow/mainPanel/closeButton", "click normalSpeedButton");
            // The strike takes 4 of the 5 warheads, leaving 1.
            Assert.Equal(1, potential.WarheadsNumber);
            var result = UnityUiRoot.Instance.NuclearAttackResultWindow;
            Until(host, () => result.IsWindowVisible, 10);
            var shown = host.Execute("show UiNuclearAttackResultWindow");
            Assert.Contains("Strike on the cities", shown);
            Assert.Contains("environmentResults  \"8.00%\"", shown);
            Assert.Contains("name  \"Warmonger\"\n        value  \"5\"", shown);
            // 8% damage, compared to three decimal places.
            Assert.Equal(0.08f, gm.CurrentEnvironment.CurrentEnvironmentDamage, 3);
            Assert.Equal("ENV_DAMAGED", gm.CurrentEnvironment.CurrentState.StateNameKey);
            // The result window shows a warmonger value of 5, but the measured rise may be 4 or 5.
            Assert.InRange(Me.BadBoy.ParameterValue - badBoy, 4, 5);

            // The next strike waits 30 days: the window shows the cooldown instead of the strikes; the damage heals 1% a month.
            Assert.Contains("Next strike in", Play.Do(host, "click UiNuclearAttackResultWindow/mainPanel/closeButton", "click NuclearButton", "show UiNuclearWindow"));
            Play.Do(host, "click UiNuclearWindow/mainPanel/closeButton");
            // At 1% a month, 0.08 falls below 0.075 in roughly half a month, well within 40 days.
            Until(host, () => gm.CurrentEnvironment.CurrentEnvironmentDamage < 0.075f, 40);
        }

        [Fact]
        public void J36_ATerroristThreatIsFoughtInAWarOnTerrorAndIgnoredTerroristsStrike()
        {
            var host = Play.Start();
            // Country #1 is chosen here, not Borea. The terrorists appear in a province of
            // Aldenia.
            Play.Do(host, "click UiLanguageFlag#1", "click NewGame", "click noButton", "click UiScenarioButton", "click UiCountryToChoose#1", "click startScenarioButton");
            // Single fails unless there is exactly one terrorism entry.
            var terrorism = GlobalManager.Instance.terrorism.Single();
            var events = UnityUiRoot.Instance.EventWindow;

            // February 2000: the war on terror is offered and accepted; terrorists are found in a province of Aldenia.
            Until(host, () => events.IsWindowVisible, 40);
            // Option #1 accepts the war on terror.
            Assert.Contains("Terrorists threaten the country", Play.Do(host, "show UiEventWindow", "click UiEventOption#1"));
            Assert.True(terrorism.TerrorIsRunning);
            Until(host, () => events.IsWindowVisible, 25);
            var found = Play.Do(host, "show UiEventWindow", "click UiEventOption");
            Assert.Contains("Terrorists are hiding in", found);
            // Exactly one preparation is running when the first hideout is found.
            var preparation = terrorism.RunningTerrorismPreparation.Values.Single();
            Assert.Contains(preparation.Province.Prov.interialName, found);

            // The side bar's icon asks to fight them: a theatre of war against the terrorists, all units committed.
            Assert.Contains("Terrorists are preparing an attack in " + preparation.Province.Prov.interialName, Play.Do(host, "hover TerroristsFoundIcon", "show UiTooltip"));
            Assert.Contains("Send the army against the terrorists?", Play.Do(host, "click TerroristsFoundIcon", "show UiPopup"));
            Play.Do(host, "click yesButton", "click fixedLevelText", "click UiCreateTheatreWindow/mainPanel/acceptButton");
            var war = Me.RunningWars.Single(w => w.IsTerrorWar);
            Assert.True(preparation.Confirmed);
            Assert.Equal(TheatreOfWar.State.WasStarted, war.Theatre.TheatreState);

            // The army beats them before their attack is ready (2% a day); meanwhile terrorists found elsewhere are left alone and strike.
            string shown = string.Empty;
            // Days pass until a terrorist attack event is shown, at most 100. Every event is read
            // and answered with its first option.
            for (int day = 0; day < 100 && !shown.Contains("Terrorist attack"); day++)
            {
                host.Execute("days 1");
                ClosePopups(host);
                if (events.IsWindowVisible) shown += Play.Do(host, "show UiEventWindow", "click UiEventOption");
            }
            Assert.Contains("Terrorists defeated", shown);
            Assert.DoesNotContain(war, Me.RunningWars);
            Assert.Contains("Terrorist attack", shown);
            Assert.Contains("effectValue  \"-100\"", shown);
        }

        // ---- the rules ----

        [Fact]
        public void CombatRules_ForcesRatioAdvantageAndTheatreScore()
        {
            var host = AtWar();
            var gm = GlobalManager.Instance;
            var theatre = gm.war.CountriesIsInWar(Me, Cyrra).Theatre;
            var assault = gm.war.GetOperation("OP_ASSAULT");
            var final = gm.war.GetOperation("OP_FINAL_OFFENSIVE");
            var us = theatre.LeftSidePlayer;

            // 10 infantry (modifier 1) and 2 tanks (modifier 2); the advantage is the side's share of both sides' forces
            var ratio = assault.CalculateForcesRatio(us, us.Opponent);
            // 10 infantry × 1 + 2 tanks × 2 = 14.
            Assert.Equal(10 * 1 + 2 * 2, ratio.Key);
            // The advantage is own / (own + other): 14/14 = 1, 0/5 = 0, 5/20 = 0.25.
            Assert.Equal(1f, assault.GetAdvantagePercentage(new Pair<int, int>(14, 0)));
            Assert.Equal(0f, assault.GetAdvantagePercentage(new Pair<int, int>(0, 5)));
            Assert.Equal(0.25f, assault.GetAdvantagePercentage(new Pair<int, int>(5, 15)));

            // a won operation scores 50 of the 100 that win the theatre; it opens the final offensive and is not fought twice
            Assert.DoesNotContain(final, us.GetAvailableOperations());
            us.OperationsWon.Add(assault);
            theatre.UpdateTheatreProgress();
            // One won operation scores 50 for the winner and -50 for the other side.
            Assert.Equal(50, theatre.Progress);
            Assert.Equal(-50, theatre.GetProgressForParticipator(us.Opponent));
            Assert.DoesNotContain(assault, us.GetAvailableOperations());
            Assert.Contains(final, us.GetAvailableOperations());
            Assert.False(theatre.WinByLeftPlayer);
            // 50 from the operation plus 50 extra reaches the 100 that win the theatre.
            theatre.ExtraProgress = 50;
            theatre.UpdateTheatreProgress();
            Assert.True(theatre.WinByLeftPlayer);
        }

        [Fact]
        public void PeaceRules_PoliticalVictoryEndsTheWarAndCostsTheLoser()
        {
            AtWar();
            var gm = GlobalManager.Instance;
            var war = gm.war.CountriesIsInWar(Me, Cyrra);
            var peace = war.PeaceNegotiationAttacker;
            var victory = gm.war.GetPropositionOfPeace(ProposeOfPeace.ProposeType.PoliticalVictory);

            // a political victory needs 50 war score, taking provinces only the provinces' own
            peace.SelectCategory(PeaceNegotiation.PeacePropoposeCategory.ProposePeace);
            // A political victory needs 50 war score; taking a province needs none of its own,
            // only the province's score.
            Assert.Equal(50, victory.NeededScore);
            Assert.Equal(0, gm.war.GetPropositionOfPeace(ProposeOfPeace.ProposeType.AccuireProvince).NeededScore);

            int badBoy = Me.BadBoy.ParameterValue;
            peace.SetProposition(victory, PeaceNegotiation.PeacePropoposeCategory.ProposePeace);
            Assert.Equal(50f, peace.NeededWarScoreToPeace);
            peace.AcceptPeacePropose();
            Assert.Null(gm.war.CountriesIsInWar(Me, Cyrra));
            Assert.DoesNotContain(Cyrra, Me.InWarWith);
            // The winner's bad boy rises by exactly the proposition's affectOnBadBoyWinner.
            Assert.Equal(badBoy + victory.affectOnBadBoyWinner, Me.BadBoy.ParameterValue);
            Assert.NotNull(gm.war.peaceHandler.GetPeaceBetween(Me, Cyrra));
        }

        [Fact]
        public void PeaceRules_TheAiWeighsProvincesAgainstTheWarScoreAndTheWarsLength()
        {
            var host = AtWar();
            var gm = GlobalManager.Instance;
            var war = gm.war.CountriesIsInWar(Me, Cyrra);
            var peace = war.PeaceNegotiationAttacker;
            var northReach = Me.GetProvince("BOR_2");
            var southCoast = Cyrra.GetProvince("CYR_2");
            Play.Do(host, "click closeButton", "frames 3");
            ClosePopups(host);

            // Surrendering North Reach (45 war score) a few days into the war: Cyrra counts a point a day of war, and refuses.
            // (the clock paused while the terms are chosen, so that no offer of Cyrra's comes meanwhile)
            Play.Do(host, "key Space", "rclick CYR_1", "click PeaceNegotiation", "click proposeSurrenderCategory/selectButton",
                "click proposeSurrenderCategory/hideableRoot/UiPeacePropositionView#2", "click BOR_2", "click confirmButton");
            Assert.Contains(northReach, peace.ProvinceToGive);
            // The score needed is North Reach's price as Cyrra counts it.
            Assert.Equal(gm.war.ProvinceScorePricing.CalculateScore(northReach, Cyrra), peace.NeededWarScoreToPeace);
            // Fewer days of war have passed than the score needed, which is why Cyrra refuses.
            Assert.True(gm.timer.GetCurentTime() - war.DayWhenStarted < peace.NeededWarScoreToPeace);
            Play.Do(host, "click propouseButton");
            Assert.Contains("Your peace proposal was refused.", ClosePopups(host));
            Assert.Same(Me, northReach.Owner);
            Play.Do(host, "key Space");

            // With the theatre won (the assault and the final offensive, none lost: 100), taking South Coast is accepted whatever the war's length.
            var us = war.Theatre.LeftSidePlayer;
            // With the opponent's wins cleared and both operations won, progress is 100.
            us.Opponent.OperationsWon.Clear();
            foreach (var name in new[] { "OP_ASSAULT", "OP_FINAL_OFFENSIVE" })
                if (!us.OperationsWon.Contains(gm.war.GetOperation(name))) us.OperationsWon.Add(gm.war.GetOperation(name));
            war.Theatre.UpdateTheatreProgress();
            // After a refusal a proposal can only be made again once the wait is over, within 12
            // days here.
            Until(host, () => peace.CanMakePropose(), 12);
            Play.Do(host, "click closeButton", "frames 3");
            ClosePopups(host);
            int badBoy = Me.BadBoy.ParameterValue;
            Play.Do(host, "rclick CYR_1", "click PeaceNegotiation", "click proposePeaceCategory/selectButton",
                "click proposePeaceCategory/hideableRoot/UiPeacePropositionView#2", "click CYR_2");
            Assert.Contains("South Coast", host.Execute("show UiPeaceNegotiationProvinceMenu"));
            Assert.Equal(100, war.GetWarState(Me));
            Play.Do(host, "click confirmButton", "click propouseButton");
            Assert.Same(Me, southCoast.Owner);
            Assert.Null(gm.war.CountriesIsInWar(Me, Cyrra));
            // Taking a province that is not core adds badBoyForAcquireProvinceNotInCore to the
            // winner's bad boy.
            Assert.Equal(badBoy + gm.war.badBoyForAcquireProvinceNotInCore, Me.BadBoy.ParameterValue);
        }
    }
}
