/*
 * Plays the session jobs (saving, loading, deleting, autosave, options, the pause menu, end of
 * game, achievements, tutorials, credits and language) through the host's text commands, checking
 * the windows, the save files on disk and the game state. Save and Load wrap the pause menu paths,
 * and SavePath maps an entry name to its .rps file under the host root's Saves folder, so the
 * tests can check files directly. Save entries are read through GlobalManager.Instance.saver, and
 * RefreshSaves is called where a test reads an entry that was written again after the last
 * refresh. The last test saves, plays on, loads and compares a text snapshot of every country
 * before and after.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>J4–J14: save, load, delete, autosave, options, pause menu, end of game, achievements,
    /// tutorials, credits, language; then the rules they rest on (the save round trip).</summary>
    public class SessionJobsTests
    {
        static GlobalManager Gm { get { return GlobalManager.Instance; } }
        static string SavePath(GameHost host, string name) { return Path.Combine(host.Root, "Saves", name + ".rps"); }

        /// <summary>J4's commands: the pause menu, its save button, the name, the save window's button.</summary>
        static string Save(GameHost host, string name)
        {
            // Overwrites the save window's default name with the given one before confirming.
            return Play.Do(host, "key F1", "click saveButton", "set newFileName " + name, "click newFileWindowElement/saveButton");
        }

        /// <summary>J5's commands: the pause menu's load button, the first save's load button.</summary>
        static string Load(GameHost host)
        {
            // Loads the first entry in the list.
            return Play.Do(host, "key F1", "click loadButton", "click UiSaveEntry/standardLoadButton");
        }

        [Fact]
        public void J4_SaveFromTheSaveWindowWritesTheFileWithItsHeader()
        {
            var host = Play.RunningGame();
            // Opening the save window pauses the clock, so the day read next is the day the file
            // will hold.
            Play.Do(host, "days 5", "key F1", "click saveButton", "frames 20");
            // The save window holds the clock: its default name has the day the save will hold.
            var date = Gm.timer.GetDateInSpecificDay(Gm.timer.GetCurentTime());
            // The slashes of the date become underscores in the default name.
            Assert.Equal("Borea_" + date.Replace('/', '_'), UnityUiRoot.Instance.SaveWindow.GetComponentInChildren<UnityEngine.UI.InputField>().text);

            // An empty name is refused: the window stays open and no file is written.
            Play.Do(host, "set newFileName \"\"", "click newFileWindowElement/saveButton");
            Assert.True(UnityUiRoot.Instance.SaveWindow.IsWindowVisible);
            Assert.Empty(Directory.GetFiles(Path.Combine(host.Root, "Saves")));

            // The test expects '/' and '*' to be dropped from the name, so the file is MyGame.rps;
            // a good save closes the window and its background blend.
            Play.Do(host, "set newFileName My/Game*", "click newFileWindowElement/saveButton");
            Assert.False(UnityUiRoot.Instance.SaveWindow.IsWindowVisible);
            Assert.False(UnityUiRoot.Instance.BackgroundBlend.IsWindowVisible);
            Assert.True(new FileInfo(SavePath(host, "MyGame")).Length > 0);
            var entry = Gm.saver.FindEntryByName("MyGame");
            Assert.Equal(World.ScenarioId, entry.ScenarioId);
            Assert.Equal("Borea", entry.PlayerCountryName);
            Assert.Equal(date, entry.ScenarioDate);

            // In the save window an existing entry's button starts an overwrite, which asks for
            // confirmation.
            Play.Do(host, "days 3", "key Space", "key F1", "click saveButton", "click UiSaveEntry/standardLoadButton");
            Assert.Contains("Overwrite the save?", host.Execute("show UiPopup"));
            Play.Do(host, "click yesButton");
            // Read the entries again, because the list held the header written earlier.
            Gm.saver.RefreshSaves();
            Assert.Equal(Gm.timer.GetDateInSpecificDay(Gm.timer.GetCurentTime()), Gm.saver.FindEntryByName("MyGame").ScenarioDate);
        }

        [Fact]
        public void J5_LoadFromTheListAndContinueFromTheMenuResumeTheSavedDay()
        {
            var host = Play.RunningGame();
            // The clock is paused first so that the saved day stays fixed while the save is made.
            Play.Do(host, "days 40", "key Space");
            Save(host, "Resume");
            var date = Gm.timer.CurrDate;
            int money = Gm.Player.Economy.Money.ParameterValue;
            // Play on 20 days so that the load must really move the clock back.
            Play.Do(host, "key Space", "days 20");
            Assert.NotEqual(date, Gm.timer.CurrDate);

            Load(host);
            Assert.Equal(GlobalManager.GameStage.actualyGame, Gm.gameStage);
            Assert.Equal(date, Gm.timer.CurrDate);
            // A loaded game starts paused.
            Assert.True(Gm.timer.IsPaused);
            Assert.Equal("BOR", Gm.Player.Country.id);
            Assert.Equal(money, Gm.Player.Economy.Money.ParameterValue);
            Assert.Equal(new[] { "BOR_1", "BOR_2" }, Gm.Player.Provinces.Select(p => p.Prov.id).OrderBy(id => id));

            // A text file and a serialized list of strings: neither may appear as an entry.
            File.WriteAllText(SavePath(host, "Broken"), "not a save");
            // A file holding other types than the game's is no save either.
            using (var foreign = File.Create(SavePath(host, "Foreign")))
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(foreign, new System.Collections.Generic.List<string> { "not the game's" });
            Play.Do(host, "key F1", "click quitToMenuButton");
            Assert.Equal(GlobalManager.GameStage.mainMenu, Gm.gameStage);
            Assert.DoesNotContain(Gm.saver.Entries, e => e.FileName == "Broken" || e.FileName == "Foreign");
            // Continue still resumes the Resume save, with those two newer unreadable files
            // present.
            Play.Do(host, "click continueButton");
            Assert.Equal(GlobalManager.GameStage.actualyGame, Gm.gameStage);
            Assert.Equal(date, Gm.timer.CurrDate);
            Assert.Equal(money, Gm.Player.Economy.Money.ParameterValue);
        }

        [Fact]
        public void J6_DeleteASaveAfterTheConfirmation()
        {
            var host = Play.RunningGame();
            Save(host, "Old");
            Play.Do(host, "key F1", "click loadButton", "click standardDeleateButton");
            Assert.Contains("Delete the save?", host.Execute("show UiPopup"));
            Play.Do(host, "click noButton");
            Assert.True(File.Exists(SavePath(host, "Old")));

            Play.Do(host, "click standardDeleateButton", "click yesButton");
            Assert.False(File.Exists(SavePath(host, "Old")));
            Assert.Null(Gm.saver.FindEntryByName("Old"));
            Assert.DoesNotContain("UiSaveEntry", host.Execute("show UiSaveWindow"));
        }

        [Fact]
        public void J7_AutosaveAfterTheSetMonthsAndF6()
        {
            var host = Play.RunningGame();
            string autosave = SavePath(host, "Autosave");
            // Under the starting setting no autosave is written after a month.
            Play.Do(host, "days 35");
            Assert.False(File.Exists(autosave));

            Play.Do(host, "key F1", "click optionsButton", "click nextAutosave");
            Assert.Contains("Every month", host.Execute("show autosaveSettingsObject"));
            // F1 closes the pause menu the options were opened from, so the clock runs for the 31
            // days.
            Play.Do(host, "click UiOptionsWindow/mainPanel/closeButton", "key F1", "days 31");
            Assert.True(File.Exists(autosave));
            Gm.saver.RefreshSaves();
            Assert.Equal("1/3/2000", Gm.saver.FindEntryByName("Autosave").ScenarioDate);

            // F6 autosaves at once, replacing the monthly autosave with the current day.
            Play.Do(host, "days 3", "key Space", "key F6");
            Gm.saver.RefreshSaves();
            Assert.Equal(Gm.timer.GetDateInSpecificDay(Gm.timer.GetCurentTime()), Gm.saver.FindEntryByName("Autosave").ScenarioDate);
            Assert.NotEqual("1/3/2000", Gm.saver.FindEntryByName("Autosave").ScenarioDate);
        }

        [Fact]
        public void J8_OptionsAreKeptInPlayerPrefsAcrossARestart()
        {
            // Starts at the main menu rather than in a game, since options are set there.
            var host = Play.Start();
            Play.Do(host, "click UiLanguageFlag#1", "click Options", "set soundsSlider 0.25", "set musicSlider 0.5",
                "set shadows off", "set hideHints off", "click previousAutosave", "set resolutionsDropdown 0",
                "set fullscreenToggle off");
            Assert.Contains("Every year", host.Execute("show autosaveSettingsObject"));
            host.Execute("quit");

            // A second host on the same root, so that the player prefs written before quitting are
            // read again.
            var again = new GameHost(host.Root, 1);
            again.Start();
            Play.Do(again, "click Options");
            Assert.Equal(0.25f, DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel);
            Assert.Equal(0.5f, DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume);
            Assert.Equal(0, CityParticles.GetShadowsDetailLevel());
            Assert.False(Gm.tutorials.EnableTutorials);
            // The autosave setting's private text key, read through Fields.
            Assert.Equal("AUTOSAVE_YEARLY", Fields.Get(Gm.CurrentAutosaveSettings, "textKey"));
            // Resolution entry 0 is the 1600 x 900 entry, which the dropdown also marks with '*'.
            Assert.Equal(1600, Screen.width);
            Assert.False(Screen.fullScreen);
            var shown = again.Execute("show UiOptionsWindow");
            Assert.Contains("soundsSlider  slider 0.25", shown);
            Assert.Contains("*1600 x 900", shown);
            Assert.Contains("fullscreenToggle  [ ] toggle", shown);
        }

        [Fact]
        public void J8_TheLanguageSwitchesToPolishAndBack()
        {
            var host = Play.Start();
            // Flag #2 switches to Polish, so the tutorial question appears in Polish.
            Play.Do(host, "click UiLanguageFlag#2", "click NewGame");
            Assert.Contains("Czy chcesz rozpocząć samouczek?", host.Execute("show UiPopup"));
            Play.Do(host, "click noButton", "click BackToMenu", "click Options");
            Assert.Contains("dropdown: English | *Polski", host.Execute("show languageSelectRoot"));
            // Switching back through the options dropdown restores English.
            Play.Do(host, "set languageChangeDropdown English", "click NewGame");
            Assert.Contains("\"The year 2000\"", host.Execute("show UiChooseCountryMenu"));
        }

        [Fact]
        public void J9_PauseMenuByF1AndEscape()
        {
            var host = Play.RunningGame();
            var menu = UnityUiRoot.Instance.PauseMenu;
            Play.Do(host, "key F1");
            Assert.True(menu.IsWindowVisible);
            Assert.True(Gm.timer.IsPaused);
            Play.Do(host, "key Escape");
            Assert.False(menu.IsWindowVisible);
            Assert.False(Gm.timer.IsPaused);
            // F1 toggles: a second press closes the menu again.
            Play.Do(host, "key F1", "key F1");
            Assert.False(menu.IsWindowVisible);
            Play.Do(host, "key F1", "click continueButton");
            Assert.False(menu.IsWindowVisible);

            // F6 writes an autosave, then the save window's entry asks to overwrite; F1 pressed
            // while that popup is open does not bring up the menu.
            Play.Do(host, "key F6", "key F1", "click saveButton", "click UiSaveEntry/standardLoadButton", "key F1");
            Assert.True(UnityUiRoot.Instance.PopupWindow.IsWindowVisible);
            Assert.False(menu.IsWindowVisible);
            Play.Do(host, "click noButton", "key F1", "click quitToMenuButton");
            Assert.Equal(GlobalManager.GameStage.mainMenu, Gm.gameStage);
            Assert.Contains("NewGame", host.Execute("show StartMenu"));
        }

        [Fact]
        public void J10_EndOfGameWindowAtTheScenarioEndDate()
        {
            var host = Play.RunningGame();
            Play.Do(host, "key 3");
            // Up to 15 runs of 1000 days; each run can stop early at a window that pauses the
            // game.
            for (int i = 0; i < 15 && !Gm.Player.IsGameFinished; i++)
            {
                Play.Do(host, "days 1000");
                // Windows of other jobs (elections) pause the game on the way: close them.
                if (Gm.timer.IsPaused && !Gm.Player.IsGameFinished) Play.Do(host, "key Escape");
            }
            Assert.True(Gm.Player.IsGameFinished);
            Assert.Equal(new DateTime(2010, 1, 1), Gm.timer.CurrDate);
            var window = UnityUiRoot.Instance.ScoreRankEndgameWindow;
            Assert.True(window.IsWindowVisible);
            var shown = host.Execute("show UiScoreRankingEndGame");
            // The title depends on the player's final rank: Victory only for first place.
            Assert.Contains(Gm.Player.CurrentScoreRank == 1 ? "Victory" : "The end", shown);
            Assert.Contains("Borea", shown);

            // After the window is closed the game runs on past the scenario's end.
            Play.Do(host, "click UiScoreRankingEndGame/mainPanel/continueButton", "days 40");
            Assert.False(window.IsWindowVisible);
            Assert.True(Gm.timer.CurrDate > new DateTime(2010, 2, 1));
        }

        [Fact]
        public void J10_ACountrysMissionFailedByTimeEndsTheGame()
        {
            var host = Play.Start();
            // Country #2 with scenario option #2, which the settings name as Borea's plan.
            Play.Do(host, "click UiLanguageFlag#1", "click NewGame", "click noButton", "click UiScenarioButton", "click UiCountryToChoose#2");
            Assert.Contains("Borea's plan", Play.Do(host, "click UiScenarioOptionToggle#2/currentToggle", "show ScenarioSettings"));
            Play.Do(host, "click startScenarioButton");
            Assert.Equal("CTM_BOREA", Gm.tasks.AdditionalTasksManager.ManagerId);

            // The mission fails on time well within 200 days, ending the game on a fixed day.
            Play.Do(host, "days 200");
            Assert.True(Gm.Player.IsGameFinished);
            Assert.Equal(new DateTime(2000, 5, 2), Gm.timer.CurrDate);
            Assert.Contains("Mission failed", host.Execute("show UiScoreRankingEndGame"));
        }

        [Fact]
        public void J11_AchievementsUnlockFromTheGameState()
        {
            var host = Play.RunningGame();
            var achievements = AchievementsManager.Instance;
            Assert.Equal(AchievementsManager.AchivemnetSystemType.Steam, achievements.SystemType);
            // The single achievement for playing the scenario to a given date.
            var march = achievements.PlayScenarioToDateAchievements.Single();
            var log = Play.Do(host, "days 50");
            Assert.False(march.IsUnlocked);
            log += Play.Do(host, "days 40");
            Assert.True(march.IsUnlocked);
            // The unlock is logged exactly once across both runs.
            Assert.Single(log.Split('\n'), l => l.Contains("Achievement unlocked: Play 2000 until March"));
            Assert.False(achievements.PossessProvincesAchievements.Single().IsUnlocked);
            Assert.False(achievements.WinScenarioAchievements.Single().IsUnlocked);

            // Opening the achievements view must log no exception.
            Assert.DoesNotContain("Exception", Play.Do(host, "key F1", "click achievementsButton"));
            Assert.NotNull(LeaderboardsManager.Instance);
        }

        [Fact]
        public void J12_TutorialPagesNextPreviousAndDontShowAgain()
        {
            var host = Play.RunningGame();
            var window = UnityUiRoot.Instance.TutorialWindow;
            Play.Do(host, "click helpButton");
            Assert.True(window.IsWindowVisible);
            Assert.Contains("The top bar shows the date", host.Execute("show displayTextRoot"));
            // The first page has no previous page.
            Assert.Contains("previousButton  [button, disabled]", host.Execute("show UiTutorialWindow"));
            Play.Do(host, "click nextButton", "click nextButton");
            Assert.Contains("F1 opens the menu", host.Execute("show displayTextRoot"));
            // Two pages on is the last page, so next is disabled.
            Assert.Contains("is disabled", host.Execute("click nextButton"));
            Play.Do(host, "click previousButton");
            Assert.Contains("Space pauses the game", host.Execute("show displayTextRoot"));

            // The hint panel: a click shows the next hint (the clock paused, so that no new one comes meanwhile).
            Play.Do(host, "days 40", "key Space");
            var panel = UnityEngine.Object.FindObjectOfType<UiHintPanel>();
            // The first waiting hint is the one a click must show.
            var next = panel.NotificationsList.First.Value;
            int waiting = panel.NotificationsList.Count;
            Play.Do(host, "click UiHintPanel");
            Assert.Same(next, panel.CurrentHint);
            // Shown hints leave the queue, so the count drops by one per click.
            Assert.Equal(waiting - 1, panel.NotificationsList.Count);
            Assert.Contains(next.DateString, host.Execute("show UiHintPanel/hintLabel"));
            // Once no hint waits, the counter is hidden with its object.
            while (panel.NotificationsList.Count > 0) Play.Do(host, "click UiHintPanel");
            // A frame passes so that the hidden counter has gone from the view.
            Assert.DoesNotContain("counterLabel", Play.Do(host, "frames 1", "show UiHintPanel"));

            // Don't-show is stored on the hint tutorial, so help no longer opens the window.
            Play.Do(host, "set dontShowToggle on", "click navigationPanelRoot/closeButton");
            Assert.False(window.IsWindowVisible);
            Assert.True(Gm.tutorials.GetTutorial(World.HintId).DontShow);
            Play.Do(host, "click helpButton");
            Assert.False(window.IsWindowVisible);
        }

        [Fact]
        public void J13_CreditsFromTheMainMenu()
        {
            var host = Play.Start();
            Play.Do(host, "click UiLanguageFlag#1", "click Credits");
            var shown = host.Execute("show UiCreditsWindow");
            Assert.Contains("\"Game design\"", shown);
            Assert.Contains("\"B. Designer\"", shown);
            Play.Do(host, "frames 40");
            // The credits scroll by themselves: after 40 frames the scrollbar's private value has
            // left 1.
            Assert.True(((UnityEngine.UI.Scrollbar)Fields.Get(UnityEngine.Object.FindObjectOfType<UiCreditsWindow>(), "scroll")).value < 1f);

            Play.Do(host, "key Escape", "click Credits");
            // Reopening shows as many lines as before, so no entries are added twice.
            Assert.Equal(shown.Split('\n').Length, host.Execute("show UiCreditsWindow").Split('\n').Length);
        }

        [Fact]
        public void J14_LanguageFilesTranslateKeysAndAMissingKeyShowsItself()
        {
            var host = Play.Start();
            var language = LanguageManager.Instance;
            Assert.Equal("Save game", language.GetValue("SAVE"));
            // Spaces around a key are ignored.
            Assert.Equal("Aldenia", language.GetValue(" ALD "));
            // A missing key returns the key itself and writes a notice to the log.
            Assert.Equal("NO_SUCH_KEY", language.GetValue("NO_SUCH_KEY"));
            Assert.Contains("Klucz [NO_SUCH_KEY] nie istnieje", host.Execute("show"));
            Play.Do(host, "click UiLanguageFlag#1", "click NewGame");
            // Choosing flag #1 switches the texts to English.
            Assert.Contains("\"Do you want to start the tutorial?\"", host.Execute("show UiPopup"));
        }

        // ---- the rules the jobs rest on ----

        [Fact]
        public void SaveRoundTripKeepsEveryCountrysParametersAndTheirWars()
        {
            var host = Play.RunningGame();
            // No war can be declared from the screen on this branch yet: the game's WarManager declares it.
            var aldenia = Gm.Countries.Gplayers.Single(p => p.Country.id == "ALD");
            // The war is created through the war manager with the player as the first party.
            Assert.NotNull(Gm.war.CreateWar(Gm.Player, aldenia, true));
            Play.Do(host, "days 45", "key Space");
            Save(host, "RoundTrip");
            // Snapshot taken right after saving, while the clock is still paused.
            var saved = Gm.Countries.Gplayers.Select(Snapshot).ToList();
            Play.Do(host, "key Space", "days 30");

            Load(host);
            // Every country's snapshot must match after the load, in the same order.
            Assert.Equal(saved, Gm.Countries.Gplayers.Select(Snapshot).ToList());
            // Looked up again, because the load replaced the player objects.
            aldenia = Gm.Countries.Gplayers.Single(p => p.Country.id == "ALD");
            Assert.NotNull(Gm.war.CountriesIsInWar(Gm.Player, aldenia));
            var cyrra = Gm.Countries.Gplayers.Single(p => p.Country.id == "CYR");
            // Cyrra was never at war with the player, and a load must not bring in a war.
            Assert.Null(Gm.war.CountriesIsInWar(Gm.Player, cyrra));
        }

        static string Snapshot(GlobalPlayer p)
        {
            // One line per country: id, human flag, key parameters and the province ids sorted, so
            // list order does not affect the comparison.
            return string.Join(" ", p.Country.id, p.IsHumanPlayer, p.Economy.Money.ParameterValue, p.Economy.GDP.ParameterValue,
                p.ActionPoints.ParameterValue, p.Population.ParameterValue, p.ScorePoints.ParameterValue, p.BadBoy.ParameterValue,
                string.Join(",", p.Provinces.Select(pr => pr.Prov.id).OrderBy(id => id)));
        }
    }
}
