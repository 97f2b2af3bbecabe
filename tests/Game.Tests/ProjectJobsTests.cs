/*
 * Drives the projects, buildings, events, missions, score ranking, side bar and notifications
 * through the host's text commands and then checks the game objects behind them. ProjectsPlay is
 * the shared helper: Until advances the clock one day at a time and calls Answer after each day,
 * so OK popups and finished-mission windows are closed as they appear, and BuildRoads chains the
 * projects-window clicks with Until. Each test starts its own game with Play.RunningGame and reads
 * the human player through GlobalManager.Instance. The job tests work through clicks, while the
 * rules tests at the end call the managers directly and let days pass only to check timed effects.
 */
using System;
using System.Linq;
using Host;
using Xunit;

namespace Game.Tests
{
    /// <summary>Days pass one at a time while the player answers the messages the game shows (OK popups, finished missions).</summary>
    static class ProjectsPlay
    {
        /// <summary>
        /// Checks the condition before every day, so a condition that already holds costs no days;
        /// maxDays caps the number of "days 1" commands, e.g. a limit of 3 runs at most three days,
        /// each one followed by Answer.
        /// </summary>
        public static void Until(GameHost host, Func<bool> done, int maxDays = 90)
        {
            for (int i = 0; i < maxDays && !done(); i++)
            {
                host.Execute("days 1");
                // Answering after every day means a popup shown that day is closed before the next
                // day is run.
                Answer(host);
            }
            // Fails with this message when the day limit ran out before the condition held.
            Assert.True(done(), "the game never got there");
        }

        /// <summary>Closes the OK popup or the finished mission's window the game shows now.</summary>
        public static void Answer(GameHost host)
        {
            host.Execute("frames 2");
            var root = UnityUiRoot.Instance;
            // Yes/no popups are left alone, so this helper never answers a question; an OK-type
            // popup is closed through its button named yesButton.
            if (root.PopupWindow.IsWindowVisible && !root.PopupWindow.IsYesNoType) host.Execute("click yesButton");
            // Both checks run in the same call, so an OK popup and a finished mission's window can
            // be closed together.
            if (root.TaskCompletPopup.IsWindowVisible) host.Execute("click okButton");
        }

        /// <summary>
        /// Shortcuts for the human player and its money as an int; each read goes through
        /// GlobalManager.Instance, so they follow whichever game is running at the time.
        /// </summary>
        public static GlobalPlayer Human { get { return GlobalManager.Instance.Player; } }
        public static int Money { get { return Human.Economy.Money.ParameterValue; } }

        /// <summary>Implements the roads from the projects window and plays until they stand (the roads' event then shows).</summary>
        public static void BuildRoads(GameHost host)
        {
            // Opens the projects window, picks the roads, confirms and closes the window before
            // any day passes.
            Play.Do(host, "click ProjectsButton", "click PRJ_ROADS", "click yesButton", "click closeButton");
            // Waits up to the default 90 days; Answer never closes the event window, so the roads'
            // event is still shown for the caller to answer.
            Until(host, () => UnityUiRoot.Instance.EventWindow.IsWindowVisible);
        }
    }

    /// <summary>
    /// Job tests J37–J42 played through clicks, then rules tests that call the projects, buildings,
    /// events, tasks, ranking and notification managers directly.
    /// </summary>
    public class ProjectJobsTests
    {
        /// <summary>
        /// Roads and satellite fill both slots, a third project is refused and stays Ready; the
        /// active roads set the GDP growth modifier to 0.01 and ending them sets it back to 0; the
        /// finished satellite is recorded globally as the human's, so Aldenia can no longer take
        /// it.
        /// </summary>
        [Fact]
        public void J37_ImplementProjectsIntoFreeSlotsEndOneAndAUniqueOne()
        {
            var host = Play.RunningGame();
            var programs = ProjectsPlay.Human.Programs;
            // The two outputs are joined so the satellite's name may appear in either the window
            // or the project's own entry.
            Assert.Contains("Satellite programme", host.Execute("click ProjectsButton") + host.Execute("show PRJ_SATELLITE"));
            Play.Do(host, "click PRJ_ROADS", "click yesButton", "click PRJ_SATELLITE", "click yesButton");
            Assert.Equal(Program.ProgramState.Inplementing, programs.GetProject("PRJ_ROADS").State);
            Assert.Equal(0, programs.AvailableSlots);

            // No free slot: the game says so and starts nothing.
            Assert.Contains("Free slots: 0 / 2", Play.Do(host, "click PRJ_HOSPITALS", "show UiPopup"));
            // The refusal popup is an OK popup, closed by yesButton, before the window is shut.
            Play.Do(host, "click yesButton", "click closeButton");
            Assert.Equal(Program.ProgramState.Ready, programs.GetProject("PRJ_HOSPITALS").State);

            ProjectsPlay.Until(host, () => programs.IsProjectActive("PRJ_ROADS"));
            Assert.Equal(0.01f, ProjectsPlay.Human.Economy.GDP.GDPGrowMod, 4);
            ProjectsPlay.Until(host, () => UnityUiRoot.Instance.EventWindow.IsWindowVisible);
            // The roads' event is answered here by hand, because Until's Answer closes only popups
            // and the mission window and the event would stay open.
            Play.Do(host, "click UiEventOption#1");
            ProjectsPlay.Until(host, () => programs.IsProjectActive("PRJ_SATELLITE"));
            ProjectsPlay.Answer(host);
            var satellite = programs.GetProject("PRJ_SATELLITE");
            Assert.Same(ProjectsPlay.Human, GlobalManager.Instance.programs.UniqueProjects[satellite.Definition]);
            var other = GlobalManager.Instance.Countries.GetPlayerFromCountryId("ALD");
            Assert.False(other.Programs.GetProject("PRJ_SATELLITE").IsUniqueProjectAvailable());

            // Clicking an active project asks whether to end it; confirming ends it at once.
            Assert.Contains("End this project?", Play.Do(host, "click ProjectsButton", "click PRJ_ROADS", "show UiPopup"));
            Play.Do(host, "click yesButton");
            Assert.False(programs.IsProjectActive("PRJ_ROADS"));
            Assert.Equal(0f, ProjectsPlay.Human.Economy.GDP.GDPGrowMod, 4);
        }

        /// <summary>
        /// The university is blocked by the missing roads; the factory costs 100, and refunding it
        /// returns the full 100; built again, it progresses over days and raises the province's GDP
        /// by about half once it stands.
        /// </summary>
        [Fact]
        public void J38_BuildAFactoryCancelItWithRefundThenLetItStand()
        {
            var host = Play.RunningGame();
            var province = ProjectsPlay.Human.GetProvince("BOR_1");

            // The university needs the roads: the window names the missing project and cannot be confirmed.
            var window = Play.Do(host, "rclick BOR_1", "click UiCircleBuildingAtProvince#2", "show UiProvinceBuildingWindow");
            Assert.Contains("University", window);
            Assert.Contains("confirmButton  [button, disabled]", window);
            Assert.Contains("projectNameLabel  \"Roads\"", window);
            // Clicking the disabled confirm button starts nothing, as the empty list checked next
            // shows.
            Play.Do(host, "click confirmButton", "click closeButton");
            Assert.Empty(province.BuildingProcessList);

            int money = ProjectsPlay.Money;
            Play.Do(host, "rclick BOR_1", "click UiCircleBuildingAtProvince#1", "click confirmButton");
            Assert.Equal("BLD_FACTORY", province.BuildingProcessList.Single().BuildingDefinition.BuildingId);
            // Starting the factory takes 100 money straight away.
            Assert.Equal(money - 100, ProjectsPlay.Money);
            Assert.Contains("Refund", Play.Do(host, "click BuildingIcon", "show UiProvinceBuildingWindow"));
            // The refund button cancels the building in progress and returns the whole cost.
            Play.Do(host, "click refundButton");
            Assert.Empty(province.BuildingProcessList);
            Assert.Equal(money, ProjectsPlay.Money);

            Play.Do(host, "rclick BOR_1", "click UiCircleBuildingAtProvince#1", "click confirmButton");
            float gdp = province.GDP;
            Play.Do(host, "days 3");
            // After three days the build is partly done; the range only requires some progress
            // short of a third.
            Assert.InRange(province.BuildingProcessList.Single().Percentage, 0.05f, 0.3f);
            ProjectsPlay.Until(host, () => province.IsBuildingActive("BLD_FACTORY"), 40);
            // The range brackets the exact 1.5 factor the building rules test checks, allowing for
            // GDP changes over the days played here.
            Assert.InRange(province.GDP / gdp, 1.45f, 1.6f);
            Assert.Empty(province.BuildingProcessList);
        }

        /// <summary>
        /// Roads finishing bring their event; while it waits the clock stays paused; option 1
        /// brings tolls worth more than 150 within 3 days, explained by an info icon; a map deal
        /// then appears on a province, its window opens from the mark, and its first option pays 80
        /// to 90.
        /// </summary>
        [Fact]
        public void J39_TheRoadsEventAndAMapDeal()
        {
            var host = Play.RunningGame();
            ProjectsPlay.BuildRoads(host);
            Assert.Contains("The new roads open", host.Execute("show UiEventWindow"));
            // While the event waits for an answer the clock cannot be started.
            Play.Do(host, "key Space", "click normalSpeedButton");
            Assert.True(GlobalManager.Instance.timer.IsPaused);

            int money = ProjectsPlay.Money;
            Play.Do(host, "click UiEventOption#1");
            // At most 3 days are allowed for the tolls to exceed the money by more than 150.
            ProjectsPlay.Until(host, () => ProjectsPlay.Money > money + 150, 3);
            Assert.Contains("Tolls are collected", Play.Do(host, "click InfoIcon", "show UiPopup"));
            Play.Do(host, "click yesButton");

            var deals = GlobalManager.Instance.events.MapDeals;
            var deal = deals.ActiveDealsList.Single();
            // The deal's clickable mark is the child "mapDealObject" under the province name
            // object's path.
            var mark = Commands.PathOf(deal.PlayerProvince.MapProvinceName.transform) + "/mapDealObject";
            Assert.Contains("Trade offer", Play.Do(host, "click " + mark, "show UiEventWindow"));
            // The deal leaves the active list as soon as its window opens, before any answer is
            // given.
            Assert.Empty(deals.ActiveDealsList);
            money = ProjectsPlay.Money;
            Play.Do(host, "click UiEventOption#1", "days 2");
            Assert.InRange(ProjectsPlay.Money - money, 80, 90);
        }

        /// <summary>
        /// Resigning the railways mission leaves only the roads one and pushes the railways'
        /// availability past today; finishing the roads completes the roads mission, whose reward
        /// is 150 money, 10 score and 5 action points.
        /// </summary>
        [Fact]
        public void J40_AMissionIsResignedAnotherCompletesWithItsReward()
        {
            var host = Play.RunningGame();
            var tasks = GlobalManager.Instance.tasks;
            Play.Do(host, "days 2");
            Assert.Contains("Build the railways", Play.Do(host, "click MissionsButton", "show UiTaskWindow"));
            // The second active task view is the railways mission; its resign button removes it.
            Play.Do(host, "click UiActiveTaskView#2/resignButton");
            Assert.Equal("TSK_ROADS", tasks.ActiveTasks.Single().uniqueId);
            Assert.True(tasks.GetTaskById("TSK_RAILWAYS").DayWhenBeAviable > GlobalManager.Instance.timer.GetCurentTime());
            Play.Do(host, "click closeButton");

            ProjectsPlay.BuildRoads(host);
            // Option 2 of the roads event leads to the mission-completed popup.
            Play.Do(host, "click UiEventOption#2");
            Assert.Contains("Build a road network", host.Execute("show UiPopupTaskComplete"));
            // The values are read while the popup is shown, so the reward checked below arrives
            // with the okButton click.
            int money = ProjectsPlay.Money, score = ProjectsPlay.Human.ScorePoints.ParameterValue, ap = ProjectsPlay.Human.ActionPoints.ParameterValue;
            Play.Do(host, "click okButton");
            Assert.Equal(money + 150, ProjectsPlay.Money);
            Assert.Equal(score + 10, ProjectsPlay.Human.ScorePoints.ParameterValue);
            Assert.Equal(ap + 5, ProjectsPlay.Human.ActionPoints.ParameterValue);
            Assert.True(tasks.WasTaskCompleted("TSK_ROADS"));
        }

        /// <summary>
        /// Score grows over the first two months and the ranking window shows the player's rank;
        /// when a contest ends its results window shows and the top three get rewards by rank.
        /// </summary>
        [Fact]
        public void J41_ScoreGrowsTheRankingShowsAndTheContestRewardsTheBest()
        {
            var host = Play.RunningGame();
            var ranking = GlobalManager.Instance.RankingManager;
            Play.Do(host, "days 62");
            Assert.True(ProjectsPlay.Human.ScorePoints.ParameterValue > 0);
            var window = Play.Do(host, "click ScoreRank", "show UiScoreRankingWindow");
            Assert.Contains("Score contest", window);
            Assert.Contains("rankingLabel  \"#" + ProjectsPlay.Human.CurrentScoreRank + "\"", window);
            // A second click on the score icon leaves the window visible rather than closing it.
            Play.Do(host, "click ScoreRank");
            Assert.True(UnityUiRoot.Instance.RankingWindow.IsWindowVisible);
            Play.Do(host, "click closeButton");

            // PreviousRanking stays null until a contest ends; up to 130 days are allowed for
            // that.
            ProjectsPlay.Until(host, () => ranking.PreviousRanking != null, 130);
            host.Execute("frames 2");
            Assert.Contains("Score contest results", host.Execute("show UiScoreRankingWindow"));
            var winners = ranking.PreviousRanking.WinnersDictionary;
            // Ranks are zero-based: exactly one winner each for ranks 0, 1 and 2.
            Assert.Equal(new[] { 0, 1, 2 }, winners.Values.Select(w => w.Rank).OrderBy(r => r));
            var human = winners[ProjectsPlay.Human];
            // The reward is picked by rank index, e.g. rank 1 receives 100.
            Assert.Equal(new[] { 200f, 100f, 50f }[human.Rank], human.RewardsList.Single().Value);
        }

        /// <summary>
        /// Side bar icons: the empty project slot icon counts free slots and opens the projects
        /// window, the building icon opens the province building window, the industry profile icon
        /// explains itself and opens the profiles, the stock slot icon opens the stock exchange,
        /// and an empty war bar shows no grid.
        /// </summary>
        [Fact]
        public void J42_SideBarIconsOpenWhatTheyPointAt()
        {
            var host = Play.RunningGame();
            var root = UnityUiRoot.Instance;
            Play.Do(host, "days 1", "click PROGRAM");
            // Both project slots are free at the start, shown as "2/2".
            Assert.Contains("\"2/2\"", host.Execute("show EmptyProjectSlotIcon"));
            Play.Do(host, "click EmptyProjectSlotIcon");
            Assert.True(root.ProjectsWindow.IsWindowVisible);
            // A factory is started first so the building icon has a building in progress to open.
            Play.Do(host, "click closeButton", "rclick BOR_1", "click UiCircleBuildingAtProvince#1", "click confirmButton", "click BuildingIcon");
            Assert.True(root.ProvinceBuildingWindow.IsWindowVisible);
            Play.Do(host, "click closeButton");

            // An internal info icon: the industry profile to raise, its text and the projects window at the profiles.
            Play.Do(host, "hover IndustryProfileIcon");
            Assert.Contains("The industry profile can be raised", host.Execute("show UiTooltip"));
            Play.Do(host, "click IndustryProfileIcon");
            Assert.True(root.ProjectsWindow.IsWindowVisible);
            Assert.Contains("\"Mining and production\"", host.Execute("show UiProjectsWindowDetails"));
            Play.Do(host, "click closeButton");

            // The stock exchange's free slots: the icon counts them and opens the stock exchange.
            Play.Do(host, "click StockExchangeButton", "click openStockButton", "click UiPopup/mainPanel/yesButton", "click UiStockExchangeWindow/mainPanel/closeButton", "days 1");
            Assert.Contains("Free stock exchange slots: 2/2", Play.Do(host, "hover StockSlotIcon", "show UiTooltip"));
            Play.Do(host, "click StockSlotIcon");
            Assert.True(root.StockExchangeWindow.IsWindowVisible);
            Play.Do(host, "click UiStockExchangeWindow/mainPanel/closeButton");

            // An empty bar has nothing to open.
            Play.Do(host, "click WAR");
            // The war bar is found by its object's name prefix among all side notification bars.
            var war = UnityEngine.Object.FindObjectsOfType<UiSideNotificationBar>().Single(b => b.name.StartsWith("WAR"));
            Assert.False(war.IsGridVisible);
        }

        // ---- the rules the jobs rest on ----

        [Fact]
        public void ProjectRules_ParentFirstHalfRefundWhenDismissedAndUniqueProjectsTakenFromOthers()
        {
            // Projects: a child project cannot start before its parent, starting one costs 100 and
            // a slot, dismissing it refunds half and costs 3 action points, and a unique project
            // finished by one country resets the same project in progress elsewhere.
            var host = Play.RunningGame();
            var programs = ProjectsPlay.Human.Programs;
            var roads = programs.GetProject("PRJ_ROADS");
            int money = ProjectsPlay.Money, ap = ProjectsPlay.Human.ActionPoints.ParameterValue;
            // The railways are refused while the roads are not done.
            Assert.False(programs.StartProject(programs.GetProject("PRJ_RAILWAYS")));
            Assert.True(programs.StartProject(roads));
            Assert.Equal(1, programs.ProjectImplementationSlotsInUse);
            Assert.Equal(money - 100, ProjectsPlay.Money);

            // Dismissing refunds 50 of the 100: money ends at the start value less 100 plus 50,
            // the slot is freed and the project is Ready again.
            programs.DismistProgram(roads, null);
            Assert.Equal(0, programs.ProjectImplementationSlotsInUse);
            Assert.Equal(Program.ProgramState.Ready, roads.State);
            Assert.Equal(money - 50, ProjectsPlay.Money);
            Assert.Equal(ap - 3, ProjectsPlay.Human.ActionPoints.ParameterValue);

            // The human's satellite is done first: the other country's satellite in progress is dismissed.
            Assert.True(programs.StartProject(programs.GetProject("PRJ_SATELLITE")));
            // The human gets a five-day head start before Aldenia starts the same satellite.
            Play.Do(host, "days 5");
            var other = GlobalManager.Instance.Countries.GetPlayerFromCountryId("ALD").Programs;
            var othersSatellite = other.GetProject("PRJ_SATELLITE");
            Assert.True(other.StartProject(othersSatellite));
            ProjectsPlay.Until(host, () => programs.IsProjectActive("PRJ_SATELLITE"));
            // When the human's satellite finishes, Aldenia's is put back to Ready.
            Assert.Equal(Program.ProgramState.Ready, othersSatellite.State);
            // Its slot is free again: only what its AI started meanwhile (projects, an industry change) holds slots.
            Assert.Equal(other.Projects.Count(p => p.State == Program.ProgramState.Inplementing)
                + other.RunningPrograms.Count(p => p.CurrentProgram.IsIndustryProgram && p.State == Program.ProgramState.Inplementing), other.ProjectImplementationSlotsInUse);
            // The satellite is no longer on offer to Aldenia.
            Assert.False(othersSatellite.IsUniqueProjectAvailable());
        }

        [Fact]
        public void BuildingRules_OneAtATimeRefundOnCancelAndOneCompletion()
        {
            // Buildings: one building process per province at a time, cancelling refunds money and
            // resources but not action points, too little money blocks a start, the factory stands
            // after 30 updates and raises GDP by half once, and an effect can add a building
            // directly.
            var host = Play.RunningGame();
            var human = ProjectsPlay.Human;
            var buildings = GlobalManager.Instance.Buildings;
            var factory = buildings.GetBuilding("BLD_FACTORY");
            var capital = human.GetProvince("BOR_1");
            var second = human.GetProvince("BOR_2");
            var university = buildings.GetBuilding("BLD_UNIVERSITY");
            Assert.False(capital.CanStartBuilding(university));
            // The university names the roads as the project it is missing.
            Assert.Equal("PRJ_ROADS", university.GetMissingProject(human).Name);

            int resources = human.Economy.NaturalResources.ResourcesInUseByBuildings;
            int money = ProjectsPlay.Money, ap = human.ActionPoints.ParameterValue;
            human.Buildings.StartBuilding(factory, capital);
            // The second start in the same province is ignored: one process, one resource in use
            // and 5 action points spent.
            human.Buildings.StartBuilding(factory, capital);
            Assert.Single(capital.BuildingProcessList);
            Assert.Equal(resources + 1, human.Economy.NaturalResources.ResourcesInUseByBuildings);
            Assert.Equal(ap - 5, human.ActionPoints.ParameterValue);
            // Cancel returns money and resources; the 5 action points stay spent.
            capital.BuildingProcessList[0].Cancel();
            Assert.Empty(capital.BuildingProcessList);
            Assert.Equal(money, ProjectsPlay.Money);
            Assert.Equal(ap - 5, human.ActionPoints.ParameterValue);
            Assert.Equal(resources, human.Economy.NaturalResources.ResourcesInUseByBuildings);

            // With 50 money a factory costing 100 cannot be started; the money is restored
            // afterwards.
            human.Economy.Money.ParameterValue = 50;
            Assert.False(second.CanStartBuilding(factory));
            human.Economy.Money.ParameterValue = money;

            human.Buildings.StartBuilding(factory, second);
            var process = second.BuildingProcessList.Single();
            float gdp = second.GDP;
            // Twenty-nine updates leave one to go; the thirtieth activates the factory.
            for (int day = 1; day < 30; day++) human.Buildings.Update();
            Assert.Equal(1, process.TimeToEnd);
            Assert.False(second.IsBuildingActive("BLD_FACTORY"));
            human.Buildings.Update();
            Assert.True(second.IsBuildingActive("BLD_FACTORY"));
            // The factory multiplies the province's GDP by 1.5.
            Assert.Equal(1.5f * gdp, second.GDP, 2);
            // Activating the finished process again adds no second building and no second GDP
            // raise.
            process.Activate();
            Assert.Single(second.BuildingsList);
            Assert.Equal(1.5f * gdp, second.GDP, 2);

            // An effect can raise a building at once.
            human.Buildings.AddBuildingToProvince = new StringPropertyWithTarget { TargetId = "BOR_1", Value = "BLD_UNIVERSITY" };
            // The university stands at once through the effect property, though CanStartBuilding
            // refused it earlier for the missing roads.
            Assert.True(capital.IsBuildingActive("BLD_UNIVERSITY"));
        }

        [Fact]
        public void EventRules_OnlyTheShownEventTakesAnAnswerAndATemporaryEffectEnds()
        {
            // The shown event is a copy of the template with its own effects; only an answer on
            // the shown copy counts, and its GDP modifier of 0.005 lasts more than 85 days but
            // ends within 93.
            var host = Play.RunningGame();
            var events = GlobalManager.Instance.events;
            var gdp = ProjectsPlay.Human.Economy.GDP;
            var template = events.GetEventWithId("EVT_ROADS_OPENING");
            // Triggers the roads event for Borea; twelve frames are then run before the event
            // window is read.
            events.TriggerEvent("EVT_ROADS_OPENING", "BOR", -1, true);
            host.Execute("frames 12");
            var shown = UnityUiRoot.Instance.EventWindow.CurrEvent;
            Assert.NotSame(template, shown);
            Assert.NotSame(template.options[1].effects[0], shown.options[1].effects[0]);
            // GetCopyWithReferences shares the template's effect objects, unlike the copy shown in
            // the window.
            Assert.Same(template.options[1].effects[0], template.options[1].GetCopyWithReferences().effects[0]);

            // An answer to an event that is not the one shown is ignored.
            events.SelectEventOption(template, template.options[1], ProjectsPlay.Human);
            // The click answers the shown copy, which is what sets the modifier.
            Play.Do(host, "click UiEventOption#2");
            ProjectsPlay.Until(host, () => gdp.GDPGrowMod > 0f, 3);
            Assert.Equal(0.005f, gdp.GDPGrowMod, 4);
            // After 85 more days the modifier still holds; after 8 more it is back to 0.
            Play.Do(host, "key Alpha3", "days 85");
            Assert.Equal(0.005f, gdp.GDPGrowMod, 4);
            Play.Do(host, "days 8");
            Assert.Equal(0f, gdp.GDPGrowMod, 4);
        }

        [Fact]
        public void TaskRules_AResignedTaskComesBackLaterAlreadyMetTasksPayAtOnceAndTheStateIsSaved()
        {
            // Tasks: resigning can be disabled, costs 2 score and is not charged twice; a saved
            // state restores the active tasks and availability days; a task already met when it
            // returns pays at once without showing as active.
            var host = Play.RunningGame();
            var tasks = GlobalManager.Instance.tasks;
            var human = ProjectsPlay.Human;
            Play.Do(host, "days 2");
            var railways = tasks.GetTaskById("TSK_RAILWAYS");
            human.ScorePoints.ParameterValue = 10;
            railways.DisableResign = true;
            // With resigning disabled the call leaves the task active.
            tasks.ResignTask(railways);
            Assert.True(railways.IsActive);
            railways.DisableResign = false;
            tasks.ResignTask(railways);
            Assert.False(railways.IsActive);
            // Resigning took 2 score, 10 down to 8; the repeated call below changes nothing.
            Assert.Equal(8, human.ScorePoints.ParameterValue);
            tasks.ResignTask(railways);
            Assert.Equal(8, human.ScorePoints.ParameterValue);

            var state = tasks.GetManagerSaveState();
            var info = new System.Runtime.Serialization.SerializationInfo(typeof(TaskManagerSaveState), new System.Runtime.Serialization.FormatterConverter());
            var context = new System.Runtime.Serialization.StreamingContext();
            // The save state is serialized through GetObjectData and rebuilt with the
            // serialization constructor, then loaded after the availability day was cleared to 0.
            state.GetObjectData(info, context);
            int available = railways.DayWhenBeAviable;
            railways.DayWhenBeAviable = 0;
            tasks.LoadValues(new TaskManagerSaveState(info, context));
            Assert.Equal("TSK_ROADS", tasks.ActiveTasks.Single().uniqueId);
            // Loading brings back the saved availability day and only the roads task as active.
            Assert.Equal(available, railways.DayWhenBeAviable);

            // The railways stand before the task comes back: it pays at once and never shows as active.
            human.Programs.UnlockProjectOnStart("PRJ_RAILWAYS");
            // Within 20 days the railways task has not come back; within 12 more it has and is
            // paid.
            Play.Do(host, "key Alpha3", "days 20");
            Assert.False(railways.TaskAlreadyCompleted);
            int money = ProjectsPlay.Money;
            Play.Do(host, "days 12");
            Assert.True(railways.TaskAlreadyCompleted);
            Assert.False(railways.IsActive);
            // At least the task's 300 arrives; up to 220 more allows for other income over those
            // 12 days.
            Assert.InRange(ProjectsPlay.Money - money, 300, 300 + 220);
            Assert.False(UnityUiRoot.Instance.TaskCompletPopup.IsWindowVisible);
        }

        [Fact]
        public void ScoreRankingRules_RankModifierAndRewardsForTheTopThree()
        {
            // After a month the scores are computed; the rank modifier is 2 for rank 1 with 10, 0
            // for rank 3 or for a zero value, and activating rewards gives the top three of
            // PlayersByScore 200, 100 and 50.
            var host = Play.RunningGame();
            var manager = GlobalManager.Instance.RankingManager;
            var countries = GlobalManager.Instance.Countries;
            Play.Do(host, "days 32");
            Assert.True(countries.ScoreCalculationDone);
            Assert.Equal(2, manager.GetScoreModifierByRank(1, 10));
            Assert.Equal(0, manager.GetScoreModifierByRank(3, 10));
            Assert.Equal(0, manager.GetScoreModifierByRank(1, 0));

            var players = countries.PlayersByScore.ToList();
            var money = players.Select(p => p.Economy.Money.ParameterValue).ToList();
            manager.CurrentRanking.ActivateRewards(30);
            for (int i = 0; i < 3; i++)
                Assert.Equal(money[i] + new[] { 200, 100, 50 }[i], players[i].Economy.Money.ParameterValue);
            // Reward ranks are zero-based, so the third player holds rank 2.
            Assert.Equal(2, manager.CurrentRanking.GetReward(players[2]).Rank);
            manager.CurrentRanking.DeactivateRewards();
            // Deactivating removes the rewards, so the leader has none.
            Assert.Null(manager.CurrentRanking.GetReward(players[0]));
        }

        [Fact]
        public void NotificationRules_InfoNotificationsCriticalFirstAndTimedOnesExpire()
        {
            // Info notifications: an unknown id adds nothing, a known one is removed once; pushed
            // notifications are ordered critical, timed, then plain, and a timed one lasting 2 is
            // gone after 3 days.
            var host = Play.RunningGame();
            var center = GlobalManager.Instance.notificationCenter;
            center.TriggerInfoNotification("NO_SUCH_INFO");
            center.TriggerInfoNotification("INFO_TOLLS");
            // Single proves the unknown id added no info notification.
            var info = center.SideNotifications.OfType<TriggeredInfoNotification>().Single();
            Assert.Equal(GameNotificationCategory.INTERNAL_INFO, info.NotificationCategory);
            // The second removal finds nothing and returns false.
            Assert.True(center.RemoveInfoNotification("INFO_TOLLS"));
            Assert.False(center.RemoveInfoNotification("INFO_TOLLS"));
            // Two frames pass before the removed notification is gone from the list.
            host.Execute("frames 2");
            Assert.DoesNotContain(info, center.SideNotifications);

            var plain = new GameNotification(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.WAR, IconNotificationType.NONE);
            var critical = new GameNotification(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.WAR, IconNotificationType.NONE) { IsCritical = true };
            var timed = new GameNotification(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.WAR, IconNotificationType.NONE) { HasTimeDuration = true, TimeDuration = 2 };
            center.PushNotification(plain);
            center.PushNotification(critical);
            center.PushNotification(timed);
            // Pushed as plain, critical, timed, they are listed as critical, timed, plain.
            Assert.Equal(new[] { critical, timed, plain }, center.SideNotifications.Take(3));
            // Splitting on the icon name gives one more piece than there are icons, hence the
            // minus one.
            Assert.Equal(3, Play.Do(host, "frames 1", "show WAR").Split("NotificationIcon").Length - 1);
            // Three days outlast the timed notification's duration of 2; the plain one stays.
            Play.Do(host, "days 3");
            Assert.DoesNotContain(timed, center.SideNotifications);
            Assert.Contains(plain, center.SideNotifications);
            Assert.Equal(2, host.Execute("show WAR").Split("NotificationIcon").Length - 1);
        }
    }
}
