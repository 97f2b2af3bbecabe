using System;
using System.Linq;
using Host;
using Xunit;

namespace Game.Tests
{
    /// <summary>The war jobs (J30, J31, J33, J34) through the console's commands, then the rules they rest on.</summary>
    public class WarJobsTests
    {
        // J34: five transport planes (the theatre has no land border, so ground units fly there).
        static readonly string[] BuyTransports =
        {
            "click UiMilitaryUnitIcon#3", "click UiMilitaryUnitWindow/mainPanel/buyButton", "set uslider 0.2",
            "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton",
        };

        // J30 and J31: declare war on Cyrra from the circle menu, commit all units, accept the theatre; the theatre opens in
        // automatic mode (J44): the player takes it over by its switch.
        static readonly string[] DeclareWar =
        {
            "rclick CYR_1", "click DeclareWar", "click acceptButton", "click fixedLevelText",
            "click UiCreateTheatreWindow/mainPanel/acceptButton", "click currentToggle", "days 2",
        };

        static GlobalPlayer Cyrra { get { return GlobalManager.Instance.Countries.Gplayers.First(p => p.Country.id == "CYR"); } }

        /// <summary>The operation the automatic mode started before the player took the theatre over, called off from its
        /// view (the quit button asks first); nothing when it started none.</summary>
        static void CallOff(GameHost host, TheatreParticipator us)
        {
            if (us.CurrentOperation == null) return;
            Play.Do(host, "click leftPlayerOperation/quitButton", "click UiPopup/mainPanel/yesButton");
            ClosePopups(host);
            Assert.Null(us.CurrentOperation);
        }

        /// <summary>Days pass one at a time until done, the OK popups shown meanwhile read and closed; returns their texts.</summary>
        static string Until(GameHost host, Func<bool> done, int maxDays)
        {
            string texts = string.Empty;
            for (int i = 0; i < maxDays && !done(); i++) texts += Play.Do(host, "days 1") + ClosePopups(host);
            Assert.True(done(), "the game never got there: " + texts);
            return texts + ClosePopups(host);
        }

        static string ClosePopups(GameHost host)
        {
            string texts = string.Empty;
            var popup = UnityUiRoot.Instance.PopupWindow;
            for (int i = 0; i < 5 && popup.IsWindowVisible && !popup.IsYesNoType; i++)
                texts += Play.Do(host, "show UiPopup", "click UiPopup/mainPanel/yesButton");
            return texts;
        }

        static int Available(string unit)
        {
            var player = GlobalManager.Instance.Player;
            return player.Army.GetUnit(GlobalManager.Instance.WorldData.GetUnit(unit)).AviableNumber;
        }

        [Fact]
        public void J30_DeclareWarFromTheCircleMenuAndNotWithoutActionPoints()
        {
            var host = Play.RunningGame();
            var gm = GlobalManager.Instance;
            int money = gm.Player.Economy.Money.ParameterValue;
            Play.Do(host, "rclick CYR_1", "click DeclareWar");
            Assert.Contains("Declare war on Cyrra", host.Execute("show UiDeclatrateWarWindow"));
            Play.Do(host, "click acceptButton");
            var war = gm.war.CountriesIsInWar(gm.Player, Cyrra);
            Assert.NotNull(war);
            Assert.Equal(gm.Player, war.AttackersLider);
            Assert.Contains(Cyrra, gm.Player.InWarWith);
            Assert.Equal(money - war.Theatre.StartingMoneyCost, gm.Player.Economy.Money.ParameterValue);
            Assert.Contains("Theatre of war against Cyrra", host.Execute("show UiCreateTheatreWindow"));

            // The mistake: AP spent on units first; the theatre's 36 AP are missing, the accept button is off.
            host = Play.RunningGame();
            gm = GlobalManager.Instance;
            Play.Do(host, "click UiMilitaryUnitIcon#3", "click UiMilitaryUnitWindow/mainPanel/buyButton", "set uslider 0.5", "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton",
                "click UiMilitaryUnitIcon#2", "click UiMilitaryUnitWindow/mainPanel/buyButton", "set uslider 1", "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton",
                "rclick CYR_1", "click DeclareWar");
            Assert.True(gm.Player.ActionPoints.ParameterValue < 36);
            Assert.Contains("is disabled: nothing happens", host.Execute("click acceptButton"));
            Assert.Null(gm.war.CountriesIsInWar(gm.Player, Cyrra));
        }

        [Fact]
        public void J31_AnAssaultIsFoughtAndTheEndedTheatreGivesTheUnitsBack()
        {
            var host = Play.RunningGame();
            var gm = GlobalManager.Instance;
            Play.Do(host, BuyTransports);
            Play.Do(host, "days 6");
            Assert.Equal(5, Available("UNIT_TRANSPORT"));
            Play.Do(host, DeclareWar);
            var theatre = gm.war.CountriesIsInWar(gm.Player, Cyrra).Theatre;
            Assert.Equal(TheatreOfWar.State.WasStarted, theatre.TheatreState);
            Assert.Equal(0, Available("UNIT_INFANTRY"));
            var us = theatre.LeftSidePlayer;
            CallOff(host, us);

            // The assault against the army Cyrra's AI sent to defend the theatre: won or lost.
            Play.Do(host, "click leftOperationSlotButton", "click UiOperationStarter#1/activationButton");
            Assert.Equal("OP_ASSAULT", us.CurrentOperation.OperationDefinition.name);
            var texts = Until(host, () => us.CurrentOperation == null || us.CurrentOperation.OperationDefinition.name != "OP_ASSAULT", 30);
            Assert.Matches("You (won|lost) the operation against Cyrra", texts);

            // The theatre is fought out; when it ends the units come back.
            texts = Until(host, () => theatre.TheatreState == TheatreOfWar.State.WasEnded, 200) + Play.Do(host, "frames 3", "show UiPopup");
            Assert.True(theatre.WinByLeftPlayer || theatre.WinByRightPlayer);
            Assert.Contains(theatre.WinByLeftPlayer ? "You won the theatre of war!" : "You lost the theatre of war.", texts);
            var infantry = gm.Player.Army.GetUnit(gm.WorldData.GetUnit("UNIT_INFANTRY"));
            Assert.Equal(infantry.Number, infantry.AviableNumber);
        }

        [Fact]
        public void J31_AnOperationWithNoUnitsInTheTheatreIsRefused()
        {
            // An army of transport planes only (the infantry and tanks disbanded, J34): nothing to send to the theatre.
            var host = Play.RunningGame();
            var gm = GlobalManager.Instance;
            Play.Do(host, BuyTransports);
            foreach (var icon in new[] { "UiMilitaryUnitIcon#1", "UiMilitaryUnitIcon#2" })
                Play.Do(host, "click " + icon, "click UiMilitaryUnitWindow/mainPanel/discardButton", "set uslider 1", "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton");
            Play.Do(host, "days 6", "rclick CYR_1", "click DeclareWar", "click acceptButton", "click UiCreateTheatreWindow/mainPanel/acceptButton", "click currentToggle");
            var theatre = gm.war.CountriesIsInWar(gm.Player, Cyrra).Theatre;
            CallOff(host, theatre.LeftSidePlayer);
            Play.Do(host, "days 2", "click leftOperationSlotButton", "click UiOperationStarter#1/activationButton");
            Assert.Null(theatre.LeftSidePlayer.CurrentOperation);
            Assert.Contains("Not enough units in the theatre for this operation.", host.Execute("show UiPopup"));
        }

        [Fact]
        public void J33_PeaceIsProposedFromTheCircleMenu()
        {
            var host = Play.RunningGame();
            var gm = GlobalManager.Instance;
            Play.Do(host, BuyTransports);
            Play.Do(host, "days 6");
            Play.Do(host, DeclareWar);
            var war = gm.war.CountriesIsInWar(gm.Player, Cyrra);
            Play.Do(host, "click closeButton", "rclick CYR_1", "click PeaceNegotiation", "click proposePeaceCategory/selectButton",
                "click proposePeaceCategory/hideableRoot/UiPeacePropositionView#1");
            var peace = war.PeaceNegotiationAttacker;
            Assert.Equal(PeaceNegotiation.PeacePropoposeCategory.ProposePeace, peace.PeaceCategory);
            Assert.Equal(50f, peace.NeededWarScoreToPeace);
            Play.Do(host, "click propouseButton");
            // Cyrra's AI answers: with no war score of the 50 needed it refuses, the war goes on and no new proposal can be made at once.
            var answer = Until(host, () => peace.DecisionState != PeaceNegotiation.ProposeState.WaitingForDecision, 10);
            Assert.Contains("popupTitle  \"War\"", answer);
            Assert.False(peace.WasAcepted);
            Assert.Same(war, gm.war.CountriesIsInWar(gm.Player, Cyrra));
        }

        [Fact]
        public void J34_BuyDisbandAndCancelUnits()
        {
            var host = Play.RunningGame();
            var gm = GlobalManager.Instance;
            var player = gm.Player;
            int money = player.Economy.Money.ParameterValue;
            Play.Do(host, BuyTransports);
            Assert.Equal(money - 5 * 20, player.Economy.Money.ParameterValue);
            Assert.Contains("days left", host.Execute("show UnitBuilds"));
            Assert.Equal(5, player.Army.GetUnitsBeingBuilt()["UNIT_TRANSPORT"]);
            Play.Do(host, "days 6");
            Assert.Equal(5, Available("UNIT_TRANSPORT"));

            Play.Do(host, "click UiMilitaryUnitIcon#1", "click UiMilitaryUnitWindow/mainPanel/discardButton", "set uslider 0.5",
                "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton");
            Assert.Equal(5, Available("UNIT_INFANTRY"));

            // The mistake: buying none (the slider left at 0) builds nothing and costs nothing.
            money = player.Economy.Money.ParameterValue;
            Play.Do(host, "click UiMilitaryUnitIcon#2", "click UiMilitaryUnitWindow/mainPanel/buyButton", "click UiMilitaryUnitBuyWindow/mainPanel/acceptButton");
            Assert.Equal(money, player.Economy.Money.ParameterValue);
            Assert.Empty(player.Army.GetUnitsBeingBuilt());
        }

        // ---- the rules ----

        [Fact]
        public void CombatRules_ForcesRatioAdvantageAndTheatreScore()
        {
            var host = Play.RunningGame();
            var gm = GlobalManager.Instance;
            Play.Do(host, BuyTransports);
            Play.Do(host, "days 6");
            Play.Do(host, DeclareWar);
            var theatre = gm.war.CountriesIsInWar(gm.Player, Cyrra).Theatre;
            var assault = gm.war.GetOperation("OP_ASSAULT");
            var us = theatre.LeftSidePlayer;

            CallOff(host, us);

            // 10 infantry and 2 tanks against the army Cyrra's AI sent: each side's forces counted up to the need times the modifier
            var ratio = assault.CalculateForcesRatio(us, us.Opponent);
            Assert.Equal(10 * 1 + 2 * 2, ratio.Key);
            Assert.Equal(assault.CalculateForcesRatio(us.Opponent, us).Key, ratio.Value);
            Assert.Equal(1f, assault.GetAdvantagePercentage(new Pair<int, int>(14, 0)));
            Assert.Equal(0f, assault.GetAdvantagePercentage(new Pair<int, int>(0, 5)));
            Assert.Equal(0.25f, assault.GetAdvantagePercentage(new Pair<int, int>(5, 15)));

            // only the first, then the final operation can be started; a won operation not twice
            Assert.Contains(assault, us.GetAvailableOperations());
            Assert.DoesNotContain(gm.war.GetOperation("OP_FINAL_OFFENSIVE"), us.GetAvailableOperations());
            us.OperationsWon.Add(assault);
            theatre.UpdateTheatreProgress();
            Assert.Equal(50, theatre.Progress);
            Assert.Equal(-50, theatre.GetProgressForParticipator(us.Opponent));
            Assert.DoesNotContain(assault, us.GetAvailableOperations());
            Assert.Contains(gm.war.GetOperation("OP_FINAL_OFFENSIVE"), us.GetAvailableOperations());
            Assert.False(theatre.WinByLeftPlayer);
            theatre.ExtraProgress = 50;
            theatre.UpdateTheatreProgress();
            Assert.True(theatre.WinByLeftPlayer);
        }

        [Fact]
        public void PeaceRules_PoliticalVictoryEndsTheWarAndCostsTheLoser()
        {
            var host = Play.RunningGame();
            var gm = GlobalManager.Instance;
            Play.Do(host, BuyTransports);
            Play.Do(host, "days 6");
            Play.Do(host, DeclareWar);
            var war = gm.war.CountriesIsInWar(gm.Player, Cyrra);
            var peace = war.PeaceNegotiationAttacker;
            var victory = gm.war.GetPropositionOfPeace(ProposeOfPeace.ProposeType.PoliticalVictory);

            // a political victory needs 50 war score; at 0 it cannot be had, the white peace can
            peace.SelectCategory(PeaceNegotiation.PeacePropoposeCategory.ProposePeace);
            Assert.Equal(50, victory.NeededScore);
            Assert.Equal(0, war.GetWarState(gm.Player));
            Assert.Equal(0, gm.war.GetPropositionOfPeace(ProposeOfPeace.ProposeType.AccuireProvince).NeededScore);

            int badBoy = gm.Player.BadBoy.ParameterValue;
            peace.SetProposition(victory, PeaceNegotiation.PeacePropoposeCategory.ProposePeace);
            Assert.Equal(50f, peace.NeededWarScoreToPeace);
            peace.CheckPeacePropose();
            peace.AcceptPeacePropose();
            Assert.Null(gm.war.CountriesIsInWar(gm.Player, Cyrra));
            Assert.DoesNotContain(Cyrra, gm.Player.InWarWith);
            Assert.True(gm.Player.BadBoy.ParameterValue >= badBoy);
            Assert.NotNull(gm.war.peaceHandler.GetPeaceBetween(gm.Player, Cyrra));
        }
    }
}
