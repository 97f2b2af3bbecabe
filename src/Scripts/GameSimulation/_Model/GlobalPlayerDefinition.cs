/*
 * Stores one player's full simulation state and saves and loads it through custom ISerializable
 * serialization. The state is a set of scalar flags and counters plus references to per-player
 * state objects (money, army, economy, politics and others) and a list of provinces. GetObjectData
 * writes each value under a fixed string key, and the deserialization constructor reads the same
 * keys back, so the key constants are the contract between saving and loading. Provinces are
 * flattened into a count plus one indexed key per element. The formatter calls GetObjectData when
 * saving and the special constructor when loading; the parameterless constructor creates a fresh
 * instance.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;


[Serializable]
public class GlobalPlayerDefinition : ISerializable
{
	/// <summary>
	/// These strings are the keys stored in the serialized data, not just labels. Changing a value,
	/// or reusing a key for another member, makes data written under the old key unreadable: the
	/// constructor's lookup for that key will fail.
	/// </summary>
	private const string SCORE_POINTS = "SCORE_POINTS";
	private const string ACTION_POINTS = "ACTION_POINTS";
	private const string POPULATION = "POPULATION";
	private const string CURRENT_POLITICAL_SYSTEM = "CURRENT_POLITICAL_SYSTEM";
	private const string ADD_TO_BLOCK_COOLDOWN = "ADD_TO_BLOCK_COOLDOWN";
	private const string ECONOMY_CONTROL = "ECONOMY_CONTROL";
	private const string CONTROL = "CONTROL";
	private const string MILITARISM = "MILITARISM";
	private const string CUSTOM_SETTINGS = "CUSTOM_SETTINGS";
	private const string NUCLEAR_POTENTIAL = "NUCLEAR_POTENTIAL";
	private const string POLITIC_SYSTEM_VALUE = "POLITIC_SYSTEM_VALUE";
	private const string MONTH_WHEN_VOTING = "MONTH_WHEN_VOTING";
	private const string BAD_BOY = "BAD_BOY";
	private const string WAR_EXHAUSTION = "WAR_EXHAUSTION";
	private const string UNHAPPY = "UNHAPPY";
	private const string ID_STRING = "ID";
	private const string CORE_PROVINCE_IN_OTHER = "CORE_PROVINCE_IN_OTHER";
	private const string OTHER_CORE_IN_OUR = "OTHER_CORE_IN_OUR";
	private const string ARMY = "ARMY";
	private const string ECONOMY = "ECONOMY";
	private const string RIOT_COOLDOWN = "RIOT_COOLDOWN";
	private const string IS_HUMAN = "IS_HUMAN";
	private const string IS_TEMPORARY = "IS_TEMPORARY";
	private const string IS_RIOT = "IS_RIOT";
	private const string SHOULD_REACT = "SHOULD_REACT";
	private const string ELECTION_EVENTS_RANDOMIZED = "ELECTION_EVENTS_RANDOMIZED";
	private const string CURRENT_INDUSTRY_TO_AP = "CURRENT_INDUSTRY_TO_AP";
	private const string PROGRAMS = "PROGRAMS";
	private const string PREVIOUS_POLITICAL_SYSTEM = "PREVIOUS_POLITICAL_SYSTEM";
	private const string NONE_EXIST = "NONE_EXIST";
	private const string MONEY = "MONEY";
	private const string DEBT = "DEBT";
	private const string GDP_STRING = "GDP_STRING";
	private const string RESOURCES = "RESOURCES";
	private const string INDUSTRY_LEVEL_RESOURCES_MEETS = "INDUSTRY_LEVEL_RESOURCES_MEETS";
	private const string INDUSTRY_LEVEL_HDI_MEETS = "INDUSTRY_LEVEL_HDI_MEETS";
	private const string EXPORT_EFFICIENCY = "EXPORT_EFFICIENCY";
	private const string UNEMPLOYMENT = "UNEMPLOYMENT";
	private const string TAX_RATE = "TAX_RATE";
	private const string PROJECT_MONEY_COST = "PROJECT_MONEY_COST";
	private const string PROJECT_AP_COST = "PROJECT_AP_COST";
	private const string ECONOMIC_DEVELOPMENT = "ECONOMIC_DEVELOPMENT";
	private const string HDI_STRING = "HDI_STRING";
	private const string STOCK_EXCHANGE = "STOCK_EXCHANGE";
	private const string INDUSTRY_LEVEL_TO_GDP = "INDUSTRY_LEVEL_TO_GDP";
	private const string DEBT_PERCENTAGE = "DEBT_PERCENTAGE";
	private const string DAYS_FROM_PREVIOUS_MONEY_CHECK = "DAYS_FROM_PREVIOUS_MONEY_CHECK";
	private const string CURRENT_INDUSTRY_LEVEL = "CURRENT_INDUSTRY_LEVEL";
	private const string ARMY_POWER = "ARMY_POWER";
	private const string ARMY_COSTS = "ARMY_COSTS";
	private const string COUNTRY = "COUNTRY";
	private const string LIBERATOR_ID = "LIBERATOR_ID";
	private const string OLD_OWNER_ID = "OLD_OWNER_ID";
	/// <summary>
	/// Holds the number of provinces written, which tells the constructor how many indexed keys to
	/// read.
	/// </summary>
	private const string PROVINCES_NR = "PROVINCES_NR";
	/// <summary>
	/// Composite format for per-province keys: string.Format with index 0 gives "PROVINCES0", and
	/// index 2 gives "PROVINCES2".
	/// </summary>
	private const string PROVINCE = "PROVINCES{0}";
	private const string RIOT_PLAYER_ID = "RIOT_PLAYER_ID";
	private const string HUMAN_WAR_AI_INDEX = "HUMAN_WAR_AI_INDEX";
	private const string CHANGED_FLAG_ID = "CHANGED_FLAG_ID";
    private const string IS_GAME_FINISHED = "IS_GAME_FINISHED";

    #region Player properties


    /// <summary>
    /// These auto-properties carry no serialization attributes. They are persisted only because
    /// GetObjectData adds each one explicitly and the constructor reads it back, so a new property
    /// must be added to both methods to survive a save and load.
    /// </summary>
    public PoliticSystem.Type CurrentPoliticalSystem { get; set; }
    public int DayWhenJoiningToBlockWillBeAvailable { get; set; }
    public int MonthWhenWillBeVoting { get; set; }
    public int ID { get; set; }
    public bool HaveCoreProvinceInOtherCountry { get; set; }
    public bool OtherCountryHaveCoreProvineInIt { get; set; }
    public int RiotCooldown { get; set; }
    public bool IsHumanPlayer { get; set; }
    public bool IsTemporaryPlayer { get; set; }
    public bool IsRiotPlayer { get; set; }
    public bool ShouldReactElections { get; set; }
    public bool ElectionEventsAlreadyRandomized { get; set; }
    public float CurIndustryLevelToAP { get; set; }
    public bool NoneExist { get; set; }
    public bool IndustryLevelResourcesMeets { get; set; }
    public bool IndustryLevelHDIMeets { get; set; }
    public int ProjectMoneyCost { get; set; }
    public int ProjectAPCost { get; set; }
    public float CurIndustryLevelToGDP { get; set; }
    public float DebtPercentage { get; set; }
    public int CurrentIndustryLevel { get; set; }
    public int HumanPlayerAiControllerIndex { get; set; }
	public string ChangedFlagId { get; set; }
    public bool IsGameFinished { get; set; }
    #endregion

    #region Serialuzed
    /// <summary>
    /// NonSerialized keeps these fields out of default field-by-field serialization. Because the
    /// class implements ISerializable, their values are still written, by GetObjectData through the
    /// matching properties.
    /// </summary>
    [NonSerialized]
	private PlayerScorePoints scorePoints;

    [NonSerialized]
	private PlayerActionPoints actionPoints;

    [NonSerialized]
	private PlayerPopulation population;

    [NonSerialized]
	private PlayerEconomyControl economyControl;

    [NonSerialized]
	private PlayerPersonalControl control;

    [NonSerialized]
	private PlayerMilitarism militarism;

    [NonSerialized]
	private PlayerCustomSettings customSettings;

    [NonSerialized]
	private PlayerNuclearPotential nuclearPotential;

    [NonSerialized]
	private PlayerPoliticSystem politicSystemValue;

    [NonSerialized]
	private PlayerWarmonger badBoy;

    [NonSerialized]
	private PlayerWarExhaustion warExhaustion;

    [NonSerialized]
	private PlayerUnhappy totalUnhappy;

    [NonSerialized]
	private Army army;

    [NonSerialized]
	private PlayerArmyPower armyPower;

    [NonSerialized]
	private PlayerArmyCosts armyCosts;

    [NonSerialized]
	private GlobalPlayerEconomy economy;

    [NonSerialized]
	private PlayerPrograms programs;

    /// <summary>
    /// Stored as an enum, but the constructor reads it back as an Int32 and casts it. The two
    /// methods must keep agreeing on that form.
    /// </summary>
    [NonSerialized]
	private PoliticSystem.Type previousPoliticSystem;

    [NonSerialized]
	private PlayerMoney money;

    [NonSerialized]
	private PlayerDebt debt;

    [NonSerialized]
	private PlayerGDP gdp;

    [NonSerialized]
	private PlayerResources naturalResources;

    [NonSerialized]
	private PlayerTrade exportEffiency;

    [NonSerialized]
	private PlayerUnemployment unemployment;

    [NonSerialized]
	private PlayerTaxes taxRate;

    [NonSerialized]
	private PlayerEconomicDevelopment economicDevelopment;

    [NonSerialized]
	private PlayerHDI hdi;

    [NonSerialized]
	private PlayerStockExchange stockExchange;

    [NonSerialized]
	private Country playerCountry;

    [NonSerialized]
	private int playerLiberatorId;

    [NonSerialized]
	private int playerOldOwnerId;

    /// <summary>
    /// Initialized here rather than in a constructor because field initializers run before either
    /// constructor body. The deserialization constructor appends to this list and would otherwise
    /// hit a null list.
    /// </summary>
    [NonSerialized]
	private List<PlayerProvince> provinces = new List<PlayerProvince>();

    [NonSerialized]
	private int riotId;

	/// <summary>
	/// Creates an empty player. Every reference-typed state object stays null, and only the
	/// province list exists (empty), until callers assign the properties.
	/// </summary>
	public GlobalPlayerDefinition(){
	}

	/// <summary>
	/// Called by the formatter when loading. SerializationInfo is keyed, so the reads need not
	/// follow the write order. A key that was never written makes the lookup throw
	/// SerializationException, so data saved before a key existed cannot be loaded here. Each cast
	/// throws InvalidCastException if the stored type differs, and a stored null passes through as
	/// null.
	/// </summary>
	public GlobalPlayerDefinition(SerializationInfo info, StreamingContext context){
		ID =(int) info.GetValue(ID_STRING,typeof(int));
		// Reading with typeof(object) returns the stored object as-is. The cast then fixes its
		// type, so this must match the runtime type GetObjectData wrote.
		ScorePoints = (PlayerScorePoints)info.GetValue (SCORE_POINTS, typeof(object));
		ActionPoints = (PlayerActionPoints)info.GetValue (ACTION_POINTS, typeof(object));
		Population =(PlayerPopulation) info.GetValue (POPULATION, typeof(object));
		// The enum is requested by its own type, unlike PreviousPoliticSystem, which goes through
		// GetInt32.
		CurrentPoliticalSystem =(PoliticSystem.Type) info.GetValue(CURRENT_POLITICAL_SYSTEM, typeof(PoliticSystem.Type));
		DayWhenJoiningToBlockWillBeAvailable = (int)info.GetValue(ADD_TO_BLOCK_COOLDOWN, typeof(int));
		EconomyControl = (PlayerEconomyControl)info.GetValue(ECONOMY_CONTROL, typeof(object));
		Control = ( PlayerPersonalControl)info.GetValue(CONTROL, typeof(object));
		Militarism = (PlayerMilitarism)info.GetValue(MILITARISM, typeof(object));
		CustomSettings = ( PlayerCustomSettings)info.GetValue(CUSTOM_SETTINGS, typeof(object));
		NuclearPotential = (PlayerNuclearPotential) info.GetValue(NUCLEAR_POTENTIAL, typeof(object));
		PoliticSystemValue = (PlayerPoliticSystem) info.GetValue(POLITIC_SYSTEM_VALUE, typeof(object));
		MonthWhenWillBeVoting = (int)info.GetValue(MONTH_WHEN_VOTING, typeof(int));
		BadBoy = (PlayerWarmonger) info.GetValue(BAD_BOY, typeof(object));
		WarExhaustion = (PlayerWarExhaustion) info.GetValue(WAR_EXHAUSTION, typeof(object));
		TotalUnhappy = (PlayerUnhappy)info.GetValue( UNHAPPY, typeof(object));
		// Typed getters such as GetBoolean convert the stored value through the formatter's
		// converter rather than only casting it.
		HaveCoreProvinceInOtherCountry = info.GetBoolean(CORE_PROVINCE_IN_OTHER);
		OtherCountryHaveCoreProvineInIt = info.GetBoolean(OTHER_CORE_IN_OUR);
		Army = (Army) info.GetValue(ARMY, typeof(object)); 
		ArmyPower = (PlayerArmyPower) info.GetValue(ARMY_POWER, typeof(object)); 
		ArmyCosts = (PlayerArmyCosts) info.GetValue(ARMY_COSTS, typeof(object));
		// The key name differs from the property name. Only the key string has to match between
		// the write and the read.
		HumanPlayerAiControllerIndex = info.GetInt32(HUMAN_WAR_AI_INDEX);
        IsGameFinished = info.GetBoolean(IS_GAME_FINISHED);

		Economy = (GlobalPlayerEconomy) info.GetValue(ECONOMY, typeof(object));
		RiotCooldown = (int)info.GetValue(RIOT_COOLDOWN, typeof(int));
		IsHumanPlayer = info.GetBoolean(IS_HUMAN);
		IsTemporaryPlayer = info.GetBoolean(IS_TEMPORARY);
		IsRiotPlayer = info.GetBoolean(IS_RIOT);
        ShouldReactElections = info.GetBoolean(SHOULD_REACT);
        ElectionEventsAlreadyRandomized = info.GetBoolean(ELECTION_EVENTS_RANDOMIZED);
		CurIndustryLevelToAP = info.GetSingle(CURRENT_INDUSTRY_TO_AP);
		Programs = (PlayerPrograms)info.GetValue(PROGRAMS, typeof(object));
		// The value was written as a boxed enum. GetInt32 converts it to its underlying integer,
		// and the cast restores the enum type.
		PreviousPoliticSystem = (PoliticSystem.Type) info.GetInt32(PREVIOUS_POLITICAL_SYSTEM);
		NoneExist = info.GetBoolean(NONE_EXIST);
		Money = (PlayerMoney) info.GetValue(MONEY, typeof(object));
		Debt = (PlayerDebt) info.GetValue(DEBT, typeof(object));
		GDP =(PlayerGDP) info.GetValue(GDP_STRING, typeof(object));
		NaturalResources = (PlayerResources) info.GetValue(RESOURCES, typeof(object));
		IndustryLevelResourcesMeets = info.GetBoolean(INDUSTRY_LEVEL_RESOURCES_MEETS);
        IndustryLevelHDIMeets = info.GetBoolean(INDUSTRY_LEVEL_HDI_MEETS);
		
		Unemployment = (PlayerUnemployment) info.GetValue(UNEMPLOYMENT, typeof(object));
		TaxRate = (PlayerTaxes)info.GetValue(TAX_RATE, typeof(object));
		ProjectMoneyCost =(int) info.GetValue(PROJECT_MONEY_COST, typeof(int));
		ProjectAPCost = (int) info.GetValue(PROJECT_AP_COST, typeof(int));
		EconomicDevelopment = (PlayerEconomicDevelopment)info.GetValue(ECONOMIC_DEVELOPMENT, typeof(object));
		HDI = (PlayerHDI) info.GetValue(HDI_STRING, typeof(object));
		StockExchange = (PlayerStockExchange) info.GetValue(STOCK_EXCHANGE, typeof(object));
		CurIndustryLevelToGDP = info.GetSingle(INDUSTRY_LEVEL_TO_GDP);
		DebtPercentage = info.GetSingle(DEBT_PERCENTAGE);
		CurrentIndustryLevel = (int)info.GetValue(CURRENT_INDUSTRY_LEVEL, typeof(int));
	
		// Read with the concrete Country type rather than object.
		PlayerCountry = (Country) info.GetValue(COUNTRY, typeof(Country));
		PlayerLiberatorId = info.GetInt32(LIBERATOR_ID);
		PlayerOldOwnerId = info.GetInt32(OLD_OWNER_ID);
	    // GetString returns the stored string, which can be null if null was written.
	    ChangedFlagId = info.GetString(CHANGED_FLAG_ID);

        // The count is read once into i, and c walks the indices. For example, a stored count of 3
        // reads "PROVINCES0", "PROVINCES1" and "PROVINCES2" in that order, preserving list order.
        // A count of 0 reads no province keys.
        for (int i = info.GetInt32(PROVINCES_NR),c = 0; c < i; c++) {
			// The index is formatted the same way as in GetObjectData, so both sides produce
			// identical keys.
			PlayerProvince province = (PlayerProvince) info.GetValue(string.Format(PROVINCE, c.ToString()), typeof(PlayerProvince));
			provinces.Add(province);
		}

		// Read after the provinces, but its position in the sequence does not matter because
		// lookup is by key.
		RiotId = info.GetInt32(RIOT_PLAYER_ID);
	}

    /// <summary>
    /// The properties from here down are thin accessors over the NonSerialized fields.
    /// GetObjectData reads them and the deserialization constructor assigns them, so all persisted
    /// access goes through these accessors.
    /// </summary>
    public PlayerScorePoints ScorePoints
    {
        get { return scorePoints; }
        set { scorePoints = value; }
    }

    public PlayerActionPoints ActionPoints
    {
        get { return actionPoints; }
        set { actionPoints = value; }
    }

    public PlayerPopulation Population
    {
        get { return population; }
        set { population = value; }
    }

    public PlayerEconomyControl EconomyControl
    {
        get { return economyControl; }
        set { economyControl = value; }
    }

    public PlayerPersonalControl Control
    {
        get { return control; }
        set { control = value; }
    }

    public PlayerMilitarism Militarism
    {
        get { return militarism; }
        set { militarism = value; }
    }

    public PlayerCustomSettings CustomSettings
    {
        get { return customSettings; }
        set { customSettings = value; }
    }

    public PlayerNuclearPotential NuclearPotential
    {
        get { return nuclearPotential; }
        set { nuclearPotential = value; }
    }

    public PlayerPoliticSystem PoliticSystemValue
    {
        get { return politicSystemValue; }
        set { politicSystemValue = value; }
    }

    public PlayerWarmonger BadBoy
    {
        get { return badBoy; }
        set { badBoy = value; }
    }

    public PlayerWarExhaustion WarExhaustion
    {
        get { return warExhaustion; }
        set { warExhaustion = value; }
    }

    public PlayerUnhappy TotalUnhappy
    {
        get { return totalUnhappy; }
        set { totalUnhappy = value; }
    }

    public Army Army
    {
        get { return army; }
        set { army = value; }
    }

    public PlayerArmyPower ArmyPower
    {
        get { return armyPower; }
        set { armyPower = value; }
    }

    public PlayerArmyCosts ArmyCosts
    {
        get { return armyCosts; }
        set { armyCosts = value; }
    }

    public GlobalPlayerEconomy Economy
    {
        get { return economy; }
        set { economy = value; }
    }

    public PlayerPrograms Programs
    {
        get { return programs; }
        set { programs = value; }
    }

    /// <summary>
    /// Backed by a field rather than an auto-property. It is persisted as an enum and restored via
    /// an integer conversion in the constructor.
    /// </summary>
    public PoliticSystem.Type PreviousPoliticSystem
    {
        get { return previousPoliticSystem; }
        set { previousPoliticSystem = value; }
    }

    public PlayerMoney Money
    {
        get { return money; }
        set { money = value; }
    }

    public PlayerDebt Debt
    {
        get { return debt; }
        set { debt = value; }
    }

    public PlayerGDP GDP
    {
        get { return gdp; }
        set { gdp = value; }
    }

    public PlayerResources NaturalResources
    {
        get { return naturalResources; }
        set { naturalResources = value; }
    }

    public PlayerTrade ExportEffiency
    {
        get { return exportEffiency; }
        set { exportEffiency = value; }
    }

    public PlayerUnemployment Unemployment
    {
        get { return unemployment; }
        set { unemployment = value; }
    }

    public PlayerTaxes TaxRate
    {
        get { return taxRate; }
        set { taxRate = value; }
    }

    public PlayerEconomicDevelopment EconomicDevelopment
    {
        get { return economicDevelopment; }
        set { economicDevelopment = value; }
    }

    public PlayerHDI HDI
    {
        get { return hdi; }
        set { hdi = value; }
    }

    public PlayerStockExchange StockExchange
    {
        get { return stockExchange; }
        set { stockExchange = value; }
    }

    /// <summary>
    /// Serialized under the COUNTRY key and restored with typeof(Country).
    /// </summary>
    public Country PlayerCountry
    {
        get { return playerCountry; }
        set { playerCountry = value; }
    }

    public int PlayerLiberatorId
    {
        get { return playerLiberatorId; }
        set { playerLiberatorId = value; }
    }

    public int PlayerOldOwnerId
    {
        get { return playerOldOwnerId; }
        set { playerOldOwnerId = value; }
    }

    /// <summary>
    /// The setter replaces the whole list reference, so the caller and this object then share one
    /// list. It must not be null when GetObjectData runs, because saving reads Provinces.Count.
    /// </summary>
    public List<PlayerProvince> Provinces
    {
        get { return provinces; }
        set { provinces = value; }
    }

    /// <summary>
    /// Persisted under RIOT_PLAYER_ID, the last value written and read.
    /// </summary>
    public int RiotId
    {
        get { return riotId; }
        set { riotId = value; }
    }

    #endregion

    /// <summary>
    /// Called by the formatter when saving. It adds each persisted value to info under its key
    /// constant. Anything not added here is not restored, and the deserialization constructor
    /// expects every key it reads to be present.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context){
		// Saved under the key "ID" through ID_STRING.
		info.AddValue(ID_STRING, ID);
		// Casting to object selects the AddValue(string, object) overload. That overload records
		// the value's runtime type, which the constructor's cast must later match.
		info.AddValue(SCORE_POINTS, (object)ScorePoints);
		info.AddValue(ACTION_POINTS, (object)ActionPoints);
		info.AddValue(POPULATION, (object)Population);
		// The enum is stored boxed. The constructor reads it back with GetValue using the enum
		// type.
		info.AddValue(CURRENT_POLITICAL_SYSTEM, CurrentPoliticalSystem);
		info.AddValue(ADD_TO_BLOCK_COOLDOWN, DayWhenJoiningToBlockWillBeAvailable);
		info.AddValue(ECONOMY_CONTROL, (object)EconomyControl);
		info.AddValue(CONTROL, (object)Control);
		info.AddValue(MILITARISM, (object)Militarism);
		// Written without an explicit object cast, which still binds to the object overload for a
		// class-typed value.
		info.AddValue(CUSTOM_SETTINGS, CustomSettings);
		info.AddValue(NUCLEAR_POTENTIAL, NuclearPotential);
		info.AddValue(POLITIC_SYSTEM_VALUE, (object)PoliticSystemValue);
		info.AddValue(MONTH_WHEN_VOTING, MonthWhenWillBeVoting);
		info.AddValue(BAD_BOY, (object)BadBoy);
		info.AddValue(WAR_EXHAUSTION, (object)WarExhaustion);
		info.AddValue(UNHAPPY, (object)TotalUnhappy);
		// Booleans use the typed AddValue overload. The constructor reads them with GetBoolean
		// under the same keys.
		info.AddValue(CORE_PROVINCE_IN_OTHER, HaveCoreProvinceInOtherCountry);
		info.AddValue(OTHER_CORE_IN_OUR, OtherCountryHaveCoreProvineInIt);
		info.AddValue(ARMY, Army); 
		info.AddValue(ARMY_POWER, (object)ArmyPower); 
		info.AddValue(ARMY_COSTS, (object)ArmyCosts);
		info.AddValue(ECONOMY, Economy);
		info.AddValue(RIOT_COOLDOWN, RiotCooldown);
		info.AddValue(IS_HUMAN, IsHumanPlayer);
		info.AddValue(IS_TEMPORARY, IsTemporaryPlayer);
		info.AddValue(IS_RIOT, IsRiotPlayer);
        info.AddValue(SHOULD_REACT, ShouldReactElections);
        info.AddValue(ELECTION_EVENTS_RANDOMIZED, ElectionEventsAlreadyRandomized);
		info.AddValue(CURRENT_INDUSTRY_TO_AP, CurIndustryLevelToAP);
		info.AddValue(PROGRAMS, Programs);
		// Stored as an enum. The constructor reads it with GetInt32 and casts it, so both sides
		// depend on the enum converting to Int32.
		info.AddValue(PREVIOUS_POLITICAL_SYSTEM, PreviousPoliticSystem);
		info.AddValue(NONE_EXIST, NoneExist);
		// Written under HUMAN_WAR_AI_INDEX. The constructor reads the same key with GetInt32.
		info.AddValue(HUMAN_WAR_AI_INDEX, HumanPlayerAiControllerIndex);
        info.AddValue(IS_GAME_FINISHED, IsGameFinished);

		// Economic state objects follow the same pattern: stored as objects and cast back to their
		// concrete types on load.
		info.AddValue(MONEY, (object)Money);
		info.AddValue(DEBT, (object)Debt);
		info.AddValue(GDP_STRING, (object)GDP);
		info.AddValue(RESOURCES, (object)NaturalResources);
		info.AddValue(INDUSTRY_LEVEL_RESOURCES_MEETS, IndustryLevelResourcesMeets);
        info.AddValue(INDUSTRY_LEVEL_HDI_MEETS, IndustryLevelHDIMeets);
		info.AddValue(UNEMPLOYMENT, (object)Unemployment);
		// TaxRate and the members below are written without an explicit object cast. This is
		// equivalent for class-typed values.
		info.AddValue(TAX_RATE, TaxRate);
		info.AddValue(PROJECT_MONEY_COST, ProjectMoneyCost);
		info.AddValue(PROJECT_AP_COST, ProjectAPCost);
		info.AddValue(ECONOMIC_DEVELOPMENT, EconomicDevelopment);
		info.AddValue(HDI_STRING, HDI);
		info.AddValue(STOCK_EXCHANGE, StockExchange);
		// Floats are stored as Single and read back with GetSingle.
		info.AddValue(INDUSTRY_LEVEL_TO_GDP, CurIndustryLevelToGDP);
		info.AddValue(DEBT_PERCENTAGE, DebtPercentage);
		info.AddValue(CURRENT_INDUSTRY_LEVEL, CurrentIndustryLevel);

		// The owning Country is stored as a whole object under COUNTRY, not as an identifier.
		info.AddValue(COUNTRY, PlayerCountry);
		info.AddValue(LIBERATOR_ID, PlayerLiberatorId);
		info.AddValue(OLD_OWNER_ID, PlayerOldOwnerId);
		// ChangedFlagId may be null. AddValue accepts a null string and GetString returns it on
		// load.
		info.AddValue(CHANGED_FLAG_ID, ChangedFlagId);
		// The count must be written so the constructor knows how many indexed keys follow. Here,
		// Provinces (the property) and provinces (the field) refer to the same list.
		info.AddValue(PROVINCES_NR, Provinces.Count);
		// Each province gets the key PROVINCES plus its index. For example, with 2 provinces the
		// keys are "PROVINCES0" and "PROVINCES1", matching the indices the constructor rebuilds.
		for (int i = 0; i < provinces.Count; i++) 
			info.AddValue(string.Format (PROVINCE, i.ToString()), provinces[i]);
		
		// Written last, but because reads are keyed, its position in the write order does not
		// matter.
		info.AddValue(RIOT_PLAYER_ID, RiotId);
	}
}
