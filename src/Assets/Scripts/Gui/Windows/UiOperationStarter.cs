/*
 * Shows one operation card in the available-operations view and starts the operation from it.
 * SetOperation must come first. It stores the operation, the participator and the owning view,
 * writes name, time, score and icon, fills needed-unit slots for the participator's side and the
 * opponent's side, toggles the static-only objects and tints the deadliness icon.
 * OperationStarterAction, ClickOnInfoButton and UpdateAdvantage all read those stored fields. Unit
 * slots are pooled per side, grow on demand, and spare ones are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UiOperationStarter : UiBasicView
{
    [SerializeField]
    private Text titleLabel;
    [SerializeField]
    private Image operationIcon;
    [SerializeField]
    private Text timeLabel;
    [SerializeField]
    private Text scoreLabel;
    [SerializeField]
    private GameObject textAdvantageObject;
    [SerializeField]
    private Text textAdvantageLabel;
    [SerializeField]
    private Text percentageAdvantageLabel;
    [SerializeField]
    private GameObject attackerUnitsGrid;
    [SerializeField]
    private GameObject defenderUnitsGrid;
    [SerializeField]
    private UiOperationNeededUnit neededUnitPrefab;
    [SerializeField]
    private Image revengeIcon;
    [SerializeField]
    private Image deadliesIcon;
    [SerializeField]
    private Slider advantageProgressBar;
    [SerializeField]
    private Button activationButton;
    [SerializeField]
    private Image selectedButtonGraphic;
    /// <summary>
    /// Objects hidden for static operations; showOnStatic holds the ones shown only for them.
    /// </summary>
    public List<GameObject> hideOnStatic;
    public List<GameObject> showOnStatic;

    private List<UiOperationNeededUnit> unitsAttack = new List<UiOperationNeededUnit>();
    private List<UiOperationNeededUnit> unitsDefend = new List<UiOperationNeededUnit>();

    [SerializeField]
    private string missingUnitsKey = "THEATRE_OPERATION_MISSING_UNITS";
    private Operation currentOperation;
    private TheatreParticipator theatreParticipator;
    private UiAvailableOperationView operationView;

    /// <summary>
    /// Multiplier that turns the 0..1 advantage into a percentage.
    /// </summary>
    private float percentageBase = 100;

    public Operation CurrentOperation
    {
        get
        {
            return currentOperation;
        }
    }

    public void SetOperation(Operation newOperation, TheatreParticipator targetTheatreParticipator, UiAvailableOperationView choseOperationWindow)
    {
        // refresh
        currentOperation = newOperation;
        theatreParticipator = targetTheatreParticipator;
        operationView = choseOperationWindow;
        SetBasicInformation();
        // Without the unit prefab, the unit grids and static toggles are skipped, but the rest of
        // the card is still filled.
        if (neededUnitPrefab != null)
        {
            SetNeededUnits(attackerUnitsGrid, TheatreOfWar.ConflictSide.Attacker);
            SetNeededUnits(defenderUnitsGrid, TheatreOfWar.ConflictSide.Defender);
            ToggleViews();
        }

        // Setup deadly icon
        deadliesIcon.color = Color.Lerp(Color.green, Color.red, currentOperation.deadlyLevel);
    }

    /// <summary>
    /// Starts the operation when the unit check passes and closes the chooser. Otherwise it closes
    /// both the chooser and the running theatre window, then shows an OK popup titled with the
    /// operation name and the localized missing-units text. Does nothing before SetOperation.
    /// </summary>
    public void OperationStarterAction()
    {
        if (currentOperation != null && theatreParticipator != null)
        {
            if (CurrentOperation.IsAnyTheatreUnitPresent(theatreParticipator, true) == true)
            {
                theatreParticipator.CurrentTheatre.StartOperation(currentOperation, theatreParticipator);
                operationView.CloseMe();
            }
            else
            {
                // back to RT window
                operationView.CloseMe();
                UnityUiRoot.Instance.RunningTheatreWindow.CloseWindow();
                
                // popup
                UnityUiRoot.Instance.PopupWindow.ShowOkPopup(
                    null,
                    currentOperation.interialName,
                    LanguageManager.Instance.GetValue(missingUnitsKey),
                    UiPopupSetupManager.PopupType.operationNoUnits);
            }
        }
    }

    public void ClickOnInfoButton()
    {
        if (operationView != null)
        {
            operationView.SelectOperationInfo(this);
        }
    }

    /// <summary>
    /// Static operations hide the advantage text and leave the bar and percentage untouched; others
    /// refresh for the stored participator.
    /// </summary>
    public void UpdateAdvantage()
    {
        if (CurrentOperation.isStaticOperation == true)
        {
            textAdvantageObject.gameObject.SetActive(false);
        }
        else
        {
            UpdateAdvantage(theatreParticipator);
        }
    }

    /// <summary>
    /// The bar takes the raw advantage and the label its floored percentage, so 0.734 shows "73%".
    /// The descriptive text, coloured by the advantage table, appears only when a force ratio could
    /// be calculated. The parameter shadows the field of the same name.
    /// </summary>
    public void UpdateAdvantage(TheatreParticipator theatreParticipator)
    {
        Pair<int, int> localForceRatio = currentOperation.CalculateForcesRatio(theatreParticipator, theatreParticipator.Opponent, GlobalManager.Instance.war.UseArmyModifiersInAdvantageCalculation);
        float localAdvantage = currentOperation.GetAdvantage(theatreParticipator, theatreParticipator.Opponent);
        Color textColor = Color.white;

        advantageProgressBar.value = localAdvantage;
        string percentageText = string.Format("{0}%", (Mathf.Floor(localAdvantage * percentageBase)).ToString());
        percentageAdvantageLabel.text = percentageText;

        if (localForceRatio != null)
        {
            textAdvantageObject.gameObject.SetActive(true);

            // get text and color
            textAdvantageLabel.text = GlobalManager.Instance.war.operationAdvantage.GetAdvantageDescription(localAdvantage, out textColor);
            textAdvantageLabel.color = textColor;
        }
        else
        {
            textAdvantageObject.gameObject.SetActive(false);
        }
    }

    public void SetRevenge(bool showRevengeIcon)
    {
        revengeIcon.gameObject.SetActive(showRevengeIcon);
    }

    private void SetBasicInformation()
    {
        titleLabel.text = currentOperation.interialName;
        timeLabel.text = currentOperation.timeToRun.ToString();
        scoreLabel.text = currentOperation.scoreToAddWhenWin.ToString();
        operationIcon.sprite = currentOperation.icon;
    }

    private void ToggleViews()
    {
        if (currentOperation != null)
        {
            SetActive(showOnStatic, currentOperation.isStaticOperation);
            SetActive(hideOnStatic, !currentOperation.isStaticOperation);
        }
    }

    /// <summary>
    /// Attacker slots are matched against the stored participator's army, and defender slots
    /// against its opponent's army.
    /// </summary>
    private void SetNeededUnits(GameObject gridToFill, TheatreOfWar.ConflictSide conflictSide)
    {
        // get lists for specific conflict side
        List<Operation.NeededForce> operationUnits = null;
        List<UiOperationNeededUnit> guiUnits = null;
        if (conflictSide == TheatreOfWar.ConflictSide.Attacker)
        {
            operationUnits = currentOperation.neededAttackForces;
            guiUnits = unitsAttack;
        }
        else // Defender
        {
            operationUnits = currentOperation.neededDefenceForces;
            guiUnits = unitsDefend;
        }

        // needed new slots for units
        if (guiUnits.Count < operationUnits.Count)
        {
            int needSlots = operationUnits.Count - guiUnits.Count;
            for (int unitIndex = 0; unitIndex < needSlots; unitIndex++)
            {
                UiOperationNeededUnit newUnit = Instantiate(neededUnitPrefab);
                newUnit.transform.SetParent(gridToFill.transform);
                guiUnits.Add(newUnit);
            }
        }

        // set one of theatre or opponent for attack/defend units
        TheatreParticipator tempParticipator = conflictSide == TheatreOfWar.ConflictSide.Attacker ? theatreParticipator : theatreParticipator.Opponent;
        List<TheatreUnits> theatreUnits = tempParticipator.CurrentArmy.GetTheatreUnits();

        for (int slot = 0; slot < guiUnits.Count; slot++)
        {
            UiOperationNeededUnit currentGui = guiUnits[slot];

            if (slot < operationUnits.Count)
            {
                // Have slot for needed units
                currentGui.gameObject.SetActive(true);

                // get current needed unit
                Operation.NeededForce currentNeededForce = operationUnits[slot];

                // find unit
                TheatreUnits currTheatreUnit = theatreUnits.Find(
                    delegate (TheatreUnits tempUnit)
                    {
                        return tempUnit.UnitDefinition.id == currentNeededForce.unitID;
                    }
                    );

                // refresh gui
                int availableUnits = currTheatreUnit != null ? currTheatreUnit.AvailableUnits : 0;
                currentGui.RefreshSelectOperation(currTheatreUnit, currentNeededForce, currentOperation, availableUnits);
            }
            else
            {
                // no slot for needed units
                currentGui.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only objects whose active state differs are toggled.
    /// </summary>
    public void SetActive(List<GameObject> currentList, bool setActive)
    {
        foreach (GameObject currGO in currentList)
        {
            if (currGO.activeSelf != setActive)
            {
                currGO.SetActive(setActive);
            }
        }
    }

    /// <summary>
    /// Green marks the selected card and white the others; nothing happens without the graphic.
    /// </summary>
    public void SetOperationAsSelected(bool isSelected)
    {
        if (selectedButtonGraphic != null)
        {
            if (isSelected == true)
            {
                selectedButtonGraphic.color = Color.green;
            }
            else
            {
                selectedButtonGraphic.color = Color.white;
            }
        }
    }
}
