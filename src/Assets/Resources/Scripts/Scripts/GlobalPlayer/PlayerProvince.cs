/*
 * Holds one player-owned province's economic and social state: population, GDP, resources,
 * unhappiness, stock exchange income, weather, terrain, culture and buildings. Load builds a fresh
 * province from a map Province, scaling its base values by the game-start multipliers, picking a
 * climate, rolling a first weather and a random terrain. For saved games, the serialization
 * constructor reads only ids and raw numbers into a detached instance, and LoadValues copies that
 * instance into the live one and resolves the ids through the world data. Unhappiness is computed
 * in stages: SetStaticUnheappy and CalculateUnhappy fill the parts, TotalUnhappyTarget sums them,
 * and UpdateProvinceUnhappy moves the current value toward that target in bounded steps.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;
using System.IO;
using Realpolitiks.Separatism;

[Serializable()]
public class PlayerProvince : iSaver, ISerializable {
	
	/// <summary>
	/// Upper bounds used by the GDP and Population setters; the lower bounds come from the world
	/// economy settings.
	/// </summary>
	public const float MAX_GDP_VALUE = 1000000;
	public const float MAX_POPULATION_VALUE = 1000000;
	
	public string name;	
	
	private Province prov;
	private GlobalPlayer owner;
	private ProvinceOnMap instanceOnMap;	
	
	/// <summary>
	/// Static, so one cached economy reference is shared by every province; Clear on any instance
	/// resets it for all of them, and the next WorldEconmyManager access fetches it again.
	/// </summary>
	private static WorldEconomy worldEconmyManager;

    private ProvinceSeparatism separatism;
	
	[SerializeField]private float population=10;
	[SerializeField] private float gdp=10;
	/// <summary>
	/// Unhappiness from taxes, control, unemployment, dissent and war, rewritten by
	/// CalculateUnhappy and read by TotalUnhappyTarget.
	/// </summary>
	[SerializeField]private float unhappy;
	[SerializeField]
	private float unhappyStatic = 0;
	[SerializeField]
	private float unhappyDifferentCulture = 0;
	[SerializeField]
	private float unhappyDifferentCivilization = 0;
	[SerializeField]
	private float unhappyAdditional = 0;
	[SerializeField]
	private float currentUnhappy = 0;
	[SerializeField]
	private int resources=10;
	
	private int stockExchangeIncome;
	
	/// <summary>
	/// Day number at which the weather is re-rolled; starting at 0 makes the first
	/// UpdateActualWeather call pick a weather.
	/// </summary>
	private int dayWhenWeatherWillBeUpdated = 0;
	
	/// <summary>
	/// Filled only by the serialization constructor, and resolved into weathersToChoose by
	/// LoadValues on the live instance.
	/// </summary>
	private List<string> weathersToChooseIds = new List<string>();
	
	private List<Weather> weathersToChoose = new List<Weather>();
	
	/// <summary>
	/// The three ids below are set only when reading a save and are turned into objects in
	/// LoadValues.
	/// </summary>
	private string currWeatherId;
	private Weather currWeather;
	
	private string currClimatId;
	private Climate climat;	
	
	private string currTerrainId;
	private Terrain actualTerrain;

    /// <summary>
    /// Holds the province id read from a save until LoadValues finds the matching Province.
    /// </summary>
    private string savedProvinceID = string.Empty;
	
	private string savedCultureId = string.Empty;
	
	#region serializationConsts
	
	private const string ID = "ID";	
	private const string NAME = "NAME";
	private const string POPULATION = "POPULATION";
	private const string PROV_GDP = "PROV_GDP";
	private const string UNHAPPY_STATIC = "UNHAPPY_STATIC";
	private const string UNHAPPY_DIF_CULT = "UNHAPPY_DIF_CULT";
	private const string UNHAPPY_DIF_CIV = "UNHAPPY_DIF_CIV";
	private const string UNHAPPY_ADDITIONAL = "UNHAPPY_ADDITIONAL";
	private const string UNHAPPY_CURRENT = "UNHAPPY_CURRENT";
	private const string RESOURCES = "RESOURCES";
	private const string STOCK_EXCHANGE = "STOCK_EXCHANGE";
	private const string DAY_WHEN_WEATHER_UPDATE = "DAY_WHEN_WEATHER_UPDATE";
	private const string CUR_WEATHER = "CUR_WEATHER";
	private const string CUR_TERRAIN = "CUR_TERRAIN";
	private const string CUR_CLIMAT = "CUR_CLIMAT";
	private const string CURRENT_CULTURE = "CURRENT_CULTURE";
	private const string WEATHER_NR = "WEATHER_NR";
	/// <summary>
	/// Format pattern for indexed keys; index 0 gives "WEATHER0", so the count stored under
	/// WEATHER_NR tells the reader how many keys to read.
	/// </summary>
	private const string WEATHER = "WEATHER{0}";
	
	private const string BUILDING_PROCESS_COUNT = "BUILDING_PROCESS_COUNT";
	private const string PROCESS_ID = "PROCESS_ID_{0}";
	private const string PROCESS_TIME_TO_END = "PROCESS_TIME_TO_END_{0}";	
	private const string PROVINCE_SCORE = "PROVINCE_SCORE";
	
	private const string BUILDINGS_COUNT = "BUILDINGS_COUNT_COUNT";
	private const string BUILDING_ID = "BUILDING_ID_{0}";
	
	#endregion
	
	public PlayerProvince() {
        
	}
	
	/// <summary>
	/// Reads back every key that GetObjectData writes, so both sides must keep the same key names.
	/// Weather, terrain, climate and culture come back as ids only; the resulting instance is meant
	/// to be passed as the source of LoadValues. Building lookups go through
	/// GlobalManager.Instance.Buildings, so that manager must exist when the save is read.
	/// </summary>
	public PlayerProvince ( SerializationInfo info, StreamingContext context ) {
		savedProvinceID = info.GetString( ID );
		name  = info.GetString( NAME );
		population = info.GetSingle( POPULATION );
		gdp = info.GetSingle( PROV_GDP );
		unhappyStatic = info.GetSingle( UNHAPPY_STATIC );
		unhappyDifferentCulture = info.GetSingle( UNHAPPY_DIF_CULT );
		unhappyDifferentCivilization = info.GetSingle( UNHAPPY_DIF_CIV );
		unhappyAdditional = info.GetSingle( UNHAPPY_ADDITIONAL );
		currentUnhappy = info.GetSingle( UNHAPPY_CURRENT );
		resources = info.GetInt32( RESOURCES );
		stockExchangeIncome = info.GetInt32( STOCK_EXCHANGE );
		dayWhenWeatherWillBeUpdated = info.GetInt32( DAY_WHEN_WEATHER_UPDATE );
		// Kept here and written into the Province's score points later by LoadValues, once the
		// Province is found.
		SavedProvinceScore = info.GetInt32( PROVINCE_SCORE );
		currWeatherId = info.GetString( CUR_WEATHER );
		currTerrainId = info.GetString( CUR_TERRAIN );
		currClimatId = info.GetString( CUR_CLIMAT );		
		SavedCultureId = info.GetString( CURRENT_CULTURE );		
		
		int weatherNr = info.GetInt32( WEATHER_NR );
		for ( int i=0; i<weatherNr; i++ ) {
			string currId = info.GetString( string.Format ( WEATHER, i.ToString () ) );
			weathersToChooseIds.Add ( currId );
		}
		
		LoadBuildingsProcess ( info );
		LoadBuildings ( info );
	}
	
	/// <summary>
	/// Score read from a save; stays 0 for provinces built by Load.
	/// </summary>
	public int SavedProvinceScore { get; private set; }
	
	public Province Prov { 
		get { 
			return prov;
		} 
		set {
			prov = value;
		}
	}	
	
	public GlobalPlayer Owner {
		get {
			return owner;
		}
		set {
			owner = value;
		}
	}
	
	public ProvinceOnMap InstanceOnMap { 
		get { 
			return instanceOnMap;
		} 
		set {
			instanceOnMap = value;
		}
	}
	
	[SerializeField]
	public bool IsCapitalProvince { 
		get {
			if ( Owner == null ) {
				return false;
			}
			
			if ( Owner.CapialProvince == instanceOnMap ) {
				return true;
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Fetches the economy from the global manager on first use and caches it in the shared static
	/// field.
	/// </summary>
	private WorldEconomy WorldEconmyManager {
		get {
			if ( worldEconmyManager == null ) {
				worldEconmyManager = GlobalManager.Instance.economy;
			}
			
			return worldEconmyManager;
		}
	}

    public ProvinceSeparatism Separatism {
        get {
            return separatism;
        }
        set {
            separatism = value;
        }
    }

	#region params
	
	public float Population {
		get { 
			return population;
		} 
		set {
			// Values below the economy minimum or above MAX_POPULATION_VALUE are clamped;
			// LoadValues writes the field directly and skips this clamp.
			population = Mathf.Clamp( value, WorldEconmyManager.provinceMinPopulationValue, MAX_POPULATION_VALUE );
		}
	}
	
	public float GDP { 
		get { 
			return gdp;
		} 
		set { 
			// Clamped between the economy minimum and MAX_GDP_VALUE, as with Population.
			gdp = Mathf.Clamp ( value, WorldEconmyManager.provinceMinGDPValue, MAX_GDP_VALUE );
		}
	}
	
	public float UnhappyStatic {
		get { 
			return unhappyStatic;
		} 
		set {
			unhappyStatic = value;
		}
	}
	
	public float UnhappyDifferentCulture {
		get { 
			return unhappyDifferentCulture;
		} 
		private set {
			unhappyDifferentCulture = value;
		}
	}
	
	public float UnhappyDifferentCivilization {
		get { 
			return unhappyDifferentCivilization;
		} 
		private set {
			unhappyDifferentCivilization = value;
		}
	}
	
	public float UnhappyAdditional {
		get {
			return unhappyAdditional;
		} 
		set {
			unhappyAdditional = value;
		}
	}

    /// <summary>
    /// Contributes 0 when the province has no separatism object, as does CultureConversionProcess
    /// below.
    /// </summary>
    public float SeparatismLevelAnxiety {
        get {
            return Separatism != null ? Separatism.GetAnxietyModifier() : 0;
        }
    }

    public float CultureConversionProcess {
        get {
            return Separatism != null ? Separatism.GetConversionModifier() : 0;
        }
    }

	public float TotalUnhappyTarget {
		// Sums the static, computed, additional, separatism, conversion and owner-wide parts and
		// clamps to -1..1; needs a non-null Owner. Example: 0.3 + 0.4 + 0.2 + 0.1 + 0 + 0.2 = 1.2,
		// which is clamped to 1.
		get { return Mathf.Clamp(UnhappyStatic + unhappy + UnhappyAdditional + SeparatismLevelAnxiety + CultureConversionProcess + Owner.TotalUnhappy.AdditionalUnhappy, -1, 1); }
	}
	
	public float CurrentUnhappy {
		get {
			return currentUnhappy;
		} 
		set {
			// Setter clamps to -1..1, while UpdateProvinceUnhappy writes the field and clamps it
			// to 0..1.
			currentUnhappy = Mathf.Clamp(value, -1, 1);
		}
	}
	
	public int Resources {
		get { 
			return resources;
		} 
		set {
			// Negative values are stored as 0, as are negative StockExchangeIncome values.
			resources = Mathf.Max( 0, value );
		}
	}
	
	public int StockExchangeIncome {
		get { 
			return stockExchangeIncome;
		} 
		set {
			stockExchangeIncome = Mathf.Max( 0, value );
		}
	}
	
	#endregion
	
	#region savedData
	
	public string SavedProvinceID {
		get{
			return savedProvinceID;
		}
	}
	
	public Weather CurrWeather {
		get {
			return currWeather;
		}
	}
	
	public Terrain ActualTerrain {
		get {
			return actualTerrain;
		}
	}
	
	public string SavedCultureId {
		get {
			return savedCultureId;
		}
		set {
			savedCultureId = value;
		}
	}
	
	#endregion
	
	#region provinceBuildings
	
	private List<ProvinceBuilding> buildingsList = new List<ProvinceBuilding> ();
	
	public List<ProvinceBuilding> BuildingsList {
		get { 
			return buildingsList;
		} 
	}
	
	private List<ProvinceBuildingProcess> buildingProcessList = new List<ProvinceBuildingProcess>();
	
	public List<ProvinceBuildingProcess> BuildingProcessList {
		get {
			return buildingProcessList;	
		}
	}
	
	#endregion
	
	#region public
	
	/// <summary>
	/// Drops references to the owner, map instance, shared economy cache and separatism, and
	/// empties both building lists; prov and the numeric values are kept.
	/// </summary>
	public void Clear () {
		owner = null;
		instanceOnMap = null;
		worldEconmyManager = null;
        separatism = null;
		
		buildingsList.Clear ();
		buildingProcessList.Clear ();
	}	
	
	public void Load ( Province province ) {
		GameStartData data = GlobalManager.Instance.Data.others;
		
		prov = province;
		// Goes through the clamping setters. The resources multiplier is cast to int before
		// multiplying, so a multiplier of 2.7 acts as 2.
		Population = province.population * data.provincePopulationMultiplayer;
		GDP = ( province.baseGDP ) * data.provinceGdpMultiplayer;
		Resources = province.resources * (int) GlobalManager.Instance.economy.resourcesInProvinceMultiplayer;
		
		climat = GlobalManager.Instance.WorldData.GetClimate ( prov.climateID );
		if ( climat == null ) {
			Debug.Log ("Province " + prov.id + " haven't any climat" );
			// Falls back to the first configured climate so that weather selection below always
			// has a climate.
			climat = GlobalManager.Instance.Data.climates[0];
		}
		
		// Must run after the climate is set, because CheckForWeater reads climat.weatherData; day
		// 0 passes the check because dayWhenWeatherWillBeUpdated starts at 0.
		UpdateActualWeather( 0 );
		SetRandomPorvinceTerrain( );
		
		name = Prov.interialName;
	}
	
	public void StartNew() {
	}
	
	public bool CanStartBuilding ( ProvinceBuilding buildingDefinition, bool ignoreCosts = false ) {
		return CanStartBuilding ( Owner, buildingDefinition, ignoreCosts );
	}
	
	/// <summary>
	/// Returns false on a null definition or player, when the building already stands or is being
	/// built, when the player lacks the project, or when any other construction is running. Only
	/// one construction can run in a province at a time. Costs are checked only when ignoreCosts is
	/// false.
	/// </summary>
	public bool CanStartBuilding ( GlobalPlayer player, ProvinceBuilding buildingDefinition, bool ignoreCosts = false ) {
		if ( buildingDefinition == null || player == null || IsBuildingActive ( buildingDefinition.BuildingId ) || IsBuildingInProcess ( buildingDefinition.BuildingId ) || buildingDefinition.IsMissingProject ( player ) ) {
			return false;
		}
		
		if ( BuildingProcessList.Count > 0 ) {
			return false;
		}
		
		if ( !ignoreCosts ) {
			return buildingDefinition.CanAfford ( player );
		} else {
			return true;
		}
	}
	
	public bool IsBuildingActive ( string buildingId ) {
		ProvinceBuilding building = GetBuilding ( buildingId );
		return building != null;
	}
	
	public bool IsBuildingInProcess ( string buildingId ) {
		ProvinceBuildingProcess buildingProcess = GetBuildingInProcess ( buildingId );
		return buildingProcess != null;
	}
	
	/// <summary>
	/// List.Find returns null when no building has this id, which IsBuildingActive turns into
	/// false.
	/// </summary>
	public ProvinceBuilding GetBuilding ( string buildingId ) {
		ProvinceBuilding retBuilding = BuildingsList.Find ( (ProvinceBuilding obj) => obj.BuildingId == buildingId );
		return retBuilding;
	}
	
	public ProvinceBuildingProcess GetBuildingInProcess ( string buildingId ) {
		return BuildingProcessList.Find ( (ProvinceBuildingProcess obj) => obj.BuildingDefinition.BuildingId == buildingId );
	}
	
	#endregion
	
	#region serialize
	
	public void SaveState ( BinaryWriter bw ) {
	}
	
	public void LoadState ( BinaryReader br ) {
		
	}
	
	#endregion
	
	#region politic_actions
	
	/// <summary>
	/// Rebuilds the static part from scratch: all three values are reset, then the owner's culture
	/// and civilization penalties are added when the province's culture or civilization is absent
	/// from the owner's country. Both penalties add into unhappyStatic, so a province differing in
	/// both gets their sum. Returns early, leaving the values unchanged, when the province, global
	/// managers or owner are missing.
	/// </summary>
	public void SetStaticUnheappy () {
		if ( prov == null || GlobalManager.Instance == null || GlobalManager.Instance.relations == null || Owner == null ) {
			return;
		}
		
		unhappyStatic = 0;
		
		UnhappyDifferentCulture = 0;
		UnhappyDifferentCivilization = 0;
		
		Culture provCulture = prov.CurrentCulture;
		Civilization provCiv = prov.CurrentCivilization;
		
		RelationManager relationsManager = GlobalManager.Instance.relations;
		
		if ( !Owner.Country.CultureInCountry ( provCulture ) ) {
			float val = Owner.TotalUnhappy.DifferentCultureUnhappyValue;
			unhappyStatic += val;
			UnhappyDifferentCulture += val;
		}
		
		if ( !Owner.Country.CivilizationInCountry( provCiv ) ) {
			float val = Owner.TotalUnhappy.DifferentCivilizationUnhappyValue;
			unhappyStatic += val;
			UnhappyDifferentCivilization += val;
		}
	}

	/// <summary>
	/// Stores the sum of the tax, control, unemployment, dissent and war-exhaustion modifiers in
	/// the unhappy field for TotalUnhappyTarget. It returns CurrentUnhappy, which this method does
	/// not change.
	/// </summary>
	public float CalculateUnhappy () {
		unhappy = GlobalManager.Instance.economy.GetUnheappyModFromTaxes(Owner.Economy.TaxRate.FloatValue);
		unhappy += GlobalManager.Instance.voting.GetUnheappyMod (Owner.Control.ParameterValueClamped);
		
		// Adds the high-unemployment modifier only when unemployment is strictly above the owner's
		// development-level threshold.
		if ( Owner.Economy.Unemployment.ParameterValue > Owner.Economy.EconomicDevelopment.EDLevel.hightUnemployesLevel ) {
			unhappy += GlobalManager.Instance.economy.hightUneployesUnheappyMod;
		}
		
		unhappy += Owner.PoliticSystem.populationDissent;
		unhappy += GlobalManager.Instance.war.GetWarExhaustionToUnhappyModifier ( Owner );
		
		return CurrentUnhappy;
	}
	
	public void UpdateProvinceUnhappy () {
		GameStartData data = GlobalManager.Instance.Data.others;
		// Runs only on ticks where the timer hits the configured period; IsIntervalueHit is
		// evaluated before the owner null check.
		if ( GlobalManager.Instance.timer.IsIntervalueHit ( data.unhappyChangeLimitTimePeroid ) && Owner != null ) {
			float diff = (TotalUnhappyTarget - currentUnhappy);
			// Limits the move to at most unhappyChangeOverPeroid in the direction of the target.
			// Example: target 0.5, current 0.1, limit 0.1 gives diff 0.4, step 0.1, new value 0.2.
			float maxDiff = Mathf.Sign ( diff ) * Mathf.Min ( Mathf.Abs( diff ), data.unhappyChangeOverPeroid );
			currentUnhappy += maxDiff;
			currentUnhappy = Mathf.Clamp01(currentUnhappy);
		}
	}
	
	public string GetPopulationStr() {
		// Shows population divided by 100 with no decimals; 1234 gives "12".
		return (population*0.01f).ToString("F0");
	}
	
	/// <summary>
	/// Shown as a rounded percentage; 0.456 gives "46%".
	/// </summary>
	public string GetUnheappyStr() {
		return (CurrentUnhappy*100).ToString("F0") + "%";
	}
	
	#endregion
	
	#region weatherLogic
	
	public void UpdateActualWeather ( int currDay ) {
		if ( currDay >= dayWhenWeatherWillBeUpdated ) {
			// Integer Random.Range excludes the upper bound; with min 3 and max 7 the gap is 3 to
			// 6 days. Example: day 10 with a roll of 4 sets the next change for day 14.
			int days = UnityEngine.Random.Range( GlobalManager.Instance.Data.others.daysBetweenWeaterChangesMin, GlobalManager.Instance.Data.others.daysBetweenWeaterChangesMax  );
			dayWhenWeatherWillBeUpdated = currDay + days;
			CheckForWeater();
		}
	}
	
	/// <summary>
	/// Collects every weather whose month range, inclusive at both ends, contains the current
	/// month, then picks one at random. At least one entry must cover the month, because the pick
	/// indexes the list directly.
	/// </summary>
	private void CheckForWeater () {
		int currMonth = GlobalManager.Instance.timer.GetCurentMonth();
		weathersToChoose.Clear();
		foreach ( Climate.WeatherData weatherData in climat.weatherData ) {
			if ( currMonth >= weatherData.startTime && currMonth <= weatherData.endTime ) {
				weathersToChoose.Add ( weatherData.currentWeather );
			}
		}
		
		currWeather = weathersToChoose[UnityEngine.Random.Range( 0, weathersToChoose.Count)];
	}
	
	#endregion cultures
	
	/// <summary>
	/// Updates the province's culture id, culture object and civilization, then has the owner react
	/// and recompute static unhappiness; Owner must be set before calling.
	/// </summary>
	public void ChangeCulture ( Culture newCulture ) {
		Prov.cultureID = newCulture.id;
		Prov.CurrentCulture = newCulture;
		Prov.CurrentCivilization = newCulture.CurrentCivilization;
		
		Owner.NotifyProvinceCultureChanged ( this );
		Owner.CalculateStaticUnhappy ();
	}
	
	public void SetRandomPorvinceTerrain () {
		string terrainId = string.Empty;
		float terrainValue = UnityEngine.Random.value;
		float actual = 0;
		
		// A province with exactly one terrain takes it directly and skips the weighted roll.
		if ( prov.Terrains.Count == 1 ) {
			actualTerrain = prov.Terrains [0];
			return;
		}
		
		// Weighted pick over cumulative participation. Example: shares 0.6 and 0.4 with a roll of
		// 0.7: after the first entry the total is 0.6, not above 0.7; after the second it is 1.0,
		// so the second terrain is chosen. If no running total exceeds the roll, terrainId stays
		// empty and actualTerrain keeps its previous value.
		foreach ( Province.TerrainStructure structure in prov.terrainTypes ) {
			actual += structure.participation;
			if ( actual > terrainValue ) {
				terrainId = structure.terrainID;
				break;
			}
		}
		
		if ( terrainId != string.Empty ) {
			actualTerrain = GlobalManager.Instance.WorldData.GetTerrain ( terrainId );
		}
	}
	
	/// <summary>
	/// Returns the rolled terrain's modifier for the unit from the attacker or defender list, or
	/// null when the unit has no entry. ActualTerrain must be set.
	/// </summary>
	public Terrain.UnitBattleModifier GetTerrainModifierForUnits ( string unitId, bool asAttacker ) {
		List<Terrain.UnitBattleModifier> modList = null;
		if ( asAttacker ) { 
			modList = ActualTerrain.attackerBattleModyfier;
		} else {
			modList = ActualTerrain.defenderBattleModyfier;
		}
		
		Terrain.UnitBattleModifier retVal = modList.Find ( (Terrain.UnitBattleModifier currentModifier) => currentModifier.unitID == unitId );
		return retVal;
	}
	
	/// <summary>
	/// Same lookup against the current weather's modifier lists.
	/// </summary>
	public Terrain.UnitBattleModifier GetWeatherModifierForUnits ( string unitId, bool asAttacker ) {
		List<Terrain.UnitBattleModifier> modList = null;
		if ( asAttacker ) { 
			modList = CurrWeather.attackerBattleModyfier;
		} else {
			modList = CurrWeather.defenderBattleModyfier;
		}
		
		Terrain.UnitBattleModifier retVal = modList.Find ( (Terrain.UnitBattleModifier currentModifier) => currentModifier.unitID == unitId );
		return retVal;
	}
	
	/// <summary>
	/// Uses the province's most common terrain instead of the randomly rolled one.
	/// </summary>
	public Terrain.UnitBattleModifier GetMostCommonTerrainModifierForUnits ( string unitId, bool asAttacker ) {
		List<Terrain.UnitBattleModifier> modList = null;
		if ( asAttacker ) { 
			modList = Prov.MostCommonTerrain.attackerBattleModyfier;
		} else {
			modList = Prov.MostCommonTerrain.defenderBattleModyfier;
		}
		
		Terrain.UnitBattleModifier retVal = modList.Find ( (Terrain.UnitBattleModifier currentModifier) => currentModifier.unitID == unitId );
		return retVal;
	}

	public int CalculateStockExchange ( GlobalPlayer stockOwner, out float attracionFactorValue, bool isCapital=true ) {
		// Only the owner's capital computes stock income; any other province returns 0 and a 0
		// factor.
		if ( InstanceOnMap != owner.CapialProvince ) {
			attracionFactorValue = 0;
			return 0;
		}

		PlayerStockExchange ownerStockExchange = owner.Economy.StockExchange;
		PlayerStockExchange targetStockExchange = stockOwner.Economy.StockExchange; 
		
		// Takes this player's attraction toward stockOwner's exchange, or 0 if none is recorded,
		// and divides it by the owner's global attraction to get a share.
		float attractionFactor = ownerStockExchange.AttractionFactors.ContainsKey ( stockOwner.Economy.StockExchange ) ? ownerStockExchange.AttractionFactors[stockOwner.Economy.StockExchange].AttractionFactorValue : 0;
		attractionFactor /= ownerStockExchange.GlobalStockAttraction;
		
		if ( attractionFactor < 0 ) {
			attractionFactor = 0;
		}
		
		int value = 0;
		
		float gdpParticipationToMoney = ownerStockExchange.StockManager.GdpParticipationToMoney;
		int playerGDPValue = owner.Economy.GDP.ParameterValue;
		// Income is owner GDP × attraction share × GDP-to-money rate, floored and kept at 0 or
		// above. Example: GDP 1000, share 0.2, rate 0.5 gives 100.
		value = Mathf.FloorToInt ( playerGDPValue * attractionFactor * gdpParticipationToMoney);		
		value = Mathf.Clamp ( value, 0, int.MaxValue );
		
		// Writes the same income into every province the owner holds, this capital included.
		foreach ( PlayerProvince  provice in Owner.Provinces ) {
			provice.StockExchangeIncome = value;
		}
		
		attracionFactorValue = attractionFactor;
		
		return value;
	}
	
	//load from source
	public void LoadValues ( PlayerProvince source ) {
		// Raw fields are copied straight from the source, skipping the clamping setters.
		name = source.name;
		population = source.population;
		gdp = source.gdp;
		unhappyStatic = source.unhappyStatic;
		unhappyDifferentCulture = source.unhappyDifferentCulture;
		unhappyDifferentCivilization = source.unhappyDifferentCivilization;
		unhappyAdditional = source.unhappyAdditional;
		currentUnhappy = source.currentUnhappy;
		resources = source.resources;
		stockExchangeIncome = source.stockExchangeIncome;
		dayWhenWeatherWillBeUpdated = source.dayWhenWeatherWillBeUpdated;
		
		SavedCultureId = source.SavedCultureId;
		
		WorldDataProvider worldData = GlobalManager.Instance.WorldData;
		
		// Ids that don't resolve leave the current weather, terrain or climate unchanged.
		Weather tmpWeather = worldData.GetWeather ( source.currWeatherId );
		if ( tmpWeather != null ) {
			currWeather =  tmpWeather;
		}
		
		Terrain tmpTerrain = worldData.GetTerrain ( source.currTerrainId );
		if ( tmpTerrain != null ) {
			actualTerrain = tmpTerrain;
		}
		
		Climate tmpClimate = worldData.GetClimate ( source.currClimatId );
		if ( tmpClimate != null ) {
			climat = tmpClimate;
		}
		
		weathersToChoose.Clear ();
		
		foreach ( string currWeatherId in source.weathersToChooseIds ) {
			Weather currWeater = worldData.GetWeather ( currWeatherId );
			if ( currWeater != null ) {
				weathersToChoose.Add ( currWeater );
			}
		}
		
		// The Province is resolved before the culture, because ChangeCulture writes into Prov; if
		// the id is unknown, the previous Province and score stay.
		Province tmpProvince = GlobalManager.Instance.WorldData.GetProvince ( source.savedProvinceID );
		
		if ( tmpProvince != null ) {
			prov = tmpProvince;
			SavedProvinceScore = source.SavedProvinceScore;
			prov.scorePoints = SavedProvinceScore;
		}
		
		// Applying the saved culture goes through ChangeCulture, so Owner must already be set when
		// a culture id resolves.
		Culture loadedCulture = worldData.GetCulture ( SavedCultureId );
		if ( loadedCulture != null ) {		
			ChangeCulture ( loadedCulture );
		}
		
		BuildingProcessList.Clear ();
		BuildingsList.Clear ();
		
		// AddRange copies element references, so the live and source instances share the same
		// building and process objects.
		BuildingProcessList.AddRange ( source.BuildingProcessList );
		BuildingsList.AddRange ( source.BuildingsList );
		
		// Processes were created against the source instance during deserialization, so each is
		// pointed at this live province; human owners also get a notification for every running
		// construction.
		foreach ( ProvinceBuildingProcess process in BuildingProcessList ) {
			process.TargetProvince = this;
			if ( Owner.IsHumanPlayer ) {
				GlobalManager.Instance.notificationCenter.PushNotification( new ProvinceBuildingNotification ( process ) );
			}
		}
	}
	
	/// <summary>
	/// Saves ids instead of objects; prov, currWeather, actualTerrain, climat and the province's
	/// current culture must all be non-null when saving.
	/// </summary>
	public void GetObjectData ( SerializationInfo info, StreamingContext context ) {
		info.AddValue ( ID, prov.id );
		info.AddValue ( NAME, name );
		info.AddValue ( POPULATION, population );
		info.AddValue ( PROV_GDP, gdp );
		info.AddValue ( UNHAPPY_STATIC, unhappyStatic );
		info.AddValue ( UNHAPPY_DIF_CULT, unhappyDifferentCulture );
		info.AddValue ( UNHAPPY_DIF_CIV, unhappyDifferentCivilization );
		info.AddValue ( UNHAPPY_ADDITIONAL, unhappyAdditional );
		info.AddValue ( UNHAPPY_CURRENT, currentUnhappy );
		info.AddValue ( RESOURCES, resources );
		info.AddValue ( STOCK_EXCHANGE, stockExchangeIncome );
		info.AddValue ( DAY_WHEN_WEATHER_UPDATE, dayWhenWeatherWillBeUpdated );
		info.AddValue ( PROVINCE_SCORE, prov.scorePoints );
		info.AddValue ( CUR_WEATHER, currWeather.id );
		info.AddValue ( CUR_TERRAIN, actualTerrain.id);
		info.AddValue ( CUR_CLIMAT, climat.id );
		info.AddValue ( CURRENT_CULTURE, Prov.CurrentCulture.id );
		info.AddValue ( WEATHER_NR, weathersToChoose.Count );
		
		for ( int i=0; i<weathersToChoose.Count; i++ ) {
			info.AddValue ( string.Format(WEATHER, i.ToString()), weathersToChoose[i].id );
		}
		
		SaveProcessList ( info );
		SaveBuildingsList ( info );
	}
	
	private void SaveProcessList ( SerializationInfo info ) {
		int count = BuildingProcessList.Count;
		info.AddValue ( BUILDING_PROCESS_COUNT, count );
		for ( int i=0; i<count; i++ ) {
			string indexStr = i.ToString ();
			ProvinceBuildingProcess process = BuildingProcessList [i];
			// The id and remaining time share the same index suffix so LoadBuildingsProcess can
			// pair them back up.
			info.AddValue ( string.Format ( PROCESS_ID, indexStr ), process.BuildingDefinition.BuildingId );
			info.AddValue ( string.Format ( PROCESS_TIME_TO_END, indexStr), process.TimeToEnd );
		}
	}
	
	private void SaveBuildingsList ( SerializationInfo info ) {
		int count = BuildingsList.Count;
		info.AddValue ( BUILDINGS_COUNT, count );
		for ( int i=0; i<count; i++ ) {
			string indexStr = i.ToString ();
			ProvinceBuilding currBuilding = BuildingsList[i];
			info.AddValue ( string.Format ( BUILDING_ID, indexStr ), currBuilding.BuildingId );
		}
	}
	
	/// <summary>
	/// Rebuilds buildings from their ids by copying each definition from the buildings manager;
	/// unknown ids are skipped, so fewer buildings than saved may come back.
	/// </summary>
	private void LoadBuildings ( SerializationInfo info ) {
		BuildingsList.Clear ();
		int count = info.GetInt32( BUILDINGS_COUNT );
		BuildingsManager buildingsMan = GlobalManager.Instance.Buildings;
		for ( int i=0; i<count; i++ ) {
			string id = info.GetString ( string.Format ( BUILDING_ID, i.ToString() ) );
			ProvinceBuilding provBuilding = buildingsMan.GetBuilding ( id );
			if ( provBuilding != null ) {
				ProvinceBuilding newProvBuilding = new ProvinceBuilding ( provBuilding );
				BuildingsList.Add ( newProvBuilding );
			}
		}
	}
	
	/// <summary>
	/// Recreates each unfinished construction from its definition, restores the remaining time and
	/// recomputes progress from it; unknown ids are skipped.
	/// </summary>
	private void LoadBuildingsProcess ( SerializationInfo info ) {
		BuildingProcessList.Clear();
		int count = info.GetInt32 (BUILDING_PROCESS_COUNT );
		BuildingsManager buildingsManager = GlobalManager.Instance.Buildings;
		for ( int i=0; i<count; i++ ) {
			string indexStr = i.ToString ();
			string buildingId = info.GetString ( string.Format ( PROCESS_ID, indexStr ) );
			int timeToEnd = info.GetInt32 ( string.Format ( PROCESS_TIME_TO_END, indexStr ) );
			ProvinceBuilding provbuilding = buildingsManager.GetBuilding ( buildingId );
			if ( provbuilding != null ) {
				ProvinceBuildingProcess newProcess = new ProvinceBuildingProcess ( provbuilding, this );
				newProcess.TimeToEnd = timeToEnd;
				newProcess.CalculateProgress ();
				
				BuildingProcessList.Add ( newProcess );
			}
		}
	}
}
