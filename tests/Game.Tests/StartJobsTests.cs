/*
 * These tests run the game inside the test process and drive it with the console's text commands.
 * Play.Start builds and starts a GameHost rooted in a fresh temp folder, Play.Do runs commands in
 * order, and RunningGame chains the menu clicks up to a started game. The tests then check the
 * static singletons, such as GlobalManager.Instance and its timer, which every host shares; that
 * is why the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the program in-process through the host's own setup and drives it with the console's commands.</summary>
    public static class Play
    {
        public static GameHost Start()
        {
            // Guid format "N" gives 32 hex digits with no hyphens, so each host gets its own new
            // folder and runs never share files.
            var root = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            var host = new GameHost(root, 1);
            host.Start();
            return host;
        }

        public static string Do(GameHost host, params string[] commands)
        {
            string output = string.Empty;
            // The outputs are joined in the order the commands ran, and no commands gives an empty
            // string. Each command acts on the screen the previous one left, so order matters.
            foreach (var command in commands) output += host.Execute(command);
            return output;
        }

        /// <summary>J1 and J2's commands: language, new game, no tutorial, the scenario, Borea, start.</summary>
        public static GameHost RunningGame()
        {
            var host = Start();
            Do(host, "click UiLanguageFlag#1", "click NewGame", "click noButton", "click UiScenarioButton", "click UiCountryToChoose#2", "click startScenarioButton");
            return host;
        }
    }

    public class StartJobsTests
    {
        [Fact]
        public void J1_TheMainMenuShows()
        {
            var host = Play.Start();
            var gm = GlobalManager.Instance;
            Assert.NotNull(gm);
            Assert.NotNull(LoadingManager.Instance);
            // The language table is already loaded on the main menu, before any flag is clicked.
            Assert.Equal("Aldenia", LanguageManager.Instance.GetValue("ALD"));
            Assert.Single(gm.scenarious);
            Assert.NotNull(gm.economy);
            Assert.NotNull(gm.voting);
            Assert.NotNull(gm.war);
            Assert.NotNull(gm.Countries);
            Assert.Equal(GlobalManager.GameStage.mainMenu, gm.gameStage);

            Assert.Contains("UiLanguageFlag", host.Execute("show"));
            Play.Do(host, "click UiLanguageFlag#1");
            var startMenu = UnityEngine.Object.FindObjectOfType<UiStartMenu>();
            Assert.NotNull(startMenu);
            // menuRoot is looked up by its field name and cast to GameObject. activeInHierarchy is
            // true only when the object and all its parents are active.
            Assert.True(((GameObject)Host.Fields.Get(startMenu, "menuRoot")).activeInHierarchy);
            var menu = host.Execute("show");
            Assert.Contains("NewGame  [button]", menu);
            Assert.Contains("quitButton  [button]", menu);

            // An unknown command and a click on a missing target each return an error text, and
            // the next show proves the menu is still on screen.
            Assert.Contains("Unknown command", host.Execute("fly"));
            Assert.Contains("Nothing on screen", host.Execute("click Nowhere"));
            Assert.Contains("NewGame", host.Execute("show"));
        }

        [Fact]
        public void J2_NewGameStartsAndDaysChangeMoneyGdpAndDate()
        {
            var host = Play.Start();
            Play.Do(host, "click UiLanguageFlag#1", "click NewGame");
            Assert.Contains("Borea", host.Execute("show UiChooseCountryMenu"));
            Play.Do(host, "click noButton", "click UiScenarioButton", "click UiCountryToChoose#2");
            Assert.Equal("BOR", GlobalManager.Instance.camSelector.SelectedPlayer.Country.id);
            Play.Do(host, "click startScenarioButton");

            var gm = GlobalManager.Instance;
            Assert.Equal(GlobalManager.GameStage.actualyGame, gm.gameStage);
            Assert.Equal("BOR", gm.Player.Country.id);
            int money = gm.Player.Economy.Money.ParameterValue;
            int gdp = gm.Player.Economy.GDP.ParameterValue;
            var date = gm.timer.CurrDate;

            Assert.Contains("31 days passed", host.Execute("days 31"));
            // The check only requires the clock to be at least 31 days later, so it passes if the
            // clock moved further.
            Assert.True(gm.timer.CurrDate >= date.AddDays(31));
            Assert.NotEqual(money, gm.Player.Economy.Money.ParameterValue);
            Assert.NotEqual(gdp, gm.Player.Economy.GDP.ParameterValue);
            // Substring(2) drops the date string's first two characters, so only the rest must
            // appear in the top bar. A string shorter than two characters would throw here.
            Assert.Contains(gm.timer.CurrentDateString.Substring(2), host.Execute("show TopBar"));
        }

        [Fact]
        public void J3_PauseNormalAndFastByButtonAndKey()
        {
            var host = Play.RunningGame();
            var timer = GlobalManager.Instance.timer;

            Play.Do(host, "click pauseButton");
            Assert.True(timer.IsPaused);
            int day = timer.CurrTime;
            // While paused, "days 3" reports 0 days passed and CurrTime stays the same.
            Assert.Contains("0 days passed", host.Execute("days 3"));
            Assert.Equal(day, timer.CurrTime);

            Play.Do(host, "click normalSpeedButton");
            Assert.Equal(Timer.TimeLevel.normal, timer.GetTimeSpeed());
            int frames = host.FramesRun;
            Play.Do(host, "days 4");
            // This counts the frames that four days take at normal speed. For example, with 40
            // frames here, fast speed must cover the same four days in fewer than 40.
            int normalFrames = host.FramesRun - frames;

            Play.Do(host, "click highSpeedButton");
            Assert.Equal(Timer.TimeLevel.fast, timer.GetTimeSpeed());
            frames = host.FramesRun;
            Play.Do(host, "days 4");
            Assert.True(host.FramesRun - frames < normalFrames);

            Play.Do(host, "key 1");
            Assert.True(timer.IsPaused);
            Play.Do(host, "key 2");
            Assert.Equal(Timer.TimeLevel.normal, timer.GetTimeSpeed());
            Play.Do(host, "key 3");
            Assert.Equal(Timer.TimeLevel.fast, timer.GetTimeSpeed());
            Play.Do(host, "key Space");
            Assert.True(timer.IsPaused);
            // A second Space resumes at the speed set before the pause, which is fast here, not
            // normal.
            Play.Do(host, "key Space");
            Assert.Equal(Timer.TimeLevel.fast, timer.GetTimeSpeed());
        }
    }
}
