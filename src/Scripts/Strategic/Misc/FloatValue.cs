/*
 * Named float whose own name and value fields are separate from the inherited CustomValue titles,
 * which this constructor leaves unset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class FloatValue : CustomValue
{
	public string name;
	public float value;

	public FloatValue (string name, float value)
	{
		this.name = name;
		this.value = value;
	}
}
