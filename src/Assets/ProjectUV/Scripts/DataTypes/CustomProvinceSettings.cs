/*
 * Keeps an editable list of Province copies, taken from a chosen GameData, in an edit-mode
 * component, so provinces can be set up apart from their source.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CustomProvinceSettings : MonoBehaviour 
{

	[SerializeField]
	GameData sourceGameData;

	// This is desgine class to separate provinces as a child of MonoBehaviour class
	[HideInInspector][SerializeField]
	List<Province> provinceSettingsList = new List<Province>();


	public GameData SourceGameData
	{
		get{  return sourceGameData; }
	}

	public List<Province> ProvinceSettingsList
	{
		get
		{
			return provinceSettingsList;
		}
		set
		{
			this.provinceSettingsList = value;
		}
	}

	public void CopyDataFromSource()
	{
		// With no source set, the existing list is left as it is.
		if (sourceGameData == null)
		 return;

		// Clearing first keeps repeated copies from piling up duplicates.
		ProvinceSettingsList.Clear();

		foreach(Province srcProvince in sourceGameData.provinces)
		{
			Province newProvinceSettings = new Province();
			newProvinceSettings.CloneSettings(srcProvince);
			ProvinceSettingsList.Add(newProvinceSettings);
		}
	}

	public void ClearProvinces()
	{
		ProvinceSettingsList.Clear();
	}
}
