/*
 * Shows one unit kind's counts for the army of its parent view. Load binds the unit definition and
 * the parent once. UpdateUnitView then refreshes the counts, the visibility and the button state
 * from the parent's current army. The button hands the unit back to the parent, which opens its
 * add/recall slider. Load must run before UpdateUnitView, which changes nothing until the parent
 * has an army that holds this unit kind.
 */
#region Using

using UnityEngine;
using UnityEngine.UI;

#endregion


// One unit kind of a UiTheatreArmyView: units in the theatre, in operations and in transfer.
public class UiTheatreUnitView : UiBasicView
{

  #region Fields

  [SerializeField]
  private Image unitIcon;

  [SerializeField]
  private Text unitName;

  [SerializeField]
  private Text unitsNumber;

  [SerializeField]
  private Text unitsInOperation;

  [SerializeField]
  private Text unitsInTransport;

  [SerializeField]
  private Button changeUnitsButton;

  #endregion


  #region Variables

  UiTheatreArmyView parentArmy;
  MilitaryUnit unitDefinition;

  #endregion


  #region Main methods

  public void Load(MilitaryUnit munit, UiTheatreArmyView armyView)
  {
    parentArmy = armyView;
    unitDefinition = munit;
    unitIcon.sprite = munit.UnitSprite;
    unitName.text = munit.interialName;
    changeUnitsButton.onClick.AddListener(ShowAddRecallUnitsSlider);
  }

  public void UpdateUnitView()
  {
    TheatreArmy army = parentArmy != null ? parentArmy.CurArmy : null;
    TheatreUnits units = army != null ? army.GetUnits(unitDefinition) : null;
    if (units == null)
    {
      return;
    }

    // transport units only while transport is needed, sea units only where the sea can be used
    bool visible = true;
    if (unitDefinition.isTransportUnit)
    {
      visible = army.IsTransportUnitRequired;
    }
    else if (unitDefinition.unitType == MilitaryUnit.UnityType.Sea)
    {
      visible = army.CanUseSeaUnits;
    }
    SetObjectActive(gameObject, visible);

    unitsNumber.text = units.UnitsAmount.ToString();
    unitsInOperation.text = units.GetAmountInOperations().ToString();
    unitsInTransport.text = units.UnitInTransfer.ToString();
    // Transport units can never be changed here; other kinds follow the parent's permission.
    // parentArmy cannot be null at this point, since units was found through it.
    changeUnitsButton.interactable = !unitDefinition.isTransportUnit && parentArmy.CanChangeUnits;
  }

  public void ShowAddRecallUnitsSlider()
  {
    parentArmy.ShowAddRecallUnitsSlider(unitDefinition);
  }

  #endregion

}
