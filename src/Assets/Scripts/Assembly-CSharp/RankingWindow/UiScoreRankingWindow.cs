using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Represents the window which shows the score ranking
/// </summary>
public class UiScoreRankingWindow : UiBaseWindow
{
    /// <summary>
    /// Sets the text for the window title
    /// </summary>
    [SerializeField]
    private Text windowTitleLabel;

    /// <summary>
    /// When shown as info popup, show the reward graphic
    /// </summary>
    [SerializeField]
    private GameObject rewardGraphic;

    [Header("Current ranking prefabs")]
    /// <summary>
    /// Prefab to show the ranking in the window
    /// </summary>
    [SerializeField]
    private UiScoreRankingView rankingViewPrefab;

    /// <summary>
    /// Prefab to show the current rewards associated with the ranking
    /// </summary>
    [SerializeField]
    private UiScoreRankingRewardsView rankingRewardViewPrefab;

    [Header("Window fields")]
    /// <summary>
    /// Parent transform for the ranking views
    /// </summary>
    [SerializeField]
    private Transform playersPanel;

    /// <summary>
    /// Parent transform for the ranking rewards views
    /// </summary>
    [SerializeField]
    private Transform rewardsPanel;

    /// <summary>
    /// Sets the name for the ranking entry
    /// </summary>
    [SerializeField]
    private Text rankingNameLabel;

    /// <summary>
    /// Sets the description for the ranking entry
    /// </summary>
    [SerializeField]
    private Text rankingDescriptionLabel;

    [Header("Score list settings")]
    /// <summary>
    /// Transform for the scrollbar
    /// </summary>
    [SerializeField]
    private RectTransform scoreListTransform;

    /// <summary>
    /// In normal mode, the size of the list
    /// </summary>
    [Space]
    [SerializeField]
    private Vector2 normalSize;

    /// <summary>
    /// In normal mode, the anchor of the list
    /// </summary>
    [SerializeField]
    private Vector2 normalAnchor;

    /// <summary>
    /// In popup mode, the size of the list
    /// </summary>
    [Space]
    [SerializeField]
    private Vector2 popupSize;

    /// <summary>
    /// In popup mode, the anchor of the list
    /// </summary>
    [SerializeField]
    private Vector2 popupAnchor;

    [Header("Info panel settings")]
    /// <summary>
    /// Information about the ranking evolution and rewards
    /// </summary>
    [SerializeField]
    private UiScoreRankingIntervalView intervalView;

    /// <summary>
    /// Transform for the information panel
    /// </summary>
    [SerializeField]
    private RectTransform infoPanel;

    [Space]
    [SerializeField]
    private GameObject previousRewardsObject;

    [SerializeField]
    private UiScoreRankingRewardsView previousRewards;

    /// <summary>
    /// List of UI views representing the players of the ranking
    /// </summary>
    private List<UiScoreRankingView> rankingViewsList = new List<UiScoreRankingView>();

    /// <summary>
    /// List of UI views representing the rewards of the players of the ranking
    /// </summary>
    private List<UiScoreRankingRewardsView> rankingRewardsViewsList = new List<UiScoreRankingRewardsView>();

    /// <summary>
    /// Gets or sets whether this window is shown as info popup or not
    /// </summary>
    private bool AsInfoPopup
    {
        get;
        set;
    }

    /// <summary>
    /// Gets the current ranking used to populate this window
    /// </summary>
    public ScoreRanking CurrentRanking
    {
        get;
        private set;
    }

    /// <summary>
    /// Loads the ranking to display and the reload it
    /// </summary>
    public void LoadScoreRanking(ScoreRanking ranking, string windowTitle, bool asInfoPopup = false)
    {
        // The mode is stored even when ranking is null, while CurrentRanking and the shown content
        // stay as before.
        AsInfoPopup = asInfoPopup;

        if(ranking == null)
        {
            return;
        }

        CurrentRanking = ranking;

        SetListSize(asInfoPopup);
        SetPreviousRewards(asInfoPopup);

        windowTitleLabel.text = windowTitle;

        // The reward graphic appears only in popup mode.
        rewardGraphic.gameObject.SetActive(AsInfoPopup == true);

        // Runs after the title, list size and previous rewards are set for the chosen mode.
        Reload(asInfoPopup);
    }

    /// <summary>
    /// Resets the ranking window
    /// </summary>
    public void ReloadIfVisible()
    {
        // Popup content is left as loaded. Only a visible normal-mode window is rebuilt, always in
        // normal mode.
        if(this.gameObject.activeInHierarchy && AsInfoPopup == false)
        {
            Reload(false);
        }
    }

    /// <summary>
    /// Resets the ranking window
    /// </summary>
    public void Reload(bool asInfoPopup = false)
    {
        if(CurrentRanking == null)
        {
            return;
        }

        rankingNameLabel.text = CurrentRanking.Title;
        // Popup mode shows Description, and normal mode shows DescriptionReward.
        rankingDescriptionLabel.text = asInfoPopup ? CurrentRanking.Description : CurrentRanking.DescriptionReward;

        // Runs before the players list is read, so the list below reflects this refresh.
        CurrentRanking.RefreshPlayersRanking();
        List<GlobalPlayer> players = CurrentRanking.GetPlayersRanking();
        List<ScoreRankRewards> rewards = CurrentRanking.RewardsList;

        int count = rewards.Count;
        bool hasHuman = false;

        // Rows are driven by the reward count, so players must hold at least rewards.Count
        // entries. Player row i and reward row i always describe the same rank.
        for(int index = 0; index < count; index++)
        {
            GlobalPlayer currentPlayer = players[index];
            ScoreRankRewards currentRewards = rewards[index];

            UiScoreRankingView view = GetRankingView(index);
            UiScoreRankingRewardsView rewardsView = GetRewardsView(index);

            view.LoadPlayer(currentPlayer, currentPlayer.CurrentScoreRank, this);
            rewardsView.LoadScoreRanking(currentRewards, currentPlayer);

            if(currentPlayer.IsHumanPlayer == true)
            {
                hasHuman = true;
            }
        }

        int offset = 0;
        if(hasHuman == false)
        {
            offset = 1;

            // When the human player is not among the rewarded ranks, an extra row at index count
            // shows them below the list. Offset 1 then keeps that row visible in the cleanup
            // below.
            UiScoreRankingView humanView = GetRankingView(count);
            humanView.LoadPlayer(CurrentPlayer, CurrentPlayer.CurrentScoreRank, this);
        }

        DeactivateRewards(count);
        // Views are pooled and reused, never destroyed. Anything past the rows used here is
        // hidden. For example, 3 rewards with no human among them fill player rows 0 to 3 and hide
        // rows from 4 on, and reward rows from 3 on are hidden.
        DeactivatePlayersList(count + offset);

        intervalView.LoadRanking();
    }

    /// <summary>
    /// Plays the sound when the window is shown
    /// </summary>
    protected override void ShowWindowSound()
    {
        if(CurrentSoundsManager != null)
        {
            // Popup mode plays the award sound instead of the default open sound. Nothing plays
            // without a sounds manager.
            if(AsInfoPopup == true)
            {
                CurrentSoundsManager.PlaySound(CurrentSoundsManager.GenericAwardSound);
            }
            else
            {
                CurrentSoundsManager.PlaySound(CurrentSoundsManager.DefaultOpenWindow);
            }
        }
    }
    
    /// <summary>
    /// Shows the stacked background blend
    /// </summary>
    protected override void OnBeforeShowWindow()
    {
        UnityUiRoot.Instance.BackgroundBlend.ShowStacked();
    }

    /// <summary>
    /// Hides the stacked background blend
    /// </summary>
    protected override void OnBeforeHideWindow()
    {
        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
    }

    /// <summary>
    /// Update ranking values per refresh
    /// </summary>
    protected override void OnGuiUpdate()
    {
        // Interval info is refreshed every GUI update only while its view is active in the
        // hierarchy.
        if(intervalView.gameObject.activeInHierarchy == true)
        {
            intervalView.LoadRanking();
        }
    }

    private void SetPreviousRewards(bool asInfoPopup)
    {
        ScoreRanking lastRanking = GlobalManager.Instance.RankingManager.PreviousRanking;
        // Previous rewards are hidden in popup mode, when there is no previous ranking, or when
        // the current player earned no reward in it.
        if(lastRanking == null || asInfoPopup == true)
        {
            SetObjectActive(previousRewardsObject, false);
            return;
        }

        ScoreRankRewards rewards = lastRanking.GetReward(CurrentPlayer);
        if (rewards == null)
        {
            SetObjectActive(previousRewardsObject, false);
            return;
        }

        SetObjectActive(previousRewardsObject, true);
        previousRewards.LoadScoreRanking(rewards, CurrentPlayer);


    }

    private void SetListSize(bool asInfoPopup)
    {
        // The info panel is shown only outside popup mode.
        SetObjectActive(infoPanel.gameObject, asInfoPopup == false);

        Vector2 anchor;
        Vector2 size;
        if (asInfoPopup == true)
        {
            anchor = popupAnchor;
            size = popupSize;
        }
        else
        {
            anchor = normalAnchor;
            size = normalSize;
        }
    }

    private void DeactivatePlayersList(int index)
    {
        int count = rankingViewsList.Count;
        for(int i = index; i < count; i++)
        {
            rankingViewsList[i].gameObject.SetActive(false);
        }
    }

    private void DeactivateRewards(int index)
    {
        int count = rankingRewardsViewsList.Count;
        for(int i = index; i < count; i++)
        {
            rankingRewardsViewsList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Gets the ui score ranking rewards view.
    /// </summary>
    /// <returns>The ui score ranking rewards view.</returns>
    private UiScoreRankingRewardsView GetRewardsView(int index)
    {
        // Same pooling rule as GetRankingView: a new view is appended only when index equals the
        // current count.
        if (index >= 0 && index < rankingRewardsViewsList.Count)
        {
            UiScoreRankingRewardsView view = rankingRewardsViewsList[index];
            SetObjectActive(view.gameObject, true);
            return view;
        }
        else
        {
            return GetNewRankingRewardsView();
        }
    }

    /// <summary>
    /// Gets a ranking view
    /// </summary>
    /// <returns>The ranking view.</returns>
    private UiScoreRankingView GetRankingView(int index)
    {
        // An out-of-range index appends a new view at the end of the list, not at that index.
        // Callers must ask for indices in ascending order from 0 with no gaps so list positions
        // match ranks.
        if(index >= 0 && index < rankingViewsList.Count)
        {
            UiScoreRankingView view = rankingViewsList[index];
            SetObjectActive(view.gameObject, true);
            return view;
        }
        else
        {
            return GetNewRankingView();
        }
    }

    private UiScoreRankingRewardsView GetNewRankingRewardsView()
    {
        UiScoreRankingRewardsView rankingRewardView = Instantiate(rankingRewardViewPrefab) as UiScoreRankingRewardsView;
        rankingRewardView.transform.SetParent(rewardsPanel);
        rankingRewardView.transform.localScale = Vector3.one;

        rankingRewardsViewsList.Add(rankingRewardView);

        return rankingRewardView;
    }

    /// <summary>
    /// Creates a new ranking view
    /// </summary>
    /// <returns>The new ranking view.</returns>
    private UiScoreRankingView GetNewRankingView()
    {
        UiScoreRankingView rankingView = Instantiate(rankingViewPrefab) as UiScoreRankingView;
        rankingView.transform.SetParent(playersPanel);
        // SetParent keeps the world transform by default, which can alter the local scale, so the
        // scale is reset after parenting.
        rankingView.transform.localScale = Vector3.one;

        rankingViewsList.Add(rankingView);

        return rankingView;
    }

    /// <summary>
    /// Reference to this class in UnityUiRoot at spawn
    /// </summary>
    public override void OnSpawn()
    {
        // The window registers itself only if the UI root already exists.
        if(UnityUiRoot.Instance != null)
        {
            UnityUiRoot.Instance.RankingWindow = this;
        }
    }

    /// <summary>
    /// Register to get called when player score list changes
    /// </summary>
    protected override void OnStart()
    {

        if (GlobalManager.Instance.Countries != null)
        {
            // Removing first means repeated OnStart calls never subscribe the handler twice.
            // Removing an absent handler does nothing.
            GlobalManager.Instance.Countries.OnScoreListRecalculate -= ReloadIfVisible;
            GlobalManager.Instance.Countries.OnScoreListRecalculate += ReloadIfVisible;
        }
    }

    private void SetObjectActive(GameObject currentObject, bool isActive)
    {
        // A null object is ignored. SetActive is called only when the state actually changes.
        if(currentObject == null)
        {
            return;
        }

        if (currentObject.activeSelf != isActive)
        {
            currentObject.SetActive(isActive);
        }
    }
}
