/*
 * Displays one unit type's row in a theatre army panel and keeps it current. Load, called by
 * TheatreArmyView when the row is created, stores the parent view and unit definition, sets the
 * icon and name, and shows or hides the edit controls by canChangeUnitNumber. Start then passes
 * the same view and definition to the hover info panel. FixedUpdate reads the army's counts on
 * every physics step and also hides or shows the row for transport and sea units.
 */
using UnityEngine;
using System.Collections.Generic;

public class TheatreUnitView : BaseGuiSpawnElement
{
    public UITexture unitIcon;
    public UILabel unitName;
    public UILabel unitsNumber;
    public GameObject unitsRequired;
    public UILabel unitsInOperation;
    public UILabel unitsInTransport;
    public TweenAlpha unitLostBlink;

    [SerializeField]
    private GameObject unitInfoPanel;
    [SerializeField]
    private List<GameObject> hideObjectsList;

    private TheatreArmyView theatreUnitsView;
    private MilitaryUnit unitDefinition;
    public bool canChangeUnitNumber = true;

    /// <summary>
    /// Start runs after the Load call made at creation, so theatreUnitsView and unitDefinition are
    /// already set when they are handed to the info panel.
    /// </summary>
    private void Start()
    {
        SetupFonts(transform);
        if (unitInfoPanel != null)
        {
            UIButtonWithHoverPanel unitButton = GetComponent<UIButtonWithHoverPanel>();
            if (unitButton != null)
            {
                unitButton.ObjectToShow = unitInfoPanel;
            }

            ArmyUnitInfoPanel armyUnitInfoPanel = unitInfoPanel.GetComponent<ArmyUnitInfoPanel>();
            if (armyUnitInfoPanel != null)
            {
                armyUnitInfoPanel.TheatreUnitsView = theatreUnitsView;
                armyUnitInfoPanel.UnitDefinition = unitDefinition;
            }
        }
    }

    /// <summary>
    /// Does nothing until Load has run and a theatre is assigned, because CurArmy is null without a
    /// theatre.
    /// </summary>
    private void FixedUpdate()
    {
        if (this.theatreUnitsView == null)
        {
            return;
        }

        if (this.theatreUnitsView.CurTheatre == null)
        {
           return;
        }

        TheatreArmy army = this.theatreUnitsView.CurArmy;

		TheatreUnits curMUnit = army.GetUnits(unitDefinition);
		int unitsNrInArmy = curMUnit.UnitsAmount;
        unitsNumber.text = unitsNrInArmy.ToString();
		unitsInOperation.text = curMUnit.GetAmountInOperations().ToString();
        unitsInTransport.text = curMUnit.UnitInTransfer.ToString();

        if (unitDefinition.isTransportUnit)
        {
            TheatreOfWar curTheatre = army.ArmyOwner.CurrentTheatre;
            int theatreProgress = curTheatre.GetProgressForParticipator(army.ArmyOwner);

            bool isTransportRequired;
            // At zero progress the initial transport requirement applies; after that, only the
            // further requirement counts.
            if (theatreProgress == 0)
            {
                isTransportRequired = army.IsTransportUnitRequired;
            }
            else
            {
                isTransportRequired = army.IsFurtherTransportRequired;
            }

            // we need to control if unit should be visible (observer)
            this.gameObject.SetActive(army.IsTransportUnitRequired);
            // Visibility has just changed, so the grid is flagged to lay its rows out again.
            this.theatreUnitsView.uitsGrid.repositionNow = true;

            // The required marker replaces the count only when transport is needed, except at zero
            // progress in a theatre whose state is WasStarted. Example: progress 0 with state
            // WasStarted always shows the number.
            if (isTransportRequired == true && (theatreProgress != 0 || curTheatre.TheatreState != TheatreOfWar.State.WasStarted))
            {
                // Zero or fewer units shows the marker in place of the count.
                bool nrREquired = unitsNrInArmy <= 0;
                this.unitsNumber.gameObject.SetActive(nrREquired == false);
                this.unitsRequired.SetActive(nrREquired == true);
            }
            else
            {
                this.unitsNumber.gameObject.SetActive(true);
                this.unitsRequired.SetActive(false);
            }
        }
        
        // This runs after the transport block, so for a unit that is both transport and sea,
        // CanUseSeaUnits decides the final visibility.
        if (unitDefinition.unitType == MilitaryUnit.UnityType.Sea)
        {
            this.gameObject.SetActive(army.CanUseSeaUnits);
            this.theatreUnitsView.uitsGrid.repositionNow = true;
        }
    }

    void OnTooltip(bool onIt)
    {
    }

    /// <summary>
    /// Toggles hideObjectsList by canChangeUnitNumber, so that flag must be set before Load is
    /// called.
    /// </summary>
    public void Load(MilitaryUnit munit, TheatreArmyView theatreUnits)
    {
        this.theatreUnitsView = theatreUnits;
        this.unitDefinition = munit;
        unitIcon.mainTexture = munit.icon;
        unitName.text = munit.interialName;
        if(hideObjectsList != null)
        {
            foreach(GameObject obj in hideObjectsList)
            {
                obj.SetActive(canChangeUnitNumber);
            }
        }
    }

    /// <summary>
    /// Rewinding before playing lets repeated losses replay the blink from its start.
    /// </summary>
    public void DieBlink()
    {
        unitLostBlink.ResetToBeginning();
        unitLostBlink.PlayForward();
    }

    public void ShowAddRecallUnitsSlider()
    {
        TheatreParticipator opponent = theatreUnitsView.CurArmy.ArmyOwner.Opponent;
        if (this.canChangeUnitNumber)
        {
            // Blocked only when the opponent is a riot player controlled by a human; any other
            // opponent allows the slider.
            if (!opponent.Player.IsRiotPlayer || !opponent.IsRiotControlledByHuman)
            {
                theatreUnitsView.ShowAddRecallUnitsSlider(unitDefinition);
            }
        }
    }
}
