/*
 * Loads a civilization's localized name, turning each carriage return into a space and falling
 * back to a single space when the lookup is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class Civilization : ElementForEditor
{
	public string interialName;
	public string localzationKey;

	public void LoadLocalization()
	{
		LanguageManager lm = LanguageManager.Instance;

		string tmp = lm.GetValue(localzationKey);

		if (tmp != string.Empty)
		{
			interialName = tmp.Replace("\r"," ");
		}
		else
		{
			interialName = " ";
		}
	}
}
