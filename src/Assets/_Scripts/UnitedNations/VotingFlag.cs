/*
 * One voting flag that shows a texture and a tooltip. Awake fetches the TooltipsDescription on the
 * same object, which SetTooltipText needs. SetTooltipText then clears the tooltip and refills it
 * with each pro line followed by each con line.
 */
using System.Collections.Generic;
using UnityEngine;

public class VotingFlag : MonoBehaviour {

	[SerializeField]
	private UITexture flagTexture;

	protected TooltipsDescription Tooltips
	{
		get;
		set;
	}

	public Texture FlagTexture
	{
		get
		{
			return flagTexture.mainTexture;
		}
		set
		{
			flagTexture.mainTexture = value;
		}
	}

	public void SetTooltipText(List<string> pros, List<string> cons)
	{
		Tooltips.SetText(string.Empty);
		
		AddTextToTooltip(pros, false);
		AddTextToTooltip(cons, false);
	}

	private void AddTextToTooltip(List<string> textList, bool isWarning)
	{
		foreach(string textLine in textList)
		{
			Tooltips.AddText(textLine, isWarning);
		}
	}

	private void Awake()
	{
		Tooltips = GetComponent<TooltipsDescription> ();
	}
}
