/*
 * Wraps one integer player parameter so it can be stored, changed by effects and shown in the UI.
 * Every assignment through ParameterValue clamps the number to 0..MAX_STUFF_VALUE, then to the
 * base class's optional MinValue and MaxValue, refreshes the display string if the value changed,
 * and recalculates modifiers. ApplyEffect and the deserializing constructor both go through that
 * setter, while SetStartValue writes the field directly. The operators let the parameter be used
 * like a plain int in arithmetic and comparisons.
 */
using System;
using System.Runtime.Serialization;

using UnityEngine;

/// <summary>
/// Base class for every Player <see cref="T:IntParameter"/> according to <see cref="PlayerParameter"/>.
/// </summary>
[Serializable]
public class IntParameter : BaseParameter
{
	/// <summary>
	/// The serialization key shared by the deserializing constructor and GetObjectData, so the two
	/// must keep the same string.
	/// </summary>
	private const string PARAMETER_VALUE = "PARAMETER_VALUE";
	public const int MAX_STUFF_VALUE = 1000000000;

	[SerializeField]
	protected int currentValue;

	public IntParameter()
	{
	}

	/// <summary>
	/// Assigns through the ParameterValue setter, so clamping, the string refresh and
	/// CalculateModificators all run on load.
	/// </summary>
	public IntParameter(SerializationInfo info, StreamingContext context) :
		base(info, context)
	{
		ParameterValue = (int)info.GetValue(PARAMETER_VALUE, typeof(int));
	}

	public IntParameter(ParameterProvider.ParameterMappingType mapping, GlobalPlayer owner) :
		base (mapping, owner)
	{
		ParameterValueType = ValueType.INTEGER;
	}

	public virtual int ParameterValue
	{
		get
		{
			return currentValue;
		}

		set
		{
			// The comparison uses the raw incoming value, so assigning 2000000000 when the field
			// already holds 1000000000 counts as a change even though clamping leaves the field
			// the same.
			bool valueChanged = value != currentValue;

			currentValue = Mathf.Clamp(value, 0, MAX_STUFF_VALUE);

			// The min and max bounds are applied after the hard clamp, so they can override it,
			// and MaxValue wins when both apply.
			if (UseMinValue && currentValue < (int)MinValue)
			{
				currentValue = (int)MinValue;
			}

			if (UseMaxValue && currentValue > (int)MaxValue)
			{
				currentValue = (int)MaxValue;
			}

			if (valueChanged)
			{
				SetStringValue();
			}

			// Runs on every assignment, including ones that leave the value unchanged.
			CalculateModificators();
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue(PARAMETER_VALUE, ParameterValue);
	}

	/// <summary>
	/// Skips MinValue, MaxValue, the string refresh and CalculateModificators, unlike the setter.
	/// </summary>
	public void SetStartValue(int startValue)
	{
		startValue = Mathf.Clamp(startValue, 0, MAX_STUFF_VALUE);
		currentValue = startValue;
	}

	public override void ApplyEffect(EffectValue effect, float value, int elementType)
	{
		// Add and Set truncate toward zero, so 2.9 becomes 2. Multiply uses the unrounded factor
		// and rounds to the nearest integer, so 150 × 1.5 gives 225.
		int roundedValue = (int)value;

		if (effect.CalculationType == EffectValue.CalculationMethod.Add)
		{
			ParameterValue += roundedValue;
		}

		else if (effect.CalculationType == EffectValue.CalculationMethod.Multiply)
		{
			ParameterValue = Mathf.RoundToInt(Mathf.Clamp(ParameterValue * value, 0f, MAX_STUFF_VALUE));
		}

		else if (effect.CalculationType == EffectValue.CalculationMethod.Set)
		{
			ParameterValue = roundedValue;
		}
	}

	public override object GetValue(int valueMapping)
	{
		return ParameterValue;
	}

	protected void SetStringValue()
	{
		// For AsPercent the value is multiplied by 100 before formatting, so 5 is shown as "500%".
		if (VisualizationFormat == VisializeFormat.AsPercent)
		{
			stringValue = String.Format("{0}%", (ParameterValue * 100f).ToString(FloatPrecisionString));
		}
		else if (VisualizationFormat == VisializeFormat.AsMultiplayer)
		{
			stringValue = String.Format("x{0}", ParameterValue.ToString(FloatPrecisionString));
		}
		else
		{
			stringValue = ParameterValue.ToString(FloatPrecisionString);
		}
	}

	/// <summary>
	/// Every operator returns a plain int or bool rather than a new parameter, and each one reads
	/// ParameterValue on its operands, so a null operand throws.
	/// </summary>
	public static int operator +(IntParameter thisParameter, IntParameter otherParameter)
	{
		return thisParameter.ParameterValue + otherParameter.ParameterValue;
	}
	public static int operator +(IntParameter thisParameter, int intValue)
	{
		return thisParameter.ParameterValue + intValue;
	}
	public static int operator +(int intValue, IntParameter thisParameter)
	{
		return thisParameter.ParameterValue + intValue;
	}

	public static int operator -(IntParameter thisParameter, IntParameter otherParameter)
	{
		return thisParameter.ParameterValue - otherParameter.ParameterValue;
	}
	public static int operator -(IntParameter thisParameter, int intValue)
	{
		return thisParameter.ParameterValue - intValue;
	}
	public static int operator -(int intValue, IntParameter thisParameter)
	{
		return intValue - thisParameter.ParameterValue;
	}

	public static bool operator >(IntParameter thisParameter, int intValue)
	{
		return thisParameter.ParameterValue > intValue;
	}
	public static bool operator >(int intValue, IntParameter thisParameter)
	{
		return intValue > thisParameter.ParameterValue;
	}

	public static bool operator >=(IntParameter thisParameter, int intValue)
	{
		return thisParameter.ParameterValue >= intValue;
	}
	public static bool operator >=(int intValue, IntParameter thisParameter)
	{
		return intValue >= thisParameter.ParameterValue;
	}

	public static bool operator <(IntParameter thisParameter, int intValue)
	{
		return thisParameter.ParameterValue < intValue;
	}
	public static bool operator <(int intValue, IntParameter thisParameter)
	{
		return intValue < thisParameter.ParameterValue;
	}

	public static bool operator <=(IntParameter thisParameter, int intValue)
	{
		return thisParameter.ParameterValue <= intValue;
	}
	public static bool operator <=(int intValue, IntParameter thisParameter)
	{
		return intValue <= thisParameter.ParameterValue;
	}

	public static implicit operator int(IntParameter thisParameter)
	{
		return thisParameter.ParameterValue;
	}
}
