using UnityEngine;


public class TheatreUnitTransferSlider : MonoBehaviour
{
	public UISlider slider;			///< Big, draggable slider for units transfer
	
	public UILabel numbers;			///< Numer of units transfered now ("X/X")
	
	public UIButton okButton;		///< okButton for accepting transfer
	
	public TweenScale root;			///< Object containing this control
	
	[HideInInspector]
	public CreateWarTheatreWindow createTheatre;	///< CreateWarTheatreWindow spawned this
	
	[HideInInspector]
	public WarTheatreWindow warTheatre;				///< WarTheatreWindow spawned this
	
	/// <summary>
	/// state starts at 0 and munit at null. The three unit counts default to 0 as int fields.
	/// </summary>
	int state = 0;
	MilitaryUnit munit = null;
	int startUnitNr, currUnitNr,maxUnitNr;
}
