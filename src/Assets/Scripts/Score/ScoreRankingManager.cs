/*
 * Runs a rotating score-ranking cycle. StartNewManager builds the pool of rankings from the
 * serialized list, registers the manager with the global timer and picks a random ranking. Each
 * Tick counts down the days. When the interval runs out, the previous ranking's rewards are
 * removed, the current ranking's rewards are activated, and a new ranking is drawn from the
 * available pool. Used rankings move to a cooldown list until the pool is empty. The nested save
 * state writes ranking ids, timers and winners into a SerializationInfo, and LoadValues maps those
 * ids back onto the manager's own ScoreRanking instances.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Manager ticked by the global timer; its three ranking lists and the current/previous rankings
/// are its shared state, mutated only by the methods below.
/// </summary>
[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
public class ScoreRankingManager : MonoBehaviour, ITick
{
    #region classes

    /// <summary>
    /// Flat snapshot of the manager's state for ISerializable; rankings are stored only as UniqueId
    /// (plus Duration for current/previous), so loaded instances are bare placeholders until
    /// LoadValues resolves them.
    /// </summary>
    [Serializable]
    public class ScoreRankingSaveState : ISerializable
    {
        /// <summary>
        /// Per-list count key; the {0} takes AVAILABLE or COOLDOWN, e.g.
        /// "AVAILABLE_SCORE_RANKING_COUNT".
        /// </summary>
        const string RANKING_COUNT = "{0}_SCORE_RANKING_COUNT";
        /// <summary>
        /// Per-entry key; list name plus index, e.g. "COOLDOWN_SCORE_RANKING_2" for the third
        /// cooldown entry.
        /// </summary>
        const string SCORE_RANKING = "{0}_SCORE_RANKING_{1}";
        const string AVAILABLE = "AVAILABLE";
        const string COOLDOWN = "COOLDOWN";

        const string DAYS_LEFT = "SCORE_RANKING_DAYS_LEFT";
        const string DAYS_TO_POPUP = "SCORE_RANKING_DAYS_TO_POPUP";

        const string IS_RANKING_ACTIVE = "IS_RANKING_ACTIVE";
        const string CURRENT_RANKING = "CURRENT_RANKING";
        const string RANKING_DURATION = "RANKING_DURATION";

        const string IS_PREVIOUS_ACTIVE = "IS_PREVIOUS_ACTIVE";
        const string PREVIOUS_RANKING = "PREVIOUS_RANKING";
        const string PREVIOUS_RANKING_DURATION = "PREVIOUS_RANKING_DURATION";

        /// <summary>
        /// Winner keys exist in the stream only when a previous ranking was saved, since
        /// SaveRewardsReceivers runs only from that branch.
        /// </summary>
        const string WINNERS_COUNT = "WINNERS_COUNT";
        const string WINNER_ID = "WINNER_ID_{0}";
        const string WINNER_RANK = "WINNER_RANK_{0}";

        #region public fields

        public List<ScoreRanking> availableScoreRankingList;
        public List<ScoreRanking> cooldownScoreRankingList;
        /// <summary>
        /// Key is the player ID and Value is the rank, as written by SaveRewardsReceivers.
        /// </summary>
        public List<Pair<int, int>> winnersList;

        #endregion

        #region properties

        public List<ScoreRanking> AvailableScoreRankingList
        {
            get { return availableScoreRankingList; }
        }

        public List<ScoreRanking> CooldownScoreRankingList
        {
            get { return cooldownScoreRankingList; }
        }

        public List<Pair<int, int>> WinnersList
        {
            get { return winnersList; }
        }

        public int DaysLeft { get; set; }
        public int DaysToShowPopup { get; set; }

        public ScoreRanking CurrentRanking { get; set; }
        public ScoreRanking PreviousRanking { get; set; }

        #endregion

        #region constructor

        public ScoreRankingSaveState()
        {
            availableScoreRankingList = new List<ScoreRanking>();
            cooldownScoreRankingList = new List<ScoreRanking>();
            winnersList = new List<Pair<int, int>>();
        }

        /// <summary>
        /// Deserialization constructor; the order matters because LoadWinners checks
        /// PreviousRanking, so PreviousRanking must be loaded first or WINNERS_COUNT would be
        /// skipped or looked up when absent (GetInt32 throws on a missing key).
        /// </summary>
        public ScoreRankingSaveState(SerializationInfo info, StreamingContext context)
        {
            availableScoreRankingList = new List<ScoreRanking>();
            cooldownScoreRankingList = new List<ScoreRanking>();
            winnersList = new List<Pair<int, int>>();
            DaysLeft = info.GetInt32(DAYS_LEFT);
            DaysToShowPopup = info.GetInt32(DAYS_TO_POPUP);

            CurrentRanking = LoadRanking(IS_RANKING_ACTIVE, CURRENT_RANKING, RANKING_DURATION, info);
            PreviousRanking = LoadRanking(IS_PREVIOUS_ACTIVE, PREVIOUS_RANKING, PREVIOUS_RANKING_DURATION, info);
            LoadWinners(info);

            GetRankingList(availableScoreRankingList, AVAILABLE, info);
            GetRankingList(cooldownScoreRankingList, COOLDOWN, info);
        }

        #endregion

        #region public methods

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(DAYS_LEFT, DaysLeft);
            info.AddValue(DAYS_TO_POPUP, DaysToShowPopup);

            // A null ranking is written as a false flag with no id or duration entries, which
            // LoadRanking mirrors by returning null.
            bool isCurrentRankingActive = CurrentRanking != null;
            info.AddValue(IS_RANKING_ACTIVE, isCurrentRankingActive);
            if(isCurrentRankingActive)
            {
                info.AddValue(CURRENT_RANKING, CurrentRanking.UniqueId);
                info.AddValue(RANKING_DURATION, CurrentRanking.Duration);
            }

            SavePreviousRanking(info);

            SaveList(AVAILABLE, AvailableScoreRankingList, info);
            SaveList(COOLDOWN, CooldownScoreRankingList, info);
        }


        #endregion

        #region

        void LoadWinners(SerializationInfo info)
        {
            if (PreviousRanking == null)
                return;

            int count = info.GetInt32(WINNERS_COUNT);
            for(int i=0;i<count;++i)
            {
                string index = i.ToString();
                int id = info.GetInt32(string.Format(WINNER_ID, index));
                int rank = info.GetInt32(string.Format(WINNER_RANK, index));

                Pair<int, int> winner = new Pair<int, int>();
                winner.Key = id;
                winner.Value = rank;
                WinnersList.Add(winner);
            }
        }

        /// <summary>
        /// Reads the active flag first and only then the id and duration keys, since those keys are
        /// written only when the flag was true.
        /// </summary>
        ScoreRanking LoadRanking(string isRankingActive, string rankingName, string durationString, SerializationInfo info)
        {
            bool isActiveRanking = info.GetBoolean(isRankingActive);
            if(isActiveRanking)
            {
                ScoreRanking loadedRanking = new ScoreRanking();
                loadedRanking.UniqueId = info.GetString(rankingName);
                loadedRanking.Duration = info.GetInt32(durationString);
                return loadedRanking;
            }
            else
            {
                return null;
            }
        }

        private void SavePreviousRanking(SerializationInfo info)
        {
            bool isPrevRankingActive = PreviousRanking != null;
            info.AddValue(IS_PREVIOUS_ACTIVE, isPrevRankingActive);
            if (isPrevRankingActive)
            {
                info.AddValue(PREVIOUS_RANKING, PreviousRanking.UniqueId);
                info.AddValue(PREVIOUS_RANKING_DURATION, PreviousRanking.Duration);

                SaveRewardsReceivers(PreviousRanking, info);
            }
        }

        /// <summary>
        /// Writes the winners as indexed pairs, e.g. two winners give WINNERS_COUNT=2,
        /// WINNER_ID_0/WINNER_RANK_0 and WINNER_ID_1/WINNER_RANK_1, in the dictionary's key
        /// enumeration order.
        /// </summary>
        private void SaveRewardsReceivers(ScoreRanking ranking, SerializationInfo info)
        {
            Dictionary<GlobalPlayer, ScoreRankRewards> winners = ranking.WinnersDictionary;
            List<GlobalPlayer> winnersList = new List<GlobalPlayer>(winners.Keys);

            int count = winnersList.Count;
            info.AddValue(WINNERS_COUNT, count);
            for(int i=0; i< count;++i)
            {
                GlobalPlayer playerWinner = winnersList[i];
                ScoreRankRewards rewards = winners[playerWinner];
                int rank = rewards.Rank;

                string index = i.ToString();
                info.AddValue(string.Format(WINNER_ID, index), playerWinner.ID);
                info.AddValue(string.Format(WINNER_RANK, index), rank);
            }
        }
        /// <summary>
        /// Only UniqueId is stored per entry; GetRankingList reads the same count-plus-index layout
        /// back.
        /// </summary>
        private void SaveList(string listName, List<ScoreRanking> rankingList, SerializationInfo info)
        {
            int count = rankingList.Count;

            info.AddValue(string.Format(RANKING_COUNT, listName), count);
            for (int i = 0; i < count; ++i)
            {
                info.AddValue(string.Format(SCORE_RANKING, listName, i.ToString()), rankingList[i].UniqueId);
            }
        }

        void GetRankingList(List<ScoreRanking> list, string listName, SerializationInfo info)
        {
            int rankingsCount = info.GetInt32(string.Format(RANKING_COUNT, listName));
            for (int i = 0; i < rankingsCount; ++i)
            {
                string rankingId = info.GetString(string.Format(SCORE_RANKING, listName, i.ToString()));
                ScoreRanking rankingFromId = new ScoreRanking();
                rankingFromId.UniqueId = rankingId;
                list.Add(rankingFromId);
            }
        }

        #endregion
    }

    #endregion classes

    #region serialize fields

    /// <summary>
    /// When false the curve output scales the current score growth; when true the curve output
    /// itself, times the timeline multiplier, is the modifier.
    /// </summary>
    [SerializeField]
    bool useAsRawValues;

    [Header("Window title settings")]
    [SerializeField]
    string infoWindowTitle = "SCORE_RANKING";

    [SerializeField]
    string finalWindowTitle = "SCORE_RANKING";

    /// <summary>
    /// Length of one ranking cycle in ticks; Tick decrements DaysLeft once per call.
    /// </summary>
    [Header("Ranking settings")]
    [SerializeField]
    int rankingInterval = 300;

    /// <summary>
    /// Number of ticks between progress popups.
    /// </summary>
    [SerializeField]
    int progressPopupInterval = 60;

    /// <summary>
    /// Evaluated with the rank as the x value.
    /// </summary>
    [SerializeField]
    AnimationCurve scoreModifierByRank = new AnimationCurve();

    /// <summary>
    /// Source of truth for ranking instances; saved ids are looked up here, so an id with no match
    /// is lost on load.
    /// </summary>
    [SerializeField]
    List<ScoreRanking> rankingsList = new List<ScoreRanking>();

    #endregion

    #region fields

    List<ScoreRanking> availableRankingsList = new List<ScoreRanking>();
    List<ScoreRanking> cooldownRankingsList = new List<ScoreRanking>();

    #endregion

    #region properties

    public List<ScoreRanking> RankingsList
    {
        get { return rankingsList; }
        set { rankingsList = value; }
    }

    public List<ScoreRanking> AvailableRankingsList
    {
        get { return availableRankingsList; }
    }
    public List<ScoreRanking> CooldownRankingsList
    {
        get { return cooldownRankingsList; }
    }

    public ScoreRanking CurrentRanking { get; private set; }
    public ScoreRanking PreviousRanking { get; private set; }

    public int DaysLeft { get; private set; }
    public int DaysToShowPopup { get; private set; }
    /// <summary>
    /// Formatted by the timer from the current time plus DaysLeft; refreshed in ResetTimers and
    /// LoadValues.
    /// </summary>
    public string DateWhenNextInterval { get; private set; }

    /// <summary>
    /// Fraction of the cycle elapsed, e.g. interval 300 and DaysLeft 75 give 1 - 0.25 = 0.75; a
    /// zero interval returns 0 to avoid dividing by zero.
    /// </summary>
    public float CurrentProgress
    {
        get
        {
            if (RankingInterval == 0)
                return 0;
            
            float progress = 1f - (DaysLeft / (float)RankingInterval);
            return progress;
        }
    }

    public int RankingInterval { get { return rankingInterval; } private set { rankingInterval = value; } }

    #region external components

    public CountriesProvider CountriesManager
    {
        get { return GlobalManager.Instance.Countries; }
    }

    #endregion

    #endregion

    #region public methods

    /// <summary>
    /// Returns 0 until the countries' score calculation is done. Relative mode example: growth 100,
    /// curve value 0.5 at the rank and multiplier 2 give RoundToInt(100) = 100; growth of zero or
    /// less returns 0. Raw mode example: curve 3.4, multiplier 1 gives 3.
    /// </summary>
    public int GetScoreModifierByRank(int rank, int currentScoreGrowth)
    {
        if (CountriesManager.ScoreCalculationDone)
        {
            float timelineMultiplier = GlobalManager.Instance.Countries.ScoreTimelineMultiplier;
            if (!useAsRawValues)
            {
                if(currentScoreGrowth <= 0f)
                    return 0;

                float valueFromCurve = scoreModifierByRank.Evaluate(rank);
                int recalculatedValue = Mathf.RoundToInt(currentScoreGrowth * valueFromCurve * timelineMultiplier);
                return recalculatedValue;
            }
            else
            {
                int valueFromCurve = Mathf.RoundToInt(scoreModifierByRank.Evaluate(rank) * timelineMultiplier);
                return valueFromCurve;
            }
        }

        return 0;
    }

    /// <summary>
    /// Resets timers, then rebuilds the available pool from RankingsList. The timer registration
    /// and the first ranking pick happen only if at least one ranking exists; addToTimer=false
    /// skips registration so repeated calls don't register twice.
    /// </summary>
    public void StartNewManager(bool addToTimer = true)
    {
        ResetTimers();

        AvailableRankingsList.Clear();
        // Walks backwards so RemoveAt on null entries doesn't shift unvisited indices; the pool
        // therefore ends up in reverse list order.
        for(int i=RankingsList.Count-1;i>=0;--i)
        {
            ScoreRanking ranking = RankingsList[i];
            if(ranking == null)
            {
                RankingsList.RemoveAt(i);
                continue;
            }

            ranking.Load();
            AvailableRankingsList.Add(ranking);
        }

        bool anyRankingsAvailable = AvailableRankingsList.Count > 0;
        if (anyRankingsAvailable)
        {
            if (addToTimer)
                GlobalManager.Instance.timer.AddObjectToUpdate(this, TimerLoop.Type.DailyUpdate);

            // An existing CurrentRanking, e.g. one restored by LoadValues, is kept rather than
            // replaced.
            if (CurrentRanking == null)
                SetNewRanking();
        }
    }

    /// <summary>
    /// Counts down both timers. At the end of a cycle it resets them, removes the previous rewards,
    /// promotes the current ranking to previous with rewards active and picks the next one. Then it
    /// ages the previous ranking's Duration.
    /// </summary>
    public void Tick()
    {
        DaysLeft--;
        DaysToShowPopup--;
        
        bool wasCurrentRankingActivatedBefore = false;
        if (DaysLeft <= 0)
        {
            ResetTimers();
            DeactivatePrevious();
            wasCurrentRankingActivatedBefore = ActivateCurrent();
            SetNewRanking();
        }

        // ResetTimers has just refilled DaysToShowPopup, so after a rollover this fires only if
        // progressPopupInterval is zero or less; the flag stops a progress popup from stacking on
        // the activation popup.
        if(DaysToShowPopup <= 0)
        {
            if(!wasCurrentRankingActivatedBefore)
                ShowWindow();

            DaysToShowPopup = progressPopupInterval;
        }

        // Duration counts down to zero and not below.
        if (PreviousRanking != null && PreviousRanking.Duration > 0)
            PreviousRanking.Duration--;
    }

    public void ResetTimers()
    {
        DaysLeft = RankingInterval;
        DaysToShowPopup = progressPopupInterval;
        SetDateWhenNextInterval();
    }

    #endregion

    #region private

    void SetDateWhenNextInterval()
    {
        Timer timer = GlobalManager.Instance.timer;
        DateWhenNextInterval = timer.GetDateInSpecificDay(timer.GetCurentTime() + DaysLeft);
    }

    /// <summary>
    /// Draws without repeats until the pool is exhausted. With [A,B], the first pick moves one
    /// ranking to cooldown and the second empties the pool. The next call refills from cooldown.
    /// </summary>
    void SetNewRanking()
    {
        // move cooldown rankings to available
        if (AvailableRankingsList.Count == 0)
        {
            AvailableRankingsList.AddRange(CooldownRankingsList);
            CooldownRankingsList.Clear();
        }
        // major error - no any ranking available
        if (AvailableRankingsList.Count == 0)
            return;

        int randomSelect = UnityEngine.Random.Range(0, AvailableRankingsList.Count);
        ScoreRanking newRanking = AvailableRankingsList[randomSelect];
        CurrentRanking = newRanking;

        AvailableRankingsList.RemoveAt(randomSelect);
        CooldownRankingsList.Add(newRanking);
    }

    void DeactivatePrevious()
    {
        if (PreviousRanking == null)
            return;

        PreviousRanking.DeactivateRewards();
        PreviousRanking = null;
    }

    /// <summary>
    /// Returns whether a ranking was activated, which Tick uses to suppress the regular popup.
    /// </summary>
    bool ActivateCurrent()
    {
        if (CurrentRanking == null)
            return false;

        CurrentRanking.ActivateRewards(RankingInterval);
        ShowWindow(asInfoPopup: true);
        PreviousRanking = CurrentRanking;

        return true;
    }

    /// <summary>
    /// Does nothing without a current ranking or a window instance; asInfoPopup true selects
    /// finalWindowTitle as the localization key, false selects infoWindowTitle.
    /// </summary>
    public void ShowWindow(bool asInfoPopup = false)
    {
        if (CurrentRanking == null)
            return;

        string titleReference = asInfoPopup ? finalWindowTitle : infoWindowTitle;
        string title = LanguageManager.Instance.GetValue(titleReference);
        UiScoreRankingWindow rankingWindow = UnityUiRoot.Instance.RankingWindow;
        if(rankingWindow != null)
        {
            rankingWindow.LoadScoreRanking(CurrentRanking, title, asInfoPopup);
            rankingWindow.Show();
        }
    }

    /// <summary>
    /// Returns null when no ranking has the id, which callers treat as "drop this entry".
    /// </summary>
    ScoreRanking GetScoreRanking(string rankingId)
    {
        return RankingsList.Find((tmpRank) => { return tmpRank.UniqueId == rankingId; });
    }

    #endregion

    #region serialization methods

    /// <summary>
    /// Restores timers, then resolves the current and previous rankings to instances from
    /// RankingsList. A null current/previous in the source keeps the existing value, while an
    /// unknown id sets it to null. PreviousRanking must be resolved before LoadWinners, which uses
    /// it.
    /// </summary>
    public void LoadValues(ScoreRankingSaveState source)
    {
        DaysLeft = source.DaysLeft;
        DaysToShowPopup = source.DaysToShowPopup;

        ScoreRanking currentRanking = source.CurrentRanking;
        if (currentRanking != null)
            CurrentRanking = GetScoreRanking(currentRanking.UniqueId);

        ScoreRanking previousRanking = source.PreviousRanking;
        if (previousRanking != null)
            PreviousRanking = GetScoreRanking(previousRanking.UniqueId);

        AvailableRankingsList.Clear();
        CooldownRankingsList.Clear();
        TransferList(source.AvailableScoreRankingList, AvailableRankingsList);
        TransferList(source.CooldownScoreRankingList, CooldownRankingsList);

        LoadWinners(PreviousRanking, source);

        SetDateWhenNextInterval();
    }

    /// <summary>
    /// Clears any active rewards and re-applies them to each saved winner with the ranking's
    /// Duration and saved rank; IDs with no matching player are skipped.
    /// </summary>
    private void LoadWinners(ScoreRanking ranking, ScoreRankingSaveState source)
    {
        if (ranking == null)
            return;

        ranking.DeactivateRewards();

        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;
        List<Pair<int, int>> winnersList = source.WinnersList;
        foreach (Pair<int, int> winner in winnersList)
        {
            GlobalPlayer winnerPlayer = countriesProvider.GetPlayerFromId(winner.Key);
            if (winnerPlayer != null)
            {
                ranking.ActivateRewardOnPlayer(winnerPlayer, ranking.Duration, winner.Value, true);
            }
        }
    }

    /// <summary>
    /// Copies by id into the destination, so ids missing from RankingsList are dropped silently.
    /// </summary>
    void TransferList(List<ScoreRanking> sourceList, List<ScoreRanking> destinationList)
    {
        foreach (ScoreRanking tmpRanking in sourceList)
        {
            ScoreRanking scoreRankFromManager = GetScoreRanking(tmpRanking.UniqueId);
            if (scoreRankFromManager != null)
            {
                destinationList.Add(scoreRankFromManager);
            }
        }
    }

    /// <summary>
    /// Copies the lists so later changes to the manager don't alter the snapshot; winnersList stays
    /// empty because GetObjectData reads winners from PreviousRanking.WinnersDictionary instead.
    /// </summary>
    public ScoreRankingSaveState GetManagerSaveState()
    {
        return new ScoreRankingSaveState()
        {
            DaysLeft = DaysLeft,
            DaysToShowPopup = DaysToShowPopup,
            availableScoreRankingList = new List<ScoreRanking>(AvailableRankingsList),
            cooldownScoreRankingList = new List<ScoreRanking>(CooldownRankingsList),
            PreviousRanking = PreviousRanking,
            CurrentRanking = CurrentRanking
        };
    }

    #endregion
}
