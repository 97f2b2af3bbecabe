/*
 * Holds the UI references for a war theatre window laid out as attacker and defender sides: nation
 * labels, unit grids built from separate prefabs, operation slots and indicators, a transfer
 * slider, terrain and weather displays, and a tooltip.
 */
using System.Collections.Generic;
using UnityEngine;

public class WarTheatreWindow : BaseWarTheatreWindow 
{

	public GameObject unitInTheatreAttackPrefab;
	public GameObject unitInTheatreDefendPrefab;
	public UILabel attackNation;
	public UILabel defendNation;
	public UIGrid theatreAttackUits;
	public UIGrid theatreDefendUits;
	public UILabel avaiableSpace;
	public UILabel currOperationProvince;
	public UITexture currOperationTerrain;
	public TooltipsDescription currOperationTerrainName;
	public UITexture currOperationWeather;
	public TooltipsDescription currOperationWeatherName;
	public UISlider battleProgress;
	public UILabel battlePrograsWin;
	public UIButton attackerOperationSlot;
	public OperationIndicator attackerOperation;
	public UIButton defenderOperationSlot;
	public OperationIndicator defenderOperation;
	public TheatreUnitTransferSlider unitSlider;
	public TweenScale tooltipRoot;
	public UILabel tooltipTitle;
	public UISprite background;
    
    private int tooltipstate = 0;
    /// <summary>
    /// One list per side, matching the separate attack and defend prefabs and grids.
    /// </summary>
    private List<UnitInTheatre> unitsAttackList = new List<UnitInTheatre>();
    private List<UnitInTheatre> unitsDefendList = new List<UnitInTheatre>();
}
