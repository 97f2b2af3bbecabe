/*
 * Builds and serves the game's lookup tables of provinces, terrains, cultures, civilizations,
 * units, climates, weathers, events and tasks, each keyed by id. LoadData fills them from the
 * global manager's data, localizing and checking each entry, and gives climates, cultures and
 * provinces a Setup call against this provider. FillEmptyProvinces then gives each province
 * without a container a player province linked to its map object. RecalculateProvinces reapplies
 * scenario settings to existing provinces, and ClearScenario empties and reloads everything.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldDataProvider 
{

    private MapContextView mapContextView;

	private Dictionary<string, Province> provinces = new Dictionary<string, Province> ();
	private Dictionary<string, Terrain> terrains = new Dictionary<string, Terrain> ();
	private Dictionary<string, Culture> cultures = new Dictionary<string, Culture> ();
	private Dictionary<string, Civilization> civilizations = new Dictionary<string, Civilization> ();
	private Dictionary<string, MilitaryUnit> units = new Dictionary<string, MilitaryUnit> ();
	private Dictionary<string, Climate> climates = new Dictionary<string, Climate> ();
	private Dictionary<string, Weather> weathers = new Dictionary<string, Weather> ();
	private Dictionary<string, WorldEvent> events = new Dictionary<string, WorldEvent> ();
	private Dictionary<string, Task> tasks = new Dictionary<string, Task>();
	
	public WorldDataProvider(GlobalManager gm) 
    {        
        // The map context view is created with this provider before LoadData runs.
        this.mapContextView = new MapContextView(this);
		LoadData (); 
	}

    #region Properties

    public MapContextView MapContextView
    {
        get { return mapContextView; }
    }

    #endregion




    public void LoadData()
    {
		GlobalManager gm = GlobalManager.Instance;

		// Empty categories are only logged as errors; loading continues with whatever data exists.
		if (gm.Data.provinces.Count == 0)
			Debug.LogError ("Must be any province defined");

		if (gm.Data.terrains.Count == 0)
			Debug.LogError ("Must be any terrain defined");

		if (gm.Data.climates.Count == 0)
			Debug.LogError ("Must be any climate defined");

		if (gm.Data.weathers.Count == 0)
			Debug.LogError ("Must be any weather defined");


		if (gm.Data.cultures.Count == 0)
			Debug.LogError ("Must be any culture defined");


		if (gm.Data.civilizations.Count == 0)
			Debug.LogError ("Must be any civilization defined");

		
		// Terrains, weathers, climates, civilizations, cultures, provinces and units are added
		// with Dictionary.Add, which throws on a duplicate id. The ids in those lists must
		// therefore be unique, and the tables must be empty before this runs.
		foreach (Terrain t in gm.Data.terrains) 
        {
			t.LoadLocalization();
			t.CheckIfIsSetupCorect();
			terrains.Add (t.id, t);
		}

		foreach(Weather w in gm.Data.weathers)
        {
			w.LoadLocalization();
			w.CheckIfIsSetupCorect();
			weathers.Add(w.id,w);
		}
	
		foreach (Climate c in gm.Data.climates)
        {

			c.LoadLocalization();
			c.CheckIfIsSetupCorect();
			climates.Add (c.id, c);
			// The fill order decides which tables are already populated when each Setup(this) call
			// runs. Climates see terrains, weathers and themselves; cultures also see climates and
			// civilizations; provinces see all of those, but not units, events or tasks.
			c.Setup(this);
		}

		foreach(Civilization civ in gm.Data.civilizations)
        {
			civ.LoadLocalization();
			civ.CheckIfIsSetupCorect();
			civilizations.Add (civ.id, civ);
		}

		foreach(Culture cul in gm.Data.cultures)
        {
			cul.LoadLocalization();
			cul.CheckIfIsSetupCorect();
			cul.Setup (this);			
			cultures.Add(cul.id,cul);
		}

        List<Province> provincesInScenario = null;


        // A scenario with custom province settings replaces the default province list entirely.
        if (gm.Scenario.CustomProvinceSettings != null)
        {
            provincesInScenario = gm.Scenario.CustomProvinceSettings.ProvinceSettingsList;
        }
        else
        {
            provincesInScenario = gm.Data.provinces;
        }
        
		foreach(Province prov in provincesInScenario)
		{
			prov.LoadLocalization();
			prov.CheckIfIsSetupCorect();			
			prov.Setup (this);			
			provinces.Add(prov.id,prov);		
		}

		foreach(MilitaryUnit unit in gm.Data.units)
		{
			unit.LoadLocalization();
			unit.CheckIfIsSetupCorect();
			units.Add (unit.id, unit);
		}

		// Events and tasks tolerate bad input: null entries are skipped, and a repeated id keeps
		// the first entry and logs a warning.
		if( gm.events != null && gm.events.eventsList != null )
		{
			for(int i = 0; i < gm.events.eventsList.Count;i++)
			{
				WorldEvent eventToAdd = gm.events.eventsList[i];
				if( eventToAdd == null  )
					continue;

				WorldEvent event_already_in_dic = null;
				eventToAdd.LoadLocalization();
				if(!events.TryGetValue( eventToAdd.id, out event_already_in_dic ))
				{
					events.Add(eventToAdd.id, eventToAdd);
				}else
				{
					Debug.LogWarning("to or more events with title:" +eventToAdd.interialName+" have same ID field");
				}
			}

		}

		if( gm.tasks != null && gm.tasks.taskList != null )
		{
			for(int i = 0; i < gm.tasks.taskList.Count;i++)
			{
				Task taskToAdd = gm.tasks.taskList[i];
				if( taskToAdd == null  )
					continue;
				
				Task taskAlreadyInDictionary = null;
				taskToAdd.LoadLocalization();
				if(!tasks.TryGetValue( taskToAdd.uniqueId, out taskAlreadyInDictionary ))
				{
					tasks.Add(taskToAdd.uniqueId, taskToAdd);
				}else
				{
					Debug.LogWarning("to or more tasks with title:" + taskToAdd.title + " have same uniqueID field");
				}
			}
			
		}
	}


    /// <summary>
    /// Empties all nine tables but leaves the map context view as it is.
    /// </summary>
    public void Clear()
    {
		provinces.Clear ();
		terrains.Clear ();
		cultures.Clear ();
		civilizations.Clear ();
		units.Clear ();
		climates.Clear ();
		weathers.Clear ();
		events.Clear ();
		tasks.Clear ();
	}

	public void FillEmptyProvinces()
	{
		// Only provinces with no container are filled, so running this again leaves already linked
		// provinces unchanged.
		foreach(Province province in this.provinces.Values)
		{
			if( province.ProvinceContainer == null )
			{
				PlayerProvince pp = new PlayerProvince();
				pp.Load(province);
                province.ProvinceContainer = pp;
                // The map object is found by matching its Id to the province id. With no match,
                // the province keeps its new container but gets no map instance, and an error is
                // logged.
                ProvinceOnMap prov = MapContextView.MapProvinces.Find(obj =>
                {
                    return obj.Id == province.id;
                });
               
                if (prov != null)
                {
                    province.ProvinceContainer = pp;
                    prov.PlayerProv = pp;
                    pp.InstanceOnMap = prov;                    
                }
                else
                {
                    UnityEngine.Debug.LogError("Province in editor " + province.id + " have different id than its mesh/copy on map");
                }
                
            }
		}
	}

    /// <summary>
    /// Clear must come first, because LoadData uses Dictionary.Add and would throw on the ids
    /// already present.
    /// </summary>
    public void ClearScenario()
	{
        Clear();
        LoadData();
	}

    
    /// <summary>
    /// Updates provinces in place. For each scenario province whose id is already registered, the
    /// registered object runs CloneSettings with the scenario entry and is set up again. Ids not
    /// already registered are ignored, and nothing is added or removed.
    /// </summary>
    public void RecalculateProvinces( GlobalManager  globalManager)
    {
        List<Province> provincesInScenario = null;


        if (globalManager.Scenario.CustomProvinceSettings != null)
        {
            provincesInScenario = globalManager.Scenario.CustomProvinceSettings.ProvinceSettingsList;
        }
        else
        {
            provincesInScenario = globalManager.Data.provinces;
        }

        foreach (Province prov in provincesInScenario)
        {
            Province oldProv = null;
            provinces.TryGetValue(prov.id, out oldProv);
            if (oldProv != null)
            {
                oldProv.CloneSettings(prov);
                oldProv.Setup(this);
            }
        }
      
        
    }

	/// <summary>
	/// Each lookup returns null for an unknown id; a null id makes TryGetValue throw.
	/// </summary>
	public Province GetProvince( string id )
	{
		Province result = null;
		provinces.TryGetValue (id, out result);
		return result;
	}

	public Terrain GetTerrain( string id )
	{
		Terrain result = null;
		terrains.TryGetValue (id, out result);
		return result;
	}

	public Culture GetCulture( string id )
	{
		Culture result = null;
		cultures.TryGetValue (id, out result);
		return result;
	}

	public Civilization GetCivilization( string id )
	{
		Civilization result = null;
		civilizations.TryGetValue (id, out result);
		return result;
	}

	public MilitaryUnit GetUnit( string id )
	{
		MilitaryUnit result = null;
		units.TryGetValue (id, out result);
		return result;
	}

	public Climate GetClimate( string id )
	{
		Climate result = null;
		climates.TryGetValue (id, out result);
		return result;
	}

	public Weather GetWeather( string id )
	{
		Weather result = null;
		weathers.TryGetValue (id, out result);
		return result;
	}

	public WorldEvent GetEvent( string id )
	{
		WorldEvent result = null;
		events.TryGetValue (id, out result);
		return result;
	}
	
	public Task GetTask( string id )
	{
		Task result = null;
		tasks.TryGetValue (id, out result);
		return result;
	}
	
}
