using System;

/// <summary>
/// Класс для целочисленного значения основной валюты.
/// </summary>
[Serializable]
public class IntValue : CustomValue
{
	public string name;
	public int value;

	public IntValue(string name, int value)
	{
		this.name = name;
		this.value = value;
	}
}
