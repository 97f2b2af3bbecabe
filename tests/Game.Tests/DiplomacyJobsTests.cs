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
        static GlobalPlayer Country(string id) { return GlobalManager.Instance.Countries.GetPlayerFromCountryId(id); }
        static GlobalPlayer Me { get { return GlobalManager.Instance.Player; } }
        static float Relation(string id) { return GlobalManager.Instance.relations.GetPlayerRelation(Me, Country(id)); }
        static int Money { get { return Me.Economy.Money.ParameterValue; } }
        static int ActionPoints { get { return Me.ActionPoints.ParameterValue; } }

        /// <summary>Right-clicks a country's capital and clicks a button of its circle menu.</summary>
        static string Circle(GameHost host, string country, string button)
        {
            return Play.Do(host, "rclick " + country + "_1", "click " + button);
        }

        /// <summary>Reads the popups waiting on screen (each OK'd); returns their texts.</summary>
        static string ReadPopups(GameHost host)
        {
            string texts = string.Empty;
            for (int i = 0; i < 5 && UnityUiRoot.Instance.PopupWindow.IsWindowVisible; i++)
                texts += Play.Do(host, "show UiPopup", "click UiPopup/mainPanel/yesButton");
            return texts;
        }

        /// <summary>Lets n days pass, reading the popups that pause the game on the way; returns their texts.</summary>
        static string Days(GameHost host, int n)
        {
            var timer = GlobalManager.Instance.timer;
            int end = timer.CurrTime + n;
            string texts = string.Empty;
            for (int i = 0; i < 20 && timer.CurrTime < end; i++)
            {
                Play.Do(host, "days " + (end - timer.CurrTime));
                texts += ReadPopups(host);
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
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/yesButton");
            Assert.NotNull(Me.Programs.GetRunningProgram(ProgramType.diplRelationAdd, Country("ALD")));
            Assert.Equal(money - 50, Money);
            Assert.Equal(ap - 5, ActionPoints);

            // The mistake: the same program against the same country again; its button is off and nothing opens.
            Circle(host, "ALD", "ImproveRelations");
            Assert.False(UnityUiRoot.Instance.ProgramWindow.IsWindowVisible);
            Assert.Single(Me.Programs.RunningPrograms, p => p.CurrentProgram.Type == ProgramType.diplRelationAdd);

            // A second one against Cyrra, cancelled from its side icon: half the costs come back.
            Circle(host, "CYR", "ImproveRelations");
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/yesButton");
            money = Money;
            ap = ActionPoints;
            Assert.Contains("ProgramIcon#2", host.Execute("show DiplomaticNotifications"));
            Play.Do(host, "click ProgramIcon#2");
            Assert.Contains("Cancel it", host.Execute("show UiProgramInplementWindow"));
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/yesButton");
            Assert.Null(Me.Programs.GetRunningProgram(ProgramType.diplRelationAdd, Country("CYR")));
            Assert.Equal(money + 25, Money);
            Assert.Equal(ap + 2, ActionPoints);

            Assert.Contains("Improve relations: done in Aldenia.", Days(host, 31));
            Assert.Equal(relation + 30f, Relation("ALD"));
        }

        [Fact]
        public void J24_SpyOperationsSucceedFailAndClaimANeighbouringProvince()
        {
            var host = Play.RunningGame();
            var aldenia = Country("ALD");
            float unrest = aldenia.Provinces.Sum(p => p.UnhappyAdditional);
            int warmonger = Me.BadBoy.ParameterValue;

            // Dissent (never fails) and the army's morale (always fails) against Aldenia.
            Circle(host, "ALD", "CreateDissent");
            Assert.Contains("Spy operation", host.Execute("show UiProgramInplementWindow"));
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/yesButton");
            Circle(host, "ALD", "BreakMorale");
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/yesButton");

            // Make-core mode: a province away from the border is no choice (the mistake), the neighbouring one is.
            Circle(host, "ALD", "MakeCore");
            Assert.True(UnityUiRoot.Instance.ChooseCountriesConfirm.IsWindowVisible);
            Play.Do(host, "click ALD_1");
            Assert.DoesNotContain("confirmButton", host.Execute("show UiChooseCountriesConfirm"));
            Play.Do(host, "click ALD_2");
            Assert.Contains("Marsh", host.Execute("show UiChooseCountriesConfirm"));
            Play.Do(host, "click confirmButton");
            Assert.Contains("Marsh", host.Execute("show UiProgramInplementWindow"));
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/yesButton");
            Assert.False(Me.Country.ProvinceInCountryCore("ALD_2"));

            string popups = Days(host, 31);
            Assert.Contains("Create dissent in Aldenia succeeded.", popups);
            Assert.Contains("Our agents were caught in Aldenia: Break the army's morale failed.", popups);
            Assert.Contains("Claim a province in Aldenia succeeded.", popups);
            Assert.True(aldenia.Provinces.Sum(p => p.UnhappyAdditional) > unrest);
            Assert.Equal(warmonger + 5, Me.BadBoy.ParameterValue);
            Assert.True(Me.Country.ProvinceInCountryCore("ALD_2"));
            Assert.False(Me.Country.ProvinceInCountryCore("ALD_1"));
        }

        [Fact]
        public void J25_BlocCreatedInvitesRefusedThenJoinedIntegratorSwitchedMemberExpelled()
        {
            var host = Play.RunningGame();
            var blocks = GlobalManager.Instance.blocks;

            // The mistake: relations of 50 where the bloc needs 75; the window says so and its button is off.
            Circle(host, "ALD", "Bloc");
            string window = host.Execute("show UiBlockJoinWindow");
            Assert.Contains("relation  \"50/75\"", window);
            Assert.Contains("yesButton  [button, disabled]", window);
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton", "click UiBlockJoinWindow/mainPanel/noButton");
            Assert.Null(Me.MemberOfBlock);

            // Better relations with both first, then a bloc with Aldenia.
            Circle(host, "ALD", "ImproveRelations");
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/yesButton");
            Circle(host, "CYR", "ImproveRelations");
            Play.Do(host, "click UiProgramInplementWindow/mainPanel/yesButton");
            Days(host, 31);
            int money = Money, ap = ActionPoints;
            Circle(host, "ALD", "Bloc");
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton");
            var bloc = Me.MemberOfBlock;
            Assert.NotNull(bloc);
            Assert.Same(Me, bloc.Leader);
            Assert.Same(bloc, Country("ALD").MemberOfBlock);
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
            Assert.Contains("Integrator in force:", Days(host, 31));
            Assert.Equal(BlockIntergrator.State.active, integrator.CurrState);

            // Cyrra joins, then is expelled: the bloc goes on with Aldenia.
            Circle(host, "CYR", "Bloc");
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton");
            Assert.Same(bloc, Country("CYR").MemberOfBlock);
            Assert.Equal(3, bloc.PlayersInBlock.Count);
            Days(host, 1);
            Circle(host, "CYR", "Bloc");
            Assert.Contains("Cyrra leaves Bloc of Borea", host.Execute("show UiBlockJoinWindow"));
            Play.Do(host, "click UiBlockJoinWindow/mainPanel/yesButton");
            Assert.Null(Country("CYR").MemberOfBlock);
            Assert.Equal(2, bloc.PlayersInBlock.Count);
        }
    }
}
