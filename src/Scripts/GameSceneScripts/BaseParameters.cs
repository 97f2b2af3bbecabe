/*
 * Holds the scene's game data lists, which are hidden from the Inspector and filled elsewhere, and
 * turns each list into an array of names for callers. Each getter resizes its own cached array
 * when its length differs from the list's count. It then writes one name per element in list order
 * and returns that cached array. Repeated calls reuse and overwrite the same array rather than
 * allocating a new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseParameters : MonoBehaviour {
    [HideInInspector]
    public List<Province> provinces;
    [HideInInspector]
    public List<Civilization> civilizations;
    [HideInInspector]
    public List<Culture> cultures;
    [HideInInspector]
    public List<Terrain> terrains;
    [HideInInspector]
    public List<Weather> weathers;
    [HideInInspector]
    public List<Climate> climates;
    [HideInInspector]
    public List<MilitaryUnit> units;
    [HideInInspector]
    public List<WorldEvent> eventsList;
    [HideInInspector]
    public List<Task> taskList;



    public GameStartData others;
    public GuiSpecialCharacters specialCharacters;

    /// <summary>
    /// Cached name arrays start at length one and are resized on first use. For example, three
    /// provinces turn provincesTxt from length 1 into length 3 before it is filled, and an empty
    /// list shrinks it to length 0.
    /// </summary>
    private string[] provincesTxt = new string[1];
    private string[] culturesTxt = new string[1];
    private string[] terrainsTxt = new string[1];
    private string[] climateTxt = new string[1];
    private string[] weathersTxt = new string[1];
    private string[] unitsTxt = new string[1];
    private string[] civilizationTxt = new string[1];

    /// <summary>
    /// The returned array is the cached field itself, so a caller holding it sees its contents
    /// change on the next call. Index i matches provinces[i].
    /// </summary>
    public string[] GetProvinceStrings()
    {
        if (provincesTxt.Length != provinces.Count)
        {
            System.Array.Resize(ref provincesTxt, provinces.Count);
        }
        for (int i = 0; i < provinces.Count; i++)
        {
            provincesTxt[i] = provinces[i].interialName;
        }
        return provincesTxt;
    }

    public string[] GetCultureStrings()
    {
        if (culturesTxt.Length != cultures.Count)
        {
            System.Array.Resize(ref culturesTxt, cultures.Count);
        }

        for (int i = 0; i < cultures.Count; i++)
        {
            culturesTxt[i] = cultures[i].interialName;
        }
        return culturesTxt;
    }

    public string[] GetTerrainStrings()
    {
        if (terrainsTxt.Length != terrains.Count)
        {
            System.Array.Resize(ref terrainsTxt, terrains.Count);
        }
        for (int i = 0; i < terrains.Count; i++)
        {
            terrainsTxt[i] = terrains[i].interialName;
        }
        return terrainsTxt;
    }

    public string[] GetClimateStrings()
    {
        if (climateTxt.Length != climates.Count)
        {
            System.Array.Resize(ref climateTxt, climates.Count);
        }
        for (int i = 0; i < climates.Count; i++)
        {
            // Unlike the other getters, climates contribute their id rather than interialName, so
            // this array holds identifiers, not localized names.
            climateTxt[i] = climates[i].id;
        }
        return climateTxt;
    }

    public string[] GetWeatherStrings()
    {
        if (weathersTxt.Length != weathers.Count)
        {
            System.Array.Resize(ref weathersTxt, weathers.Count);
        }
        for (int i = 0; i < weathers.Count; i++)
        {
            weathersTxt[i] = weathers[i].interialName;
        }
        return weathersTxt;
    }
    public string[] GetUnitsStrings()
    {
        if (unitsTxt.Length != units.Count)
        {
            System.Array.Resize(ref unitsTxt, units.Count);
        }
        for (int i = 0; i < units.Count; i++)
        {
            unitsTxt[i] = units[i].interialName;
        }
        return unitsTxt;
    }

    public string[] GetCivilizationsStrings()
    {
        if (civilizationTxt.Length != civilizations.Count)
        {
            System.Array.Resize(ref civilizationTxt, civilizations.Count);
        }
        for (int i = 0; i < civilizations.Count; i++)
        {
            civilizationTxt[i] = civilizations[i].interialName;
        }
        return civilizationTxt;
    }
}
