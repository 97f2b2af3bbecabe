/*
 * Shows one unit requirement of a war operation: an icon, a "present/required" count coloured by
 * shortage, a signed attack modifier and a tooltip. RefreshSelectOperation serves the preview
 * before an operation starts. RefreshRunningOperation serves a running operation and also stores
 * the OperationOfWar, which makes the tooltip list this unit's full attack against each opposing
 * unit. Start loads the localized texts the tooltip uses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UiOperationNeededUnit : UiBasicView
{
    [SerializeField]
    private Image unitIcon;
    [SerializeField]
    private Text neededAmount;
    [SerializeField]
    private Text attackModifier;
    [SerializeField]
    private Sprite neededUnitsIcon;
    [SerializeField]
    private Sprite attackModificatorIcon;

    [SerializeField]
    private Color normalFontColor = Color.white;
    [SerializeField]
    private Color missingFontColor = Color.red;
    [SerializeField]
    private Color warningFontColor = Color.yellow;

    [SerializeField]
    private string neededUnitKey = "OPERATION_NEEDED_UNITS";
    [SerializeField]
    private string attackModificatorKey = "OPERATION_ATTACK_MODIFICATOR";
    [SerializeField]
    private string attackKey = "ATTACK";

    private Operation.NeededForce currUnit;
    private TheatreUnits currTheatreUnit;
    /// <summary>
    /// Null in preview mode; when it is set, the tooltip shows per-opponent attack lines.
    /// </summary>
    private OperationOfWar currWarOperation;
    private string unitName;
    private bool isStaticOperation;
    private string neededUnitText;
    private string attackModificatorText;
    private string defensiveModificatorText;
    /// <summary>
    /// Inverts the side used in the tooltip when the war attacker is defending this operation.
    /// </summary>
    private bool warAttackerAsOperationDefender;
    private string attackName;

    private string positiveValueFormat = "+{0}";
    private string requiredForcesFormat = "{0}/{1}";

    private void Start()
    {
        neededUnitText = LanguageManager.Instance.GetValue(neededUnitKey);
        attackModificatorText = LanguageManager.Instance.GetValue(attackModificatorKey);
        attackName = LanguageManager.Instance.GetValue(attackKey);
    }

    public void RefreshSelectOperation(TheatreUnits theatreUnit, Operation.NeededForce unit, Operation currentOperation, int availableUnits)
    {
        // If any argument is missing, the slot is left unchanged.
        if (unit == null || currentOperation == null || theatreUnit == null)
        {
            return;
        }

        currUnit = unit;
        currTheatreUnit = theatreUnit;
        currWarOperation = null;
        isStaticOperation = currentOperation.isStaticOperation;

        SetupUnitNumber(availableUnits);
        SetupAttackMod(unit);
        SetupUnitIcon();
    }

    public void RefreshRunningOperation(OperationOfWar operationOfWar, TheatreUnits theatreUnit, Operation.NeededForce unit, OperationUnits operatonUnit, bool attackerAsOperationDefender)
    {
        if (unit == null || operatonUnit == null || theatreUnit == null)
        {
            return;
        }

        currUnit = unit;
        currTheatreUnit = theatreUnit;
        currWarOperation = operationOfWar;
        isStaticOperation = operatonUnit.CurrOperation.isStaticOperation;
        warAttackerAsOperationDefender = attackerAsOperationDefender;

        SetupUnitNumber(operatonUnit.UnitsAmount);
        SetupAttackMod(unit);
        SetupUnitIcon();
    }

    private void SetupUnitNumber(int availableUnits)
    {
        // Present units are clamped to 0..required. With required 5, 7 available shows "5/5" in
        // the normal colour, 3 shows "3/5" in the warning colour and 0 shows "0/5" in the missing
        // colour. A requirement of 0 always uses the normal colour.
        int presentUnits = Mathf.Clamp(availableUnits, 0, currUnit.number);
        int requiredUnits = currUnit.number;

        // Static operations hide the count text, though its colour is still set.
        if (isStaticOperation == false)
        {
            neededAmount.text = string.Format(requiredForcesFormat, presentUnits.ToString(), requiredUnits.ToString());
        }
        else
        {
            neededAmount.text = string.Empty;
        }

        Color fontColor = normalFontColor;
        if (requiredUnits > 0 && presentUnits == 0)
        {
            fontColor = missingFontColor;
        }
        else if (requiredUnits > 0 && presentUnits < requiredUnits)
        {
            fontColor = warningFontColor;
        }
        neededAmount.color = fontColor;
    }

    private void SetupAttackMod(Operation.NeededForce unitForce)
    {
        string modifierText;
        // Zero shows nothing and positive values get a plus sign: 3 becomes "+3", while -2 stays
        // "-2".
        if (unitForce.modifier == 0)
        {
            modifierText = string.Empty;
        }
        else
        {
            modifierText = unitForce.modifier > 0 ? string.Format("+{0}", unitForce.modifier.ToString()) : unitForce.modifier.ToString();
        }
        attackModifier.text = modifierText;
    }

    private void SetupUnitIcon()
    {
        // An empty unit ID keeps the previous icon and name.
        if (currUnit.unitID != string.Empty)
        {
            WorldDataProvider worldData = GlobalManager.Instance.WorldData;
            MilitaryUnit militaryUnit = worldData.GetUnit(currUnit.unitID);
            unitIcon.sprite = militaryUnit.UnitSprite;
            unitName = militaryUnit.interialName;
        }
    }

    protected override bool SetupTooltip()
    {
        if (currUnit != null && currTheatreUnit != null && currTheatreUnit.Army != null && currTheatreUnit.Army.ArmyOwner != null && currTheatreUnit.Army.ArmyOwner.Player != null)
        {
            TheatreParticipator owner = currTheatreUnit.Army.ArmyOwner;
            // The theatre's left-side player is treated as the attacking side. The flip below
            // swaps this when the war attacker defends the operation.
            bool isLeftSide = owner == owner.CurrentTheatre.LeftSidePlayer;
            if (warAttackerAsOperationDefender == true)
            {
                isLeftSide = !isLeftSide;
            }

            CurrTooltip.SetLine(unitName, null);
            // Non-static operations list the required count, then either per-opponent attack
            // totals for a running operation or the plain modifier for a preview. Static
            // operations show only the modifier, and only when it is non-zero.
            if (isStaticOperation == false)
            {
                CurrTooltip.AddLine(string.Format("{0} {1}", neededUnitText, currUnit.number), neededUnitsIcon);
                if (currWarOperation != null)
                {
                    HandleTotalOperationAttack(isLeftSide);
                }
                else if (currUnit.modifier != 0)
                {
                    CurrTooltip.AddLine(string.Format("{0} {1}", attackModificatorText, GetValueString(currUnit.modifier)), attackModificatorIcon);
                }
            }
            else if (currUnit.modifier != 0)
            {
                CurrTooltip.AddLine(string.Format("{0} {1}", attackModificatorText, GetValueString(currUnit.modifier)), attackModificatorIcon);
            }
            return true;
        }
        // False is returned when the unit, theatre unit, army, owner or player is missing.
        return false;
    }

    private string GetValueString(int value)
    {
        if (value > 0)
        {
            return string.Format(positiveValueFormat, value.ToString());
        }
        return value.ToString();
    }

    /// <summary>
    /// Sums the attack that applies against every opponent: army unit effects, terrain, weather,
    /// operation, lack of transport and the defensive-operation bonus. Each force the other side
    /// needs then adds its unit-versus-unit bonus, giving one line per opponent force. Base 2 with
    /// a vs bonus of 3 prints "+5"; base -4 with vs 1 prints "-3".
    /// </summary>
    private void HandleTotalOperationAttack(bool attackSide)
    {
        if (currTheatreUnit == null || currWarOperation == null || currTheatreUnit.Player == null)
        {
            return;
        }

        MilitaryUnit unitDefinition = currTheatreUnit.UnitDefinition;
        TheatreArmy theatreArmy = currTheatreUnit.Army;
        Army playerArmy = currTheatreUnit.PlayerArmy;

        // forces of the opposite side
        List<Operation.NeededForce> opponentForces = attackSide ? currWarOperation.OperationDefinition.neededDefenceForces : currWarOperation.OperationDefinition.neededAttackForces;

        // attack shared against every opponent unit
        int baseAttack = 0;
        baseAttack += playerArmy.GetUnitEffectAttack(unitDefinition);
        baseAttack += currWarOperation.GetUnitAttackFromTerrain(unitDefinition, attackSide);
        baseAttack += currWarOperation.GetUnitAttackFromWeather(unitDefinition, attackSide);
        baseAttack += currWarOperation.GetUnitAttackFromOperation(unitDefinition, attackSide);
        baseAttack += theatreArmy.GetUnitAttackFromLackOfTransport();
        baseAttack += currTheatreUnit.AttackFromDeffensiveOperation;

        WorldDataProvider worldData = GlobalManager.Instance.WorldData;
        foreach (Operation.NeededForce opponentForce in opponentForces)
        {
            MilitaryUnit opponentUnit = worldData.GetUnit(opponentForce.unitID);
            int vsAttack = unitDefinition.GetBasicVsAttack(opponentUnit);
            vsAttack += playerArmy.GetUnitEffectVsOtherAttack(unitDefinition, opponentUnit);
            CurrTooltip.AddLine(string.Format("{0} {1} {2}", opponentUnit.interialName, attackName, GetValueString(baseAttack + vsAttack)), opponentUnit.UnitSprite);
        }
    }
}
