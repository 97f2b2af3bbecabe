/*
 * Groups tuning values edited in the inspector: action points, score, weather timing, province
 * multipliers, unhappiness change, and province highlight settings.
 */
using UnityEngine;

[System.Serializable]
public class GameStartData
{
	public Texture2D unheappyIcon;
	[Space]
	public int actionPointsLimit = 10;
	public float actionPointsMultiplier = 0.1f;
	public int basicActionPointsBonus = 30;
	[Space]
	public float populationMultiplierForPopulationActionPointsModifier = 1;
	public AnimationCurve populationToActionPointsModifier = new AnimationCurve();

	[Space]
	public float scorePointsMultiplier = 0.1f;
	[Space]
	public int daysBetweenWeaterChangesMin = 2;
	public int daysBetweenWeaterChangesMax = 7;
	
	[Space]	
	public int provinceGdpMultiplayer = 100;
	public int provincePopulationMultiplayer = 100;
	
	[Space]
	public float unhappyChangeOverPeroid = 0.1f;
	public int unhappyChangeLimitTimePeroid = 14;
	/// <summary>
	/// Hidden from the inspector yet still serialized, since the field is public.
	/// </summary>
	[HideInInspector]
	public float populationGrowthToScoreModifier;

	[Space]
	public float provincesColorSelect = 0.15f;
	public float provincesBlinkScale = 0.5f;
	public float provincesBlinkSpeed = 1.5f;
	[Space]
	public string warningTooltipsTextHexColor;  //FF9000FF  FFFF00
	
	public string WarningTooltipsTextHexColor
	{
		// Wraps the stored hex color in brackets, e.g. "FF9000FF" becomes "[FF9000FF]";
		// HexColorEnd returns the matching "[-]" closing tag.
		get{ return string.Format("[{0}]", warningTooltipsTextHexColor); }
	}

	public string HexColorEnd
	{
		get{ return "[-]"; }
	}
	
	[System.Serializable]
	public class LayoutSettings
	{
		/// <summary>
		/// Pairs a map context view value with a province alpha, 0.4 by default.
		/// </summary>
		public MapContextView.ContexView contex;
		
		public float provinceAlpha = 0.4f;
	}
}
