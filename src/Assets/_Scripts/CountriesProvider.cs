using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Runtime.Serialization;
using UnityEngine;


using TimerLoopType = TimerLoop.Type;

[Serializable]
public class CountriesProvider : iSaver, ITick, ISerializable
{
	[NonSerialized]
	private Dictionary<string, Country> countries = new Dictionary<string, Country>();
	[NonSerialized]
	private List<GlobalPlayer> gplayers = new List<GlobalPlayer>();
	private List<GlobalPlayer> temoraryPlayers = new List<GlobalPlayer>();
	public Dictionary<string, Country> Countries { get { return countries; } }
	public List<GlobalPlayer> Gplayers { get { return gplayers; } }
	public List<GlobalPlayer> TemoraryPlayers { get { return temoraryPlayers; } }

	private int countryIdMagicNr;
	private int temporaryCountryIdMagicNr;

	[SerializeField]
	private float scoreTimelineMultiplierDebug;
	public float ScoreTimelineMultiplier { get { return scoreTimelineMultiplierDebug; } set { scoreTimelineMultiplierDebug = value; } }

	[NonSerialized]
	private List<GiveProvinceOperation> saveGiveProvinceOperations = new List<GiveProvinceOperation>();
	public List<GiveProvinceOperation> SavedGiveProvinceOperations { get { return saveGiveProvinceOperations; } }

	[field: NonSerialized]
	public event Action<GlobalPlayer> OnNewPlayerCreated;
	[field: NonSerialized]
	public event Action<GlobalPlayer> OnPlayerRemoved;
	[field: NonSerialized]
	public event Action<PlayerProvince> OnNewProvinceUnlocked;
	public event Action OnScoreListRecalculate;

	public bool RecalculateScoreRank { get; set; }
	public bool ScoreCalculationDone { get; private set; }
	public float EndgameTime { get; private set; }
	// To erase the normal behavior.
	private bool DisableScoreRank { get; set; }

	[NonSerialized]
	private List<GlobalPlayer> playersByScore;
	public List<GlobalPlayer> PlayersByScore
	{
		get { return playersByScore; }
		private set { playersByScore = value; }
	}

	[NonSerialized]
	private List<GlobalPlayerDefinition> deserializedPlayerDefinitions = new List<GlobalPlayerDefinition>();
	public List<GlobalPlayerDefinition> DeserializedPlayerDefinitions
	{
		get { return deserializedPlayerDefinitions; }
		private set { deserializedPlayerDefinitions = value; }
	}
	[NonSerialized]
	private List<GlobalPlayerDefinition> deserializedTempPlayerDefinitions = new List<GlobalPlayerDefinition>();
	public List<GlobalPlayerDefinition> DeserializedTempPlayerDefinitions
	{
		get { return deserializedTempPlayerDefinitions; }
		set { deserializedTempPlayerDefinitions = value; }
	}
	public int SerializedHummanPlayerID { get; private set; }
	public string SerializedCurrentScenarioID { get; private set; }

	private static TimerLoopType timerLoopType = TimerLoopType.DaylyCountryUpdate;

	public void NotifyOnNewProvinceUnlocked(PlayerProvince province)
	{
		if (OnNewProvinceUnlocked != null)
		{
			OnNewProvinceUnlocked(province);
		}
	}

	public CountriesProvider() : base()
	{
		if (GlobalManager.Instance == null)
			return;
		CreateCountries();
		EndgameTime = -1;

		foreach (StartingBlock sb in GlobalManager.Instance.Scenario.startingBlocks)
		{
			sb.CheckIfIsSetupCorect();
		}
	}

	#region Serialize

	private const string HUMAN_PLAYER = "HUMAN_PLAYER";
	private const string SCENARIO_ID = "SCENARIO_ID";
	private const string PLAYERS_COUNT = "PLAYERS_COUNT";
	private const string PLAYER_INFO = "PLAYER_INFO_{0}";
	private const string MAGIC_NUMBER = "MAGIC_NUMBER";

	private const string TEMP_PLAYERS_COUNT = "TEMP_PLAYERS_COUNT";
	private const string TEMP__PLAYER_INFO = "TEMP__PLAYER_INFO{0}";
	private const string TEMP_MAGIC_NUMBER = "TEMP_MAGIC_NUMBER";

	private const string GIVE_PROVINCE_OP_NR = "GIVE_PROVINCE_OP_NR";
	private const string GIVE_PROVINCE_OP = "GIVE_PROVINCE_OP{0}";

	private const string NORTH_BORDER_LEVEL = "NORTH_BORDER_LEVEL";

	public CountriesProvider(SerializationInfo info, StreamingContext context)
	{
		SerializedHummanPlayerID = info.GetInt32(HUMAN_PLAYER);
		SerializedCurrentScenarioID = info.GetString(SCENARIO_ID);
		countryIdMagicNr = info.GetInt32(MAGIC_NUMBER);
		int playersCount = info.GetInt32(PLAYERS_COUNT);
		DeserializedPlayerDefinitions.Clear();
		for (int i = 0; i < playersCount; i++)
		{
			GlobalPlayerDefinition def = (GlobalPlayerDefinition)info.GetValue(string.Format(PLAYER_INFO, i.ToString()), typeof(GlobalPlayerDefinition));
			DeserializedPlayerDefinitions.Add(def);
		}

		temporaryCountryIdMagicNr = info.GetInt32(TEMP_MAGIC_NUMBER);
		int tempPlayersCount = info.GetInt32(TEMP_PLAYERS_COUNT);
		DeserializedTempPlayerDefinitions.Clear();
		for (int i = 0; i < tempPlayersCount; i++)
		{
			GlobalPlayerDefinition def = (GlobalPlayerDefinition)info.GetValue(string.Format(TEMP__PLAYER_INFO, i.ToString()), typeof(GlobalPlayerDefinition));
			DeserializedTempPlayerDefinitions.Add(def);
		}

		int giveOperationsNr = info.GetInt32(GIVE_PROVINCE_OP_NR);
		for (int i = 0; i < giveOperationsNr; i++)
		{
			GiveProvinceOperation giveOperation = (GiveProvinceOperation)info.GetValue(string.Format(GIVE_PROVINCE_OP, i.ToString()), typeof(GiveProvinceOperation));
			SavedGiveProvinceOperations.Add(giveOperation);
		}

		NorthBorderLevelToUse = info.GetInt32(NORTH_BORDER_LEVEL);
	}

	public void StartNew()
	{
	}

	public void StartNewSpecial(bool loading)
	{
		countryIdMagicNr = 0;
		CreatePlayers(loading);
		GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);
		DisableScoreRank = true;
		RecalculateScoreRank = true;
		GlobalManager.Instance.economy.UpdateTopEconomyList(forceUpdate: true);
		GlobalManager.Instance.war.UpdateTopMilitaryList(clear: true);
	}

	public void Clear()
	{
		Timer timer = GlobalManager.Instance.timer;
		for (int i = 0; i < gplayers.Count; i++)
		{
			GlobalPlayer player = gplayers[i];
			if (player != null)
			{
				timer.ReleaseObjectToUpdate(player, timerLoopType);
				UnityEngine.Object.DestroyImmediate(player.gameObject);
			}
			gplayers[i] = null;
		}
		gplayers.Clear();
		Countries.Clear();
		countryIdMagicNr = 0;
	}

	public void ClearScenario()
	{
		Clear();
		CreateCountries();
		CreatePlayers(false);
		GlobalManager.Instance.economy.UpdateTopEconomyList(forceUpdate: true);
		RecalculateScoreRank = true;

		GlobalManager.Instance.economy.UpdateTopEconomyList(forceUpdate: true);
		GlobalManager.Instance.war.UpdateTopMilitaryList(clear: true);
	}

	public void UpdateNeighbours()
	{
		for (int i = 0; i < Gplayers.Count; i++)
		{
			GlobalPlayer player = Gplayers[i];
			player.UpdateNeighbours();
			List<War> wars = player.RunningWars;
			for (int j = 0; j < wars.Count; j++)
			{
				War war = wars[j];
				if (war == null)
					continue;
				if (war.AttackersLider == player || war.DefendersLider == player)
				{
					war.RecalculateLandInfo();
				}
			}
		}
	}

	private void CreateCountries()
	{
		foreach (Country c in GlobalManager.Instance.Scenario.countries)
		{
			{
				if (!Countries.ContainsKey(c.id))
				{
					c.CheckIfIsSetupCorect();
					c.Setup(GlobalManager.Instance.WorldData);
					Countries.Add(c.id, c);
				}
			}
		}
	}

	public void Tick()
	{
		CalculateTimelineScoreMultiplier();
		if (RecalculateScoreRank)
		{
			CalculateScoreRank();
			RecalculateScoreRank = false;
			DisableScoreRank = false;
		}
	}

	private void NotifyPlayerRemoved(GlobalPlayer player)
	{
		if (OnPlayerRemoved != null)
		{
			OnPlayerRemoved(player);
		}
	}

	private void NotifyNewPlayerCreated(GlobalPlayer player)
	{
		if (OnNewPlayerCreated != null)
		{
			OnNewPlayerCreated(player);
		}
	}

	private void CalculateEndDay()
	{
		var gm = GlobalManager.Instance;
		var scenario = gm.Scenario;
		var endgameSettings = scenario.GameEndSettings;
		var countryTaskManager = gm.tasks.AdditionalTasksManager;

		if (countryTaskManager == null)
		{
			endgameSettings.CalculateEndTime();
			EndgameTime = endgameSettings.DayWhenEnd;
		}
		else
		{
			EndgameTime = countryTaskManager.TimeWhenEnd;
		}
	}

	private void CreatePlayers(bool loading)
	{
		CalculateTimelineScoreMultiplier();

		GlobalManager global = GlobalManager.Instance;
		Scenario scenario = global.Scenario;
		List<Country> countries = scenario.countries;

		string firstPlayerMainCountryId;
		List<string> playerCountries = scenario.GetCurrentCountriesList();
		if (playerCountries.Count > 0)
		{
			firstPlayerMainCountryId = playerCountries[0];
		}
		else
		{
			firstPlayerMainCountryId = countries[0].id;
		}
		ResetPlayersByScore();
		for (int i = 0; i < countries.Count; i++)
		{
			Country country = countries[i];
			GlobalPlayer newPlayer = GameObject.Instantiate(GlobalManager.Instance.gPlayerPrefab);
			if (country.id == firstPlayerMainCountryId)
			{
				GlobalManager.Instance.SetMainPlayer(newPlayer);
			}
			newPlayer.Country = country;
			country.Owner = newPlayer;
			newPlayer.ID = countryIdMagicNr;
			gplayers.Add(newPlayer);
			PlayersByScore.Add(newPlayer);
			countryIdMagicNr++;

			newPlayer.name = "Player_" + country.interialName;
			if (country.overwritePointsSettings)
			{
				newPlayer.Economy.Money.SetStartValue(country.startingMoney);
				newPlayer.ActionPoints.SetStartValue(country.startingActionPoints);
			}
			else
			{
				newPlayer.Economy.Money.SetStartValue(scenario.startingMoney);
				newPlayer.ActionPoints.SetStartValue(scenario.startingActionPoints);
			}
			newPlayer.Economy.Unemployment.ParameterValue = country.unemployedRate;
			newPlayer.Economy.SetIndustryLevel(country.startingIndustryProfile, true);
			newPlayer.Economy.TaxRate.SetStartValue(country.taxingRate);
			newPlayer.Economy.Debt.SetStartValue(country.startingDebt);
			newPlayer.Economy.Unemployment.SetStartValue(country.unemployedRate);
			newPlayer.EconomyControl.SetStartValue(country.economyControl);
			newPlayer.Control.SetStartValue(country.control);
			newPlayer.Militarism.SetStartValue(country.militarism);
#if UNITY_EDITOR
			country.ValidateCoreProvinces();
#endif
			newPlayer.StartNew();
		}

		for (int i = 0; i < Gplayers.Count; i++)
		{
			GlobalPlayer player = Gplayers[i];
			player.OnStart(true);
		}
		UpdateNeighbours();
		global.economy.GetWorldEconomySimulationState();
		for (int i = 0; i < Gplayers.Count; i++)
		{
			GlobalPlayer player = Gplayers[i];
			player.OnStartLate();
			if (!loading)
			{
				player.ImplementDefaultProjects();
			}
			player.InitializeNuclearPotential();
			player.Economy.NaturalResources.UpdateResources();
			player.Economy.CalculateGrow();
		}

		for (int i = 0; i < Gplayers.Count; i++)
		{
			GlobalPlayer player = Gplayers[i];
			player.Country.UpdateCoreProvincesInfo();
		}

		global.WorldData.FillEmptyProvinces();
	}

	public void CalculateTimelineScoreMultiplier()
	{
		GlobalManager global = GlobalManager.Instance;
		if (EndgameTime <= 0)
		{
			CalculateEndDay();
		}

		if (EndgameTime != 0)
		{
			int currentTime = global.timer.GetCurentTime();
			float currentTime01 = currentTime / EndgameTime;
			ScoreTimelineMultiplier = global.Scenario.ScoreTimelineMultiplier.Evaluate(currentTime01);
		}
		else
		{
			ScoreTimelineMultiplier = 1f;
		}
	}

	#region Loading / Saving

	public void SaveState(System.IO.BinaryWriter bw)
	{
		bw.Write(countryIdMagicNr);
		bw.Write(GlobalManager.Instance.Player.ID);
		bw.Write(gplayers.Count);
		foreach (GlobalPlayer player in gplayers)
		{
			bw.Write(player.ID);
			bw.Write(player.Country.id);
			player.SaveState(bw);
		}
	}

	public void LoadState(System.IO.BinaryReader br)
	{
		countryIdMagicNr = br.ReadInt32();
		int humanID = br.ReadInt32();
		ResetPlayersByScore();
		int playersCount = br.ReadInt32();
		for (int j = 0; j < playersCount; j++)
		{
			GlobalPlayer player = GameObject.Instantiate(GlobalManager.Instance.gPlayerPrefab);
			player.ID = br.ReadInt32();
			if (player.ID == humanID)
			{
				GlobalManager.Instance.SetMainPlayer(player);
			}
			string cId = br.ReadString();
			Country country = GlobalManager.Instance.Countries.GetCountry(cId);
			player.Country = country;
			player.LoadState(br);
			gplayers.Add(player);
			PlayersByScore.Add(player);
		}
		foreach (GlobalPlayer player in gplayers)
		{
			player.OnStart(true);
		}
		foreach (GlobalPlayer player in gplayers)
		{
			player.OnStartLate();
		}
	}
	#endregion

	#endregion

	public GlobalPlayer CreateNewCountry(PlayerProvince province, GlobalPlayer oldOwner, GlobalPlayer liberator, Country defaultSettings, bool modifyWarmonger,
		bool setRelationToLiberator, bool setRelationToOldOwner, bool addCoreToOldOwner)
	{
		if (province == null || oldOwner == null)
		{
			return null;
		}

		GlobalPlayer originalOwner = oldOwner;
		int newCountryNamePrefix = -1;
		string newCountryName = GetNewCountryName(province.Prov.id, localize: false, prefixId: -1, prefixIdOut: out newCountryNamePrefix);
		GlobalPlayer newPlayerCountry = AddNewGlobalPlayer(province.Prov.id, province.Prov.id, newCountryNamePrefix);

		if (originalOwner != null)
		{
			originalOwner.GiveProvinceToOtherPlayer(newPlayerCountry, province, true, forceToGiveAll: false, checkAchievement: false, addGiveProvinceOperation: true);
		}

		newPlayerCountry.CapialProvince = province.InstanceOnMap;

		if (defaultSettings == null)
		{
			newPlayerCountry.SetupNewPlayer(liberator);
		}
		else
		{
			newPlayerCountry.SetupNewPlayer(defaultSettings);
		}
		newPlayerCountry.Country.Setup(province, liberator, GetNewCountryName(province.Prov.id, localize: true, prefixId: newCountryNamePrefix, prefixIdOut: out newCountryNamePrefix));
		if (modifyWarmonger)
		{
			liberator.BadBoy.ParameterValue += GlobalManager.Instance.relations.WarmongerForProvinceLiberation;
		}

		if (addCoreToOldOwner && originalOwner != null)
			originalOwner.Country.AddCoreProvince(province, originalOwner);

		RelationManager rManager = GlobalManager.Instance.relations;
		if (setRelationToLiberator)
		{
			RelationMod rm = rManager.GetRelationClass(liberator.ID, newPlayerCountry.ID);
			rm.ToCountryLiberator = rManager.toCountryWhoLiberate;
			rManager.UpdateRelatioBetweenCountries(rm, newPlayerCountry, liberator, false);
			liberator.Country.RemoveCoreFromProvince(province, newPlayerCountry);
		}

		if (setRelationToOldOwner && originalOwner != null)
		{
			RelationMod rm = rManager.GetRelationClass(originalOwner.ID, newPlayerCountry.ID);
			rm.ToLiberatedCountryOldOwner = rManager.toCountryFromWitchWasLiberated;
			rManager.UpdateRelatioBetweenCountries(rm, newPlayerCountry, originalOwner, false);
			newPlayerCountry.PlayerOldOwner = originalOwner;
		}

		rManager.UpdateRelationsAfterChangeCulture(newPlayerCountry);

		newPlayerCountry.PlayerLiberator = liberator;
		newPlayerCountry.StartNew();
		newPlayerCountry.OnStart(false);
		newPlayerCountry.OnStartLate();
		UpdateNeighbours();
		GlobalManager global = GlobalManager.Instance;
		global.WorldData.MapContextView.DrawContext();
		global.CurrentEnvironment.OnNewPlayer(newPlayerCountry);
		rManager.UpdateRelationsAfterChangeCoreProvince(oldOwner);
		rManager.UpdateRelationsAfterChangeCoreProvince(newPlayerCountry);
		NotifyNewPlayerCreated(newPlayerCountry);

		return newPlayerCountry;
	}

	#region CreateNewCountries
	public string GetNewCountryName(string provSourceId, bool localize, int prefixId, out int prefixIdOut)
	{
		bool hasOldCountryBelowOrigin = GlobalManager.Instance.Scenario.GetCountry(provSourceId) != null;
		Province sourceProv = GlobalManager.Instance.WorldData.GetProvince(provSourceId);
		string newName = null;
		int newProvPrefix = 0;
		prefixIdOut = -1;
		if (hasOldCountryBelowOrigin)
		{
			if (prefixId < 0)
			{
				newProvPrefix = UnityEngine.Random.Range(0, GlobalManager.Instance.Data.newCoutryPrefixesKeys.Count);
				prefixIdOut = newProvPrefix;
			}
			else
			{
				newProvPrefix = prefixId;
			}
			string prefix = GlobalManager.Instance.Data.GetCountryNamePrefixAt(newProvPrefix, localize);
			if (localize && sourceProv != null)
			{
				newName = prefix + sourceProv.interialName;
			}
			else
			{
				newName = prefix + provSourceId;
			}
		}
		else
		{
			if (localize && sourceProv != null)
			{
				newName = sourceProv.interialName;
			}
			else
			{
				newName = provSourceId;
			}
		}
		return newName;
	}

	/// <summary>
	/// Add player type native
	/// </summary>
	private GlobalPlayer AddNewGlobalPlayer(string sourceProvinceId, string countryName, int prefixId)
	{
		Country country = new Country();
		country.id = countryName;
		country.CountryType = Country.CountrySourceType.NewCreated;
		country.NewCountryPrefixIndex = prefixId;
		country.SourceProvinceId = sourceProvinceId;
		GlobalPlayer player = GameObject.Instantiate(GlobalManager.Instance.gPlayerPrefab);
		player.name = string.Format("Player_{0}", country.id);

		player.Country = country;

		player.ID = countryIdMagicNr;
		gplayers.Add(player);
		PlayersByScore.Add(player);

		countryIdMagicNr++;
		country.Owner = player;
		GlobalManager.Instance.relations.AddNewPlayer(player);
		return player;
	}
	#endregion

	public GlobalPlayer AddNewTemporaryGlobalPlayer(string countryName)
	{
		Country country = new Country();
		country.id = countryName;
		GlobalPlayer player = GameObject.Instantiate(GlobalManager.Instance.gPlayerPrefab);
		player.name = string.Format("{0}(temp)", country.id);

		player.Country = country;
		player.ID = temporaryCountryIdMagicNr;
		player.SetPreviousPoliticSystem(player.PoliticSystem);
		TemoraryPlayers.Add(player);

		temporaryCountryIdMagicNr++;
		return player;
	}

	public GlobalPlayer AddNewGlobalPlayerWithId(int newPlayerId, Country country)
	{
		GlobalPlayer player = GameObject.Instantiate(GlobalManager.Instance.gPlayerPrefab);
		player.name = string.Format("{0}", country.id);
		var player_country = new Country();
		player_country.LoadValues(source: country, owner: player);
		player.Country = player_country;
		player.ID = newPlayerId;
		gplayers.Add(player);
		PlayersByScore.Add(player);
		GlobalManager.Instance.relations.AddNewPlayer(player);
		return player;
	}

	public GlobalPlayer AddNewTemporaryGlobalPlayerWithId(int newTempPlayerId, string countryId)
	{
		Country country = new Country();
		country.id = countryId;
		GlobalPlayer player = GameObject.Instantiate(GlobalManager.Instance.gPlayerPrefab);
		player.name = string.Format("{0}(temp)", country.id);

		player.Country = country;
		player.ID = newTempPlayerId;
		TemoraryPlayers.Add(player);

		return player;
	}

	#region RemoveCountries
	public void RemoveGlobalPlayer(GlobalPlayer globalPlayer)
	{
		GlobalManager global = GlobalManager.Instance;
		if (gplayers.Contains(globalPlayer))
		{
			gplayers.Remove(globalPlayer);
			PlayersByScore.Remove(globalPlayer);
			NotifyPlayerRemoved(globalPlayer);
			globalPlayer.Programs.ReleaseManager();
			globalPlayer.NuclearPotential.DeactivateNuclearPotential = true;
			if (globalPlayer.Economy.StockExchange.IsStockExchangeOpen)
			{
				globalPlayer.Economy.StockExchange.CloseStockExchange(notifyListeners: true);
			}
			globalPlayer.Economy.StockExchange.RemoveFromAllStockExchange();
			global.resolutionsManager.OnPlayerDestroy(globalPlayer);
			global.blocks.LeavePlayerFromBlock(globalPlayer, globalPlayer.MemberOfBlock, false);
			globalPlayer.Die();
			UnityEngine.Object.DestroyObject(globalPlayer.gameObject);
			global.WorldData.MapContextView.DrawContext();

			//ゲームオーバー
			if (globalPlayer == global.Player)
			{
				var lang = LanguageManager.Instance;
				UnityUiRoot.Instance.PopupWindow.ShowOkPopup(AcceptGameEnd,
															 lang.GetValue("GAME_END_MESSAGE"),
															 lang.GetValue("GAME_END_DESCRIPTION"),
															 UiPopupSetupManager.PopupType.empty, true);
			}
		}
	}

	private void AcceptGameEnd()
	{
		LoadingManager.Instance.GoToMenuScene();
	}

	public void RemoveTemporaryGlobalPlayer(GlobalPlayer globalPlayer)
	{
		if (temoraryPlayers.Contains(globalPlayer))
		{
			temoraryPlayers.Remove(globalPlayer);
			PlayersByScore.Remove(globalPlayer);
			globalPlayer.Die();
			UnityEngine.Object.DestroyObject(globalPlayer.gameObject);
		}
	}
	#endregion

	#region Getters

	public PlayerProvince GetPlayerProvinceFromName(string internalName)
	{
		for (int i = 0; i < gplayers.Count; i++)
		{
			GlobalPlayer player = gplayers[i];
			PlayerProvince playerProvince = player.GetProvince(internalName);
			if (playerProvince != null)
			{
				return playerProvince;
			}
		}
		return null;
	}

	public Country GetCountry(string id)
	{
		Country country = null;
		Countries.TryGetValue(id, out country);
		return country;
	}

	/// <summary>
	/// Presumes that the countries have been deserialized. Checks if countries were translated and if they were, it updates the countriesProvider dictionary keys.
	/// </summary>
	public bool CountryIdHasChanged(string oldId, string newId)
	{
		Country country = GetCountry(oldId);
		if (country != null && GetCountry(newId) == null)
		{
			Countries.Remove(oldId);
			Countries.Add(newId, country);
			return true;
		}
		else
		{
			return false;
		}
	}

	public GlobalPlayer GetPlayerFromCountryId(string id)
	{
		for (int i = 0; i < gplayers.Count; i++)
		{
			GlobalPlayer player = gplayers[i];
			if (player.Country.id == id)
			{
				return player;
			}
		}
		return null;
	}

	public GlobalPlayer GetPlayerFromId(int id)
	{
		return gplayers.Find(gp => gp.ID == id);
	}

	public GlobalPlayer GetTemoraryPlayerFromId(int id)
	{
		return temoraryPlayers.Find(gp => gp.ID == id);
	}

	/// <summary>
	/// Returns the country who owns in design the province with this id. It's mostly related to the backup countries.
	/// </summary>
	public Country CountryFromProvinceId(string provinceId)
	{
		foreach(KeyValuePair<string, Country> country in Countries)
		{
			if (country.Value.ProvinceInCountry(provinceId))
			{
				return country.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns a province with this id from any of the countries that are currently in the game.
	/// </summary>
	public PlayerProvince GetPlayerProvinceById(string provinceID)
	{
		foreach (GlobalPlayer player in Gplayers)
		{
			PlayerProvince province = player.Provinces.Find(currentProvince => currentProvince.Prov.id == provinceID);
			if (province != null)
			{
				return province;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the country who owns the province with this id.
	/// </summary>
	public GlobalPlayer GetPlayerProvinceId(string id)
	{
		for (int i = 0; i < gplayers.Count; i++)
		{
			GlobalPlayer player = gplayers[i];
			if (player.Provinces.Find((prov) => prov.Prov.id == id) != null)
			{
				return player;
			}
		}
		return null;
	}
	#endregion

	#region Score

	/// <summary>
	/// Recalculates the score rank much more simple way then CalculateScoreRank.
	/// </summary>
	public void SimpleSortScoreRank()
	{
		PlayersByScore.Sort(SortPlayersByScore);

		for (int i = 0; i < PlayersByScore.Count; i++)
		{
			GlobalPlayer player = PlayersByScore[i];
			player.CurrentScoreRank = i + 1;
		}
	}

	public void CalculateScoreRank()
	{
		PlayersByScore.Sort(SortPlayersByScore);
		List<NationalProjectsList.ScoreRankSlots> scoreForRank = GlobalManager.Instance.Scenario.projectsAsset.NationalProjects.ScoreForRank;
		bool hasRankLimits = scoreForRank.Count > 0;
		for (int i = 0; i < PlayersByScore.Count; i++)
		{
			GlobalPlayer player = PlayersByScore[i];
			int rank = i + 1;
			player.CurrentScoreRank = rank;
			int newRankSlots = 0;
			for (int j = 0; j < scoreForRank.Count; j++)
			{
				NationalProjectsList.ScoreRankSlots slots = scoreForRank[j];
				if (rank <= slots.ScoreRankHigherOrEqual)
				{
					newRankSlots = slots.AdditionalSlots;
					break;
				}
			}
			player.Programs.SetProjectImplementationSlotsForScore(newRankSlots);
		}

		if (OnScoreListRecalculate != null)
		{
			OnScoreListRecalculate();
		}
		if (DisableScoreRank == false)
		{
			ScoreCalculationDone = true;
		}
		else
		{
			ScoreCalculationDone = false;
		}
	}

	private void ResetPlayersByScore()
	{
		if (PlayersByScore == null)
		{
			PlayersByScore = new List<GlobalPlayer>();
		}
		else
		{
			PlayersByScore.Clear();
		}
	}

	private int SortPlayersByScore(GlobalPlayer currentPlayer, GlobalPlayer nextPlayer)
	{
		int currentP = currentPlayer.ScorePoints;
		int nextP = nextPlayer.ScorePoints;

		int order = nextP.CompareTo(currentP);
		if (order == 0)
		{
			order = nextPlayer.Economy.GDP.ParameterValue.CompareTo(currentPlayer.Economy.GDP.ParameterValue);
			if (order == 0)
			{
				order = nextPlayer.IsHumanPlayer.CompareTo(currentPlayer.IsHumanPlayer);
			}
		}

		return order;
	}
	#endregion

	#region CustomLoad
	private List<GlobalPlayerDefinition> PlayerDefinitionsList { get; set; }
	public int NorthBorderLevelToUse { get; private set; }

	#region Provinces operations
	[System.Serializable]
	public class GiveProvinceOperation : ISerializable
	{
		private int playerWhoGiveProvince;
		public int PlayerWhoGiveProvince { get { return playerWhoGiveProvince; } }

		private int playerWhoTakeProvince;
		public int PlayerWhoTakeProvince { get { return playerWhoTakeProvince; } }

		private string provinceId;
		public string ProvinceId { get { return provinceId; } }

		public GiveProvinceOperation(int playerWhoGive, int playerWhoTake, string provId)
		{
			this.playerWhoGiveProvince = playerWhoGive;
			this.playerWhoTakeProvince = playerWhoTake;
			this.provinceId = provId;
		}

		public GiveProvinceOperation(GiveProvinceOperation source)
		{
			this.playerWhoGiveProvince = source.playerWhoGiveProvince;
			this.playerWhoTakeProvince = source.playerWhoTakeProvince;
			this.provinceId = source.provinceId;
		}

		#region Serialize
		private const string PLAYER_WHO_GIVE_ID = "PLAYER_WHO_GIVE_ID";
		private const string PLAYER_WHO_TAKE_ID = "PLAYER_WHO_TAKE_ID";
		private const string PROVINCE_ID = "PROVINCE_ID";

		public GiveProvinceOperation(SerializationInfo info, StreamingContext context)
		{
			playerWhoGiveProvince = info.GetInt32(PLAYER_WHO_GIVE_ID);
			playerWhoTakeProvince = info.GetInt32(PLAYER_WHO_TAKE_ID);
			provinceId = info.GetString(PROVINCE_ID);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(PLAYER_WHO_GIVE_ID, playerWhoGiveProvince);
			info.AddValue(PLAYER_WHO_TAKE_ID, playerWhoTakeProvince);
			info.AddValue(PROVINCE_ID, provinceId);
		}

		#endregion

		public bool Equal(GiveProvinceOperation other)
		{
			return playerWhoGiveProvince == other.playerWhoGiveProvince && provinceId == other.provinceId;
		}

		/// <summary>
		/// For temporary player should exec before the tempo player remove operation. 
		/// Because this operations redirect the province to another player.
		/// </summary>
		public void Load(CountriesProvider provider)
		{
			GlobalPlayer source = provider.GetPlayerFromId(playerWhoGiveProvince);
			GlobalPlayer target = provider.GetPlayerFromId(playerWhoTakeProvince);
			if (source != null && target != null)
			{
				PlayerProvince source_temp_prov = source.GetProvince(provinceId);
				if (source_temp_prov == null)
				{
					return;
				}

				source_temp_prov.Owner = source;
				source.GiveProvinceToOtherPlayer(target, source_temp_prov, true, forceToGiveAll: false, checkAchievement: false, addGiveProvinceOperation: false);
			}
			else if (source != null)
			{
				Province prov = GlobalManager.Instance.WorldData.GetProvince(provinceId);
				if (prov == null)
				{
					return;
				}
				source.AddUnownedProvince(prov, true);
			}
			else if (target != null)
			{
				Province prov_ = GlobalManager.Instance.WorldData.GetProvince(provinceId);
				if (prov_ == null)
				{
					return;
				}
				prov_.ProvinceContainer.Owner = null;
				target.AddUnownedProvince(prov_, true);
			}
		}
	}
	#endregion

	public void AddGiveProvinceOperation(GiveProvinceOperation giveOperation)
	{
		if (!SavedGiveProvinceOperations.Contains(giveOperation))
		{
			SavedGiveProvinceOperations.Add(giveOperation);
		}
	}

	public void LoadValues(CountriesProvider source)
	{
		GlobalManager.Instance.economy.GetWorldEconomySimulationState();
		countryIdMagicNr = source.countryIdMagicNr;
		temporaryCountryIdMagicNr = source.temporaryCountryIdMagicNr;

		SerializedHummanPlayerID = source.SerializedHummanPlayerID;
		SerializedCurrentScenarioID = source.SerializedCurrentScenarioID;
		List<GlobalPlayer> generatedPlayers = new List<GlobalPlayer>();
		PlayerDefinitionsList = source.DeserializedPlayerDefinitions;
		foreach (GlobalPlayerDefinition def in PlayerDefinitionsList)
		{
			GlobalPlayer player = GetPlayerFromId(def.ID);
			if (player == null)
			{
				GlobalPlayer newPlayer = AddNewGlobalPlayerWithId(def.ID, def.PlayerCountry);
				generatedPlayers.Add(newPlayer);
				if (def.ID == source.SerializedHummanPlayerID)
				{
					GlobalManager.Instance.SetMainPlayer(newPlayer);
				}
			}
			else
			{
				if (player.ID == source.SerializedHummanPlayerID)
				{
					GlobalManager.Instance.SetMainPlayer(player);
				}
			}
		}
		List<GlobalPlayerDefinition> tempPlayerDefinitionList = source.DeserializedTempPlayerDefinitions;
		foreach (GlobalPlayerDefinition def in tempPlayerDefinitionList)
		{
			GlobalPlayer player = GetTemoraryPlayerFromId(def.ID);
			if (player != null)
			{
				player.LoadValuesFromDefinition(def);
			}
			else
			{
				Country country = def.PlayerCountry;
				GlobalPlayer newTempPlayer = AddNewTemporaryGlobalPlayerWithId(def.ID, country.id);
				newTempPlayer.LoadValuesFromDefinition(def);
			}
		}
		tempPlayerDefinitionList.Clear();

		foreach (GlobalPlayer player in Gplayers)
		{
			player.LoadValuesNextPass();
		}

		foreach (GlobalPlayer player in generatedPlayers)
		{
			player.Country.LoadFlag(null);
		}

		foreach (GlobalPlayer player in generatedPlayers)
		{
			player.InitializeNuclearPotential();
			player.GenerateNewAI(player.PlayerLiberator);
			player.StartNew();
			player.OnStart(true);
			player.OnStartLate();
			GlobalManager.Instance.CurrentEnvironment.OnNewPlayer(player);
		}

		foreach (GiveProvinceOperation give in source.SavedGiveProvinceOperations)
		{
			GiveProvinceOperation newGive = new GiveProvinceOperation(give);
			SavedGiveProvinceOperations.Add(newGive);
			newGive.Load(this);
		}

		for (int j = Gplayers.Count - 1; j >= 0; j--)
		{
			GlobalPlayer player = Gplayers[j];
			if (player == null)
			{
				Gplayers.RemoveAt(j);
			}
			else if (player.Provinces.Count == 0)
			{
				GlobalManager.Instance.Countries.RemoveGlobalPlayer(player);
			}
			else
			{
				if (player.CapialProvince != null)
				{
					ProvinceOnMap capital = player.CapialProvince;
					if (capital.PlayerProv != null)
					{
						capital.PlayerProv.Owner = player;
					}
				}
				else
				{
					player.CapialProvince = player.ProvincesOnMap[0];
					PlayerProvince capital = player.CapialProvince.PlayerProv;
					if (capital != null)
					{
						capital.Owner = player;
					}
				}
			}
		}


		NorthBorderLevelToUse = source.NorthBorderLevelToUse;
		WorldBorders.Instance.SetNorthBorderLevel(NorthBorderLevelToUse);

		CalculateScoreRank();
	}

	public void LoadPlayerValues()
	{
		foreach (GlobalPlayerDefinition def in PlayerDefinitionsList)
		{
			GlobalPlayer player = GetPlayerFromId(def.ID);
			if (player != null)
			{
				player.LoadValuesFromDefinition(def);
				player.LoadRioters();
				player.Country.FillCoreProvinces();
				player.RecoverEmptyMapProvinces();
			}
		}
		LoadCoreProvincesInfo();
	}

	public void LoadCoreProvincesInfo()
	{
		for (int i = 0; i < Gplayers.Count; i++)
		{
			GlobalPlayer player = Gplayers[i];
			player.Country.UpdateCoreProvincesInfo();
		}
	}

	#endregion

	#region ISerializable override

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		GlobalManager global = GlobalManager.Instance;
		info.AddValue(HUMAN_PLAYER, global.Player.ID);
		info.AddValue(SCENARIO_ID, global.Scenario.id);

		int playersToSerializeNr = gplayers.Count;
		info.AddValue(PLAYERS_COUNT, playersToSerializeNr);
		info.AddValue(MAGIC_NUMBER, countryIdMagicNr);
		for (int i = 0; i < playersToSerializeNr; i++)
		{
			GlobalPlayer gplayer = gplayers[i];
			GlobalPlayerDefinition def = new GlobalPlayerDefinition();
			gplayer.CopyValuesToDefinition(def);
			info.AddValue(string.Format(PLAYER_INFO, i.ToString()), (object)def);
		}

		int temporaryPlayerToSaveNr = TemoraryPlayers.Count;
		info.AddValue(TEMP_PLAYERS_COUNT, temporaryPlayerToSaveNr);
		info.AddValue(TEMP_MAGIC_NUMBER, temporaryCountryIdMagicNr);
		for (int i = 0; i < temporaryPlayerToSaveNr; i++)
		{
			GlobalPlayer gplayer = TemoraryPlayers[i];
			GlobalPlayerDefinition def = new GlobalPlayerDefinition();
			gplayer.CopyValuesToDefinition(def);
			info.AddValue(string.Format(TEMP__PLAYER_INFO, i.ToString()), (object)def);
		}
		int giveOperationsNr = SavedGiveProvinceOperations.Count;
		info.AddValue(GIVE_PROVINCE_OP_NR, giveOperationsNr);
		for (int i = 0; i < giveOperationsNr; i++)
		{
			info.AddValue(string.Format(GIVE_PROVINCE_OP, i.ToString()), (object)SavedGiveProvinceOperations[i]);
		}

		info.AddValue(NORTH_BORDER_LEVEL, WorldBorders.Instance.CurrentNorthBorderLevel);
	}

	#endregion
}
