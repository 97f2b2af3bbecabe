/*
 * Shows one unit type's icon and how many of its units the parent list's army has outside
 * operations. Its tooltip lists localized lines for transport units. For any other unit the owner
 * has, it lists the clamped attack value against each unit named in the unit's battle modifiers.
 */
#region Using

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

#endregion 


public class UiSimpleUnitView : UiBasicView
{

  #region Fields

  [SerializeField]
  private Image unitIcon;

  [SerializeField]
  private Text unitsNumber;

  [SerializeField]
  private string transportUnitTooltipKey = "TRANSPORT_UNIT_TOOLTIP";
  /// <summary>
  /// The localized transport text, split into lines once in Load.
  /// </summary>
  private string[] transportTooltipLines;

  #endregion


  #region Variables

  UiSimpleArmyList parentList;
  MilitaryUnit unitDefinition;
  #endregion


  #region Accessors

  public MilitaryUnit UnitDefinition
  {
    get { return unitDefinition; }
  }

  #endregion


  #region Main methods

	public void Load(MilitaryUnit munit, UiSimpleArmyList armyView)
  {
    parentList = armyView;

		unitDefinition = munit;
		unitIcon.sprite = munit.UnitSprite;
    var langauge = LanguageManager.Instance;

    string prefix = langauge.GetValue(transportUnitTooltipKey);
    transportTooltipLines = SplitLines(prefix);
  }

  public void UpdateUnitView()
  {
    if (parentList == null || parentList.CurTheatre == null)
    {
      // Nothing is shown until the parent list and its theatre are set.
      return;
    }

    TheatreArmy currArmy = parentList.CurArmy;
    TheatreUnits units = currArmy.GetUnits(unitDefinition);

    // For example, 10 units with 4 committed to operations shows 6.
    int availableForOperation = units.UnitsAmount - units.GetAmountInOperations();
    unitsNumber.text = availableForOperation.ToString();
  }
  #endregion

  #region Tooltip Handle

  protected override bool SetupTooltip()
  {
    TheatreArmy currArmy = parentList.CurArmy;
    if (currArmy != null && currArmy.ArmyOwner != null && currArmy.ArmyOwner.Player != null)
    {
      return TooltipHande(currArmy.ArmyOwner.Player);
    }
    return false;
  }

  public bool TooltipHande(GlobalPlayer owner)
  {
    LanguageManager lang = LanguageManager.Instance;
    Army armyOwner = owner.Army;
    ArmyUnit armyUnit = armyOwner.GetUnit(unitDefinition);

    // A transport unit shows its name and the fixed lines, whether or not the owner has the unit.
    if (unitDefinition.isTransportUnit)
    {
      CurrTooltip.SetLine(unitDefinition.interialName);
      for (int i = 0; i < transportTooltipLines.Length; i++)
      {
        CurrTooltip.AddLine(transportTooltipLines[i]);
      }
      return true;
    }

    CurrTooltip.SetLine(unitDefinition.interialName);
    if (armyUnit != null)
    {
      int unitEffectAttack = armyOwner.GetUnitEffectAttack(unitDefinition);

      Dictionary<MilitaryUnit, int> bonusMods = armyUnit.BonusAttackMods;
      var war = GlobalManager.Instance.WorldData;
      // Each value adds the base value against that unit, the owner's effect against it and the
      // owner's general attack effect, then clamps at zero. For example, 2 + 1 - 5 shows "0", and
      // a total of 3 shows "+3". Unknown and transport targets are skipped.
      foreach (var unitMod in unitDefinition.battleModyfier)
      {
        MilitaryUnit anotherUnit = war.GetUnit(unitMod.unitID);
        if (anotherUnit == null || anotherUnit.isTransportUnit)
        {
          continue;
        }

        int unitValue = 0;
        unitValue += unitDefinition.GetBasicVsAttack(anotherUnit);
        unitValue += armyOwner.GetUnitEffectVsOtherAttack(unitDefinition, anotherUnit);
        unitValue += unitEffectAttack;

        unitValue = Mathf.Max(0, unitValue);
        string valueText = unitValue > 0 ? string.Format("+{0}", unitValue.ToString()) : unitValue.ToString(); 

        CurrTooltip.AddLine(string.Format("{0} {1}", anotherUnit.interialName, valueText), anotherUnit.UnitSprite);
      }

      return true;
    }

    // Returns false when the owner has no such non-transport unit.
    return false;
  }
  #endregion
}
