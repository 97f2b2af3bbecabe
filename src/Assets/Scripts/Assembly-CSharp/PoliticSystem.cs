/*
 * Holds one political system's serialized settings and provides two helpers. LoadLocalization
 * replaces the display name and change description with text from LanguageManager. GetWarmongerMod
 * maps a warmonger score to a relations value from a list of steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class PoliticSystem
{
	/// <summary>
	/// These index values match the ordinal positions of the Type enum members.
	/// </summary>
	public const int DEMOCRACY_INDEX = 0;

	public const int AUTORITARISM_INDEX = 1;

	public const int TOTALITARISM_INDEX = 2;

	public string id;

	public Type type;

	public Sprite icon;

	public string interialName;

	[HideInInspector]
	public bool useIgnoreVotingEvent;

	[HideInInspector]
	public bool useIgnoreParameterEvent;

	[HideInInspector]
	public string specificSystemChangeDescription;

	[HideInInspector]
	public WorldEvent afterIgnoreVoting;

	[HideInInspector]
	public WorldEvent afterIgnoreParameter;

	public string localzationKey;

	public string systemSpecficDescriptionOnChangeKey;

	public int minPolSystemLevel;

	public int votingFrequency;

	public bool warRequireCasusBelli;

	public bool warRequireNegativeRelations;

	public float warRqNegativeRelationVal;

	public bool warRequireUeResolution;

	public bool coreRequireToAnnexation;

	public ElectionInfluence electionInfluence;

	public float possibleDeficitModifier;

	public float democraciesRelationModifier;

	public float populationDissent;

	public List<WarmongerMod> badBoyRelationsSteps = new List<WarmongerMod>();

	public bool haveNegativeRelationWithHightWarmongerCountry;

	public AnimationCurve BadBoyRelations;

	public bool IsVisibleInEditor { get; set; }

	public void LoadLocalization()
	{
		// Without a LanguageManager instance, the serialized texts stay unchanged.
		if (LanguageManager.Instance != null)
		{
			LanguageManager language = LanguageManager.Instance;
			string value = language.GetValue(localzationKey);
			// An empty lookup becomes a single space rather than an empty name.
			if (value != string.Empty)
			{
				interialName = value;
			}
			else
			{
				interialName = " ";
			}
			specificSystemChangeDescription = language.GetValue(systemSpecficDescriptionOnChangeKey);
			// Converts literal backslash-n sequences in localized text into real line breaks.
			specificSystemChangeDescription = specificSystemChangeDescription.Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// Scans steps from last to first and returns the first whose minWarmonger is strictly below
	/// the score, so steps should be in ascending order. With steps at 10 and 50, a score of 50
	/// returns the first step's relations, and a score of 10 or less returns 0.
	/// </summary>
	public float GetWarmongerMod(int warmonger)
	{
		for (int i = badBoyRelationsSteps.Count - 1; i >= 0; i--)
		{
			if (warmonger > badBoyRelationsSteps[i].minWarmonger)
			{
				return badBoyRelationsSteps[i].relations;
			}
		}
		return 0f;
	}

	[Serializable]
	public class WarmongerMod
	{
		public int minWarmonger;

		public float relations;
	}

	public enum ElectionInfluence
	{
		NoInfluence,
		BanParameter,
		BanElection
	}

	public enum Type
	{
		Democracy,
		Autoritarism,
		Totalitarim
	}
}
