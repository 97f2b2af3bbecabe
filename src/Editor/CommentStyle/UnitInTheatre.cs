/*
 * Holds the widgets and references for one unit row in a war theatre: count labels, plus and minus
 * buttons, the unit, theatre and player, and the creating or running theatre window. It also holds
 * a blink tween and has no behaviour of its own.
 */
using UnityEngine;

public class UnitInTheatre : MonoBehaviour {

  public UITexture icon;
  public UILabel unitName;
  public UILabel unitNumber;
  public UIButton plusBtn;
  public UIButton minusBtn;
  public UILabel unitOperationNumber;
  
  [HideInInspector]
  public CreateWarTheatreWindow warTheatre;
  [HideInInspector]
  public WarTheatreWindow warTheatreRunning;
  [HideInInspector]
  public MilitaryUnit munit;
  [HideInInspector]
  public WarTheatre theatre;
  [HideInInspector]
  public GlobalPlayer player;
  
  private  string tooltipsText;
  
  public bool canChangeUnitNumber = true;
  
  public TweenAlpha unitLostBlink;
  
  
  
}
