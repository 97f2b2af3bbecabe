/*
 * Holds a scenario's end date, ranking display options and localization keys, and decides when the
 * game is over. LoadLocalization turns the keys into display strings. CalculateEndTime turns the
 * end calendar date into an absolute day on the game timer. CheckEndGame is called repeatedly: on
 * first use it pulls its references from GlobalManager, and once the timer reaches the end day it
 * ranks the countries, marks the player finished, opens the endgame window and posts the score to
 * a leaderboard picked by the scenario's start year.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class EndGameSettings
{
    [Header("End game settings")]
    [SerializeField]
    private int yearWhenGameEnds = 3000;
    [SerializeField]
    private int monthWhenGameEnds = 1;
    [SerializeField]
    private int dayWhenGameEnds = 1;

    [SerializeField]
    private int maxNumberToDisplay = 10;
    [SerializeField]
    private bool showRanking = true;

    [Header("Text settings")]
    [SerializeField]
    private string titleKey = "DEFAULT_SETTINGS_SCENARIO";
    [SerializeField]
    private string scenarioDescription = "SCENARIO_DESCRIPTION";
    [SerializeField]
    private Sprite scenarioDefaultIcon;

    [SerializeField]
    private Sprite successSprite;
    [Header("Success settings")]
    [SerializeField]
    private string successTitleKey = string.Empty;
    [SerializeField]
    private string successTextKey = string.Empty;

    [SerializeField]
    private Sprite failSprite;
    [Header("Fail settings")]
    [SerializeField]
    private string failTitleKey = string.Empty;
    [SerializeField]
    private string failTextKey = string.Empty;

    /// <summary>
    /// These are set only by LoadLocalization, and stay null until it runs with a LanguageManager
    /// present.
    /// </summary>
    public string ScenarioTitle { get; private set; }
    public string ScenarioDescription { get; private set; }
    public string FailTitle { get; private set; }
    public string SuccessTitle { get; private set; }
    public string SuccessText { get; private set; }
    public string FailText { get; private set; }

    /// <summary>
    /// These are cached on the first CheckEndGame call through LoadReferences; a null
    /// CurrentGlobalManager is what triggers that load.
    /// </summary>
    private GlobalManager CurrentGlobalManager { get; set; }
    private EndGameSettings EndSettings { get; set; }
    private CountryTaskManager AdditionalTasks { get; set; }
    private Timer GameTimer { get; set; }

    public Sprite SuccessSprite
    {
        get
        {
            return successSprite;
        }
        set
        {
            successSprite = value;
        }
    }

    public Sprite FailSprite
    {
        get
        {
            return failSprite;
        }
        set
        {
            failSprite = value;
        }
    }

    public Sprite ScenarioDefaultIcon { get { return scenarioDefaultIcon; } }

    public bool ShowRanking { get { return showRanking; } }
    /// <summary>
    /// Absolute timer day on which the game ends, set by CalculateEndTime; it is zero until that
    /// method runs.
    /// </summary>
    public int DayWhenEnd { get; private set; }

    public int YearWhenGameEnds
    {
        get
        {
            return yearWhenGameEnds;
        }
        set
        {
            yearWhenGameEnds = value;
        }
    }

    public int MonthWhenGameEnds
    {
        get
        {
            return monthWhenGameEnds;
        }
        set
        {
            monthWhenGameEnds = value;
        }
    }

    public int DayWhenGameEnds
    {
        get
        {
            return dayWhenGameEnds;
        }
        set
        {
            dayWhenGameEnds = value;
        }
    }

    public int MaxNumberToDisplay { get { return maxNumberToDisplay; } }

    public string SuccessTitleKey
    {
        get
        {
            return successTitleKey;
        }
        set
        {
            successTitleKey = value;
        }
    }

    public string FailTitleKey
    {
        get
        {
            return failTitleKey;
        }
        set
        {
            failTitleKey = value;
        }
    }

    public string SuccessTextKey
    {
        get
        {
            return successTextKey;
        }
        set
        {
            successTextKey = value;
        }
    }

    public string FailTextKey
    {
        get
        {
            return failTextKey;
        }
        set
        {
            failTextKey = value;
        }
    }

    /// <summary>
    /// Without a LanguageManager instance nothing is assigned, so the localized properties keep
    /// their previous values. The scenarioDescription field is used here as a lookup key.
    /// </summary>
    public void LoadLocalization()
    {
        LanguageManager instance = LanguageManager.Instance;

        if (instance != null)
        {
            ScenarioTitle = instance.GetValue(titleKey);
            ScenarioDescription = instance.GetValue(scenarioDescription);
            SuccessText = instance.GetValue(successTextKey);
            FailText = instance.GetValue(failTextKey);
            SuccessTitle = instance.GetValue(successTitleKey);
            FailTitle = instance.GetValue(failTitleKey);
        }
    }

    /// <summary>
    /// Adds the days left until the configured date to the current timer day. For example, day 500
    /// with 365 days to go gives DayWhenEnd 865. The timer is fetched on demand, so this can run
    /// before LoadReferences.
    /// </summary>
    public void CalculateEndTime()
    {
        if (GameTimer == null)
        {
            GameTimer = GlobalManager.Instance.timer;
        }

        int daysToEnd = GameTimer.GetDaysToDate(yearWhenGameEnds, monthWhenGameEnds, dayWhenGameEnds);
        DayWhenEnd = GameTimer.GetCurentTime() + daysToEnd;
    }

    /// <summary>
    /// GameTimer must be set before CalculateEndTime, which reads it to fix DayWhenEnd.
    /// </summary>
    private void LoadReferences()
    {
        CurrentGlobalManager = GlobalManager.Instance;
        GameTimer = CurrentGlobalManager.timer;
        EndSettings = CurrentGlobalManager.Scenario.GameEndSettings;
        AdditionalTasks = CurrentGlobalManager.tasks.AdditionalTasksManager;
        CalculateEndTime();
    }

    /// <summary>
    /// Beyond first-call setup, this does nothing when an additional-task manager exists or the
    /// player has already finished. Setting IsGameFinished inside the branch makes the ending fire
    /// once.
    /// </summary>
    public void CheckEndGame()
    {
        if (CurrentGlobalManager == null)
        {
            LoadReferences();
        }

        if (AdditionalTasks == null && !CurrentGlobalManager.Player.IsGameFinished)
        {
            if (GameTimer.GetCurentTime() >= DayWhenEnd)
            {
                // Ranks are computed before the window opens because the window's success flag
                // reads the player's CurrentScoreRank; rank 1 counts as success.
                CurrentGlobalManager.Countries.CalculateScoreRank();
                CurrentGlobalManager.Player.IsGameFinished = true;
                UnityUiRoot.Instance.ScoreRankEndgameWindow.ShowEndgameWindow(this, GlobalManager.Instance.Player.CurrentScoreRank == 1);

                LeaderboardsManager leaderboards = LeaderboardsManager.Instance;

                if (leaderboards != null)
                {
                    GlobalPlayer player = GlobalManager.Instance.Player;

                    // Only start years 2020, 2050 and 2222 map to a leaderboard; any other
                    // scenario posts no score.
                    if (GlobalManager.Instance.Scenario.startYear == 2020)
                    {
                        leaderboards.SetValue(LeaderboardsManager.LeaderboardType.score2020, player.ScorePoints.ParameterValue);
                    }
                    else if (GlobalManager.Instance.Scenario.startYear == 2050)
                    {
                        leaderboards.SetValue(LeaderboardsManager.LeaderboardType.score2050, player.ScorePoints.ParameterValue);
                    }
                    else if (GlobalManager.Instance.Scenario.startYear == 2222)
                    {
                        leaderboards.SetValue(LeaderboardsManager.LeaderboardType.score2222, player.ScorePoints.ParameterValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the waiting screen, then has LoadingManager load the menu scene.
    /// </summary>
    private void OkPopupAction()
    {
        UiWaitingScreen.Instance.Show();
        LoadingManager.Instance.GoToMenuScene();
    }
}
