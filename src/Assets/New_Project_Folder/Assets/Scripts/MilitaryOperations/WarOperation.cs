/*
 * Holds the data of one military operation between an attacking and a defending country: the
 * operation itself, a float state, the theatre, the province being fought over with its day
 * counters, and a unit list and a removal queue for each side. The constructor leaves every field
 * at its default value. Of the public properties, only State can be written.
 */
using System.Collections.Generic;

public class WarOperation
{
	private Operation operation;
	private float state;
	private WarTheatre theatre;
	private OperationIndicator indicator;
	
	private GlobalPlayer attackerCountry;
	private GlobalPlayer defenderCountry;
	private PlayerProvince operatingProvince;
	private int daysToChangeProvince;
	private int daysInProvince;
	private bool wasStarted = false;

	private List<UnitInOperation> attackSide = new List<UnitInOperation>();
	private List<UnitInOperation> defendSide = new List<UnitInOperation>();
	private Queue<MilitaryUnit> unitToRemoveAttack = new Queue<MilitaryUnit>();
	private Queue<MilitaryUnit> unitToRemoveDefend = new Queue<MilitaryUnit>();

	private int daysRun = 0;

	private int attackerTotalUnits = 0;
	private int defenderTotalUnits = 0;

	public WarOperation()
	{
	}

	#region Properties
	
	public Operation Operation
	{
		get{ return this.operation;	}
	}

	public float State 
	{	 
		get { return state; }
		set { state = value;  } 
	} 
	
	public GlobalPlayer AttackerCountry
	{
		get{ return attackerCountry; }		
	}

	public GlobalPlayer DefenderCountry
	{
		get{ return defenderCountry; }
	}

	public PlayerProvince OperatingProvince 
	{
		get{ return operatingProvince; }	
	}

	public bool WasStarted
	{
		get{ return this.wasStarted; }
	}

	#endregion
}
