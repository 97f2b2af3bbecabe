using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// Represents the final score rank game UI window
/// </summary>
public class UiScoreRankingEndGame : UiBaseWindow
{
    #region Unity inspector parameters

    /// <summary>
    /// Prefab that represents the score view
    /// </summary>
    [SerializeField]
    private UiScoreRankingView rankPrefab;

    /// <summary>
    /// Title label of the package
    /// </summary>
    [SerializeField]
    private Text titleLabel;

    /// <summary>
    /// Text label of the scenario
    /// </summary>
    [SerializeField]
    private Text textLabel;

    /// <summary>
    /// Transform that parents the views of the ranks
    /// </summary>
    [SerializeField]
    private Transform viewsTransform;
    /// <summary>
    /// Reference to the image object that allows the image to be enabled or disabled
    /// </summary>
    [SerializeField]
    private GameObject imageObject;
    /// <summary>
    /// Reference the image component that contains the image sprite
    /// </summary>
    [SerializeField]
    private Image windowImage;

    [SerializeField]
    private GameObject continueButton;

    [SerializeField]
    private GameObject closeButton;

    [SerializeField]
    private GameObject buyFullButton;

    #endregion

    #region Private fields

    /// <summary>
    /// List of ranks views instantiated
    /// </summary>
    private List<UiScoreRankingView> ranksList = new List<UiScoreRankingView>();

    #endregion

    #region Overriden methods

    /// <summary>
    /// Reference this class in UnityUiRoot in OnSpawn
    /// </summary>
    public override void OnSpawn()
    {
        base.OnSpawn ();

        HideWindow();
        UnityUiRoot.Instance.ScoreRankEndgameWindow = this;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Loads the end game information and show it
    /// </summary>
    public void ShowEndgameRank()
    {
        EndGameSettings settings = GlobalManager.Instance.Scenario.GameEndSettings;

        titleLabel.text = settings.ScenarioTitle;
        textLabel.text = settings.ScenarioDescription;

        List<GlobalPlayer> players = GlobalManager.Instance.Countries.PlayersByScore;

        int maxRanking = settings.MaxNumberToDisplay;
        int currentPlayersCount = players.Count;

        bool hasHuman = false;
        for(int rankIndex = 0; rankIndex < maxRanking && rankIndex < currentPlayersCount; rankIndex++)
        {
            UiScoreRankingView rank = GetRankView();

            GlobalPlayer player = players[rankIndex];

            rank.LoadPlayer(player, player.CurrentScoreRank);

            if(hasHuman == false && player.IsHumanPlayer == true)
            {
                hasHuman = true;
            }
        }

        if(hasHuman == false)
        {
            UiScoreRankingView rank = GetRankView();

            GlobalPlayer player = GlobalManager.Instance.Player;

            rank.LoadPlayer(player, player.CurrentScoreRank);
        }

        Show();
    }

    /// <summary>
    /// Loads the end game information and show it
    /// </summary>
    public void ShowEndgameWindow(EndGameSettings endgameSettings, bool isSuccess)
    {
        bool showRewards = true;
        //hide the currently visible window (in case there is one)
        if (UnityUiRoot.Instance != null &&
            UnityUiRoot.Instance.WindowsManager != null &&
            UnityUiRoot.Instance.WindowsManager.CurrentVisibleWindow != null)
        {
            UnityUiRoot.Instance.WindowsManager.CurrentVisibleWindow.HideWindow();
        }

        //Set title
        string currentTitle;

        //Set text
        string currentText;

        Sprite currentSprite = null;
        if (isSuccess == true)
        {
            currentTitle = endgameSettings.SuccessTitle;
            currentText = endgameSettings.SuccessText;
            currentSprite = endgameSettings.SuccessSprite;

            //We won, let's check achievements X won games
            AchievementsManager man = AchievementsManager.Instance;
            if(man != null)
            {
				man.CheckAchievementsList<AchievementScenarioBase>(man.WinScenarioAchievements);
            }
        }
        else
        {
            currentTitle = endgameSettings.FailTitle;
            currentText = endgameSettings.FailText;
            currentSprite = endgameSettings.FailSprite;
        }

        textLabel.text = currentText;
        titleLabel.text = currentTitle;

        imageObject.SetActive(currentSprite != null);
        windowImage.sprite = currentSprite;

        GenerateRankingView(endgameSettings);

        //Hide continue in tutorial scenario
        continueButton.SetActive(!GlobalManager.Instance.Scenario.isTutorial);
        closeButton.SetActive(!GlobalManager.Instance.DemoOptions.IsDemoMode);
        buyFullButton.SetActive(GlobalManager.Instance.DemoOptions.IsDemoMode == showRewards);
		
		UnityUiRoot.Instance.WindowsManager.CloseAllWindows();
        

        Show();
    }

    /// <summary>
    /// Loads the statistics window from the Endgame window
    /// </summary>
    public void ShowStatisticsWindow()
    {
        this.HideWindow();

        //Close current stacked instances and create a new one
        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
        UnityUiRoot.Instance.BackgroundBlend.ShowStacked();

        UnityUiRoot.Instance.WindowStatistics.ShowWithAction(OnShowAgainAction);
    }

    /// <summary>
    /// Invoked by a button event, goes to main menu
    /// </summary>
    public void OnCloseButtonClick()
    {
        UiWaitingScreen.Instance.Show();
        LoadingManager.Instance.GoToMenuScene();
    }

    /// <summary>
    /// Invoked by a button event, leaves the window
    /// </summary>
    public void OnContinueButtonClick()
    {
        HideWindow();

        if (GlobalManager.Instance.DemoOptions.IsDemoMode == true)
        {
            LoadingManager.Instance.GoToMenuScene();
        }
    }

    #endregion

    #region Private methods

    protected void GenerateRankingView(EndGameSettings endgameSettings)
    {
        viewsTransform.gameObject.SetActive(endgameSettings.ShowRanking);

        if (endgameSettings.ShowRanking == false)
        {
            return;
        }

        List<GlobalPlayer> players = GlobalManager.Instance.Countries.PlayersByScore;

        int maxRanking = endgameSettings.MaxNumberToDisplay;
        int currentPlayersCount = players.Count;

        bool hasHuman = false;

        for(int rankIndex = 0; rankIndex < maxRanking && rankIndex < currentPlayersCount; rankIndex++)
        {
            UiScoreRankingView rank = GetRankView();

            GlobalPlayer player = players[rankIndex];

            rank.LoadPlayer(player, player.CurrentScoreRank);

            if (hasHuman == false && player.IsHumanPlayer == true)
            {
                hasHuman = true;
            }
        }

        if (hasHuman == false)
        {
            UiScoreRankingView rank = GetRankView();

            GlobalPlayer player = GlobalManager.Instance.Player;

            rank.LoadPlayer(player, player.CurrentScoreRank);
        }
    }

    /// <summary>
    /// Shows the stacked background blend
    /// </summary>
    protected override void OnBeforeShowWindow()
    {
        base.OnBeforeShowWindow();

        UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
    }

    /// <summary>
    /// Hides the background blend
    /// </summary>
    protected override void OnBeforeHideWindow()
    {
        base.OnBeforeHideWindow();

        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();

        foreach(UiScoreRankingView rankingView in ranksList)
        {
            SetObjectActive(rankingView.gameObject, false);
        }
    }

    private void OnShowAgainAction()
    {
        foreach(UiScoreRankingView rankingView in ranksList)
        {
            SetObjectActive(rankingView.gameObject, true);
        }

        UnityUiRoot.Instance.WindowStatistics.HideWindow();
        this.Show();
    }

    /// <summary>
    /// Gets a rank view
    /// </summary>
    /// <returns>The rank view.</returns>
    private UiScoreRankingView GetRankView()
    {
        UiScoreRankingView rankView = ranksList.Find((UiScoreRankingView obj) =>
        {
            return obj.gameObject.activeSelf == false;
        });

        if (rankView == null)
        {
            //Add new instance
            rankView = Instantiate(rankPrefab) as UiScoreRankingView;
            rankView.transform.SetParent(viewsTransform);
            rankView.transform.localScale = Vector3.one;

            ranksList.Add(rankView);
        }

        return rankView;
    }

    private void SetObjectActive(GameObject currentObject, bool isActive)
    {
        if (currentObject != null && currentObject.activeSelf != isActive)
        {
            currentObject.SetActive(isActive);
        }
    }
    #endregion
}
