/*
 * Holds one reward tier's label and a grid of effect views; the funding window adds views to
 * Effects under EffectsRegion and sets Position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiFundingEffectsContainer : MonoBehaviour
{
	[SerializeField]
	private Text rewardLabel;

	[SerializeField]
	private GridLayoutGroup effectsRegion;

	private string positionString;

	[SerializeField]
	protected string positionFormat = "#{0}";

	private List<UiProjectEffectView> effects = new List<UiProjectEffectView>();


	public List<UiProjectEffectView> Effects
	{
		get { return effects; }
	}


	/// <summary>
	/// Setting Position also rewrites the label, so "2" with the default format shows "#2"; the
	/// getter returns the raw string.
	/// </summary>
	public string Position 
	{
		set
		{
			positionString = value;
			rewardLabel.text = string.Format(positionFormat, positionString);
		} 
		get { return this.positionString; }
	}

	public GridLayoutGroup EffectsRegion
	{ 
		get{ return effectsRegion; }
		set { effectsRegion = value; } 
	}
}
