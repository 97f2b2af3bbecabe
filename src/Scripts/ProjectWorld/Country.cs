/*
 * Represents one country both as a definition authored in the editor and as the live state of a
 * player's nation, keeping its provinces, core provinces and start cultures as lists of id entries
 * that Setup or LoadValues resolve against world data into Culture objects. Save and load go
 * through ISerializable with string keys, and each list is flattened into a count plus indexed
 * entries. Core claims between players are tracked on both sides: one list holds this country's
 * own cores, and a map holds the provinces of this country that other players claim.
 * UpdateCoreProvincesInfo turns that data into flags on Owner and then recalculates militarism and
 * control. Generated flags are rebuilt from a template index and three colors by recoloring the
 * template's pixels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Carries the authored setup (starting values, army, capital) together with the runtime links to
/// the owning player and to other players' claims.
/// </summary>
[Serializable]
public class Country : ElementForEditor, ISerializable
{
	public string interialName;
	public string localzationKey;
	public Texture2D flagTex;
	public Color colorOnMap;
	public Sprite flagSprite;
	public string orginalId;
	public int economyControl;
	public int control;
	public int monthSinceLastVoting = 6;
	public int militarism;
	public bool overwritePointsSettings;
	public int startingMoney = 100;
	public int startingDebt = 10;
	public int startingActionPoints;
	public IndustryLevel.Type startingIndustryProfile;
	public int warheadsOnStartup;
	public float taxingRate = 0.30f;
	public float unemployedRate = 0.1f;
	public string capitalProvince;
	[HideInInspector]
	public string capitalProvinceName;
	public bool haveCustomFlag;
	public int customFlagTemplateIndex;
    
	/// <summary>
	/// Ids of the provinces the country holds in its setup; ProvinceInCountry scans this list
	/// linearly.
	/// </summary>
	public List<NameIndex> provinces = new List<NameIndex>();
	public List<NameIndex> coreProvinces = new List<NameIndex>();
	/// <summary>
	/// Resolved Culture objects, rebuilt from world data by both Setup overloads and by LoadValues;
	/// the plain cultures list below only holds ids.
	/// </summary>
	private List<Culture> currCultures = new List<Culture>();
	public List<NameIndex> cultures = new List<NameIndex>();
	public List<SelectedUnit> army = new List<SelectedUnit>();
	public List<string> implementedProjects = new List<string>();

	private CountrySourceType countryType;
	public bool cantBePlayed;
	[HideInInspector]
	public bool showProjectsInEditor;

	[NonSerialized] 
	private GlobalPlayer _owner = null;

	/// <summary>
	/// Key is another player; the value lists provinces owned by this country's owner that the key
	/// player claims as cores. Filled by other countries through AddToCoreProvincesByOtherPlayers.
	/// </summary>
	private Dictionary<GlobalPlayer, List<PlayerProvince>> coreProvincesByOtherPlayers = new Dictionary<GlobalPlayer, List<PlayerProvince>>();
	/// <summary>
	/// PlayerProvince containers of this country's own core provinces, whoever owns them now;
	/// rebuilt by FillCoreProvinces.
	/// </summary>
	private List<PlayerProvince> coreProvincesInOtherPlayers = new List<PlayerProvince>();

	/// <summary>
	/// The pure blue, green and red used in flag templates to mark the zones painted with custom
	/// colors 1, 2 and 3.
	/// </summary>
	private static Color templateColorBlue = new Color(0f, 0f, 1f);
	private static Color templateColorGreen = new Color(0f, 1f, 0f);
	private static Color templateColorRed = new Color(1f, 0f, 0f);

	/// <summary>
	/// Size in pixels of every generated flag, which gives 128 x 64 = 8192 pixels recolored per
	/// build.
	/// </summary>
	private static int width = 128;
	private static int height = 64;
	
	public Color customFlagColor1 = Color.white;
	public Color customFlagColor2 = Color.white;
	public Color customFlagColor3 = Color.white;

	/// <summary>
	/// Stays at -1 until it is set or loaded; it is passed to the new-country name generator in
	/// SetupCountryName.
	/// </summary>
	private int newCountryPrefixIndex = -1;
	private string sourceProvinceId = string.Empty; 

	/// <summary>
	/// A list entry holding an id and an index. When the id-only constructor is used, index keeps
	/// its default of 0.
	/// </summary>
	[Serializable]
	public class NameIndex : ISerializable
	{
		public string nameID;
		public int index;

		private const string NAME_ID = "NAME_ID";
		private const string INDEX = "INDEX";

		public NameIndex (string id)
		{
			nameID = id;
		}

		/// <summary>
		/// Copy constructor used by LoadList, so a copied country never shares entries with its
		/// source.
		/// </summary>
		public NameIndex(NameIndex source)
		{
			nameID = source.nameID;
			index = source.index;
		}

		public NameIndex(SerializationInfo info, StreamingContext context)
		{
			nameID = info.GetString(NAME_ID);
			index = info.GetInt32(INDEX);
		}

		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue(NAME_ID, nameID);
			info.AddValue(INDEX, index);
		}
	}

	/// <summary>
	/// Army entry. It is serialized by Unity, but GetObjectData does not write it.
	/// </summary>
	[Serializable]
	public class SelectedUnit 
	{
		public string unitID;
		public int index;
		public int number;

		public SelectedUnit ()
		{
		}
	}

	#region SERIALIZE
	private const string ID = "ID";
	private const string NAME = "NAME";
	private const string COUNTRY_SOURCE_TYPE = "COUNTRY_SOURCE_TYPE";
	private const string NEW_COUNTRY_PREFIX = "NEW_COUNTRY_PREFIX";
	private const string SOURCE_PROVINCE_ID = "SOURCE_PROVINCE_ID";
	private const string MAP_COLOR_R = "MAP_COLOR_R";
	private const string MAP_COLOR_G = "MAP_COLOR_G";
	private const string MAP_COLOR_B = "MAP_COLOR_B";


	private const string PROVINCE_NR = "PROVINCE_NR";
	private const string PROVINCE = "PROVINCE_{0}";


	private const string CORE_PROVINCE_NR = "CORE_PROVINCE_NR";
	private const string CORE_PROVINCE = "CORE_PROVINCE_{0}";


	private const string START_CULTURE_NR = "START_CULTURE_NR";
	private const string START_CULTURE = "START_CULTURE_{0}";

	private const string CULTURE_NR = "CULTURE_NR";
	private const string CULTURE = "CULTURE_{0}";

	private const string HAVE_GENERATED_FLAG = "HAVE_GENERATED_FLAG";
	private const string FLAG_TEMPLATE = "FLAG_TEMPLATE";

	private const string FLAG_COLOR_1_R = "FLAG_COLOR_1_R";
	private const string FLAG_COLOR_1_G = "FLAG_COLOR_1_G";
	private const string FLAG_COLOR_1_B = "FLAG_COLOR_1_B";

	private const string FLAG_COLOR_2_R = "FLAG_COLOR_2_R";
	private const string FLAG_COLOR_2_G = "FLAG_COLOR_2_G";
	private const string FLAG_COLOR_2_B = "FLAG_COLOR_2_B";

	private const string FLAG_COLOR_3_R = "FLAG_COLOR_3_R";
	private const string FLAG_COLOR_3_G = "FLAG_COLOR_3_G";
	private const string FLAG_COLOR_3_B = "FLAG_COLOR_3_B";

	private const string TERRORISM_MGR_ID = "TERRORISM_MGR_ID";
	
	


	public Country ()
	{
	}


	/// <summary>
	/// Field initializers run before this body, so every list starts empty and LoadList appends
	/// into it. Each key read here must be present, because SerializationInfo throws when a name is
	/// missing. Owner, flagTex and flagSprite are not restored here; Setup rebuilds the flag when
	/// haveCustomFlag is set.
	/// </summary>
	public Country (SerializationInfo info, StreamingContext context)
	{
		id = info.GetString (ID);
		CountryType = (CountrySourceType)info.GetInt32(COUNTRY_SOURCE_TYPE);


		NewCountryPrefixIndex = info.GetInt32(NEW_COUNTRY_PREFIX);
		localzationKey = info.GetString (NAME);
		SourceProvinceId = info.GetString(SOURCE_PROVINCE_ID);
		// Only r, g and b are stored, and the three-argument Color constructor sets alpha to 1.
		colorOnMap = new Color(info.GetSingle(MAP_COLOR_R), info.GetSingle(MAP_COLOR_G), info.GetSingle(MAP_COLOR_B));

		LoadList (info, provinces, PROVINCE_NR, PROVINCE);

		//ladowanie core provinces
		LoadList (info, coreProvinces, CORE_PROVINCE_NR, CORE_PROVINCE);

		LoadList (info, cultures, START_CULTURE_NR, START_CULTURE);


		//ladowanie kultur
		int all_cult = info.GetInt32(CULTURE_NR);
		for (int i = 0; i < all_cult; ++i)
		{
			// Full Culture objects are stored under CULTURE_0, CULTURE_1 and so on; LoadValues
			// later swaps them for the world-data instances with the same ids.
			Culture temp_culture = (Culture)info.GetValue(string.Format(CULTURE, i), typeof(Culture));

			currCultures.Add(temp_culture);
		}

		haveCustomFlag = info.GetBoolean(HAVE_GENERATED_FLAG);
		customFlagTemplateIndex = info.GetInt32(FLAG_TEMPLATE);
		
		customFlagColor1 = new Color(info.GetSingle(FLAG_COLOR_1_R), info.GetSingle(FLAG_COLOR_1_G), info.GetSingle(FLAG_COLOR_1_B));
		customFlagColor2 = new Color(info.GetSingle(FLAG_COLOR_2_R), info.GetSingle(FLAG_COLOR_2_G), info.GetSingle(FLAG_COLOR_2_B));
		customFlagColor3 = new Color(info.GetSingle(FLAG_COLOR_3_R), info.GetSingle(FLAG_COLOR_3_G), info.GetSingle(FLAG_COLOR_3_B));

		SourceTerrorismMangerID = info.GetString(TERRORISM_MGR_ID);
	}
	#endregion
	/// <summary>
	/// Returns the live list, so callers that add to it or clear it change this country's cultures
	/// directly.
	/// </summary>
	public List<Culture> CurrentCultures
	{
		get { return currCultures; }
	}

	public bool ShowTasksInEditor
	{
		get;
		set;
	}

	public GlobalPlayer Owner
	{
		get { return _owner; }
		set { _owner = value; }
	}

	[SerializeField]
	private bool useCustomScenarioDescription = false;

	[SerializeField]
	private string customDescriptionDefaultScenario = string.Empty;

	[SerializeField]
	private string customTitleDefaultScenario = string.Empty;

	public string CustomDescriptionDefaultScenario {
		get {
			return customDescriptionDefaultScenario;
		}
		set {
			customDescriptionDefaultScenario = value;
		}
	}

	public string CustomTitleDefaultScenario {
		get {
			return customTitleDefaultScenario;
		}
		set {
			customTitleDefaultScenario = value;
		}
	}

	public bool UseCustomScenarioDescription {
		get {
			return useCustomScenarioDescription;
		}
		set {
			useCustomScenarioDescription = value;
		}
	}

	[SerializeField]
	private List<CountryTaskManager> additionalTasks = new List<CountryTaskManager>();

	[SerializeField]
	private string additionalTasksId = string.Empty;

	public List<CountryTaskManager> AdditionalTasks {
		get {
			return additionalTasks;
		}
		set {
			additionalTasks = value;
		}
	}

	public string AdditionalTasksId {
		get {
			return additionalTasksId;
		}
		set {
			additionalTasksId = value;
		}
	}

	public int NewCountryPrefixIndex {
		get {
			return newCountryPrefixIndex;
		}
		set {
			newCountryPrefixIndex = value;
		}
	}

	public CountrySourceType CountryType {
		get {
			return countryType;
		}
		set {
			countryType = value;
		}
	}
	
	public string SourceProvinceId {
		get {
			return sourceProvinceId;
		}
		set {
			sourceProvinceId = value;
		}
	}

	public string SourceTerrorismMangerID
	{
		get; set;
	}

	/// <summary>
	/// Falls back to id when no earlier id was saved by SetCountryId.
	/// </summary>
	public string OrginalCountryId
	{
		get {
			if (!string.IsNullOrEmpty(orginalId))
			{
				return orginalId;
			}

			return id;
		}
	}

	/// <summary>
	/// A null, empty or unchanged id is ignored. Example: id "A", then SetCountryId("B") leaves
	/// orginalId "A", id "B" and SourceProvinceId "A"; a later SetCountryId("C") overwrites
	/// orginalId with "B".
	/// </summary>
	public void SetCountryId (string newId)
	{
		if (!string.IsNullOrEmpty(newId) && id != newId)
		{
			orginalId = id;
			id = newId;
			SourceProvinceId = orginalId;
		}
	}

	public CountryTaskManager GetFirstAdditionalTasks()
	{
		if (AdditionalTasks.Count > 0)
		{
			return AdditionalTasks[0];
		}

		return null;
	}

	/// <summary>
	/// Looks up the manager whose ManagerId equals AdditionalTasksId. An empty id returns null, and
	/// List.Find returns null when no manager matches.
	/// </summary>
	public CountryTaskManager GetAdditionalTasks()
	{
		return GetAdditionalTasks(AdditionalTasksId);
	}

	public CountryTaskManager GetAdditionalTasks(string tasksId)
	{
		if (string.IsNullOrEmpty(tasksId))
		{
			return null;
		}

		CountryTaskManager tasks = 
			AdditionalTasks.Find(obj => obj.ManagerId == tasksId);

		return tasks;
	}

	/// <summary>
	/// True when any of this country's core provinces is owned by a player other than Owner.
	/// </summary>
	private bool UpdateCoreProvincesInOtherCountriesList()
	{
		PlayerProvince core = coreProvincesInOtherPlayers.Find(obj => obj.Owner != Owner);
		bool isInEnemy = (core != null);

		return isInEnemy;
	}

	/// <summary>
	/// Prunes keys whose list is empty or whose player has NoneExist set, and reports whether any
	/// remaining claimed province is still not held by the player claiming it.
	/// </summary>
	private bool UpdateCoreProvincesByOtherCountries()
	{
		List<GlobalPlayer> playersToRemove = new List<GlobalPlayer>();
		bool haveCoreInOtherCountry = false;

		foreach (GlobalPlayer player in coreProvincesByOtherPlayers.Keys)
		{
			List<PlayerProvince> list = coreProvincesByOtherPlayers[player];
			if (list.Count == 0 || player.NoneExist)
			{
				// Removal is deferred to the loop below because removing keys from a Dictionary
				// while enumerating it throws InvalidOperationException.
				playersToRemove.Add(player);
			}
			else
			{
				PlayerProvince core = list.Find(obj => obj.Owner != player);
				if (core != null)
				{
					haveCoreInOtherCountry = true;
				}
			}
		}

		for (int i = 0; i < playersToRemove.Count; i++)
		{
			coreProvincesByOtherPlayers.Remove(playersToRemove[i]);
		}

		return haveCoreInOtherCountry;
	}

	/// <summary>
	/// Rebuilds this country's core list from the ids in coreProvinces, and registers each claim
	/// with the country of the province's current owner. Provinces that are unknown or have no
	/// container are skipped. This only adds to the other side, so stale entries there are removed
	/// through RemoveCoreProvincesByOtherPlayers or by pruning.
	/// </summary>
	public void FillCoreProvinces()
	{
		WorldDataProvider worldData = GlobalManager.Instance.WorldData;

		coreProvincesInOtherPlayers.Clear();
		for (int i = 0; i < coreProvinces.Count; i++)
		{
			NameIndex coreProvinceName = coreProvinces[i];
			Province coreProvince = worldData.GetProvince(coreProvinceName.nameID);
			if (coreProvince != null && coreProvince.ProvinceContainer != null)
			{
				PlayerProvince corePlayerProvince = coreProvince.ProvinceContainer;
				coreProvincesInOtherPlayers.Add(coreProvince.ProvinceContainer);

				if (corePlayerProvince.Owner != null)
				{
					// The receiving country ignores this call when Owner is its own owner, so
					// cores inside one's own territory are never recorded as foreign claims.
					corePlayerProvince.Owner.Country.AddToCoreProvincesByOtherPlayers(corePlayerProvince, Owner);
				}

			}
		}	
	}

	/// <summary>
	/// Asks every other owner of one of this country's cores to recompute its own flags, because
	/// those flags depend on this country's claims.
	/// </summary>
	public void UpdateOtherPlayersCoreProvincesInfo()
	{
		for (int i = 0; i < coreProvincesInOtherPlayers.Count; i++)
		{
			PlayerProvince coreProvince = coreProvincesInOtherPlayers[i];
			if (coreProvince != null && coreProvince.Owner != null && coreProvince.Owner != Owner)
			{
				coreProvince.Owner.Country.UpdateCoreProvincesInfo();
			}
		}
	}

	/// <summary>
	/// Both flags must be set before CalculateValue runs, because militarism and control are
	/// recomputed right after them. Does nothing while the country has no owner.
	/// </summary>
	public void UpdateCoreProvincesInfo()
	{
		if (Owner == null)
		{
			return;
		}

		Owner.OtherCountryHaveCoreProvineInIt = UpdateCoreProvincesByOtherCountries();
		Owner.HaveCoreProvinceInOtherCountry = UpdateCoreProvincesInOtherCountriesList();

		Owner.Militarism.CalculateValue();
		Owner.Control.CalculateValue();
	}

	/// <summary>
	/// Setup path for countries loaded from world data. Cultures are resolved first, then the name,
	/// then the flag. Colors and the template index are already loaded at this point, so LoadFlag
	/// reproduces the same flag.
	/// </summary>
	public override void Setup (WorldDataProvider dataProvider)
	{
		//ustawianie culture 
		currCultures.Clear();
		foreach(NameIndex temp_cultura in cultures)
		{
			Culture culture_temp = dataProvider.GetCulture(temp_cultura.nameID);
			culture_temp.CurrentCivilization = dataProvider.GetCivilization(culture_temp.cuvilizationId);
			currCultures.Add(culture_temp);
		}

		LoadLocalization ();

		if (haveCustomFlag)
		{
			LoadFlag (null);
		}
	}

	/// <summary>
	/// A lookup that returns string.Empty stores a single space as the name.
	/// </summary>
	public void LoadLocalization ()
	{
		LanguageManager l_inst = LanguageManager.Instance;

		string l_val = l_inst.GetValue (localzationKey);

		if(l_val != string.Empty)
		{
			interialName = l_val;
		}
		else
		{
			interialName = " ";
		}
	}

	/// <summary>
	/// Creates a country carved out of one province. Its only culture is the province's current
	/// culture, and its map color comes from RandomColors given the liberator's color. It gets a
	/// freshly randomized flag, and the scenario's default army is appended to army without
	/// clearing it.
	/// </summary>
	public void Setup(PlayerProvince sourceProvince, GlobalPlayer liberator, string countryName)
	{
        CurrentCultures.Clear();
		WorldDataProvider worldData = GlobalManager.Instance.WorldData;

		interialName = countryName;

        CurrentCultures.Add(sourceProvince.Prov.CurrentCulture);
        
		colorOnMap = RandomColors.Instance.SetRandomColor(liberator.Country.colorOnMap);

		GenerateFlagTexture(width, height, null);

		army.AddRange(GlobalManager.Instance.Scenario.defaultArmy);
	}

	/// <summary>
	/// Rebuilds the flag from customFlagTemplateIndex and the three custom colors without
	/// randomizing anything. An index outside the template list, such as the default -1, returns
	/// early and leaves flagTex and flagSprite as they were.
	/// </summary>
	public void LoadFlag(ParameterProvider provider = null)
	{
		ParameterProvider p = provider;
		if (p == null)
		{
			p = GlobalManager.Instance.ParametersProvider;
		}

		List<Texture> flagTemplates = p.FlagTemplatesForNewCountry;

		if (customFlagTemplateIndex < 0 ||
			customFlagTemplateIndex  >= flagTemplates.Count)
		{
			return;
		}

		// The cast requires the template to be a Texture2D, and GetPixel needs a texture that can
		// be read on the CPU.
		Texture2D template = (Texture2D)flagTemplates[customFlagTemplateIndex];

		Texture2D flag = new Texture2D(width, height);

		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				Color pixelColor = template.GetPixel(i, j);

				// Pixels outside the three marker colors, such as white or anti-aliased edges, are
				// painted with color 1, as are pure blue pixels.
				if (pixelColor == templateColorBlue)
				{
					flag.SetPixel(i, j, customFlagColor1);
				}
				else if (pixelColor == templateColorGreen)
				{
					flag.SetPixel(i, j, customFlagColor2);
				}
				else if(pixelColor == templateColorRed)
				{
					flag.SetPixel(i, j, customFlagColor3);
				}
				else
				{
					flag.SetPixel(i, j, customFlagColor1);
				}
			}
		}

		// Apply uploads the SetPixel changes to the GPU; without it the sprite shows an unmodified
		// texture.
		flag.Apply();

		flagTex = flag;
		flagSprite = Sprite.Create(flag, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// Only rerolls a flag the country already has; a country without a sprite is left without one.
	/// </summary>
	public void SetRandomFlag(ParameterProvider provider = null)
	{
		if (flagSprite != null) 
		{
			GenerateFlagTexture (width, height, provider);
		}
	}

	#region PROVINCES_HANDLE
	/// <summary>
	/// Ignores a province that is already a core, matched by id, so the cross-player lists never
	/// get duplicates from here. The owner passed in is the province's current owner. Claim
	/// tracking and the flag refresh run only when that owner is another player, and only this
	/// country's owner is recomputed.
	/// </summary>
	public void AddCoreProvince(PlayerProvince province, GlobalPlayer owner)
	{
		if (province == null || province.Prov == null)
			return;
		bool is_core = ProvinceInCountryCore(province.Prov.id);
		if (!is_core) 
		{
			coreProvinces.Add(new NameIndex(province.Prov.id));

			GlobalManager.Instance.relations.UpdateRelationsAfterChangeCulture(owner);
			if (owner != null && owner != Owner)
			{
				coreProvincesInOtherPlayers.Add(province);
				owner.Country.AddToCoreProvincesByOtherPlayers(province, Owner);

				UpdateCoreProvincesInfo();
			}
		}
	}

	/// <summary>
	/// Mirror of AddCoreProvince: it removes the first entry with a matching id, then undoes the
	/// two-sided bookkeeping when the province lies in another player's hands.
	/// </summary>
	public void RemoveCoreFromProvince(PlayerProvince province, GlobalPlayer owner)
	{
		if (province != null && province.Prov != null) 
		{
			NameIndex core_in = coreProvinces.Find (pr => pr.nameID == province.Prov.id);
			if (core_in != null) 
			{
				coreProvinces.Remove (core_in);

				GlobalManager.Instance.relations.UpdateRelationsAfterChangeCulture(owner);
				if (owner != null && owner != Owner)
				{
					coreProvincesInOtherPlayers.Remove(province);
					owner.Country.RemoveCoreProvincesByOtherPlayers(province, Owner);

					UpdateCoreProvincesInfo();
				}
			}
		}
	}

	/// <summary>
	/// A null argument or a claim by this country's own owner is ignored. A new key gets a
	/// one-element list, and an existing list gets the province only if it is not already there.
	/// </summary>
	public void AddToCoreProvincesByOtherPlayers(PlayerProvince playerProvince, GlobalPlayer otherPlayer)
	{
		if (playerProvince == null || otherPlayer == null || otherPlayer == Owner)
			return;
		List<PlayerProvince> cores;
		if (!coreProvincesByOtherPlayers.TryGetValue (otherPlayer, out cores)) 
		{
			cores = new List<PlayerProvince> ();
			cores.Add (playerProvince);
			coreProvincesByOtherPlayers.Add (otherPlayer, cores);
		} 
		else 
		{
			if (!cores.Contains (playerProvince)) {
				cores.Add (playerProvince);
			}
		}
	}

	public void RemoveCoreProvincesByOtherPlayers(PlayerProvince playerProvince, GlobalPlayer otherPlayer)
	{
		if (playerProvince == null || otherPlayer == null || otherPlayer == Owner)
			return;
		List<PlayerProvince> cores;
		if (coreProvincesByOtherPlayers.TryGetValue (otherPlayer, out cores)) 
		{
			if (cores.Contains (playerProvince)) {
				cores.Remove (playerProvince);
			}
            // Empty lists are dropped at once, so the key no longer counts in
            // UpdateCoreProvincesByOtherCountries.
            if (cores.Count == 0)
            {
                coreProvincesByOtherPlayers.Remove(otherPlayer);
            }
        }
    }

	#endregion



	/// <summary>
	/// Rolls a template and three colors, then paints them like LoadFlag. haveCustomFlag is set to
	/// true so that after a save and load, Setup rebuilds the same flag from the stored index and
	/// colors. Random.Range with integer bounds excludes the maximum, so the index falls in
	/// 0..Count-1; an empty template list makes the indexing throw.
	/// </summary>
	private void GenerateFlagTexture(int width, int height, ParameterProvider provider)
	{
		haveCustomFlag = true;
		ParameterProvider p = provider;
		if (p == null)
		{
			p = GlobalManager.Instance.ParametersProvider;
		}

		List<Texture> flagTemplates = p.FlagTemplatesForNewCountry;

		customFlagTemplateIndex = UnityEngine.Random.Range (0, flagTemplates.Count);
		Texture2D template = (Texture2D)flagTemplates[customFlagTemplateIndex];

		RandomColors randomColors = RandomColors.Instance;
		// Each color call is given the previous color, and the first is given black.
		customFlagColor1 = randomColors.SetRandomColor(Color.black);
		customFlagColor2 = randomColors.SetRandomColor(customFlagColor1);
		customFlagColor3 = randomColors.SetRandomColor(customFlagColor2);

		Texture2D flag = new Texture2D(width, height);
		if (flagSprite == null)
		{
			flagSprite = new Sprite();
		}
		
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				Color pixelColor = template.GetPixel(i, j);

				if (pixelColor == templateColorBlue)
				{
					flag.SetPixel(i, j, customFlagColor1);
				}
				else if (pixelColor == templateColorGreen)
				{
					flag.SetPixel(i, j, customFlagColor2);
				}
				else if(pixelColor == templateColorRed)
				{
					flag.SetPixel(i, j, customFlagColor3);
				}
				else
				{
					flag.SetPixel(i, j, customFlagColor1);
				}
			}
		}

		flag.Apply();

		flagTex = flag;
		flagSprite = Sprite.Create(flag, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// Only logs setup gaps for the editor; it never throws and never changes data.
	/// </summary>
	public override void CheckIfIsSetupCorect ()
	{
		base.CheckIfIsSetupCorect ();

		if (string.IsNullOrEmpty (capitalProvince))
		{
			Debug.Log("Capital province for country "+id+" not setup");
		}

		if (provinces.Count == 0)
		{
			Debug.Log("Country "+id+" haven't any province setup");
		}

		if (cultures.Count == 0)
		{
			Debug.Log("Country "+id+" haven't any culture setup");
		}

		if (army.Count == 0)
		{
			Debug.Log("Country "+id+" haven't any military units");
		}
	}

	#region COUNTRY_CONTROLERS
	/// <summary>
	/// A null list counts as not containing the province.
	/// </summary>
	public bool ProvinceInCountry(string provinceId)
	{
		if (provinces != null)
		{
			for(int i = 0; i < provinces.Count; ++i)
			{
				if(provinces[i].nameID == provinceId)
				{
					return true;
				}
			}

			return false;
		}
		else
		{
			return false;
		}
	}

	public bool ProvinceInCountryCore(string provinceId)
	{
		if (coreProvinces != null)
		{
			for(int i = 0; i < coreProvinces.Count; ++i)
			{
				if(coreProvinces[i].nameID == provinceId)
				{
					return true;
				}
			}
			
			return false;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Checks each province of the other player against the core id list, so the cost is the number
	/// of their provinces times the number of cores.
	/// </summary>
	public bool HaveCoreProvinceInOtherCountry(GlobalPlayer otherCountry)
	{
		for(int i = 0; i < otherCountry.Provinces.Count; ++i)
		{
			PlayerProvince temp_province = otherCountry.Provinces[i];
			if(ProvinceInCountryCore(temp_province.Prov.id) == true)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Checks the id list of start cultures. After Setup(sourceProvince, ...) that list is empty
	/// while CurrentCultures holds one culture, so this overload returns false where the Culture
	/// overload returns true.
	/// </summary>
	public bool CultureInCountry(string cultureId)
	{
		for(int i = 0; i < cultures.Count; ++i)
		{
			if(cultures[i].nameID == cultureId)
			{
				return true;
			}
		}
		
		return false;
	}
    
	public bool CultureInCountry(Culture cult)
	{
		for(int i = 0; i < CurrentCultures.Count; ++i)
		{
			if(CurrentCultures[i].id == cult.id)
			{
				return true;
			}
		}

		return false;
	}

	public bool CivilizationInCountry(string civId)
	{
		for(int i = 0; i < CurrentCultures.Count; ++i)
		{
			if(CurrentCultures[i].cuvilizationId == civId)
			{
				return true;
			}
		}

		return false;
	}
    
	/// <summary>
	/// Compares references, so the civilization must be the same instance that Setup or LoadValues
	/// assigned.
	/// </summary>
	public bool CivilizationInCountry(Civilization civilization)
	{
		if(civilization != null)
		{
			for(int i = 0; i < CurrentCultures.Count; ++i)
			{
				if(CurrentCultures[i].CurrentCivilization == civilization)
				{
					return true;
				}
			}

			return false;
		}
		else
		{
			return false;
		}
	}


	bool IsCultureCivilizationCorrect(Civilization civilization, Culture currentCulture)
	{
			
		if (civilization == null)
		{
			return false;
		}

		if(NullCheck.IsNull(currentCulture,
		                    string.Format("could not find civilization {0} in country {1} (culture is null)",
		              civilization.interialName, interialName)))
		{

			return false;
		}

		return true;
	}
	#endregion
	/// <summary>
	/// Picks the display name by source type. Riot and terrorist countries keep their current name
	/// when the source province cannot be found. The terrorist text is a localized format string
	/// into which the province name is placed.
	/// </summary>
	public void SetupCountryName()
	{
		Province sourceProvince = GlobalManager.Instance.WorldData.GetProvince(SourceProvinceId);
		int nr = 0;
		if (CountryType == CountrySourceType.Orginal) {
			LoadLocalization ();
		} else if (CountryType == CountrySourceType.NewCreated) {
			interialName = GlobalManager.Instance.Countries.GetNewCountryName (SourceProvinceId, true, NewCountryPrefixIndex, out nr);
		} else if (CountryType == CountrySourceType.RiotCountry && sourceProvince != null) {
			interialName = string.Format("{0} {1}", LanguageManager.Instance.GetValue("REBELS"), sourceProvince.interialName);
		} else if (CountryType == CountrySourceType.TerroristCountry && sourceProvince != null) {
			interialName = string.Format (LanguageManager.Instance.GetValue ("TERRORIST_FROM"), sourceProvince.interialName);
		}
	}

	/// <summary>
	/// Saved as an int, so the order matters: Orginal 0, NewCreated 1, RiotCountry 2,
	/// TerroristCountry 3. Reordering the values changes what a saved country loads as.
	/// </summary>
	public enum CountrySourceType
	{
		Orginal,
		NewCreated,
		RiotCountry,
		TerroristCountry,
	}

	/// <summary>
	/// Copies a source country into this one for the given owner. The name is set before the lists
	/// are copied because it needs only the type, the prefix and the source province. Flag
	/// parameters are copied but no texture is built. Riot and temporary owners get a replacement
	/// sprite; for other owners flagSprite stays unchanged.
	/// </summary>
	public void LoadValues(Country source, GlobalPlayer owner)
	{
		id = source.id;
		interialName = source.interialName;
		colorOnMap = source.colorOnMap;
		localzationKey = source.localzationKey;
		CountryType = source.CountryType;
		NewCountryPrefixIndex = source.NewCountryPrefixIndex;
		SourceProvinceId = source.SourceProvinceId;

		SetupCountryName();

		if(owner.MemberOfBlock != null && string.IsNullOrEmpty(owner.MemberOfBlock.BlockName))
		{
			owner.MemberOfBlock.GenerateName();
		}

		// Entries are copied one by one, so later edits to this country do not reach the source.
		LoadList (provinces, source.provinces);
		LoadList (coreProvinces, source.coreProvinces);
		LoadList (cultures, source.cultures);


		//ladowanie kultur
		currCultures.Clear ();
		// Resolves each culture by id to the world-data instance instead of keeping the source's
		// objects.
		foreach (Culture temp_cult in source.currCultures) 
		{
			Culture s = GlobalManager.Instance.WorldData.GetCulture(temp_cult.id);
			s.CurrentCivilization = GlobalManager.Instance.WorldData.GetCivilization(temp_cult.cuvilizationId);
			currCultures.Add(s);
		}

		haveCustomFlag = source.haveCustomFlag;
		customFlagTemplateIndex = source.customFlagTemplateIndex;
		customFlagColor1 = source.customFlagColor1;
		customFlagColor2 = source.customFlagColor2;
		customFlagColor3 = source.customFlagColor3;

		SourceTerrorismMangerID = source.SourceTerrorismMangerID;

		if (owner.IsRiotPlayer)
		{
			flagSprite = owner.FlagForRiots;
		}
		else if (owner.IsTemporaryPlayer)
		{
			TerrorismManager terroristMgr = GlobalManager.Instance.GetTerrorismManger(SourceTerrorismMangerID);
			if (terroristMgr != null)
			{
				flagSprite = terroristMgr.terroristFightIconSprite;
			}
		}
	}



	/// <summary>
	/// Clears the destination first, unlike the SerializationInfo overload, which appends.
	/// </summary>
	private void LoadList(List<NameIndex> destany_list, List<NameIndex> source_list)
	{
		destany_list.Clear ();
		foreach (NameIndex temp_col_loc in source_list) {
			destany_list.Add (new NameIndex(temp_col_loc));
		}
	}

	/// <summary>
	/// Reads the count key, then the keys named from the format with 0..count-1. Example:
	/// PROVINCE_NR = 2 reads PROVINCE_0 and PROVINCE_1.
	/// </summary>
	private void LoadList(SerializationInfo info, List<NameIndex> list, string nr_id, string elm_id)
	{
		int saved_elms = info.GetInt32(nr_id);
		for (int i = 0; i < saved_elms; ++i) 
		{
			NameIndex temp_col_loc = (NameIndex)info.GetValue(string.Format(elm_id, i), typeof(NameIndex));
			list.Add (temp_col_loc);
		}
	}

	/// <summary>
	/// The keys must match the ones the serialization constructor reads. Fields not written here,
	/// such as startingMoney or army, get their initializer values when loaded through that
	/// constructor.
	/// </summary>
	public void GetObjectData (SerializationInfo info, StreamingContext context)
	{
		info.AddValue(ID, id);
		info.AddValue(COUNTRY_SOURCE_TYPE, (int)CountryType);
		info.AddValue(NEW_COUNTRY_PREFIX, NewCountryPrefixIndex);
		info.AddValue(NAME, localzationKey);
		info.AddValue(SOURCE_PROVINCE_ID, SourceProvinceId);
		info.AddValue(MAP_COLOR_R, colorOnMap.r);
		info.AddValue(MAP_COLOR_G, colorOnMap.g);
		info.AddValue(MAP_COLOR_B, colorOnMap.b);


		SaveList (info, provinces, PROVINCE_NR, PROVINCE);
	
		SaveList (info, coreProvinces, CORE_PROVINCE_NR, CORE_PROVINCE);
	
		SaveList (info, cultures, START_CULTURE_NR, START_CULTURE);


		//zapisywanie kultur
		info.AddValue (CULTURE_NR, CurrentCultures.Count);
		// Whole Culture objects are written, so Culture must itself be serializable.
		for (int i = 0; i < CurrentCultures.Count; ++i) {
			info.AddValue (string.Format(CULTURE, i), CurrentCultures[i]);
		}

		// The flag is saved as its recipe (template index and colors), not as pixels.
		info.AddValue(HAVE_GENERATED_FLAG, haveCustomFlag);
		info.AddValue (FLAG_TEMPLATE, customFlagTemplateIndex);

		info.AddValue (FLAG_COLOR_1_R, customFlagColor1.r);
		info.AddValue (FLAG_COLOR_1_G, customFlagColor1.g);
		info.AddValue (FLAG_COLOR_1_B, customFlagColor1.b);

		info.AddValue (FLAG_COLOR_2_R, customFlagColor2.r);
		info.AddValue (FLAG_COLOR_2_G, customFlagColor2.g);
		info.AddValue (FLAG_COLOR_2_B, customFlagColor2.b);

		info.AddValue (FLAG_COLOR_3_R, customFlagColor3.r);
		info.AddValue (FLAG_COLOR_3_G, customFlagColor3.g);
		info.AddValue (FLAG_COLOR_3_B, customFlagColor3.b);

		info.AddValue (TERRORISM_MGR_ID, SourceTerrorismMangerID);
	}

	/// <summary>
	/// Writes list.Count under nr_id and each entry under elm_id with its position filled in, which
	/// is the layout the reading LoadList expects.
	/// </summary>
	private void SaveList(SerializationInfo info, List<NameIndex> list, string nr_id, string elm_id)
	{
		info.AddValue (nr_id, list.Count);
		for (int i = 0; i < list.Count; ++i) {
			info.AddValue (string.Format(elm_id, i), list[i]);
		}
	}

	private bool IsOrginalCountry()
	{
		return (GlobalManager.Instance.Countries.GetCountry(id) != null);
	}
}
