/*
 * Runs a timed terrorism scenario: once a start date has passed, a recurring chance roll offers
 * the player a war on terror, and accepting it starts a running period during which provinces are
 * periodically picked for terrorist preparations. Tick drives everything. It either checks the
 * trigger or advances the running period, then advances every preparation's progress. A
 * preparation reaching 100 without confirmation fires the attack event. CreateTheatreAgainstTerror
 * instead spawns a temporary terrorist player and a war over the province. State is persisted
 * either as a raw binary stream (SaveState/LoadState) or through TerrorismManagerState, whose
 * SerializationInfo keys are prefixed with a caller-supplied index.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class TerrorismManager : MonoBehaviour, ITick, iSaver
{
	/// <summary>
	/// Loop that OnStart registers this manager under with the global timer, so it sets how often
	/// Tick runs.
	/// </summary>
	public static TimerLoop.Type timerLoopType;

	private GlobalManager globalManager;
	[SerializeField]
	private Scenario currentScenario;
	public string UniqueId;
	public Sprite terroristFightIconSprite;
	public Texture TextureOnTeroristsFound;
	[SerializeField]
	private Sprite triggerNotificationSprite;
	[SerializeField]
	private Sprite preparationNotificationSprite;
	public string TextOnPreparationIcon = "Terrorists are preparing attack in ";
	public string TitleOnWarOnTerror = string.Empty;
	public string TextOnWarOnTerror = "WAR ON TERROR! Would you like to fight against terrorism?";
	public string TextOnWarOnTerrorEnd = "End of terror threat";
	public string TextOnTerroristsFound = "found {0}";
	public string TextOnTerroristsFoundInSpace = string.Empty;
	public string TitleOnTerroristsFound = "test";
	public string TextOnConfirmTerroristsFoundButton = "ok";
	[SerializeField]
	private bool isAchievementPossible = true;
	[SerializeField]
	private string textOnWarNotificationKey = string.Empty;
	[SerializeField]
	private string terroristNameKey = string.Empty;
	/// <summary>
	/// Amount added to each preparation's progress on every Tick; with 0.05 a preparation needs
	/// about 2000 ticks to reach the 100 threshold.
	/// </summary>
	public float percentIteration = 0.05f;
	[SerializeField]
	private string notificationTextKey = string.Empty;
	[SerializeField]
	private string preparationNotificationKey = "terror in {0}";
	/// <summary>
	/// Country ids allowed to activate this manager in TryToActivate; an empty list means every
	/// country.
	/// </summary>
	[SerializeField]
	private List<string> onlyForCountries = new List<string>();
	[SerializeField]
	private string confirmAttackMessageKey = "CONFIRM_TERRORISM_FIGHT";
	[SerializeField]
	private string confirmAttackMessageSpaceKey = "CONFIRM_TERRORISM_FIGHT_SPACE";
	[HideInInspector]
	[SerializeField]
	private ProvinceTargetType howToTargetProvinces;
	[HideInInspector]
	public TerroristEventOption whatAfterIgnoreWarOnTerror;
	[HideInInspector]
	public TerroristEventOption whatAfterAcceptWarOnTerror;
	[HideInInspector]
	public TerroristEventOption whatAfterTerroristsAttack;
	[HideInInspector]
	public TerroristEventOption whatAfterWinWithTerrorists;
	[HideInInspector]
	public int startDay;
	[HideInInspector]
	public int startMonth;
	[HideInInspector]
	public int startYear;
	[HideInInspector]
	public bool triggerOnce;
	[HideInInspector]
	public EDlevel.Type edLevelToStartTerrorismTrigger;
	[HideInInspector]
	public int terrorTriggerProbability;
	/// <summary>
	/// Number of ticks a running terror period lasts before HandleTerrorismAttack ends it.
	/// </summary>
	[HideInInspector]
	public int triggerDuration;
	/// <summary>
	/// Ticks between trigger rolls; CheckTerrorTrigger rolls when the counter reaches
	/// triggerCheckTime - 1, so 30 gives one roll every 30 ticks.
	/// </summary>
	[HideInInspector]
	public int triggerCheckTime;
	/// <summary>
	/// Percent chance, rolled through CheckProbability every timeBetweenAttacks ticks while terror
	/// runs, that a province gets a new preparation.
	/// </summary>
	[HideInInspector]
	public int terroristAttackProbability = 10;
	[HideInInspector]
	public int timeBetweenAttacks = 5;
	[HideInInspector]
	public List<TerroristsUnit> availableUnits;
	[HideInInspector]
	public List<string> availableProvinces;
	/// <summary>
	/// Highest owner economic-development level a province may have to be targeted; compared as the
	/// enum's integer value.
	/// </summary>
	[HideInInspector]
	public EDlevel.Type maximumProvinceED;
	/// <summary>
	/// Latches to true once the game date reaches DateToStart and never resets during play; saved
	/// by SaveState.
	/// </summary>
	private bool criticalDatePassed;
	private bool terrorIsRunning;
	private bool terrorConfirmIsVisible;
	/// <summary>
	/// Shared counter: before and between trigger rolls it counts toward triggerCheckTime, and
	/// while terror runs it counts toward triggerDuration.
	/// </summary>
	private int terrorTriggerTimeCounter;
	private int lastAttackCheckTimeCounter;
	/// <summary>
	/// War created by the most recent CreateWarAgainstTerror call; TriggerWinAgainstTerror uses it
	/// to close that war's theatre window.
	/// </summary>
	private War terrorWar;
	/// <summary>
	/// At most one preparation per province, since every insertion goes through Dictionary.Add or a
	/// ContainsKey guard.
	/// </summary>
	private Dictionary<PlayerProvince, TerrorismPreparation> runningTerrorismPreparation = new Dictionary<PlayerProvince, TerrorismPreparation>();

	/// <summary>
	/// Raised for each preparation that is added or restored, so listeners can show a notification
	/// for it.
	/// </summary>
	public event Action<TerrorismPreparation> OnNewPreparation;

	/// <summary>
	/// Raised whenever TerrorIsRunning is assigned through its setter, and again half a second
	/// after LoadValues.
	/// </summary>
	public event Action<TerrorismManager> OnTriggerToggle;

	public Scenario CurrentScenario
	{
		get
		{
			return this.currentScenario;
		}
		set
		{
			this.currentScenario = value;
		}
	}

	public GameData gameData
	{
		get
		{
			return this.CurrentScenario.gameData;
		}
	}

	public string NotificationTextKey
	{
		get
		{
			return this.notificationTextKey;
		}
	}

	public bool IsAchievementPossible
	{
		get
		{
			return this.isAchievementPossible;
		}
	}

	public Sprite TriggerNotificationSprite
	{
		get
		{
			return this.triggerNotificationSprite;
		}
	}

	public Sprite PreparationNotificationSprite
	{
		get
		{
			return this.preparationNotificationSprite;
		}
	}

	public string PreparationNotificationKey
	{
		get
		{
			return this.preparationNotificationKey;
		}
	}

	public float PercentIteration
	{
		get
		{
			return this.percentIteration;
		}
	}

	public string TerroristNameKey
	{
		get
		{
			return this.terroristNameKey;
		}
	}

	public string TextOnWarNotificationKey
	{
		get
		{
			return this.textOnWarNotificationKey;
		}
	}

	public ProvinceTargetType HowToTargetProvinces
	{
		get
		{
			return this.howToTargetProvinces;
		}
		set
		{
			this.howToTargetProvinces = value;
		}
	}

	private LanguageManager Language { get; set; }

	public bool TerrorIsRunning
	{
		get
		{
			return this.terrorIsRunning;
		}
		// Assigning through this setter always raises OnTriggerToggle, even if the value does not
		// change; LoadState writes the field directly and raises nothing.
		private set
		{
			this.terrorIsRunning = value;
			if (this.OnTriggerToggle != null)
			{
				this.OnTriggerToggle(this);
			}
		}
	}

	public bool TerrorConfirmIsVisible
	{
		get
		{
			return this.terrorConfirmIsVisible;
		}
		set
		{
			this.terrorConfirmIsVisible = value;
		}
	}

	public DateTime DateToStart { get; private set; }

	public string ConfirmAttackMessageKey
	{
		get
		{
			return this.confirmAttackMessageKey;
		}
	}

	public string ConfirmAttackMessageSpaceKey
	{
		get
		{
			return this.confirmAttackMessageSpaceKey;
		}
	}

	/// <summary>
	/// Set when a trigger roll succeeds; together with triggerOnce it stops any further trigger
	/// checks.
	/// </summary>
	public bool AlreadyTriggered { get; private set; }

	private void Awake()
	{
		// GlobalManager.Instance is cached here because LoadTerrorismPreparation and
		// CreateWarAgainstTerror read Countries through this field.
		this.globalManager = GlobalManager.Instance;
	}

	/// <summary>
	/// Must run before the first Tick, because it fills Language and DateToStart. The DateTime
	/// constructor throws ArgumentOutOfRangeException unless startYear, startMonth and startDay
	/// form a valid date.
	/// </summary>
	public void OnStart()
	{
		GlobalManager.Instance.timer.AddObjectToUpdate(this, TerrorismManager.timerLoopType);
		this.Language = LanguageManager.Instance;
		this.whatAfterAcceptWarOnTerror.LoadLocalization();
		this.whatAfterIgnoreWarOnTerror.LoadLocalization();
		this.whatAfterTerroristsAttack.LoadLocalization();
		this.whatAfterWinWithTerrorists.LoadLocalization();
		this.DateToStart = new DateTime(this.startYear, this.startMonth, this.startDay);
	}

	/// <summary>
	/// With triggerOnce set, once the trigger has fired and the running period has ended, only
	/// existing preparations keep advancing and no new trigger roll is made.
	/// </summary>
	public void Tick()
	{
		if (this.triggerOnce && this.AlreadyTriggered && !this.terrorIsRunning)
		{
			if (this.runningTerrorismPreparation.Count > 0)
			{
				this.UpdateTerrorismPreparation();
			}
			return;
		}
		if (!this.terrorIsRunning)
		{
			this.CheckTerrorTrigger();
		}
		else
		{
			this.HandleTerrorismAttack();
		}
		// Preparations advance on every tick, whether terror is idle or running.
		this.UpdateTerrorismPreparation();
	}

	public Dictionary<PlayerProvince, TerrorismPreparation> RunningTerrorismPreparation
	{
		get
		{
			return this.runningTerrorismPreparation;
		}
	}

	/// <summary>
	/// Adds nothing directly: it shows a found-terrorists event to the province owner, and only
	/// that event's confirm button calls PreparationStartAction.
	/// </summary>
	public void AddRunningTerrorPreparation(PlayerProvince province)
	{
		WorldEvent foundTerroristEvent = this.GetFoundTerroristEvent(province);
		GlobalManager.Instance.events.ShowEventWindow(foundTerroristEvent, province.Owner);
	}

	private WorldEvent GetFoundTerroristEvent(PlayerProvince province)
	{
		WorldEvent worldEvent = new WorldEvent();
		worldEvent.interialName = this.TitleOnTerroristsFound;
		worldEvent.localzationKey = this.TitleOnTerroristsFound;
		// Space provinces use the separate space text key; the localized text is then formatted
		// with the province's name as argument {0}.
		string value = this.Language.GetValue((!province.Prov.isSpaceProvince) ? this.TextOnTerroristsFound : this.TextOnTerroristsFoundInSpace);
		value = string.Format(value, province.Prov.interialName);
		worldEvent.interialText = value;
		worldEvent.localzationKeyText = value;
		worldEvent.graphic = this.TextureOnTeroristsFound;
		worldEvent.eventSprite = this.terroristFightIconSprite;
		worldEvent.applyOnlyOnce = true;
		worldEvent.eventPlayer = GlobalManager.Instance.Player;
		WorldEventOption worldEventOption = new WorldEventOption();
		worldEventOption.interialText = this.TextOnConfirmTerroristsFoundButton;
		worldEventOption.localzationKey = this.TextOnConfirmTerroristsFoundButton;
		// The closure captures province, so confirming the event starts the preparation for that
		// province with transport requirements enforced.
		worldEventOption.OnActivateOption = delegate
		{
			this.PreparationStartAction(province, false);
		};
		worldEvent.AddOption(worldEventOption);
		worldEvent.LoadLocalization();
		return worldEvent;
	}

	/// <summary>
	/// Does nothing if the province already has a preparation, or if the player already fights a
	/// terror war whose defending leader holds the province.
	/// </summary>
	public void PreparationStartAction(PlayerProvince province, bool ignoreTransportRequirement = false)
	{
		if (!this.runningTerrorismPreparation.ContainsKey(province))
		{
			War war = GlobalManager.Instance.Player.RunningWars.Find((War p) => p.IsTerrorWar && p.DefendersLider.Provinces.Contains(province));
			if (war == null)
			{
				TerrorismPreparation terrorismPreparation = new TerrorismPreparation(province);
				terrorismPreparation.IgnoreTransportRequirements = ignoreTransportRequirement;
				terrorismPreparation.CurrentTerrorismManager = this;
				terrorismPreparation.ManagerId = this.UniqueId;
				this.runningTerrorismPreparation.Add(province, terrorismPreparation);
				if (this.OnNewPreparation != null)
				{
					this.OnNewPreparation(terrorismPreparation);
				}
			}
		}
	}

	/// <summary>
	/// Entry point for starting the fight against a preparation; it delegates to
	/// CreateWarAgainstTerror.
	/// </summary>
	public void CreateTheatreAgainstTerror(GlobalPlayer player, TerrorismPreparation preparation)
	{
		this.CreateWarAgainstTerror(player, preparation);
	}

	public void TriggerAttack(PlayerProvince province)
	{
		// Removing the preparation first keeps UpdateTerrorismPreparation from firing the attack
		// again for the same province.
		this.runningTerrorismPreparation.Remove(province);
		WorldEvent @event = this.GetEvent(this.whatAfterTerroristsAttack, null);
		GlobalManager.Instance.events.ShowEventWindow(@event, province.Owner);
	}

	public void TriggerWinAgainstTerror(PlayerProvince province)
	{
		this.runningTerrorismPreparation.Remove(province);
		WorldEvent @event = this.GetEvent(this.whatAfterWinWithTerrorists, null);
		GlobalManager.Instance.events.ShowEventWindow(@event, province.Owner);
		// Closes the theatre window only when it is showing the war created by the latest
		// CreateWarAgainstTerror call.
		if (this.terrorWar != null && UnityUiRoot.Instance.RunningTheatreWindow.CurTheatre == this.terrorWar.Theatre)
		{
			UnityUiRoot.Instance.RunningTheatreWindow.HideWindow();
		}
		AchievementsManager instance = AchievementsManager.Instance;
		if (instance != null && this.IsAchievementPossible)
		{
			instance.CheckAchievement(instance.WinWithTerrorism);
		}
		AnalyticsFields.WinAgainstTerrorism();
	}

	/// <summary>
	/// Re-raises OnNewPreparation for the preparations restored by LoadState, so listeners rebuild
	/// their notifications.
	/// </summary>
	public void LoadNotificationsAfterLoad()
	{
		foreach (TerrorismPreparation terrorismPreparation in this.RunningTerrorismPreparation.Values)
		{
			if (this.OnNewPreparation != null)
			{
				this.OnNewPreparation(terrorismPreparation);
			}
		}
	}

	public void StartNew()
	{
	}

	/// <summary>
	/// Writes, in order, two bools, two ints, then the preparations; LoadState must read them back
	/// in exactly this order.
	/// </summary>
	public void SaveState(BinaryWriter bw)
	{
		bw.Write(this.terrorIsRunning);
		bw.Write(this.criticalDatePassed);
		bw.Write(this.terrorTriggerTimeCounter);
		bw.Write(this.lastAttackCheckTimeCounter);
		this.SaveTerrorismPreparation(bw);
	}

	public void LoadState(BinaryReader br)
	{
		this.terrorIsRunning = br.ReadBoolean();
		this.criticalDatePassed = br.ReadBoolean();
		this.terrorTriggerTimeCounter = br.ReadInt32();
		this.lastAttackCheckTimeCounter = br.ReadInt32();
		this.LoadTerrorismPreparation(br);
	}

	/// <summary>
	/// Calls OnStart when the allow-list is empty or contains the human player's country id;
	/// otherwise the manager stays inactive and never joins the timer.
	/// </summary>
	public void TryToActivate(GlobalPlayer humanPlayer)
	{
		if (this.onlyForCountries.Count == 0)
		{
			this.OnStart();
			return;
		}
		string id = humanPlayer.Country.id;
		foreach (string a in this.onlyForCountries)
		{
			if (a == id)
			{
				this.OnStart();
				break;
			}
		}
	}

	/// <summary>
	/// Each record is the owner's ID, the province id, the confirmed flag and the progress float,
	/// after a leading count.
	/// </summary>
	private void SaveTerrorismPreparation(BinaryWriter bw)
	{
		bw.Write(this.runningTerrorismPreparation.Count);
		foreach (TerrorismPreparation terrorismPreparation in this.RunningTerrorismPreparation.Values)
		{
			PlayerProvince province = terrorismPreparation.Province;
			GlobalPlayer owner = province.Owner;
			bw.Write(owner.ID);
			bw.Write(province.Prov.id);
			bw.Write(terrorismPreparation.Confirmed);
			bw.Write(terrorismPreparation.PreparationProgress);
		}
	}

	/// <summary>
	/// Rebuilds each preparation by looking up the owner player by ID and the province by id within
	/// that player; Dictionary.Add throws if a restored province is already present, so this
	/// expects an empty dictionary.
	/// </summary>
	private void LoadTerrorismPreparation(BinaryReader br)
	{
		int num = br.ReadInt32();
		for (int i = 0; i < num; i++)
		{
			int idx = br.ReadInt32();
			string prov_name_eng = br.ReadString();
			CountriesProvider countries = this.globalManager.Countries;
			GlobalPlayer playerFromId = countries.GetPlayerFromId(idx);
			countries.GetPlayerProvinceFromName(string.Empty);
			PlayerProvince province = playerFromId.GetProvince(prov_name_eng);
			TerrorismPreparation terrorismPreparation = new TerrorismPreparation(province);
			terrorismPreparation.CurrentTerrorismManager = this;
			terrorismPreparation.ManagerId = this.UniqueId;
			terrorismPreparation.Confirmed = br.ReadBoolean();
			terrorismPreparation.PreparationProgress = br.ReadSingle();
			this.runningTerrorismPreparation.Add(province, terrorismPreparation);
		}
	}

	/// <summary>
	/// Keys are copied into a list first, because TriggerAttack removes entries while the loop
	/// runs.
	/// </summary>
	private void UpdateTerrorismPreparation()
	{
		List<PlayerProvince> list = new List<PlayerProvince>();
		List<PlayerProvince> list2 = new List<PlayerProvince>(this.RunningTerrorismPreparation.Keys);
		for (int i = list2.Count - 1; i >= 0; i--)
		{
			PlayerProvince key = list2[i];
			TerrorismPreparation terrorismPreparation = null;
			this.RunningTerrorismPreparation.TryGetValue(key, out terrorismPreparation);
			if (terrorismPreparation == null)
			{
				list.Add(key);
			}
			else
			{
				// Confirmed preparations keep gaining progress but never fire the attack; only
				// unconfirmed ones reaching 100 trigger it.
				terrorismPreparation.PreparationProgress += this.percentIteration;
				if (terrorismPreparation.PreparationProgress >= 100f && !terrorismPreparation.Confirmed)
				{
					this.TriggerAttack(terrorismPreparation.Province);
					// TriggerAttack has already removed this key, so removing it again later is a
					// harmless no-op; the list also collects keys whose value was null.
					list.Add(terrorismPreparation.Province);
				}
			}
		}
		foreach (PlayerProvince key2 in list)
		{
			this.RunningTerrorismPreparation.Remove(key2);
		}
	}

	/// <summary>
	/// Counts the running period's ticks; with triggerDuration 100 the period ends on the 100th
	/// running tick, resets both counters and shows the end popup.
	/// </summary>
	private void HandleTerrorismAttack()
	{
		this.terrorTriggerTimeCounter++;
		if (this.terrorTriggerTimeCounter >= this.triggerDuration)
		{
			this.terrorTriggerTimeCounter = 0;
			this.lastAttackCheckTimeCounter = 0;
			this.TerrorIsRunning = false;
			this.ShowEndOfTerrorPopup();
		}
		else
		{
			this.TryToSpawnAttack();
		}
	}

	/// <summary>
	/// With timeBetweenAttacks 5 the counter goes 1 to 5, rolls on the fifth tick, then resets to
	/// 0, so there is one roll every 5 running ticks.
	/// </summary>
	private void TryToSpawnAttack()
	{
		this.lastAttackCheckTimeCounter++;
		if (this.lastAttackCheckTimeCounter >= this.timeBetweenAttacks)
		{
			this.lastAttackCheckTimeCounter = 0;
			if (this.CheckProbability(this.terroristAttackProbability))
			{
				PlayerProvince availableProvince = this.GetAvailableProvince();
				if (availableProvince != null)
				{
					this.AddRunningTerrorPreparation(availableProvince);
				}
			}
		}
	}

	/// <summary>
	/// Builds candidates with the fill method chosen by HowToTargetProvinces, drops provinces
	/// already held by a running terror war's defending leader, and then picks one uniformly at
	/// random. Returns null when no candidate is left.
	/// </summary>
	private PlayerProvince GetAvailableProvince()
	{
		PlayerProvince result = null;
		List<PlayerProvince> list = new List<PlayerProvince>();
		GlobalPlayer player = GlobalManager.Instance.Player;
		WarManager war = GlobalManager.Instance.war;
		CountriesProvider countries = GlobalManager.Instance.Countries;
		float maximumEDLevel = (float)this.maximumProvinceED;
		switch (this.HowToTargetProvinces)
		{
		case ProvinceTargetType.LIST:
			this.FillProvincesFromList(countries, war, maximumEDLevel, player, list);
			break;
		case ProvinceTargetType.RANDOM_PLAYER_PROVINCE:
			this.FillProvincesFromPlayer(countries, war, maximumEDLevel, player, list);
			break;
		case ProvinceTargetType.RANDOM_NEIGHBOUR_PROVINCE:
			this.FillProvincesFromNeighbour(countries, war, maximumEDLevel, player, list);
			break;
		}
		List<War> runningWars = GlobalManager.Instance.Player.RunningWars;
		if (runningWars.Count > 0)
		{
			// Walks backwards so RemoveAt does not shift the entries still to be checked; null
			// entries are dropped only when the player has running wars.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				PlayerProvince province = list[i];
				if (province != null)
				{
					War war2 = runningWars.Find((War p) => p.IsTerrorWar && p.DefendersLider.Provinces[0] == province);
					if (war2 != null)
					{
						list.RemoveAt(i);
					}
				}
				else
				{
					list.RemoveAt(i);
				}
			}
		}
		if (list.Count == 1)
		{
			result = list[0];
		}
		else if (list.Count > 1)
		{
			// Random.Range with int arguments excludes the upper bound, so the index is always
			// within the list.
			int index = UnityEngine.Random.Range(0, list.Count);
			result = list[index];
		}
		return result;
	}

	/// <summary>
	/// Collects land neighbours owned by other players; a neighbour bordering several of the
	/// player's provinces is added once per border, which raises its chance in the random pick.
	/// </summary>
	private void FillProvincesFromNeighbour(CountriesProvider countryProvider, WarManager warManager, float maximumEDLevel, GlobalPlayer playerToCheck, List<PlayerProvince> listToFill)
	{
		foreach (ProvinceOnMap provinceOnMap in playerToCheck.ProvincesOnMap)
		{
			foreach (ProvinceOnMap provinceOnMap2 in provinceOnMap.LandNeigbors)
			{
				if (!(provinceOnMap2 == null))
				{
					PlayerProvince playerProv = provinceOnMap2.PlayerProv;
					GlobalPlayer owner = playerProv.Owner;
					if (!(owner == playerToCheck))
					{
						// The development level checked belongs to the province owner's economy,
						// not to the province itself.
						int type = (int)owner.Economy.EconomicDevelopment.EDLevel.type;
						if (!this.runningTerrorismPreparation.ContainsKey(playerProv))
						{
							bool flag = warManager.CheckIfTheatreInProvince(playerToCheck, playerProv);
							if ((float)type <= maximumEDLevel && !flag)
							{
								listToFill.Add(playerProv);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Province ids whose owner cannot be resolved are skipped; each remaining province must be
	/// free of preparations and theatres and have an owner at or below the development cap.
	/// </summary>
	private void FillProvincesFromList(CountriesProvider countryProvider, WarManager warManager, float maximumEDLevel, GlobalPlayer playerToCheck, List<PlayerProvince> listToFill)
	{
		foreach (string provId in this.availableProvinces)
		{
			GlobalPlayer playerProvinceId = countryProvider.GetPlayerProvinceId(provId);
			if (!(playerProvinceId == null))
			{
				int type = (int)playerProvinceId.Economy.EconomicDevelopment.EDLevel.type;
				PlayerProvince playerProvinceFromName = GlobalManager.Instance.Countries.GetPlayerProvinceFromName(provId);
				if (!this.runningTerrorismPreparation.ContainsKey(playerProvinceFromName))
				{
					bool flag = warManager.CheckIfTheatreInProvince(playerToCheck, playerProvinceFromName);
					if ((float)type <= maximumEDLevel && !flag)
					{
						listToFill.Add(playerProvinceFromName);
					}
				}
			}
		}
	}

	/// <summary>
	/// Targets the player's own provinces, with the same preparation, theatre and development-level
	/// filters as the other fill methods.
	/// </summary>
	private void FillProvincesFromPlayer(CountriesProvider countryProvider, WarManager warManager, float maximumEDLevel, GlobalPlayer playerToCheck, List<PlayerProvince> listToFill)
	{
		foreach (PlayerProvince playerProvince in playerToCheck.Provinces)
		{
			GlobalPlayer owner = playerProvince.Owner;
			int type = (int)owner.Economy.EconomicDevelopment.EDLevel.type;
			if (!this.runningTerrorismPreparation.ContainsKey(playerProvince))
			{
				bool flag = warManager.CheckIfTheatreInProvince(playerToCheck, playerProvince);
				if ((float)type <= maximumEDLevel && !flag)
				{
					listToFill.Add(playerProvince);
				}
			}
		}
	}

	/// <summary>
	/// A roll is made only after the start date, while no confirmation window is open, and once the
	/// counter reaches triggerCheckTime - 1; in every other case the counter just increments.
	/// </summary>
	private void CheckTerrorTrigger()
	{
		if (this.CheckCriticalDate() && !this.TerrorConfirmIsVisible && this.terrorTriggerTimeCounter >= this.triggerCheckTime - 1)
		{
			this.terrorTriggerTimeCounter = 0;
			// The counter is reset even if the development or probability check then fails, so a
			// failed roll waits a full period before the next one.
			if (this.CheckPlayerED())
			{
				if (this.CheckProbability(this.terrorTriggerProbability))
				{
					this.AlreadyTriggered = true;
					this.TerrorConfirmIsVisible = true;
					this.ShowTerrorTrigger();
				}
			}
		}
		else
		{
			this.terrorTriggerTimeCounter++;
		}
	}

	private void ShowTerrorTrigger()
	{
		WorldEvent warOnTriggerEvent = this.GetWarOnTriggerEvent();
		GlobalManager.Instance.events.ShowEventWindow(warOnTriggerEvent, GlobalManager.Instance.Player);
	}

	/// <summary>
	/// Accepting starts the running period; terrorTriggerTimeCounter is then reused to count toward
	/// triggerDuration.
	/// </summary>
	private void HandleWarOnTerrorAccept(GlobalPlayer player = null)
	{
		this.TerrorIsRunning = true;
		this.TerrorConfirmIsVisible = false;
	}

	/// <summary>
	/// Declining only closes the confirmation, so CheckTerrorTrigger can roll again later unless
	/// triggerOnce is set.
	/// </summary>
	private void HandleWarOnTerrorDecline(GlobalPlayer player = null)
	{
		this.TerrorConfirmIsVisible = false;
	}

	/// <summary>
	/// Builds a one-option event from a configured option set. Effects mapped to player relation
	/// are pointed at the target owner's country, but only when a target is given.
	/// </summary>
	private WorldEvent GetEvent(TerroristEventOption eventOptions, PlayerProvince target)
	{
		WorldEvent worldEvent = new WorldEvent();
		worldEvent.interialName = eventOptions.eventTitle;
		worldEvent.localzationKey = eventOptions.eventTitleKey;
		worldEvent.interialText = eventOptions.eventContentText;
		worldEvent.localzationKeyText = eventOptions.eventContentTextKey;
		worldEvent.graphic = eventOptions.eventTexture;
		worldEvent.eventIcon = eventOptions.modifierIcon;
		worldEvent.eventSprite = eventOptions.modifierSprite;
		worldEvent.applyOnlyOnce = true;
		worldEvent.eventPlayer = GlobalManager.Instance.Player;
		WorldEventOption worldEventOption = new WorldEventOption();
		worldEventOption.interialText = eventOptions.confirmButtonText;
		worldEventOption.localzationKey = eventOptions.confirmButtonTextKey;
		worldEventOption.durationTime = eventOptions.effectsDuration;
		foreach (EffectValue effectValue in eventOptions.eventEffects)
		{
			if (target != null && effectValue.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_RELATION)
			{
				effectValue.TargetId = target.Owner.Country.id;
			}
			worldEventOption.effects.Add(effectValue);
		}
		worldEventOption.TargetPlayer = GlobalManager.Instance.Player;
		worldEvent.AddOption(worldEventOption);
		worldEvent.LoadLocalization();
		return worldEvent;
	}

	/// <summary>
	/// The window has two options: accept, built from whatAfterAcceptWarOnTerror and wired to
	/// HandleWarOnTerrorAccept, and ignore, wired to HandleWarOnTerrorDecline. The graphic and icon
	/// come from the accept option.
	/// </summary>
	private WorldEvent GetWarOnTriggerEvent()
	{
		WorldEvent worldEvent = new WorldEvent();
		TerroristEventOption whatAfterAcceptWarOnTerror = this.whatAfterAcceptWarOnTerror;
		TerroristEventOption whatAfterIgnoreWarOnTerror = this.whatAfterIgnoreWarOnTerror;
		worldEvent.interialName = this.TitleOnWarOnTerror;
		worldEvent.localzationKey = this.TitleOnWarOnTerror;
		worldEvent.interialText = this.TextOnWarOnTerror;
		worldEvent.localzationKeyText = this.TextOnWarOnTerror;
		worldEvent.graphic = whatAfterAcceptWarOnTerror.eventTexture;
		worldEvent.eventIcon = whatAfterAcceptWarOnTerror.modifierIcon;
		worldEvent.applyOnlyOnce = true;
		worldEvent.eventPlayer = GlobalManager.Instance.Player;
		WorldEventOption eventOption = this.GetEventOption(whatAfterAcceptWarOnTerror);
		eventOption.OnActivate = new WorldEventOption.Activate(this.HandleWarOnTerrorAccept);
		worldEvent.AddOption(eventOption);
		WorldEventOption eventOption2 = this.GetEventOption(whatAfterIgnoreWarOnTerror);
		eventOption2.OnActivate = new WorldEventOption.Activate(this.HandleWarOnTerrorDecline);
		worldEvent.AddOption(eventOption2);
		worldEvent.LoadLocalization();
		return worldEvent;
	}

	private WorldEventOption GetEventOption(TerroristEventOption currentButton)
	{
		WorldEventOption worldEventOption = new WorldEventOption();
		worldEventOption.interialText = currentButton.confirmButtonText;
		worldEventOption.localzationKey = currentButton.confirmButtonTextKey;
		worldEventOption.durationTime = currentButton.effectsDuration;
		foreach (EffectValue effect in currentButton.eventEffects)
		{
			worldEventOption.effects.Add(effect);
		}
		return worldEventOption;
	}

	/// <summary>
	/// Creates a temporary terrorist player named after the attacking country, gives it the
	/// prepared province, terrorism AI and units, and then opens a terror war with the player as
	/// attacker and the terrorist as defender.
	/// </summary>
	private void CreateWarAgainstTerror(GlobalPlayer player, TerrorismPreparation preparation)
	{
		CountriesProvider countries = this.globalManager.Countries;
		string text = "Terrorist_Player_From_" + player.Country.interialName;
		GlobalPlayer globalPlayer = countries.AddNewTemporaryGlobalPlayer(text);
		globalPlayer.name = text;
		globalPlayer.IsTemporaryPlayer = true;
		Country country = globalPlayer.Country;
		country.CountryType = Country.CountrySourceType.TerroristCountry;
		country.SourceProvinceId = preparation.Province.Prov.id;
		country.flagSprite = this.terroristFightIconSprite;
		country.SourceTerrorismMangerID = this.UniqueId;
		country.SetupCountryName();
		// Handing the province to the terrorist player makes it the defending side's province,
		// which is what PreparationStartAction and GetAvailableProvince match against running
		// terror wars.
		globalPlayer.AddPlayerProvince(preparation.Province);
		AIManager ai = GlobalManager.Instance.AI;
		ai.SetAIBehaviour(globalPlayer.name, ai.terrorismAIBehaviourObject, true, globalPlayer);
		this.AddTerroristsToArmy(globalPlayer, player);
		this.terrorWar = GlobalManager.Instance.war.CreateWar(player, globalPlayer, false, true);
		this.terrorWar.IsTerrorWar = true;
		this.terrorWar.CurrentTerrorism = preparation;
		this.terrorWar.AddAttacker(player);
		this.terrorWar.AddDefender(globalPlayer);
		// The theatre starts only after both sides are added, and it carries the preparation's
		// transport-requirement flag.
		this.terrorWar.StartTerrorismTheatre(preparation.IgnoreTransportRequirements);
		if (player.IsHumanPlayer)
		{
			GlobalManager.Instance.SoundManager.SwitchToWarGamplayMusic();
		}
	}

	private void AddTerroristsToArmy(GlobalPlayer terrorist, GlobalPlayer attacker)
	{
		WorldDataProvider worldData = GlobalManager.Instance.WorldData;
		// Limits are lifted before units are added, so configured unit counts are not capped by
		// army power.
		terrorist.Army.ArmyPower.SetIgnoreLimits(true);
		foreach (TerroristsUnit terroristsUnit in this.availableUnits)
		{
			MilitaryUnit unit = worldData.GetUnit(terroristsUnit.unitId);
			// Integer Random.Range excludes the maximum, so min 3 and max 6 gives 3, 4 or 5 units;
			// when min equals max it returns min.
			terrorist.Army.AddUnit(unit, UnityEngine.Random.Range(terroristsUnit.unitMinAmount, terroristsUnit.unitMaxAmount));
		}
	}

	/// <summary>
	/// True when the player's development level, as an enum integer, is at or above the configured
	/// starting level.
	/// </summary>
	private bool CheckPlayerED()
	{
		int type = (int)this.edLevelToStartTerrorismTrigger;
		int type2 = (int)GlobalManager.Instance.Player.Economy.EconomicDevelopment.EDLevel.type;
		return type2 >= type;
	}

	/// <summary>
	/// The first time the current date reaches DateToStart, the counter is set to triggerCheckTime
	/// so the first roll happens on that same call.
	/// </summary>
	private bool CheckCriticalDate()
	{
		if (!this.criticalDatePassed)
		{
			Timer timer = GlobalManager.Instance.timer;
			int curentDay = timer.GetCurentDay();
			int curentMonth = timer.GetCurentMonth();
			int curentYear = timer.GetCurentYear();
			DateTime t = new DateTime(curentYear, curentMonth, curentDay);
			if (t >= this.DateToStart)
			{
				this.criticalDatePassed = true;
				this.terrorTriggerTimeCounter = this.triggerCheckTime;
			}
		}
		return this.criticalDatePassed;
	}

	private void ShowEndOfTerrorPopup()
	{
		string value = this.Language.GetValue("WAR");
		string value2 = this.Language.GetValue(this.TextOnWarOnTerrorEnd);
		UnityUiRoot.Instance.PopupWindow.ShowOkPopup(null, value, value2, UiPopupSetupManager.PopupType.terrorWin, true, null, null);
	}

	/// <summary>
	/// Range(0, 100) yields 0 to 99 and 0 always fails, so the roll succeeds for values 1 to
	/// probability; with probability 10 that is 10 of 100 outcomes.
	/// </summary>
	private bool CheckProbability(int probability)
	{
		int num = UnityEngine.Random.Range(0, 100);
		return num != 0 && num <= probability;
	}

	public override string ToString()
	{
		return string.Format("[TerrorismManager: CurrentScenario={0}, gameData={1}, TerrorIsRunning={2}, TerrorConfirmIsVisible={3}, RunningTerrorismPreparation={4}]", new object[]
		{
			this.CurrentScenario,
			this.gameData,
			this.TerrorIsRunning,
			this.TerrorConfirmIsVisible,
			this.RunningTerrorismPreparation
		});
	}

	/// <summary>
	/// Copies references to the live preparation objects rather than clones, after clearing the
	/// target's list.
	/// </summary>
	public void CopyVaules(TerrorismManagerState result)
	{
		result.UniqueId = this.UniqueId;
		result.TerrorIsRunning = this.TerrorIsRunning;
		result.LastAttackCheckTimeCounter = this.lastAttackCheckTimeCounter;
		result.TerrorTriggerTimeCounter = this.terrorTriggerTimeCounter;
		result.AlreadyTriggered = this.AlreadyTriggered;
		result.Preparations.Clear();
		foreach (TerrorismPreparation item in this.RunningTerrorismPreparation.Values)
		{
			result.Preparations.Add(item);
		}
	}

	/// <summary>
	/// Assigning TerrorIsRunning through the property raises OnTriggerToggle at once. Preparations
	/// whose Province failed to resolve during deserialization are skipped.
	/// </summary>
	public void LoadValues(TerrorismManagerState saveState)
	{
		this.UniqueId = saveState.UniqueId;
		this.TerrorIsRunning = saveState.TerrorIsRunning;
		this.lastAttackCheckTimeCounter = saveState.LastAttackCheckTimeCounter;
		this.terrorTriggerTimeCounter = saveState.TerrorTriggerTimeCounter;
		this.AlreadyTriggered = saveState.AlreadyTriggered;
		this.RunningTerrorismPreparation.Clear();
		foreach (TerrorismPreparation terrorismPreparation in saveState.Preparations)
		{
			terrorismPreparation.CurrentTerrorismManager = this;
			terrorismPreparation.ManagerId = this.UniqueId;
			if (terrorismPreparation.Province != null)
			{
				this.RunningTerrorismPreparation.Add(terrorismPreparation.Province, terrorismPreparation);
				if (this.OnNewPreparation != null)
				{
					this.OnNewPreparation(terrorismPreparation);
				}
			}
		}
		// The delayed coroutine raises OnTriggerToggle a second time, so listeners that subscribe
		// within the next half second still receive the state.
		base.StartCoroutine(this.RaiseTriggerToggleAfterDelay());
	}

	private IEnumerator<WaitForSeconds> RaiseTriggerToggleAfterDelay()
	{
		yield return new WaitForSeconds(0.5f);
		if (this.OnTriggerToggle != null)
		{
			this.OnTriggerToggle(this);
		}
		yield break;
	}

	[Serializable]
	public class TerroristEventOption
	{
		public string eventTitle;

		public string eventTitleKey;

		public string eventContentText;

		public string eventContentTextKey;

		public string confirmButtonText;

		public string confirmButtonTextKey;

		public Texture eventTexture;

		public Texture modifierIcon;

		public Sprite modifierSprite;

		public int effectsDuration;

		public List<EffectValue> eventEffects;

		public bool showInEditor;

		/// <summary>
		/// Each localized value replaces the inspector text only when the lookup returns a
		/// non-empty string; otherwise the configured text stays.
		/// </summary>
		public void LoadLocalization()
		{
			LanguageManager instance = LanguageManager.Instance;
			string value = instance.GetValue(this.eventTitleKey);
			if (value != string.Empty)
			{
				this.eventTitle = value;
			}
			value = instance.GetValue(this.eventContentTextKey);
			if (value != string.Empty)
			{
				this.eventContentText = value;
			}
			value = instance.GetValue(this.confirmButtonTextKey);
			if (value != string.Empty)
			{
				this.confirmButtonText = value;
			}
		}
	}

	[Serializable]
	public class TerroristsUnit
	{
		public string unitId;

		public int unitMinAmount;

		public int unitMaxAmount;
	}

	[Serializable]
	public class TerrorismPreparation
	{
		/// <summary>
		/// SerializationInfo key templates: {0} is the manager's index and {1} the preparation's
		/// index, which keeps keys unique across managers and preparations.
		/// </summary>
		private const string PROVINCE_ID = "PROVINCE_ID_{0}_{1}";

		private const string PROCESS = "PROCESS_{0}_{1}";

		private const string CONFIRMED = "CONFIRMED_{0}_{1}";

		private const string IGNORE_TRANSPORT_REQUIREMENTS = "IGNORE_TRANSPORT_REQUIREMENTS_{0}_{1}";

		private const string MANAGER_ID = "MANAGER_ID_{0}_{1}";

		private PlayerProvince province;

		private float preparationProgress;

		private bool confirmed;

		public TerrorismPreparation()
		{
		}

		public TerrorismPreparation(PlayerProvince province)
		{
			this.Province = province;
		}

		/// <summary>
		/// Copies province, progress and confirmation only; transport flag, manager reference and
		/// manager id are not copied.
		/// </summary>
		public TerrorismPreparation(TerrorismPreparation copy)
		{
			this.Province = copy.Province;
			this.PreparationProgress = copy.PreparationProgress;
			this.Confirmed = copy.Confirmed;
		}

		public PlayerProvince Province
		{
			get
			{
				return this.province;
			}
			set
			{
				this.province = value;
			}
		}

		public float PreparationProgress
		{
			get
			{
				return this.preparationProgress;
			}
			set
			{
				this.preparationProgress = value;
			}
		}

		public bool Confirmed
		{
			get
			{
				return this.confirmed;
			}
			set
			{
				this.confirmed = value;
			}
		}

		public bool IgnoreTransportRequirements { get; set; }

		public TerrorismManager CurrentTerrorismManager { get; set; }

		public string ManagerId { get; set; }

		/// <summary>
		/// A preparation counts as expired once it is confirmed or its progress reaches 100.
		/// </summary>
		public bool HasExpired
		{
			get
			{
				return this.Confirmed || this.PreparationProgress >= 100f;
			}
		}

		/// <summary>
		/// If the province id no longer resolves, Province stays unset; the manager reference is
		/// not restored here, and LoadValues fills it in.
		/// </summary>
		public void DeserializeMe(string managerIdx, int index, SerializationInfo info)
		{
			string text = index.ToString();
			CountriesProvider countries = GlobalManager.Instance.Countries;
			string @string = info.GetString(string.Format("PROVINCE_ID_{0}_{1}", managerIdx, text));
			PlayerProvince playerProvinceById = countries.GetPlayerProvinceById(@string);
			if (playerProvinceById != null)
			{
				this.Province = playerProvinceById;
			}
			this.PreparationProgress = info.GetSingle(string.Format("PROCESS_{0}_{1}", managerIdx, text));
			this.Confirmed = info.GetBoolean(string.Format("CONFIRMED_{0}_{1}", managerIdx, text));
			this.IgnoreTransportRequirements = info.GetBoolean(string.Format("IGNORE_TRANSPORT_REQUIREMENTS_{0}_{1}", managerIdx, text));
			this.ManagerId = info.GetString(string.Format("MANAGER_ID_{0}_{1}", managerIdx, text));
		}

		public void SerializeMe(string managerIdx, int index, SerializationInfo info)
		{
			string text = index.ToString();
			info.AddValue(string.Format("PROVINCE_ID_{0}_{1}", managerIdx, text), this.Province.Prov.id);
			info.AddValue(string.Format("PROCESS_{0}_{1}", managerIdx, text), this.PreparationProgress);
			info.AddValue(string.Format("CONFIRMED_{0}_{1}", managerIdx, text), this.Confirmed);
			info.AddValue(string.Format("IGNORE_TRANSPORT_REQUIREMENTS_{0}_{1}", managerIdx, text), this.IgnoreTransportRequirements);
			info.AddValue(string.Format("MANAGER_ID_{0}_{1}", managerIdx, text), this.ManagerId);
		}
	}

	/// <summary>
	/// SerializationInfo form of a manager's state; its keys carry the index passed in, so several
	/// managers can share one SerializationInfo.
	/// </summary>
	[Serializable]
	public class TerrorismManagerState : ICustomSerializable
	{
		private const string UNIQUE_ID = "UNIQUE_ID_{0}";

		private const string TERROR_IS_RUNNING = "TERROR_IS_RUNNING_{0}";

		private const string LAST_TIME = "LAST_TIME_{0}";

		private const string TIME_COUNTER = "TIME_COUNTER_{0}";

		private const string ALREADY_TRIGGERED = "ALREADY_TRIGGERED_{0}";

		private const string PREPARATION_NR = "PREPARATION_NR_{0}";

		private const string PREPARATION = "PREPARATION_{0}_{1}";

		private List<TerrorismPreparation> preparations = new List<TerrorismPreparation>();

		public List<TerrorismPreparation> Preparations
		{
			get
			{
				return this.preparations;
			}
		}

		public string UniqueId { get; set; }

		public bool TerrorIsRunning { get; set; }

		public int LastAttackCheckTimeCounter { get; set; }

		public int TerrorTriggerTimeCounter { get; set; }

		public bool AlreadyTriggered { get; set; }

		/// <summary>
		/// Appends restored preparations to the existing list without clearing it, so it expects a
		/// fresh state object.
		/// </summary>
		public void DeserializeMe(int index, SerializationInfo info)
		{
			string text = index.ToString();
			this.UniqueId = info.GetString(string.Format("UNIQUE_ID_{0}", text));
			this.TerrorIsRunning = info.GetBoolean(string.Format("TERROR_IS_RUNNING_{0}", text));
			this.LastAttackCheckTimeCounter = info.GetInt32(string.Format("LAST_TIME_{0}", text));
			this.TerrorTriggerTimeCounter = info.GetInt32(string.Format("TIME_COUNTER_{0}", text));
			this.AlreadyTriggered = info.GetBoolean(string.Format("ALREADY_TRIGGERED_{0}", text));
			int @int = info.GetInt32(string.Format("PREPARATION_NR_{0}", text));
			for (int i = 0; i < @int; i++)
			{
				TerrorismPreparation terrorismPreparation = new TerrorismPreparation();
				terrorismPreparation.DeserializeMe(text, i, info);
				this.Preparations.Add(terrorismPreparation);
			}
		}

		/// <summary>
		/// Writes the preparation count before the preparations so DeserializeMe knows how many
		/// indexed entries to read.
		/// </summary>
		public void SerializeMe(int index, SerializationInfo info)
		{
			string text = index.ToString();
			info.AddValue(string.Format("UNIQUE_ID_{0}", text), this.UniqueId);
			info.AddValue(string.Format("TERROR_IS_RUNNING_{0}", text), this.TerrorIsRunning);
			info.AddValue(string.Format("LAST_TIME_{0}", text), this.LastAttackCheckTimeCounter);
			info.AddValue(string.Format("TIME_COUNTER_{0}", text), this.TerrorTriggerTimeCounter);
			info.AddValue(string.Format("ALREADY_TRIGGERED_{0}", text), this.AlreadyTriggered);
			info.AddValue(string.Format("PREPARATION_NR_{0}", text), this.Preparations.Count);
			for (int i = 0; i < this.Preparations.Count; i++)
			{
				this.Preparations[i].SerializeMe(text, i, info);
			}
		}
	}

	/// <summary>
	/// Selects the fill method GetAvailableProvince uses: the configured id list, the player's own
	/// provinces, or land neighbours owned by other players.
	/// </summary>
	public enum ProvinceTargetType
	{
		LIST,
		RANDOM_PLAYER_PROVINCE,
		RANDOM_NEIGHBOUR_PROVINCE
	}
}
