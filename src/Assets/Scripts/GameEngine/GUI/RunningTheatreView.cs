/*
 * Holds the UI references for a running war theatre: left and right nation labels and flags,
 * operation views and slot buttons, terrain and weather displays, a progress slider, and one army
 * panel per side. When the window is spawned, it registers itself with the main menu as
 * RunningTheatreNewWindow.
 */
using UnityEngine;

public class RunningTheatreView : BaseWarTheatreWindow 
{
  public UILabel leftNation;
	public UILabel rightNation;
	public UITexture leftNationFlag;
	public UITexture rightNationFlag;
	public UILabel currOperationProvince;
	public UITexture currOperationTerrain;
	public TooltipsDescription currOperationTerrainName;
	public UITexture currOperationWeather;
	public TooltipsDescription currOperationWeatherName;
	public UISlider theatreProgress;
	public UILabel theatreProgressText;


	public RunningOperationView leftPlayerOperation;
	public RunningOperationView rightPlayerOperation;
	public UIButton leftOperationSlotButton;
	public UIButton rightOperationSlotButton;


  public TheatreArmyView leftSideArmy;
  public TheatreArmyView rightSideArmy;

	[SerializeField]
  private AvailableOperationsView operationsView;

  [SerializeField]
  private GameObject diplomacyButton;

  public string windowTitleKey = "WAR";

  protected AvailableOperationsView OperationsView
  {
    get
    {
      return operationsView;
    }
  }

  protected WarManager CurrentWarManager { get; set; }

  /// <summary>
  /// Reads the debug flag straight from the current war manager, so CurrentWarManager must be
  /// assigned before this is read.
  /// </summary>
  protected bool StartOperationInDebug
  {
    get
    {
      return CurrentWarManager.debugWarMode; 
    }
  }

  public override void OnSpawn(MainMenu mainMenu)
  {
    // Registering here lets the main menu reach this window once it has been spawned.
    mainMenu.RunningTheatreNewWindow = this;
  }

}
