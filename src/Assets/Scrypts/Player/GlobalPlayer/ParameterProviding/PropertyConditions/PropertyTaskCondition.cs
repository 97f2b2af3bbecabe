/*
 * Checks a player against a comparison value that, when the task receiver is the player checked,
 * is filled in at check time from the target player's parameter, the target player's country id or
 * the target province id. CheckCondition chooses the player, fills the value when needed, then
 * hands that player to the inherited single-player check. SetTargetValues fills the same values
 * without checking. Filled values overwrite the inherited value fields on this instance, so they
 * stay until the next fill. The copy constructor clones all settings.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PropertyTaskCondition : PropertyCondition {
	
	// --- Private fields ---
	
	[SerializeField]
	private TargetValueType targetValue;
	
	[SerializeField]
	private ParameterProvider.ParameterMappingType targetPlayerParameterMapping;
	
	[SerializeField]
	private WhoToCheck playerTypeToCheck;
	
	[SerializeField]
	private string targetPlayerFieldToCheck = "ParameterValue";
	
	
	//////////////////////////////////////////////////////////////////	
	
	public PropertyTaskCondition() : base() {}

	//////////////////////////////////////////////////////////////////	
	
	public PropertyTaskCondition(PropertyTaskCondition source) : base () {
		// Copies this class's settings and every inherited comparison setting one by one, so
		// filling target values on the clone writes to the clone's own fields.
		PlayerTypeToCheck = source.PlayerTypeToCheck;
		TargetPlayerFieldToCheck = source.TargetPlayerFieldToCheck;
		TargetPlayerParameterMapping = source.TargetPlayerParameterMapping;
		TargetValue = source.TargetValue;
		BoolValue = source.BoolValue;
		CompareType = source.CompareType;
		ConditionConjunction = source.ConditionConjunction;
		FieldToCheck = source.FieldToCheck;
		FloatValue = source.FloatValue;
		ParameterMapping = source.ParameterMapping;
		RelativeCompareValue = source.RelativeCompareValue;
		RelativeValue = source.RelativeValue;
		StringValue = source.StringValue;
		TakeRelativeValue = source.TakeRelativeValue;
		ValueTypeCode = source.ValueTypeCode;
	}
	
	//////////////////////////////////////////////////////////////////
	
	public ParameterProvider.ParameterMappingType TargetPlayerParameterMapping {
		get {return targetPlayerParameterMapping;}
		set {targetPlayerParameterMapping = value;}
	}

	//////////////////////////////////////////////////////////////////
	
	public string TargetPlayerFieldToCheck {
		get {return targetPlayerFieldToCheck;}
		set {targetPlayerFieldToCheck = value;}
	}
	
	//////////////////////////////////////////////////////////////////	
	
	public TargetValueType TargetValue {
		get {return targetValue;}
		set {targetValue = value;}
	}
	
	//////////////////////////////////////////////////////////////////
	
	public WhoToCheck PlayerTypeToCheck {
		get {return playerTypeToCheck;}
		set {playerTypeToCheck = value;}
	}
	
	//////////////////////////////////////////////////////////////////	
	
	public bool CheckCondition(GlobalPlayer player, GlobalPlayer targetPlayer, PlayerProvince targetProvince) {
		GlobalPlayer playerToCheck = null;
		// In receiver mode the value is derived from the target and the receiver is checked;
		// otherwise the target player is checked against the configured value unchanged.
		if (PlayerTypeToCheck == WhoToCheck.TASK_RECEIVER) {
			if (TargetValue != TargetValueType.FROM_EDITOR) {
				switch (TargetValue) {
					case TargetValueType.FROM_TARGET_PLAYER:
						if (targetPlayer != null) {
							SetValueFromTargetPlayer(targetPlayer);
						}
					break;
						
					case TargetValueType.PLAYER_ID_REPLACE_STRING:
						if (targetPlayer != null) {
							SetTargetPlayerIdAsValue(targetPlayer);
						}
					break;
						
					case TargetValueType.PROVINCE_ID_REPLACE_STRING:
						// A missing province fails the condition at once, while a missing target
						// player only leaves the previously stored value in place.
						if (targetProvince == null) {
							return false;
						}
						
						SetTargetProvinceIdAsValue(targetProvince);
					break;
				}
			}

			playerToCheck = player;
		} else {
			playerToCheck = targetPlayer;
		}

		return CheckCondition(playerToCheck);
	}

	//////////////////////////////////////////////////////////////////	
	
	public void SetTargetValues(GlobalPlayer targetPlayer, PlayerProvince targetProvince) {
		// Selected-player conditions keep their configured values, and FROM_EDITOR matches no
		// case, so neither is touched here.
		if (PlayerTypeToCheck != WhoToCheck.TASK_RECEIVER) {
			return;
		}
		
		switch (TargetValue) {
			case TargetValueType.FROM_TARGET_PLAYER:
				if (targetPlayer != null) {
					SetValueFromTargetPlayer(targetPlayer);
				}
			break;
			
			case TargetValueType.PLAYER_ID_REPLACE_STRING:
				if (targetPlayer != null) {
					SetTargetPlayerIdAsValue(targetPlayer);
				}
			break;
			
			case TargetValueType.PROVINCE_ID_REPLACE_STRING:
				if (targetProvince != null) {
					SetTargetProvinceIdAsValue(targetProvince);
				}
			break;
		}
	}
	
	//////////////////////////////////////////////////////////////////	
	
	private void SetValueFromTargetPlayer(GlobalPlayer targetPlayer) {
		// Numbers become float values, so an int of 5 stores FloatValue 5.0 with TypeCode.Single.
		// A missing parameter, a null value or any other type leaves the previous value and type
		// code unchanged.
		BaseParameter targetPlayerParameter = targetPlayer.GetParameter(TargetPlayerParameterMapping);
		if (targetPlayerParameter != null) {
			object value = targetPlayerParameter.GetValue(TargetPlayerFieldToCheck);
			if (value is float) {
				FloatValue = (float)value;
				ValueTypeCode = TypeCode.Single;
			} else if (value is int) {
				FloatValue = (int)value;
				ValueTypeCode = TypeCode.Single;
			} else if (value is bool) {
				BoolValue = (bool)value;
				ValueTypeCode = TypeCode.Boolean;
			} else if (value is string) {
				StringValue = (string)value;
				ValueTypeCode = TypeCode.String;
			}
		}
	}
	
	//////////////////////////////////////////////////////////////////
	
	private void SetTargetProvinceIdAsValue(PlayerProvince targetProvince) {
		if (targetProvince == null) {
			StringValue = string.Empty;
		} else {
			// Only StringValue is set here; ValueTypeCode keeps whatever was configured or filled
			// earlier.
			StringValue = targetProvince.Prov.id;
		}
	}
	
	//////////////////////////////////////////////////////////////////
	
	private void SetTargetPlayerIdAsValue(GlobalPlayer targetPlayer) {
		// The country id replaces the string value; as with provinces, the type code is not
		// changed.
		string targetId = targetPlayer.Country.id;
		StringValue = targetId;
	}
	
	////////////////////////////////////////////////////////////////////	
	
	public enum TargetValueType {FROM_EDITOR, FROM_TARGET_PLAYER, PLAYER_ID_REPLACE_STRING, PROVINCE_ID_REPLACE_STRING }
	public enum WhoToCheck {TASK_RECEIVER, SELECTED_PLAYER }
}
