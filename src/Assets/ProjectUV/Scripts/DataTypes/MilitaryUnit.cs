/*
 * Describes one military unit type: its kind, localized name and description, unlock link,
 * recruitment and upkeep costs, transport data, and per-target attack modifiers and priorities.
 * The modifiers are read in two ways. GetUnitAtackBonuses resolves each target id through the
 * world data. GetBasicVsAttack falls back to the war manager's default damage.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MilitaryUnit : ElementForEditor
{
	/// <summary>
	/// Order must follow UnityType, since UnitTypeName indexes this array by the enum value; Air,
	/// value 2, gives "Air".
	/// </summary>
	public  static string[] unityTypeNames = {"Ground", "Sea", "Air"};
	
	public enum UnityType
	{
		Ground,
		Sea,
		Air,
	}
	public string interialName;
	public string localzationKey;
	public string description;	//for popup from www
	public string descriptionKey;
	public UnityType unitType;
	
	public bool isLocked;
	public string unlockProjectId;
	public  Texture2D icon;
	[SerializeField]
	Sprite unitSprite;
	
	public int recruitmentAPPrice;
	public int recruitmentMoney;
	public int recruitmentTime;
	public float maintainPrice;	//$ per year
	public int resourcesCost;
	
	public  bool isTransportUnit = false;
	public  int transportUnitCapacity = 10;
	public int transportWeight = 1;
	public  bool alwaysShowInWarGui = false;	//hide not used unit in wargui
	public bool randomLosesInWar = true;
	/// <summary>
	/// Excluded from serialization, so its value never survives a save.
	/// </summary>
	[System.NonSerialized]
	public string unitAtackBonuses;
  
	[HideInInspector]
	public  int index;
	

  
	public List<UnitVersusBattleModifier> battleModyfier =  new List<UnitVersusBattleModifier>();
	
	[System.Serializable]
	public class UnitVersusBattleModifier
	{
			public string unitID;
			public  int offensive;
			[HideInInspector]
			public  int unitIndex;
	}

	public List<AttackPriorities> attackPriorities = new List<AttackPriorities>();

	[System.Serializable]
	public class AttackPriorities
	{
			public string unitID;
			public  int priority;
			[HideInInspector]
			public  int unitIndex;
	}

	public string UnitTypeName {
		get {
			return unityTypeNames [(int)unitType];
		}
	}

	public Sprite UnitSprite {
		get {
			return unitSprite;
		}
		set {
			unitSprite = value;
		}
	}

	/// <summary>
	/// A null player gets the base recruitmentMoney; otherwise the price comes from that player's
	/// army cost table.
	/// </summary>
	public int GetRecruitmentCost (GlobalPlayer player)
	{
		if (player != null) {
			return  player.Army.ArmyCosts.GetUnitCost (this);
		} else {
			return recruitmentMoney;
		}
	}

	public void LoadLocalization ()
	{
		var localizaeMan = LanguageManager.Instance;
		//load unit name
		var valueOfInterialName = localizaeMan.GetValue (localzationKey);
		// An empty lookup stores a single space; unlike in Culture, carriage returns are kept.
		if (valueOfInterialName != string.Empty) {
			interialName = valueOfInterialName;
		} else {
			interialName = " ";
		}
		//load unit description
		var valueOfInterialDescription = localizaeMan.GetValue (descriptionKey);
		if (valueOfInterialDescription != string.Empty) {
			description = valueOfInterialDescription;
		} else {
			description = " ";
		}
	}

	public override void CheckIfIsSetupCorect ()
	{
		base.CheckIfIsSetupCorect ();
		
		// Transport units are exempt from both checks, and the checks only log.
		if (battleModyfier.Count == 0 && !isTransportUnit) {
			Debug.Log ("Unit " + id + " haven't any battle modifiers setup");
		}
		if (attackPriorities.Count == 0 && !isTransportUnit) {
			Debug.Log ("Unit " + id + " haven't any attack priorities setup");
		}
	}

	public void GetUnitAtackBonuses (List<ArmyUnit.UnitVsUnitAtackModificator> modificators)
	{
		for (int i = 0; i < battleModyfier.Count; i++) {
			
			var unitX = GlobalManager.Instance.WorldData.GetUnit (battleModyfier [i].unitID);
			
			// Entries whose unit id is unknown, or whose offensive is zero or less, are skipped;
			// results are appended, so the caller's list is not cleared first.
			if (unitX != null && battleModyfier [i].offensive > 0) {
				var thisUnitModificator = new ArmyUnit.UnitVsUnitAtackModificator ();
				thisUnitModificator.against = unitX;
				thisUnitModificator.modificator = battleModyfier [i].offensive;
				modificators.Add (thisUnitModificator);
			}
		}
	}

	public int GetBasicVsAttack (MilitaryUnit otherUnit)
	{
		// Only the first modifier for the other unit's id counts; with none, the war manager's
		// defaultUnitDamage is used. Unlike in GetUnitAtackBonuses, an offensive of 0 here is
		// returned as is.
		var optionalModyfier = battleModyfier.Find (bm => bm.unitID == otherUnit.id);
		var warMan = GlobalManager.Instance.war;
		var damage = warMan.defaultUnitDamage;
		if (optionalModyfier != null) {
			damage = optionalModyfier.offensive;
		} 	
		return damage;
	}
}
