/*
 * Attribute that marks a condition or effect type in event classes with which value kinds it uses
 * (string, float, bool) and whether it is an effect. The constructor sets the flags once, and they
 * are only read afterwards.
 */
using UnityEngine;
using System;

/// <summary>
/// Класс необходим для дополнительных описаний типов условий в виде атрибута в классах событий
/// </summary>
public class ConditionDescription : System.Attribute 
{
	private bool useStringValue = false;
	private bool useFloatValue = false;
	private bool useBoolValue = false;
	private bool isEffect = false;
	
	public ConditionDescription(bool isEffect, bool useString, bool useFloat, bool useBool)
	{
		this.useStringValue = useString;
		this.useFloatValue = useFloat;
		this.useBoolValue = useBool;
		this.isEffect = isEffect;
	}
	
	public bool UseStringValue
	{
		get
		{
			return useStringValue;
		}
	}
	public bool UseFloatValue
	{
		get
		{
			return useFloatValue;
		}
	}
	public bool UseBoolValue
	{
		get
		{
			return useBoolValue;
		}
	}
	
	public bool IsEffect 
	{
		get
		{
			return isEffect;
		}
	}
}
