using System;

/// <summary>
/// province score price class
/// </summary>
[System.Serializable]
public class ProvinceScorePrice
{
  /// <summary>
  /// the maximum scor a price can have
  /// </summary>
  [UnityEngine.SerializeField]
  private int maximumProvinceScore = 100;

	/// <summary>
	/// the score it can get for number of provinces a player has 
	/// </summary>
	[UnityEngine.SerializeField] 
  private int maxPriceBasedOnProvinceNumber = 20;

	/// <summary>
	/// the score it can get based on gdp share provided 
	/// </summary>
	[UnityEngine.SerializeField] 
  private int maxPriceBasedOnGdpShare = 20;

	/// <summary>
	/// the score it can get baded on population share its provided 
	/// </summary>
	[UnityEngine.SerializeField] 
  private int maxPriceBasedOnPopulationShare = 20;

	/// <summary>
	/// the score if province not in country core 
	/// </summary>
	[UnityEngine.SerializeField] 
  private int provinceNotInCore = 10;

	/// <summary>
	/// score if the province has culture that is not in the country's acceptable culture list
	/// </summary>
	[UnityEngine.SerializeField] 
  private int cultureIsForeign = 5;

	/// <summary>
	/// score if the province as civilization level foreign 
	/// </summary>
	[UnityEngine.SerializeField] 
  private int civilizationIsForeign = 5;

	/// <summary>
	/// score if province is in another player's core 
	/// </summary>
	[UnityEngine.SerializeField] 
  private int otherPlayersCore = 5;

	/// <summary>
	/// score if province is also the player's capital province 
	/// </summary>
	[UnityEngine.SerializeField] 
  private int provinceIsCapital = 70;

	/// <summary>
	/// score if province has only land neighbors that are controlled by the same player as this one  
	/// </summary>
	[UnityEngine.SerializeField] 
  private int provinceIsInternal = 5;

    public int MaximumProvinceScore { get{return maximumProvinceScore;} }

    public int MaxPriceBasedOnProvinceNumber { get{ return maxPriceBasedOnProvinceNumber;} }
  
    public int MaxPriceBasedOnGdpShare { get{ return maxPriceBasedOnGdpShare;} }
  
    public int MaxPriceBasedOnPopulationShare { get{ return maxPriceBasedOnPopulationShare;} }
 
    public int ProvinceNotInCore { get{ return provinceNotInCore; }}

    public int CultureIsForeign { get{ return cultureIsForeign; }}
  
    public int CivilizationIsForeign { get{ return civilizationIsForeign; }}
  
    public int OtherPlayersCore { get{ return otherPlayersCore; }}
  
    public int ProvinceIsCapital { get{return provinceIsCapital; }}
  
    public int ProvinceIsInternal { get{return provinceIsInternal; }}

    /// <summary>
    /// calculate the score of the input province the other player
    /// </summary>
    public int CalculateScore(PlayerProvince province, GlobalPlayer otherPlayer)
    {
      var owner = province.Owner;
      if (owner == null)
        return 0;
      
      //acqu the base score for owning the provinces, gdp and population
      float singleProvinceScore = 1.0f / owner.Provinces.Count;
      int provinceFactor  = (int)(MaxPriceBasedOnProvinceNumber * singleProvinceScore);

      float owningGdpRatio = (province.GDP / (int)owner.Economy.GDP);
      int gdpFactor = (int)(MaxPriceBasedOnGdpShare * owningGdpRatio);

      float owningPopulationRatio = (province.Population / (int)owner.Population);
      int populationFactor = (int)(MaxPriceBasedOnPopulationShare * owningPopulationRatio);

      //initial score base
      int score = provinceFactor + gdpFactor + populationFactor;

      //calculte some operations score
      score += this.ScoreForForeignCulture(otherPlayer, province);
      score += this.ScoreForNotInCore(otherPlayer, province);
      score += this.ScoreForForeignCivilization(otherPlayer, province);
      score += this.ScoreForOtherPlayersCore(otherPlayer, province);
      score += this.ScoreForCapitalProvince(owner, province);
      score += this.ScoreForInternalProvince(owner, province);

      return UnityEngine.Mathf.Min(this.MaximumProvinceScore, score);
    }

    /// <summary>
    /// return the province value it the owner has a foreign culture in this province
    /// </summary>
    private int ScoreForForeignCulture(GlobalPlayer owner, PlayerProvince province)
    {
      if (owner.Country.CultureInCountry(province.Prov.CurrentCulture) == false)
        return this.CultureIsForeign;
      return 0;
    }

    private int ScoreForNotInCore(GlobalPlayer owner, PlayerProvince province)
    {
      if(owner.Country.ProvinceInCountryCore(province.Prov.id) == false)
        return this.ProvinceNotInCore;
      return 0;
    }
  
    private int ScoreForForeignCivilization(GlobalPlayer owner, PlayerProvince province)
    {
      if (owner.Country.CivilizationInCountry(province.Prov.CurrentCivilization) == false)
        return this.CivilizationIsForeign;
      return 0;
    }

    private int ScoreForOtherPlayersCore(GlobalPlayer other, PlayerProvince province)
    {
      if (other.Country.ProvinceInCountryCore(province.Prov.id) == true)
        return this.OtherPlayersCore;
      return 0;
    }

    private int ScoreForCapitalProvince(GlobalPlayer owner, PlayerProvince province)
    {
      if (owner.CapialProvince == province.InstanceOnMap)
        return this.ProvinceIsCapital;
      return 0;
    }

    private int ScoreForInternalProvince(GlobalPlayer owner, PlayerProvince province)
    {
      if (province == null || province.InstanceOnMap == null || province.InstanceOnMap.LandNeigbors == null)
        return 0;
      var neigbors = province.InstanceOnMap.LandNeigbors;
      foreach (var neigbor in neigbors)
      {
        //if not player controlled or contolled by a different player then return 0
        if (neigbor == null || neigbor.PlayerProv == null || neigbor.PlayerProv.Owner == null || neigbor.PlayerProv.Owner != owner)
          return 0;
      }
      return this.ProvinceIsInternal;
    }
}

/// <summary>
/// score rank rewards class
/// </summary>
[System.Serializable]
public class ScoreRankRewards
{
  [UnityEngine.SerializeField] private System.Collections.Generic.List<EffectValue> rewardsList = new System.Collections.Generic.List<EffectValue>();

  /// <summary>
  /// return the rank this reward is on
  /// </summary>
  public int Rank { get; private set;}
 /// <summary>
  /// return the player this reward is for
  /// </summary>
  public GlobalPlayer CurrentPlayer { get; private set;}

  public System.Collections.Generic.List<EffectValue> RewardsList { get{return rewardsList;} set{rewardsList = value;}}

  /// <summary>
  /// editor visibility flag
  /// </summary>
  public bool IsVisibleInEditor { get; set; }

  /// <summary>
  /// activate the rewords on the specified player
  /// </summary>
  public void ActivateOnPlayer(GlobalPlayer player, int rank, int duration, string name, UnityEngine.Sprite image, bool ignoreApplyOnce = false)
  {
    if (player == null) return;
    this.CurrentPlayer = player;
    this.Rank = rank;
    foreach (var reward in RewardsList)
    {
      if (ignoreApplyOnce && reward.Behaviour == EffectValue.EffBehaviour.applyOnce)
        continue;
      reward.AppyCreate(CurrentPlayer, null, duration, null, null, name, null, image, null, null, string.Empty, 0);
      reward.ApplyStart(CurrentPlayer, null, null, true);
    }
  }

  /// <summary>
  /// deactivate the rewards if any
  /// </summary>
  public void Deactivate()
  {
    if (this.CurrentPlayer == null)
    {
      foreach (var reward in this.RewardsList)
        reward.ClearRunningEffectValue();
      return;
    }


    foreach (var reward in this.RewardsList)
    {
      if (reward.Behaviour != EffectValue.EffBehaviour.applyOnce)
        reward.ApplyEnd(this.CurrentPlayer, null);
    }
    this.CurrentPlayer = null;
    this.Rank = -1;
  }
}

/// <summary>
/// this is the globalizaded score ranking structure
/// </summary>
[System.Serializable]
public class ScoreRanking
{
  [UnityEngine.SerializeField] string titleKey;
  [UnityEngine.SerializeField] string descriptionKey;
  [UnityEngine.SerializeField] string descriptionRewardKey;
  [UnityEngine.SerializeField] UnityEngine.Sprite rankingIcon;

  [UnityEngine.SerializeField] string uniqueId = "New ranking";
  [UnityEngine.HideInInspector] [UnityEngine.SerializeField] private System.Collections.Generic.List<ScoreRankRewards> rewardsList = new System.Collections.Generic.List<ScoreRankRewards>();
  private System.Collections.Generic.Dictionary<GlobalPlayer, ScoreRankRewards> winnersDictionary = new System.Collections.Generic.Dictionary<GlobalPlayer, ScoreRankRewards>();

  public string TitleKey { get{return titleKey;} set{titleKey = value;}}
  public string DescriptionKey { get{return descriptionKey;} set{descriptionKey = value;}}
  public int RewardsCount { get { return rewardsList.Count; } }
  public string UniqueId { get{ return uniqueId; } set{ uniqueId = value; } }
  public UnityEngine.Sprite RankingIcon { get{ return rankingIcon; } set{ rankingIcon = value; } }
  public System.Collections.Generic.List<ScoreRankRewards> RewardsList { get{return rewardsList;} set{rewardsList = value;}}

  public System.Collections.Generic.Dictionary<GlobalPlayer, ScoreRankRewards> WinnersDictionary { get {return winnersDictionary; } set{winnersDictionary = value;} }

  /// <summary>
  /// the time this ranking lasts
  /// </summary>
  public int Duration { get; set; }
 /// <summary>
  /// editor visibility setting
  /// </summary>
  public bool IsVisibleInEditor { get; set; }
  /// <summary>
  /// editor visibility setting of the rewards list
  /// </summary>
  public bool IsRewardListVisibleInEditor { get; set; }
/// <summary>
  /// return the ranking title using the specified language
  /// </summary>
  public string Title { get; private set; }
/// <summary>
  /// return the ranking description using the specified language
  /// </summary>
  public string Description { get; private set; }

  /// <summary>
  /// return the rewards description using the specific language
  /// </summary>
  public string DescriptionReward { get; private set; }
  
  /// <summary>
  /// load the texts acording the current used language
  /// </summary>
  public void Load()
  {
    var languageManager = LanguageManager.Instance;
    this.Title = languageManager.GetValue(this.titleKey);
    this.Description = languageManager.GetValue(this.descriptionKey);
    this.DescriptionReward = languageManager.GetValue(this.descriptionRewardKey);

    foreach (var reward in this.RewardsList)
    {
      reward.RewardsList.Sort(EffectValue.EffectValueCompare);
    }
  }

  public ScoreRankRewards GetReward(GlobalPlayer player)
  {
    ScoreRankRewards reward;
    this.winnersDictionary.TryGetValue(player, out reward);
    return reward;
  }

  /// <summary>
  /// refresh the score rank for the players
  /// </summary>
  public void RefreshPlayersRanking()
  {
    GlobalManager.Instance.Countries.SimpleSortScoreRank();
  }

  /// <summary>
  /// return the list with the players sorted by score
  /// </summary>
  public System.Collections.Generic.List<GlobalPlayer> GetPlayersRanking()
  {
    return GlobalManager.Instance.Countries.PlayersByScore;
  }

  /// <summary>
  /// activte the rewards on the top players
  /// </summary>
  public void ActivateRewards(int duration) 
  {
    var plx = this.GetPlayersRanking();

    this.Duration = duration;
    
    this.winnersDictionary.Clear();
    for (int i = 0; i < rewardsList.Count && i < plx.Count; i++)
    {
      var player = plx[i];
      this.ActivateRewardOnPlayer(player, duration, i);
    }
  }
  public void ActivateRewardOnPlayer(GlobalPlayer player, int duration , int rank, bool ignoreApplyOnce = false)
  {
    if (rank < this.rewardsList.Count && player != null)
    {
      var reward = this.RewardsList[rank];
      reward.ActivateOnPlayer(player, rank, duration, Title, RankingIcon, ignoreApplyOnce);
      this.winnersDictionary.Add(player, reward);
      var achievementManager = AchievementsManager.Instance;
      if (player.IsHumanPlayer && achievementManager != null)
      {
        achievementManager.CheckAchievement(achievementManager.ScoreRankingRewardAchievement);
      }
    }
  }

  public void DeactivateRewards()
  {
    foreach (var reward in this.winnersDictionary.Values)
    {
      reward.Deactivate();
    }
    this.winnersDictionary.Clear();
  }
}
