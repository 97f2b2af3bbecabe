/*
 * Shows one side's army in a war theatre as a grid of unit rows and moves units into or out of
 * that army. Awake builds one TheatreUnitView for every unit definition in the game data and links
 * the move slider back to this view. CurArmy picks the left or right participator's army from the
 * current theatre by isLeftTheatrePlayer. The rows and the slider call MoveUnits and
 * ShowAddRecallUnitsSlider, which both go through CurArmy.
 */
using UnityEngine;
using System.Collections.Generic;

public class TheatreArmyView : MonoBehaviour 
{
    public GameObject unitInTheatrePrefab;
    // left or right is defined by value in TheatreParticipator object (which is true when player is left)
    public bool isLeftTheatrePlayer = true;
    public bool shouldPauseGame = true;
    public UIGrid uitsGrid;
    public TheatreMoveUnitsSliderView unitsMoveSlider;

    private TheatreOfWar curTheatre;
    private List<TheatreUnitView> unitViews = new List<TheatreUnitView>();

    public TheatreOfWar CurTheatre
    {
        get
        {
            return curTheatre;
        }

        set
        {
            curTheatre = value;
        }
    }

    /// <summary>
    /// Returns null until a theatre is assigned; after that, the side flag picks which
    /// participator's army is returned.
    /// </summary>
    public TheatreArmy CurArmy
    {
        get
        {
            if (CurTheatre == null)
            {
                return null;
            }

            if (isLeftTheatrePlayer == true)
            {
                return CurTheatre.LeftSidePlayer.CurrentArmy;
            }
            else
            {
                return CurTheatre.RightSidePlayer.CurrentArmy;
            }
        }
    }

    public void ResetUnitViews()
    {
        foreach (TheatreUnitView unitView in unitViews)
        {
            unitView.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Builds a row for every unit definition, not only those already in the army, so rows can
    /// later be hidden or shown without being recreated.
    /// </summary>
    private void Awake()
	  {
		  WarManager war = GlobalManager.Instance.war;
      foreach (MilitaryUnit militaryUnit in GlobalManager.Instance.Data.units)
      {
          GameObject unitInTheatre = NGUITools.AddChild(uitsGrid.gameObject, unitInTheatrePrefab);
          TheatreUnitView unitView = unitInTheatre.GetComponent<TheatreUnitView>();
          // Only the left side, or either side in debug war mode, may change counts. Load reads
          // this flag, so it is set before Load runs.
          unitView.canChangeUnitNumber = (war.debugWarMode || isLeftTheatrePlayer);
          unitView.Load(militaryUnit, this);

          uitsGrid.AddChild(unitView.transform);

          unitViews.Add(unitView);
      }

      // A single layout pass after all rows have been added.
      this.uitsGrid.Reposition();
      this.unitsMoveSlider.theatreUnitsView = this;
	}

    /// <summary>
    /// A positive change adds that many units and a negative one recalls the absolute amount, so -3
    /// recalls 3 units; zero does nothing.
    /// </summary>
    public void MoveUnits(MilitaryUnit mUnit, int changedValue)
    {
        if (changedValue > 0)
        {
            CurArmy.AddUnits(mUnit, changedValue, false);
        }
        else if (changedValue < 0)
        {
            CurArmy.RecallUnits(mUnit, Mathf.Abs(changedValue));
        }
    }

    public void ShowAddRecallUnitsSlider(MilitaryUnit mUnit)
    {
        TheatreUnits curMUnit = CurArmy.GetUnits(mUnit);
        // Transport units never open the slider.
        if (curMUnit.UnitDefinition.isTransportUnit)
        {
            return;
        }

        // The slider opens when no further transport is required, or when it is required and
        // transport units are available.
        if (
          (CurArmy.IsFurtherTransportRequired == true && CurArmy.TransportUnitsAvailable())
          || (CurArmy.IsFurtherTransportRequired == false))
        {
            int unitNrToTransport = CurArmy.GetUnitsNrToTransport(true, mUnit, curTheatre, true);

            // when we will click on add slider then we want to add maximum units
            // as user will be able the recall them if he wish
            int minValue = curMUnit.UnitsAmount;
            // Example: 10 units in the theatre, 4 in operations, and 2 from the call with false
            // give a range from 10 to 14 minus 2, which is 12. The slider starts at 10 plus the
            // result of the call with true.
            int maxValue = curMUnit.UnitsAmount + curMUnit.GetAmountInOperations() - CurArmy.GetUnitsNrToTransport(false, mUnit, curTheatre, true);
            unitsMoveSlider.ShowUnitMoveSlider(mUnit, minValue, maxValue, minValue + unitNrToTransport, shouldPauseGame);
        }
    }

    public void HideSlider()
    {
        if (unitsMoveSlider != null)
        {
            unitsMoveSlider.Hide();
        }
    }
}
