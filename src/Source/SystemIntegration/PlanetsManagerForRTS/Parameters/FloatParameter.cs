/*
 * Stores one float player parameter, optionally clamped between MinValue and MaxValue. Every
 * assignment through ParameterValue also refreshes the modificators and the display string.
 * ApplyEffect and the serialization constructor both go through that setter, while SetStartValue
 * writes the raw field only. Operator overloads let the parameter be used directly in float
 * arithmetic and comparisons.
 */
using System;
using System.Runtime.Serialization;

using UnityEngine;

/// <summary>
/// Base class for every Player <see cref="T:FloatParameter"/> according to <see cref="PlayerParameter"/>.
/// </summary>
public class FloatParameter : BaseParameter
{
	/// <summary>
	/// Key under which GetObjectData stores the value and the serialization constructor reads it
	/// back with GetSingle.
	/// </summary>
	private const string PARAMETER_VALUE = "PARAMETER_VALUE";

	[SerializeField]
	protected float currentValue;

	public FloatParameter(ParameterProvider.ParameterMappingType mapping, GlobalPlayer owner) :
		base (mapping, owner)
	{
		ParameterValueType = ValueType.FLOAT;
	}

	public FloatParameter(SerializationInfo info, StreamingContext context) :
		base (info, context)
	{
		// Assigned through the setter rather than the field, so clamping, modificator
		// recalculation, string formatting and the change hook all run on load.
		ParameterValue = info.GetSingle(PARAMETER_VALUE);
	}

	public FloatParameter()
	{
	}

	public virtual float ParameterValue
	{
		get
		{
			return currentValue;
		}

		set
		{
			currentValue = value;

			// Each bound applies only when its flag is set; with MinValue 0 and MaxValue 1 both in
			// use, assigning 1.3 stores 1 and assigning -0.2 stores 0.
			if (UseMinValue && currentValue < MinValue)
			{
				currentValue = MinValue;
			}

			if (UseMaxValue && currentValue > MaxValue)
			{
				currentValue = MaxValue;
			}

			// Runs after clamping so modificators and the display string see the stored value; the
			// ParameterValueChanged hook fires last for subclasses.
			CalculateModificators();
			SetStringValue();
			ParameterValueChanged();
		}
	}

	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
		info.AddValue(PARAMETER_VALUE, ParameterValue);
	}

	protected virtual void ParameterValueChanged()
	{
	}

	protected void SetStringValue()
	{
		// AsPercent scales by 100, so 0.25 shows as 25 formatted by FloatPrecisionString followed
		// by a percent sign; AsMultiplayer prefixes an x instead.
		if (VisualizationFormat == VisializeFormat.AsPercent)
		{
			stringValue = String.Format("{0}%", (ParameterValue * 100).ToString(FloatPrecisionString));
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
	/// Every branch goes through the ParameterValue setter, so results are clamped; elementType is
	/// not used, and any other calculation type leaves the value unchanged.
	/// </summary>
	public override void ApplyEffect(EffectValue effect, float value, int elementType)
	{
		if (effect.CalculationType == EffectValue.CalculationMethod.Add)
		{
			ParameterValue += value;
		}
		else if (effect.CalculationType == EffectValue.CalculationMethod.Multiply)
		{
			ParameterValue *= value;
		}
		else if (effect.CalculationType == EffectValue.CalculationMethod.Set)
		{
			ParameterValue = value;
		}
	}


	/// <summary>
	/// Use for make start assignment without calling  ParameterValue .
	/// </summary>
	/// <param name="startValue">Start value</param>
	public void SetStartValue(float startValue)
	{
		// Writes the field only: no clamping, no modificator recalculation, no string update and
		// no ParameterValueChanged call.
		currentValue = startValue;
	}

	/// <summary>
	/// The mapping argument is ignored; the current float is returned boxed.
	/// </summary>
	public override object GetValue(int parameterMapping)
	{
		return ParameterValue;
	}

	/// <summary>
	/// Each operator reads ParameterValue from its FloatParameter operands, so they must not be
	/// null.
	/// </summary>
	public static float operator +(FloatParameter thisParameter, FloatParameter otherParameter)
	{
		return thisParameter.ParameterValue + otherParameter.ParameterValue;
	}
	public static float operator +(FloatParameter thisParameter, float floatValue)
	{
		return thisParameter.ParameterValue + floatValue;
	}
	public static float operator +(float floatValue, FloatParameter thisParameter)
	{
		return thisParameter.ParameterValue + floatValue;
	}

	public static float operator -(FloatParameter thisParameter, FloatParameter otherParameter)
	{
		return thisParameter.ParameterValue - otherParameter.ParameterValue;
	}
	public static float operator -(FloatParameter thisParameter, float floatValue)
	{
		return thisParameter.ParameterValue - floatValue;
	}
	public static float operator -(float floatValue, FloatParameter thisParameter)
	{
		return floatValue - thisParameter.ParameterValue;
	}

	public static bool operator >(FloatParameter thisParameter, float floatValue)
	{
		return thisParameter.ParameterValue > floatValue;
	}
	public static bool operator >(float floatValue, FloatParameter thisParameter)
	{
		return floatValue > thisParameter.ParameterValue;
	}

	public static bool operator >=(FloatParameter thisParameter, float floatValue)
	{
		return thisParameter.ParameterValue >= floatValue;
	}
	public static bool operator >=(float floatValue, FloatParameter thisParameter)
	{
		return floatValue >= thisParameter.ParameterValue;
	}

	public static bool operator <(FloatParameter thisParameter, float floatValue)
	{
		return thisParameter.ParameterValue < floatValue;
	}
	public static bool operator <(float floatValue, FloatParameter thisParameter)
	{
		return floatValue < thisParameter.ParameterValue;
	}

	public static bool operator <=(FloatParameter thisParameter, float floatValue)
	{
		return thisParameter.ParameterValue <= floatValue;
	}
	public static bool operator <=(float floatValue, FloatParameter thisParameter)
	{
		return floatValue <= thisParameter.ParameterValue;
	}

	public static implicit operator float(FloatParameter thisParameter)
	{
		return thisParameter.ParameterValue;
	}
}
