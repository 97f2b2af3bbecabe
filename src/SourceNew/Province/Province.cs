/*
 * Describes one map province as serializable data: population, score, base GDP, culture, climate
 * and a weighted mix of terrains. Setup turns the stored ids into Culture, Civilization and
 * Terrain objects through a WorldDataProvider. When the culture or main terrain is missing, it
 * falls back to the first global entry. LoadLocalization replaces the name and bonus text with
 * localized strings, and CloneSettings copies another province's data into this one.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Province: ElementForEditor
{
    public string interialName = string.Empty;
    public string localzationKey = string.Empty;

    public int population = 100;
    public int scorePoints = 1;
    public int baseGDP = 100;
    
    
    public string cultureID = string.Empty;

    public bool isSpaceProvince;
    public bool isUnderwaterProvince;

    public int cultureIndex;
    public string climateID;
    public int climateIndex;

    public string mostCommonTerrainId;


    private Culture currCulture;
    private Civilization currCivilization;
    private Terrain mostCommonTerrain;


    /// <summary>
    /// One terrain share of the province. SetMostCommonTerrain picks the entry with the highest
    /// participation.
    /// </summary>
    [System.Serializable]
    public class TerrainStructure
    {
        public string terrainID;
        public int terrainIndex;
        public float participation = 1.0f;
    }

    public List<TerrainStructure> terrainTypes = new List<TerrainStructure>();
    public int resources = 5;

    public bool haveBonus;
    public string bonusText;
    public string bonusKey;
    public Sprite bonusIcon;

    /// <summary>
    /// Excluded from serialization, so it is set at runtime and is not stored with the province
    /// data.
    /// </summary>
    [System.NonSerialized]
    private PlayerProvince provinceContainer;
    public PlayerProvince ProvinceContainer
    {
        get => provinceContainer;
        set => provinceContainer = value;
    }


    public Culture CurrentCulture
    {
        get => currCulture;
        set => currCulture = value;
    }

    public Civilization CurrentCivilization
    {
        get => currCivilization;
        set => currCivilization = value;
    }

    /// <summary>
    /// Filled by Setup with one lookup result per terrainTypes entry, in the same order.
    /// </summary>
    public List<Terrain> terrains = new List<Terrain>();

    public List<Terrain> Terrains
    {
        get => terrains;
    }

    public Terrain MostCommonTerrain
    {
        get => mostCommonTerrain;
    }


    /// <summary>
    /// The most common terrain id is recomputed from terrainTypes first, so any stored
    /// mostCommonTerrainId is overwritten before it is looked up. When the culture lookup gives
    /// null, culture and civilization both fall back to index 0 of the global data, so those lists
    /// must not be empty. Each call appends to terrains without clearing it, and those entries get
    /// no fallback.
    /// </summary>
    public override void Setup(WorldDataProvider dataProvider)
    {
        mostCommonTerrainId = SetMostCommonTerrain();


        currCulture = dataProvider.GetCulture(cultureID);
        if (currCulture != null)
        {
            currCivilization = dataProvider.GetCivilization(currCulture.cuvilizationId);
        }
        else
        {
            Debug.Log("Province " + id + " haven't any culture");
            currCulture = GlobalManager.Instance.Data.cultures[0];
            currCivilization = GlobalManager.Instance.Data.civilizations[0];
        }
      
        mostCommonTerrain = dataProvider.GetTerrain(mostCommonTerrainId);
        if(mostCommonTerrain == null)
        {
            Debug.Log("Province " + id + " haven't any terrain");
            mostCommonTerrain = GlobalManager.Instance.Data.terrains[0];
        }

        foreach (TerrainStructure terr in terrainTypes)
        {
            terrains.Add(dataProvider.GetTerrain(terr.terrainID));
        }

    }

    /// <summary>
    /// When the lookup returns an empty string, the name is set to a single space instead of being
    /// left blank. Bonus text is localized only when haveBonus is set.
    /// </summary>
    public void LoadLocalization()
    {
        LanguageManager lang = LanguageManager.Instance;
        string s = lang.GetValue(localzationKey);
        if (s != string.Empty)
        {
            this.interialName = s;
        }
        else
        {
            this.interialName = " ";
        }

        if(haveBonus)
        {
            bonusText = lang.GetValue(bonusKey);
        }
    }

    public override void CheckIfIsSetupCorect()
    {
        base.CheckIfIsSetupCorect();
       
        if(terrainTypes.Count == 0)
        {
            Debug.Log("Province " + id + " haven't any terrain setup");
        }
    }


    /// <summary>
    /// Copies the scalar settings and creates a new TerrainStructure for each source terrain, so
    /// later edits to one province's entries do not affect the other. The copies are appended to
    /// this province's existing terrainTypes rather than replacing them.
    /// </summary>
    public void CloneSettings(Province sourceProvince)
    {
        this.baseGDP = sourceProvince.baseGDP;
        this.climateID = sourceProvince.climateID;
        this.climateIndex = sourceProvince.climateIndex;
        this.cultureID = sourceProvince.cultureID;
        this.cultureIndex = sourceProvince.cultureIndex;
        this.editorVis = sourceProvince.editorVis;
        this.interialName = sourceProvince.interialName;
        this.localzationKey = sourceProvince.localzationKey;
        this.mostCommonTerrainId = sourceProvince.mostCommonTerrainId;
        this.population = sourceProvince.population;
        this.resources = sourceProvince.resources;
        this.scorePoints = sourceProvince.scorePoints;
        foreach (TerrainStructure terr in sourceProvince.terrainTypes)
        {
           TerrainStructure str = new TerrainStructure();
            str.participation = terr.participation;
            str.terrainID = terr.terrainID;
            str.terrainIndex = terr.terrainIndex;
            this.terrainTypes.Add(str);
        }
    }

    /// <summary>
    /// Returns the id of the first entry with the highest participation, or an empty string when
    /// there are no entries. Starting from float.MinValue means the first entry always wins its
    /// comparison. With participations 0.3, 0.5 and 0.5, the strict greater-than keeps index 1, so
    /// ties go to the earlier entry.
    /// </summary>
    public string SetMostCommonTerrain()
    {
        float currP = float.MinValue;
        int toAdd = -1;

        for (int i = 0; i < terrainTypes.Count; i++)
        {
            if (terrainTypes[i].participation > currP)
            {
                currP = terrainTypes[i].participation;
                toAdd = i;
            }
        }
        if (terrainTypes.Count > 0)
        {
            return terrainTypes[toAdd].terrainID;
        }
        return string.Empty;
    }
}
