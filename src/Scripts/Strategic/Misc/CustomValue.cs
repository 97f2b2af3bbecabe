/*
 * Serializable pair of text fields, a name title and a value title, which are set through the
 * constructor or the properties.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CustomValue
{
	private string nameTitle;
	private string valueTitle;

	public CustomValue()
	{}

	public CustomValue(string nameTitle, string valueTitle)
	{
		this.nameTitle = nameTitle;
		this.valueTitle = valueTitle;
	}

	public string NameTitle
	{
		get{return nameTitle;}
		set{nameTitle = value;}
	}

	public string ValueTitle
	{
		get{return valueTitle;}
		set{valueTitle = value;}
	}
}
