/*
 * Evaluates one configurable test against a player's parameter, which is picked by
 * ParameterMapping. FieldToCheck is first read as a value through GetValue. If that yields null,
 * it is looked up instead as a public method on the parameter and invoked by reflection, with
 * StringValue, FloatValue and BoolValue as its three arguments. The result is compared under
 * CompareType with FloatValue, StringValue or BoolValue. When TakeRelativeValue is set, it is
 * compared with RelativeCompareValue, which SetRelativeValue must first fill from a reference
 * player. Each check records the kind of value it compared in ValueTypeCode.
 */
using UnityEngine;
using System;
using System.Reflection;

[System.Serializable]
public class PropertyCondition {
	
	// --- Private fields ---
	
	[SerializeField]
	private ParameterProvider.ParameterMappingType parameterMapping;
	
	[SerializeField]
	private string fieldToCheck = "ParameterValue";
	
	[SerializeField]
	private ComparisonType compareType;
	
	[SerializeField]
	private bool takeRelativeValue;
	
	[SerializeField]
	private float relativeValue;
	
	[SerializeField]
	private Conjunction conditionConjunction;
	
	[SerializeField]
	private float floatValue;
	
	[SerializeField]
	private string stringValue;
	
	[SerializeField]
	private bool boolValue;
	
	/// <summary>
	/// Not serialized; computed at runtime by SetRelativeValue and kept until that method is called
	/// again.
	/// </summary>
	private float relativeCompareValue;
	
	//////////////////////////////////////////////////////////////////
	
	public PropertyCondition() {}
	
	//////////////////////////////////////////////////////////////////
	
	public ParameterProvider.ParameterMappingType ParameterMapping {
		get {return parameterMapping;}
		set {parameterMapping = value;}
	}
	
	//////////////////////////////////////////////////////////////////
	
	public string FieldToCheck {
		get {return fieldToCheck;}
		set {fieldToCheck = value;}
	}
	
	//////////////////////////////////////////////////////////////////
	
	public ComparisonType CompareType {
		get {return compareType;}
		set {compareType = value;}
	}
	
	//////////////////////////////////////////////////////////////////
	
	public bool TakeRelativeValue {
		get {return takeRelativeValue;}
		set {takeRelativeValue = value;}
	}
	public float RelativeValue {
		get {return relativeValue;}
		set {relativeValue = value;}
	}
	
	//////////////////////////////////////////////////////////////////
	
	public Conjunction ConditionConjunction {
		get {return conditionConjunction;}
		set {conditionConjunction = value;}
	}
	
	//////////////////////////////////////////////////////////////////
	
	public float FloatValue {
		get {return floatValue;}
		set {floatValue = value;}
	}
	
	//////////////////////////////////////////////////////////////////
	
	public string StringValue {
		get {return stringValue;}
		set {stringValue = value;}
	}
	
	//////////////////////////////////////////////////////////////////
	
	public bool BoolValue {
		get {return boolValue;}
		set {boolValue = value;}
	}
	
	//////////////////////////////////////////////////////////////////
	
	public float RelativeCompareValue {
		get {return relativeCompareValue;}
		set {relativeCompareValue = value;}
	}

	//////////////////////////////////////////////////////////////////
	
	public TypeCode ValueTypeCode {
		// Set by CheckProperty and CheckMethod, so it reflects the last evaluated value and holds
		// its default before any check.
		get;
		protected set;
	}
	
	//////////////////////////////////////////////////////////////////
	
	public bool CheckCondition(GlobalPlayer player) {
		string resutlStringValue = string.Empty;
		// Overload for callers that do not need the matched string id.
		return CheckCondition(player, out resutlStringValue);
	}

	//////////////////////////////////////////////////////////////////

	public PropertyCondition GetCopy() {
		// Copies every setting plus the computed RelativeCompareValue and ValueTypeCode, so the
		// copy can be checked without recomputing the reference.
		PropertyCondition copy = new PropertyCondition();
		copy.ParameterMapping = ParameterMapping;
		copy.FieldToCheck = FieldToCheck;
		copy.CompareType = CompareType;
		copy.TakeRelativeValue = TakeRelativeValue;
		copy.RelativeValue = RelativeValue;
		copy.ConditionConjunction = ConditionConjunction;
		copy.FloatValue = FloatValue;
		copy.StringValue = StringValue;
		copy.BoolValue = BoolValue;
		copy.RelativeCompareValue = RelativeCompareValue;
		copy.ValueTypeCode = ValueTypeCode;

		return copy;
	}

	//////////////////////////////////////////////////////////////////
	
	
	public void SetRelativeValue(GlobalPlayer player) {
		// Follows the same lookup order as CheckCondition: the field value first, then a method
		// with that name.
		BaseParameter playerParameter =  player.GetParameter(parameterMapping);
		
		if (playerParameter != null) {
			object value = playerParameter.GetValue(FieldToCheck);
			if (value != null) {
				if ((value is float)) {
					// For example, a reference value of 7 with RelativeValue 1.5 gives 10.5, which
					// RoundRelativeValue then lifts to 11.
					RelativeCompareValue = (float)value * RelativeValue;
				} else 	if ((value is int)) {
					RelativeCompareValue = (int)value * RelativeValue;
				} 
				
				// Values that are neither float nor int leave RelativeCompareValue unchanged, but
				// rounding still runs.
				RoundRelativeValue();
			} else {
				MethodInfo methodInfo = playerParameter.GetType().GetMethod(FieldToCheck);
				if (methodInfo != null) {
					object[] methodArguments = {this.StringValue, this.FloatValue, this.BoolValue};
					
					TypeCode strictType = Type.GetTypeCode(methodInfo.ReturnType);
					object testValue = methodInfo.Invoke(playerParameter, methodArguments);

					switch (strictType) {
						case TypeCode.Single: RelativeCompareValue = (float)testValue; break;
						
						case TypeCode.Int16:
						case TypeCode.Int32:
						case TypeCode.Int64: RelativeCompareValue = (int)(testValue); break;
						
						// Non-numeric return types fall back to -1, which is then scaled like any
						// other value; this method path is not rounded.
						default: RelativeCompareValue = -1; break;
					}
					
					RelativeCompareValue *= RelativeValue;
				}
			}
		}
	}

	//////////////////////////////////////////////////////////////////
	
	public void CheckIsSetupCorrectly(GlobalPlayer owner, string sourceType, string sourceID) {
		// Returns quietly when the owner has no parameter for this mapping.
		BaseParameter parameter = ParameterProvider.GetPlayerParameter(owner, ParameterMapping);
		if (parameter == null) {
			return;
		}
		
		BaseParameter.ElementCondition elementCondition = parameter.GetElementCondition(FieldToCheck);
		if (elementCondition != null) {
			BaseParameter.TargetType inputStringTargetType = elementCondition.StringObjectType;
			// Passes the string object type the field expects, together with the source type and
			// id, so EffectValue.CheckType can check StringValue against it.
			EffectValue.CheckType(inputStringTargetType, sourceType, sourceID, this.StringValue);
		}
	}
	
	//////////////////////////////////////////////////////////////////
	
	public bool CheckCondition(GlobalPlayer player, out string resultId) {
		// resultId stays empty unless a string comparison succeeds; a null player or a missing
		// parameter yields false.
		resultId = string.Empty;
		if (player == null) {
			return false;
		}
		
		BaseParameter playerParameter = player.GetParameter(parameterMapping);
		bool result = false;
		if (playerParameter != null) {
			object value = playerParameter.GetValue(FieldToCheck);
			if (value != null) {
				result = CheckProperty(playerParameter, out resultId);
				
			} else {
				result = CheckMethod(playerParameter, out resultId);
			}

		}
		
		return result;
	}

	//////////////////////////////////////////////////////////////////

	private void RoundRelativeValue() {
		// These four mapping and field pairs keep their fractional relative value; all other pairs
		// are rounded up, so 10.2 becomes 11.
		switch (ParameterMapping) {
			case ParameterProvider.ParameterMappingType.PLAYER_GDP: if (FieldToCheck == "GDPGrowMod") return; break;
			case ParameterProvider.ParameterMappingType.PLAYER_UNEMPLOYMENT: if (FieldToCheck == "UnemploymentGrow") return; break;
			case ParameterProvider.ParameterMappingType.PLAYER_ARMY_POWER: if (FieldToCheck == "ArmySizePerArmyLimit") return; break;
			case ParameterProvider.ParameterMappingType.PLAYER_UNHAPPY: if (FieldToCheck == "ParameterValue") return; break;
		}

		RelativeCompareValue = Mathf.Ceil(RelativeCompareValue);
	}
	
	//////////////////////////////////////////////////////////////////
	
	private bool CheckProperty(BaseParameter playerParameter, out string resultId) {
		object value = playerParameter.GetValue(FieldToCheck);
		
		float checkValue = this.FloatValue;
		bool result = false;
		resultId = string.Empty;
		
		if (TakeRelativeValue) {
			checkValue = RelativeCompareValue;
		}
		
		// Strings are compared with StringValue and, on a match, are reported back as resultId.
		// Numbers are compared with checkValue, and bools with BoolValue.
		if (value is string) {
			string stringValue = (string)value;
			result = CompareValues(stringValue, this.StringValue);
			if (result) {
				resultId = stringValue;
			}
			ValueTypeCode = TypeCode.String;
		} else if (value is float) {
			result = CompareValues((float)value, checkValue);
			ValueTypeCode = TypeCode.Single;
		} else if (value is int) {
			result = CompareValues((int)value, checkValue);
			// Ints are compared as floats and therefore record Single, the same code as float
			// values.
			ValueTypeCode	= TypeCode.Single;
		} else if (value is bool) {
			result = CompareValues((bool)value, BoolValue);
			ValueTypeCode = TypeCode.Boolean;
		}
		
		return result;
	}
	
	//////////////////////////////////////////////////////////////////
	
	private bool CheckMethod(BaseParameter playerParameter, out string targetId) {
		bool result = false;
		targetId = string.Empty;
		MethodInfo methodInfo = playerParameter.GetType().GetMethod(FieldToCheck);
		if (methodInfo != null) {
			float checkValue = this.FloatValue;
			if (TakeRelativeValue) {
				checkValue = RelativeCompareValue;
			}
			
			// The invoked method must accept exactly a string, a float and a bool, in that order,
			// or Invoke fails.
			object[] methodArguments = {this.StringValue, this.FloatValue, this.BoolValue};
			
			TypeCode strictType = Type.GetTypeCode(methodInfo.ReturnType);
			object testValue = methodInfo.Invoke(playerParameter, methodArguments);
			this.ValueTypeCode = strictType;
			switch (strictType) {				
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64: result = CompareValues((int)(testValue), checkValue); break;
				// A boolean return is taken as the result itself; CompareType and BoolValue are
				// not consulted.
				case TypeCode.Boolean: result = (bool)testValue; break;
				case TypeCode.Single: result = CompareValues((float)testValue, checkValue); break;
				case TypeCode.String: result = CompareValues((string)(testValue), this.StringValue); if (result) {targetId = (string)testValue;} break;
			}
		}
		
		return result;
	}
	
	//////////////////////////////////////////////////////////////////
	
	private bool CompareValues(int firstValue, float secondValue) {
		// Widening to float lets int fields share the numeric comparison; for example, 5 GREATER
		// 4.5 is true.
		return CompareValues((float)firstValue, secondValue);
	}

	//////////////////////////////////////////////////////////////////
	
	private bool CompareValues(float firstValue, float secondValue) {
		bool result = false;
		// Every comparison type is handled here, so the false default is reached only by a value
		// outside the enum's listed members.
		switch (CompareType) {
			case ComparisonType.EQUAL: result = firstValue == secondValue; break;
			case ComparisonType.NOT_EQUAL: result = firstValue != secondValue; break;
			case ComparisonType.GREATER: result = firstValue > secondValue; break;
			case ComparisonType.GREATER_OR_EQUAL: result = firstValue >= secondValue; break;
			case ComparisonType.LESS: result = firstValue < secondValue; break;
			case ComparisonType.LESS_OR_EQUAL: result = firstValue <= secondValue; break;
		}
		
		return result;
	}
	
	//////////////////////////////////////////////////////////////////		
	
	private bool CompareValues(bool firstValue, bool secondValue) {
		bool result = false;
		// Only equality and inequality apply to bools; the ordering comparison types return false.
		switch (CompareType) {
			case ComparisonType.EQUAL: result = firstValue == secondValue; break;
			case ComparisonType.NOT_EQUAL: result = firstValue != secondValue; break;
		}
		
		return result;
	}
	
	//////////////////////////////////////////////////////////////////		
	private bool CompareValues(string firstValue, string secondValue) {
		bool result = false;
		switch (CompareType) {
			// Strings follow the same rule: the ordering comparison types return false.
			case ComparisonType.EQUAL: result = string.Compare(firstValue, secondValue) == 0; break;
			case ComparisonType.NOT_EQUAL: result = string.Compare(firstValue, secondValue) != 0; break;
		}
		
		return result;
	}
	
	////////////////////////////////////////////////////////////////////	
	
	public enum ComparisonType {EQUAL, NOT_EQUAL, GREATER, GREATER_OR_EQUAL, LESS, LESS_OR_EQUAL}

	public enum Conjunction {AND, OR }
}
