/*
 * Holds one culture's editable data: a localization key, a map color, and the id and index of its
 * civilization. It is saved through a custom ISerializable pair, GetObjectData and a deserializing
 * constructor. The display name in interialName and the resolved currCivilization are not written.
 * LoadLocalization refills the name, and Setup or the copy constructor resolves the civilization.
 */
using UnityEngine;
using System.Runtime.Serialization;

[System.Serializable]
public class Culture : ElementForEditor,ISerializable
{
	public string interialName;
	public string localzationKey;
	public Color colorOnMap;
	public string cuvilizationId;
	[HideInInspector]
	public int cuvilizationIndex;
	
	Civilization currCivilization;
	
	const string ID = "ID";
	/// <summary>
	/// The NAME entry carries localzationKey, not the resolved display name.
	/// </summary>
	const string NAME = "NAME";
	const string COLOR = "COLOR";
	const string CIV_ID = "CIV_ID";
	const string CIV_INDEX = "CIV_INDEX";
	
	const string MAP_COLOR_R = "MAP_COLOR_R";
	const string MAP_COLOR_G = "MAP_COLOR_G";
	const string MAP_COLOR_B = "MAP_COLOR_B";
		
	public Culture(){
	}
	
	public Culture(Culture source){
		this.id = source.id;
		this.interialName = source.interialName;
		this.localzationKey = source.localzationKey;
		this.cuvilizationId = source.cuvilizationId;
		this.cuvilizationIndex = source.cuvilizationIndex;
		this.colorOnMap = source.colorOnMap;
		// The copy looks up its civilization by id through the world data instead of taking
		// source.currCivilization.
		this.currCivilization = GlobalManager.Instance.WorldData.GetCivilization(this.cuvilizationId);
	}
	
	public Culture(SerializationInfo info, StreamingContext context){
		this.id = info.GetString(ID);
		this.localzationKey = info.GetString(NAME);
 		this.cuvilizationId = info.GetString(CIV_ID);
		this.cuvilizationIndex = info.GetInt32(CIV_INDEX);
		// Alpha is not stored, and Color(r, g, b) sets alpha to 1, so a translucent colorOnMap
		// comes back opaque after a save and load.
		this.colorOnMap = new Color( info.GetSingle(MAP_COLOR_R),
		                             info.GetSingle(MAP_COLOR_G),
		                             info.GetSingle(MAP_COLOR_B) );
	}
	
	public Civilization CurrentCivilization{
		get{ return currCivilization;} 
		set{ currCivilization = value;}
	}
	
	public void LoadLocalization(){
		LanguageManager man = LanguageManager.Instance;
		
		string valueOfInterialName = man.GetValue(localzationKey);
		
		// An empty lookup becomes a single space, and carriage returns become spaces, e.g.
		// "North\rern" gives "North ern".
		if(valueOfInterialName != string.Empty)
			interialName = valueOfInterialName.Replace("\r", " ");
		else
			interialName = " ";
	}
	
	public override void Setup(WorldDataProvider dataProvider){
		currCivilization = dataProvider.GetCivilization(cuvilizationId);
		// Without a matching civilization, the culture falls back to the first civilization of the
		// global data, not of dataProvider.
		if(currCivilization == null)
		{
			Debug.Log("Culture " +id+ " haven't any civilization");
			currCivilization = GlobalManager.Instance.Data.civilizations[0];
		}
	}
	
	#region serialization
	public  void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue(ID, id);
		info.AddValue(NAME, localzationKey);
		info.AddValue(CIV_ID, cuvilizationId);
		info.AddValue(CIV_INDEX, cuvilizationIndex);
		
		info.AddValue(MAP_COLOR_R, colorOnMap.r);
		info.AddValue(MAP_COLOR_G, colorOnMap.g);
		info.AddValue(MAP_COLOR_B, colorOnMap.b);
	}
	#endregion
}
