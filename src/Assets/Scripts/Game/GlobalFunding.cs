using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class GlobalFunding : IElementWithEffects, ISerializable
{
    /// <summary>
    /// Unique program id
    /// </summary>
    [SerializeField]
    private string uniqueId;
    /// <summary>
    /// Sprite used as icon in UI
    /// </summary>
    [SerializeField]
    private Sprite iconSprite;
    /// <summary>
    /// Texture used in UI
    /// </summary>
    [SerializeField]
    private Texture imageTexture;
    /// <summary>
    /// Name displayed in UI
    /// </summary>
    [SerializeField]
    private string fundingNameKey;

    /// <summary>
    /// Text displayed in UI
    /// </summary>
    [SerializeField]
    private string fundingTextKey;

    /// <summary>
    /// Confirm button key.
    /// </summary>
    [SerializeField]
    private string confirmButtonTextKey;
    /// <summary>
    /// Action point cost required to start this program
    /// </summary>
    [SerializeField]
    private int fundingActionPointsCost;

    /// <summary>
    /// Flag indicating if exaequo is disallowed.
    /// </summary>
    [SerializeField]
    private bool disableExAequo;

    /// <summary>
    /// Amount of money needed to start the program
    /// </summary>
    [SerializeField]
    private int fundingMoneyCost;

    /// <summary>
    /// Days needed before this program can be started again
    /// </summary>
    [SerializeField]
    private int fundingCooldown;

    /// <summary>
    /// Number of days the preparation phase should last
    /// </summary>
    [SerializeField]
    private int fundingDuration;

    /// <summary>
    /// Number of days effects should last
    /// </summary>
    [SerializeField]
    private int effectsDuration;
    /// <summary>
    /// The type of the element with effects.
    /// </summary>
    private const string elementTypeName = "Global Funding";
    /// <summary>
    /// Key used to save unique id.
    /// </summary>
    private const string UNIQUE_ID = "UNIQUE_ID";
    /// <summary>
    /// Key used to save state of finished flag.
    /// </summary>
    private const string FUNDING_FINISHED = "FUNDING_FINISHED";
    /// <summary>
    /// Key used to save days to end.
    /// </summary>
    private const string DAYS_TO_FINISH = "DAYS_TO_FINISH";
    /// <summary>
    /// Key used to save number of all funders boosts.
    /// </summary>
    private const string FUNDERS_COUNT = "FUNDERS_COUNT";
    /// <summary>
    /// Key used to save each funder.
    /// </summary>
    private const string FUNDER = "FUNDER_{0}";
    /// <summary>
    /// Key used to save day when funding was started.
    /// </summary>
    private const string DAY_WHEN_STARTED = "DAY_WHEN_STARTED";
    /// <summary>
    /// Serialization prefix for funders.
    /// </summary>
    private const string FUNDER_LIST = "FUNDERS";
    /// <summary>
    /// Prefix for winners list.
    /// </summary>
    private const string WINNERS_LIST = "WINNERS";
    /// <summary>
    /// Key fo winner count.
    /// </summary>
    private const string WINNERS_COUNT = "WINNERS_COUNT";
    /// <summary>
    /// Key for winner.
    /// </summary>
    private const string FUNDING_WINNER = "FUNDING_WINNER_{0}";
    /// <summary>
    /// Key used to save the day the funding was created.
    /// </summary>
    private const string DAY_WHEN_CREATED = "DAY_WHEN_CREATED";
    /// <summary>
    /// List of rewards for winning places.
    /// </summary>
    [SerializeField]
    private List<FundingRewards> rewardEffects = new List<FundingRewards>();
    /// <summary>
    /// List of all participants.
    /// </summary>
    [NonSerialized]
    private List<Funder> fundersList = new List<Funder>();
    /// <summary>
    /// Dictionary with player as key and funder as value.
    /// </summary>
    [NonSerialized]
    private Dictionary<GlobalPlayer, Funder> fundersDictionary = new Dictionary<GlobalPlayer, Funder>();
    /// <summary>
    /// List of winners.
    /// </summary>
    [NonSerialized]
    private List<Funder> winnersList = new List<Funder>();

    /// <summary>
    /// Empty constructor.
    /// </summary>
    public GlobalFunding()
    {

    }
    /// <summary>
    /// Initialization constructor.
    /// </summary>
    /// <param name="fundingManager">The funding manager.</param>
    /// <param name="sourceFunding">The funding to copy settings from.</param>
    public GlobalFunding(GlobalFundingManager fundingManager, GlobalFunding sourceFunding = null)
    {
        FundingManager = fundingManager;
        CopySettings(sourceFunding);
        LoadLocalization();
        if (GlobalManager.Instance != null && GlobalManager.Instance.Countries != null){
            GlobalManager.Instance.Countries.OnPlayerRemoved += OnPlayerDestroyed;
        }
        StartNew();
    }
    /// <summary>
    /// Serialization constructor.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    /// <param name="context">Streaming context.</param>
    public GlobalFunding(SerializationInfo info, StreamingContext context)
    {
        UniqueId = info.GetString(UNIQUE_ID);
        GlobalFunding originalFunding = GlobalManager.Instance.FundingManager.GetFundingDefinition(UniqueId);
        if (originalFunding != null)
        {
            CopySettings(originalFunding);
            LoadLocalization();
        }
        FundingFinished = info.GetBoolean(FUNDING_FINISHED);
        DaysToFinish = info.GetInt32(DAYS_TO_FINISH);
        DayWhenStarted = info.GetInt32(DAY_WHEN_STARTED);
        DayWhenCreated = info.GetInt32(DAY_WHEN_CREATED);
        DateWhenEndString = GlobalManager.Instance.timer.GetDateInSpecificDay(DayWhenCreated + FundingDuration);
        LoadFundersList(info);
        LoadWinnersList(info);
    }
    ///<summary>
    /// Gets or sets the unique id of the funding.
    ///</summary>
    public string UniqueId
    {
        get
        {
            return uniqueId;
        }
        set
        {
            uniqueId = value;
        }
    }
    /// <summary>
    /// Gets or sets the sprite used for UI image.
    /// </summary>
    public Sprite IconSprite
    {
        get
        {
            return iconSprite;
        }
        set
        {
            iconSprite = value;
        }
    }
    /// <summary>
    /// Gets or sets the texture used for UI image.
    /// </summary>
    public Texture ImageTexture
    {
        get
        {
            return imageTexture;
        }
        set
        {
            imageTexture = value;
        }
    }

    /// <summary>
    /// Gets or sets the name displayed in UI.
    /// </summary>
    public string FundingNameKey
    {
        get
        {
            return fundingNameKey;
        }
        set
        {
            fundingNameKey = value;
        }
    }

    /// <summary>
    /// Gets or sets the localized name displayed in UI.
    /// </summary>
    public string FundingName
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets or sets the text displayed in UI.
    /// </summary>
    public string FundingTextKey
    {
        get
        {
            return fundingTextKey;
        }
        set
        {
            fundingTextKey = value;
        }
    }

    /// <summary>
    /// Gets or sets the localized text displayed in UI.
    /// </summary>
    public string FundingText
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets or sets the confirm button text key.
    /// </summary>
    public string ConfirmButtonTextKey
    {
        get
        {
            return confirmButtonTextKey;
        }
        set
        {
            confirmButtonTextKey = value;
        }
    }

    /// <summary>
    /// Gets or sets the confirm button text.
    /// </summary>
    public string ConfirmButtonText
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets or sets the action point cost needed to start program.
    /// </summary>
    public int FundingActionPointsCost
    {
        get
        {
            return fundingActionPointsCost;
        }
        set
        {
            fundingActionPointsCost = value;
        }
    }

    /// <summary>
    /// Gets or sets the amount of money needed to start program.
    /// </summary>
    public int FundingMoneyCost
    {
        get
        {
            return fundingMoneyCost;
        }
        set
        {
            fundingMoneyCost = value;
        }
    }
    /// <summary>
    /// Gets or sets the number of days before program can be started again.
    /// </summary>
    public int FundingCooldown
    {
        get
        {
            return fundingCooldown;
        }
        set
        {
            fundingCooldown = value;
        }
    }

    /// <summary>
    /// Gets or sets the funding duration.
    /// </summary>
    public int FundingDuration
    {
        get
        {
            return fundingDuration;
        }
        set
        {
            fundingDuration = value;
        }
    }

    /// <summary>
    /// Gets or sets the effects duration.
    /// </summary>
    public int EffectsDuration
    {
        get
        {
            return effectsDuration;
        }
        set
        {
            effectsDuration = value;
        }
    }

    /// <summary>
    /// Flag the exaequo was disallowed.
    /// </summary>
    public bool DisableExAequo
    {
        get
        {
            return disableExAequo;
        }
        set
        {
            disableExAequo = value;
        }
    }

    /// <summary>
    /// Gets or sets the effects list.
    /// </summary>
    public List<FundingRewards> RewardEffects
    {
        get
        {
            return rewardEffects;
        }
        set
        {
            rewardEffects = value;
        }
    }
    /// <summary>
    /// Gets all participants.
    /// </summary>
    public List<Funder> FundersList
    {
        get
        {
            return fundersList;
        }
        private set
        {
            fundersList = value;
        }
    }

    /// <summary>
    /// Gets all funders by player.
    /// </summary>
    public Dictionary<GlobalPlayer, Funder> FundersDictionary
    {
        get
        {
            return fundersDictionary;
        }
        private set
        {
            fundersDictionary = value;
        }
    }

    /// <summary>
    /// Gets the winning funders.
    /// </summary>
    public List<Funder> WinnersList
    {
        get
        {
            return winnersList;
        }
        private set
        {
            winnersList = value;
        }
    }

    /// <summary>
    /// Gets or sets the day.
    /// </summary>
    public int DayWhenCreated
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the day the phase started.
    /// </summary>
    public int DayWhenStarted
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the funding mananger.
    /// </summary>
    public GlobalFundingManager FundingManager
    {
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the amount of money (number of boosts).
    /// </summary>
    public int GlobalFunds
    {
        get;
        set;
    }

    /// <summary>
    /// Flag the funding is visible in editor.
    /// </summary>
    public bool IsVisibleInEditor
    {
        get;
        set;
    }

    /// <summary>
    /// Flag the funding effects are visible in editor.
    /// </summary>
    public bool EffectsVisibleInEditor
    {
        get;
        set;
    }

    /// <summary>
    /// Gets the flag is preparation phase finished.
    /// </summary>
    public bool FundingFinished
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets or sets the calculated number of days to finish the funding.
    /// </summary>
    public int DaysToFinish
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the calculated date of funding end.
    /// </summary>
    public string DateWhenEndString
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the name of the type of element with effects.
    /// It is used when implementing IElementWihEffects interface.
    /// </summary>
    public string ElementTypeName
    {
        get
        {
            return elementTypeName;
        }
    }
    /// <summary>
    /// Gets name for the element with effects.
    /// It is used when implementing IElementWihEffects interface.
    /// </summary>
    public string ElementName
    {
        get
        {
            return UniqueId;
        }
    }

    /// <summary>
    /// Gets effects list for the element with effects.
    /// It is used when implementing IElementWihEffects interface.
    /// </summary>
    public List<EffectValue> ElementEffects
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Called when we want to destoy this funding.
    /// </summary>
    public void OnDestroy()
    {
        if (GlobalManager.Instance != null && GlobalManager.Instance.Countries != null)
        {
            GlobalManager.Instance.Countries.OnPlayerRemoved -= OnPlayerDestroyed;
        }
    }
    /// <summary>
    /// Loads all players.
    /// </summary>
    public void LoadPlayers()
    {
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;
        for (int i = FundersList.Count - 1; i >= 0; i--)
        {
            Funder funder = FundersList[i];
            GlobalPlayer player = countriesProvider.GetPlayerFromId(funder.PlayerId);
            if (player != null)
            {
                funder.Funding = this;
                funder.Player = player;
            }
            else
            {
                FundersList.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// To be called every day in funding.
    /// </summary>
    public void NextDayOfFunding()
    {
        if (DaysToFinish > 0)
        {
            DaysToFinish--;
            for (int i = FundersList.Count - 1; i >= 0; i--)
            {
                FundersList[i].NextDay();
            }
        }
        else
        {
            FinishFunding();
        }
    }

    /// <summary>
    /// To be called every day of funding after the funding is done.
    /// </summary>
    public void NextDayToEnd()
    {
        DaysToFinish--;
    }
    /// <summary>
    /// Copies the settings from funding source.
    /// </summary>
    /// <param name="source">The source program.</param>
    public void CopySettings(GlobalFunding source)
    {
        if (source == null)
        {
            return;
        }
        UniqueId = source.UniqueId;
        FundingNameKey = source.FundingNameKey;
        FundingTextKey = source.FundingTextKey;
        ConfirmButtonTextKey = source.ConfirmButtonTextKey;
        IconSprite = source.IconSprite;
        DisableExAequo = source.DisableExAequo;
        ImageTexture = source.ImageTexture;
        FundingCooldown = source.FundingCooldown;
        FundingMoneyCost = source.FundingMoneyCost;
        FundingActionPointsCost = source.FundingActionPointsCost;
        FundingDuration = source.FundingDuration;
        EffectsDuration = source.EffectsDuration;
        RewardEffects = source.RewardEffects;
    }
    /// <summary>
    /// Restarts the funding.
    /// </summary>
    public void StartNew()
    {
        GlobalFunds = 0;
        DaysToFinish = FundingDuration;
        FundingFinished = false;
        Timer timer = GlobalManager.Instance.timer;
        DayWhenCreated = timer.GetCurentTime();
        DateWhenEndString = timer.GetDateInSpecificDay(DayWhenCreated + DaysToFinish);
    }
    /// <summary>
    /// Gets funder for given player.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <returns>The funder.</returns>
    public Funder GetFunder(GlobalPlayer player)
    {
        Funder funder = null;
        FundersDictionary.TryGetValue(player, out funder);
        if (funder == null)
        {
            funder = new Funder(player, this);
            FundersDictionary.Add(player, funder);
            FundersList.Add(funder);
        }
        return funder;
    }
    /// <summary>
    /// Loads the localization.
    /// </summary>
    public void LoadLocalization()
    {
        LanguageManager language = LanguageManager.Instance;
        FundingName = language.GetValue(FundingNameKey);
        FundingText = language.GetValue(FundingTextKey);
        ConfirmButtonText = language.GetValue(ConfirmButtonTextKey);
    }

    /// <summary>
    /// Finshes the program and gives rewards.
    /// </summary>
    private void FinishFunding()
    {
        FundersList.Sort(CompareFunding);

        FundingFinished = true;
        if (FundersList.Count == 0 || GlobalFunds == 0)
        {
            DaysToFinish = 0;
            return ;
        }
        DaysToFinish = EffectsDuration;
        DayWhenStarted = GlobalManager.Instance.timer.GetCurentTime();
        int rewardIndex = 0;

        Funder futherFunder = null;
        for (int i = 0; i < FundersList.Count; i++)
        {
            Funder funder = FundersList[i];
            if (i + 1 < FundersList.Count)
            {
                futherFunder = FundersList[i + 1];
            }
            if (funder.TimesFunded > 0 && rewardIndex < RewardEffects.Count)
            {
                funder.Rewards = RewardEffects[rewardIndex];
                funder.FinalPosition = rewardIndex + 1;
                ActivateEffects(funder.Player, RewardEffects[rewardIndex].EffectsList);
                WinnersList.Add(funder);

                if (DisableExAequo || futherFunder == null || futherFunder.TimesFunded < funder.TimesFunded)
                {
                    rewardIndex++;
                }
            }
        }

        if (FundersList.Count > 0 && AchievementsManager.Instance != null)
        {
            GlobalPlayer firstFunder = FundersList[0].Player;
            if (firstFunder != null && firstFunder == GlobalManager.Instance.Player)
            {
                AchievementsManager.Instance.CheckAchievement(AchievementsManager.Instance.SuccessfulFunding);
            }
        }
    }

    /// <summary>
    /// Finishes the rewards.
    /// </summary>
    public void FinishRewards()
    {
        foreach (Funder funder in WinnersList)
        {
            GlobalPlayer player = funder.Player;
            if (player != null)
            {
                DeactivateEffects(player, funder.Rewards.EffectsList);
            }
        }
    }

    /// <summary>
    /// Activates the effects.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="effectsList">The effects list.</param>
    private void ActivateEffects(GlobalPlayer player, List<EffectValue> effectsList)
    {
        ActivateEffects(player, effectsList, EffectsDuration, false);
    }
    /// <summary>
    /// Activates the funding effects.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="effectsList">The effects list.</param>
    /// <param name="duration">The duration.</param>
    /// <param name="ignoreApplyOnce">Flag to apply onece.</param>
    private void ActivateEffects(GlobalPlayer player, List<EffectValue> effectsList, int duration, bool ignoreApplyOnce = false)
    {
        foreach (EffectValue effect in effectsList)
        {
            if(ignoreApplyOnce && effect.Behaviour == EffectValue.EffBehaviour.applyOnce)
            {
                continue;
            }
            effect.AppyCreate(player, null, duration, null, null, FundingName, null, IconSprite, null, this);
            effect.ApplyStart(player, null, null, true);
        }
    }

    /// <summary>
    /// Deactivates the effects.
    /// </summary>
    /// <param name="player">The player.</param>
    /// <param name="effectsList">The effects list.</param>
    private void DeactivateEffects(GlobalPlayer player, List<EffectValue> effectsList)
    {
        foreach (EffectValue effect in effectsList)
        {
            effect.ApplyEnd(player, null);
        }
    }

    /// <summary>
    /// Called when player is removed.
    /// </summary>
    /// <param name="player">The player.</param>
    private void OnPlayerDestroyed(GlobalPlayer player)
    {
        if(player != null)
        {
            Funder funder = GetFunder(player);
            if (funder != null)
            {
                FundersDictionary.Remove(player);
                FundersList.Remove(funder);
                WinnersList.Remove(funder);
            }
        }
    }

    /// <summary>
    /// Compares funding.
    /// </summary>
    /// <param name="funder">The current funder.</param>
    /// <param name="nextFunder">The next funder.</param>
    /// <returns>The comparison result.</returns>
    private int CompareFunding(Funder funder, Funder nextFunder)
    {
        int result = nextFunder.TimesFunded.CompareTo(funder.TimesFunded);

        if (!DisableExAequo)
        {
            return result;
        }

        GlobalPlayer player1 = funder.Player;
        GlobalPlayer player2 = nextFunder.Player;
        if (result == 0)
        {
            if (player1.IsHumanPlayer)
            {
                return -1;
            }
            if (player2.IsHumanPlayer)
            {
                return 1;
            }
            return player2.Economy.GDP.ParameterValue.CompareTo(player1.Economy.GDP.ParameterValue);
        }
        return result;
    }
    /// <summary>
    /// Get object data for serialization.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    /// <param name="context">Streaming context.</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue(UNIQUE_ID, UniqueId);
        info.AddValue(FUNDING_FINISHED, FundingFinished);
        info.AddValue(DAYS_TO_FINISH, DaysToFinish);
        info.AddValue(DAY_WHEN_STARTED, DayWhenStarted);
        info.AddValue(DAY_WHEN_CREATED, DayWhenCreated);
        SaveFundersList(info);
        SaveWinnersList(info);
    }

    /// <summary>
    /// Loads the funders list.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    private void LoadFundersList(SerializationInfo info)
    {
        FundersList.Clear();
        FundersDictionary.Clear();
        CountriesProvider countriesProvider = GlobalManager.Instance.Countries;

        GlobalFunds = 0;
        int fundersCount = info.GetInt32(FUNDERS_COUNT);
        for (int i = 0; i < fundersCount; i++)
        {
            Funder funder = new Funder();
            funder.SerializationPrefix = FUNDER_LIST;
            funder.DeserializeMe(i, info);
            funder.Funding = this;
            funder.Player = countriesProvider.GetPlayerFromId(funder.PlayerId);
            GlobalFunds += funder.TimesFunded;
            if(funder.Player != null)
            {
                FundersList.Add(funder);
                FundersDictionary.Add(funder.Player, funder);
            }
        }
    }

    /// <summary>
    /// Saves the funders list.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    private void SaveFundersList(SerializationInfo info)
    {
        int fundersCount = FundersList.Count;
        info.AddValue(FUNDERS_COUNT, fundersCount);
        Funder funder;
        for (int i = 0; i < fundersCount; i++)
        {
            funder = FundersList[i];
            funder.SerializationPrefix = FUNDER_LIST;
            funder.SerializeMe(i, info);
        }
    }
    /// <summary>
    /// Saves the winners list.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    private void SaveWinnersList(SerializationInfo info)
    {
        int winnersCount = WinnersList.Count;
        info.AddValue(WINNERS_COUNT, winnersCount);
        for (int i = 0; i < winnersCount; i++)
        {
            Funder funder = WinnersList[i];
            info.AddValue(string.Format(FUNDING_WINNER, i.ToString()), funder.Player.ID);
        }
    }

    /// <summary>
    /// Loads the winners list.
    /// </summary>
    /// <param name="info">Serialization info.</param>
    private void LoadWinnersList(SerializationInfo info)
    {
        WinnersList.Clear();
        int winnersCount = info.GetInt32(WINNERS_COUNT);
        int rewardsCount = RewardEffects.Count;
        int daysFromStart = GlobalManager.Instance.timer.GetCurentTime() - DayWhenStarted;
        int durationLeft = EffectsDuration - daysFromStart;
        bool appyEffects = durationLeft > 0;
        for (int i = 0; i < winnersCount; i++)
        {
            int winnerId = info.GetInt32(string.Format(FUNDING_WINNER, i.ToString()));
            Funder funder = FundersList.Find((tmpFunder) => {
                return tmpFunder.Player.ID == winnerId;
            });
            if(funder != null)
            {
                int rewardIndex = funder.FinalPosition - 1;
                if (rewardIndex >= 0 && rewardIndex < rewardsCount)
                {
                    funder.Rewards = RewardEffects[rewardIndex];
                    WinnersList.Add(funder);
                    if (appyEffects)
                    {
                        ActivateEffects(funder.Player, funder.Rewards.EffectsList, durationLeft, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Data class for effects list.
    /// </summary>
    [Serializable]
    public class FundingRewards
    {
        /// <summary>
        /// The effects list.
        /// </summary>
        [SerializeField]
        private List<EffectValue> effectsList = new List<EffectValue>();

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public FundingRewards()
        {

        }
        /// <summary>
        /// Gets or sets the effects list.
        /// </summary>
        public List<EffectValue> EffectsList
        {
            get
            {
                return effectsList;
            }
            set
            {
                effectsList = value;
            }
        }
        /// <summary>
        /// Flag the element exists in editor.
        /// </summary>
        public bool ShowInEditor
        {
            get;
            set;
        }
    }
}
