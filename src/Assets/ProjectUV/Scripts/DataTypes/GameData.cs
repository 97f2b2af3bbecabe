/*
 * Holds every list of world data (provinces, civilizations, cultures, terrains, weathers, climates
 * and units) plus start settings, GUI characters and defaults. The Get…Strings methods turn each
 * list into an array of ids, reusing one cached array per list, so a position in the id array
 * matches the same position in the source list. GetElementIndex finds an id's position in such an
 * array or in a string list. GetCountryNamePrefixAt builds a name prefix from the configured keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameData : MonoBehaviour
{
	#region inspector fields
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
	public int selectTab;
	public GameStartData others;
	public GuiSpecialCharacters specialCharacters;
	
	[Space]
	public List<string> newCoutryPrefixesKeys = new List<string> ();
	[HideInInspector]
	public int defaultPopulation;
	[HideInInspector]
	public int defaultGDP;
	[HideInInspector]
	public int defaultScore;
	[HideInInspector]
	public int defaultResource;
	#endregion Inspector fields

	// cached
	string[] provincesTxt = new string[1];
	string[] culturesTxt = new string[1];
	string[] terrainsTxt = new string[1];
	string[] climateTxt = new string[1];
	string[] weathersTxt = new string[1];
	string[] unitsTxt = new string[1];
	string[] civilizationTxt = new string[1];
	#region public functions

	/// <summary>
	/// Returns the key at idx, localized when asked, with carriage returns removed and one space
	/// appended; e.g. key "New" unlocalized gives "New ". An idx outside the list gives a single
	/// space.
	/// </summary>
	public string GetCountryNamePrefixAt (int idx, bool localize)
	{
		if (idx >= 0 && idx < newCoutryPrefixesKeys.Count) {
			var key = newCoutryPrefixesKeys [idx];
			var prefix = key;
			
			if (localize) {
				prefix = LanguageManager.Instance.GetValue (prefix);
			}
			prefix = prefix.Replace ("\r", string.Empty);
			return string.Format ("{0} ", prefix);
		}
		
		return " ";
	}

	public  int GetElementIndex (string[] searchingList, string id)
	{
		// && binds tighter than ||, so an empty id exits here only for a non-empty list; with an
		// empty list the loop does not run, so an empty id yields -1 either way.
		if (searchingList == null || id == null || id == string.Empty && searchingList.Length > 0) {
			return -1;
		}
		
		for (int j = 0; j < searchingList.Length; j++) {
			var item = searchingList [j];
			if (item != null && item.Equals (id)) {
				return j;
			}
		}
		
		return -1;
	}

	public int GetElementIndex (List<string> searchingList, string id)
	{
		// Unlike the array overload, searchingList must not be null or hold null entries, since
		// FindIndex calls Equals on each element.
		if (id == null || id == string.Empty && searchingList.Count > 0) {
			return -1;
		}
		
		return searchingList.FindIndex (elm => elm.Equals (id));
	}

	public string[] GetProvinceStrings ()
	{
		//from MapEditor
		if (provincesTxt.Length != provinces.Count) {
			// The array is replaced only when the count changes; otherwise the same instance is
			// overwritten in place, so an array a caller kept from an earlier call shows the new
			// ids.
			Array.Resize (ref provincesTxt, provinces.Count);
		}
		for (var i = 0; i < provinces.Count; i++) {
			provincesTxt [i] = provinces [i].id;
		}
		return provincesTxt;
	}

	public  string[] GetCultureStrings ()
	{
		//from MapEditor
		if (culturesTxt.Length != cultures.Count) {
			Array.Resize (ref culturesTxt, cultures.Count);
		}
		for (var i = 0; i < cultures.Count; i++) {
			culturesTxt [i] = cultures [i].id;
		}
		return culturesTxt;
	}

	public string[] GetTerrainStrings ()
	{
		//from MapEditor
		if (terrainsTxt.Length != terrains.Count) {
			Array.Resize (ref terrainsTxt, terrains.Count);
		}
		for (var i = 0; i < terrains.Count; i++) {
			terrainsTxt [i] = terrains [i].id;
		}
		return terrainsTxt;
	}

	public string[] GetClimateStrings ()
	{
		//from MapEditor
		if (climateTxt.Length != climates.Count) {
			Array.Resize (ref climateTxt, climates.Count);
		}
		for (var i = 0; i < climates.Count; i++) {
			climateTxt [i] = climates [i].id;
		}
		return climateTxt;
	}

	public string[] GetWeatherStrings ()
	{
		//from MapEditor
		if (weathersTxt.Length != weathers.Count) {
			Array.Resize (ref weathersTxt, weathers.Count);
		}
		for (var i = 0; i < weathers.Count; i++) {
			weathersTxt [i] = weathers [i].id;
		}
		return weathersTxt;
	}

	public string[] GetUnitsStrings ()
	{
		//from MapEditor
		if (unitsTxt.Length != units.Count) {
			Array.Resize (ref unitsTxt, units.Count);
		}
		for (var i = 0; i < units.Count; i++) {
			unitsTxt [i] = units [i].id;
		}
		return unitsTxt;
	}

	public string[] GetCivilizationsStrings ()
	{
		//from MapEditor
		if (civilizationTxt.Length != civilizations.Count) {
			Array.Resize (ref civilizationTxt, civilizations.Count);
		}
		for (var i = 0; i < civilizations.Count; i++) {
			civilizationTxt [i] = civilizations [i].id;
		}
		return civilizationTxt;
	}
	#endregion
}
