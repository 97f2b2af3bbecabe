/*
 * Shows one operation's required attacker and defender units in a panel, and shows a hover tooltip
 * that breaks down a unit's attack modifier. Load fills a fixed pool of UnitInOperation slots from
 * the operation's needed forces and hides the unused slots. SetUnitNumber later overwrites a
 * slot's label with the units assigned versus the units needed. The tooltip runs as a small state
 * machine in tooltipstate, driven by Update, the tween callback and clicks. ShowTooltips needs
 * both runningOperation and opr set first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class OperationIndicator : MonoBehaviour
{
    public UILabel title;
    public UISlider progress;
    public UILabel pogressValue;
    public UILabel pogressChange;
    public UILabel timeToRun;
    public UILabel scoreToAdd;
    public UILabel winRate;
    public UILabel winRatePercentage;
    public UIButton fullButton;
    public UIButton quitButton;
    public UIGrid attackerUnits;
    public UIGrid defenderUnits;

    public UILabel currProvince;
    public UITexture currOperationTerrain;
    public TooltipsDescription currOperationTerrainName;
    public UITexture currOperationWeather;
    public TooltipsDescription currOperationWeatherName;
    public TweenScale tooltipRoot;
    public UILabel tooltipTitle;
    public UISprite background;
    /// <summary>
    /// Tooltip phase: 0 hidden, 1 playing forward, 2 fully shown, 3 playing in reverse. The only
    /// moves are 0→1 in TooltipsShow, 1→2 and 3→0 in TooltipsAnimationEnd, and 2→3 in TooltipsHide.
    /// </summary>
    private int tooltipstate;

    public GameObject unitInOparationPrefab;

    public List<UnitInOperation> unitsAttack = new List<UnitInOperation>();
    public List<UnitInOperation> unitsDefend = new List<UnitInOperation>();
    
    [HideInInspector]
    public WarOperation runningOperation;
    [HideInInspector]
    public Operation opr;

    void Start()
    {
        if (fullButton != null)
        {
            // With no tween target, the NGUI button has no object to tint on hover or press.
            fullButton.tweenTarget = null;
        }
    }

    public void Update()
    {
        // The tooltip's localPosition is centre-origin, because CalculateSizePostion subtracts
        // half the screen. Adding half the screen back gives pixel coordinates: on a 1920x1080
        // screen, a localPosition of (200,-100) becomes (1160,440). Moving the mouse more than 100
        // pixels from that point starts the hide animation.
        if (tooltipstate == 2)
        {
            Vector3 pos = tooltipRoot.transform.localPosition;
            pos.x += (Screen.width * 0.5f);
            pos.y += (Screen.height * 0.5f);

            if (Vector3.Distance(Input.mousePosition, pos) > 100)
            {
                TooltipsHide();
            }
        }
    }

    public void Load(Operation operation)
    {
        opr = operation;

        timeToRun.text = operation.timeToRun.ToString();
        scoreToAdd.text = operation.scoreToAddWhenWin.ToString() + "%";

        // Slot i shows needed force i. Slots beyond the force count are deactivated, and forces
        // beyond the slot count are not displayed.
        for (int i = 0; i < unitsAttack.Count; i++)
        {
            if (i < opr.neededAttackForces.Count)
            {
                unitsAttack[i].gameObject.SetActive(true);
                MilitaryUnit munit = GlobalManager.Instance.WorldData.GetUnit(opr.neededAttackForces[i].unitID);
                this.SettupUnit(unitsAttack[i], munit, opr.neededAttackForces[i].number, opr.neededAttackForces[i].modifier, operation.isStaticOperation);
            }
            else
            { 
                unitsAttack[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < unitsDefend.Count; i++)
        {
            if (i < opr.neededDefenceForces.Count)
            {
                unitsDefend[i].gameObject.SetActive(true);
                MilitaryUnit munit = GlobalManager.Instance.WorldData.GetUnit(opr.neededDefenceForces[i].unitID);
                this.SettupUnit(unitsDefend[i], munit, opr.neededDefenceForces[i].number, opr.neededDefenceForces[i].modifier, operation.isStaticOperation);
            }
            else
            {
                unitsDefend[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetWinRate(WarTheatre theatre)
    {
    }

    /// <summary>
    /// isAttacker comes from whether the slot is in unitsAttack, so defender slots must stay in
    /// unitsDefend only. Static operations show the signed modifier instead of the count: 3 gives
    /// "+3", -2 gives "-2" and 0 gives "0".
    /// </summary>
    private void SettupUnit(UnitInOperation unitOp, MilitaryUnit munit, int nr, int mod, bool staticDefence)
    {
        unitOp.munit = munit;
        unitOp.operation = this;
        unitOp.isAttacker = unitsAttack.Contains(unitOp);
        unitOp.unitIcon.mainTexture = munit.icon;
        if(!staticDefence)
        {
            unitOp.unitNumber.text = nr.ToString();
        }
        else
        {
            unitOp.unitNumber.text = (mod > 0 ? "+" : string.Empty) + mod.ToString();
        }
        
        // A char plus a string concatenates, so a count of 5 and the name "infantry" give
        // "5-infa". interialName needs at least four characters, or Substring throws.
        unitOp.unitNumber.text += '-' + munit.interialName.Substring(0, 4);
    }

    /// <summary>
    /// Hides the progress bar and shows the container that holds timeToRun.
    /// </summary>
    public void SetInspectorLayout()
    {
        progress.gameObject.SetActive(false);
        timeToRun.transform.parent.gameObject.SetActive(true);
    }

    public void SetUnitNumber(bool toAttackers, MilitaryUnit munit, int inOperation, int needed)
    {
        UnitInOperation unitOp = null;
        if (toAttackers)
        {
            // Matches by the MilitaryUnit reference stored in SettupUnit. If no slot holds that
            // unit, nothing changes.
            unitOp = unitsAttack.Find(ounit => ounit.munit == munit);
        }
        else
        {
            unitOp = unitsDefend.Find(ounit => ounit.munit == munit);
        }

        if (unitOp != null)
        {
            // Replaces the whole label, including the name suffix, so 3 of 5 shows "3/5".
            unitOp.unitNumber.text = inOperation.ToString() + "/" + needed.ToString();
        }
    }

    

    /// <summary>
    /// The background width is the scaled text width plus both side borders, plus twice the label's
    /// inset past the left border, plus 8. For example, a text width of 100, side borders of 10 and
    /// a label x of 14 give 100+20+8+8=136. The height works the same way with the y values.
    /// </summary>
    private void CalculateSizePostion()
    {
        Vector3 position = Input.mousePosition;

        Transform tipTransform = tooltipTitle.transform;
        Vector3 localPos = tipTransform.localPosition;
        Vector3 textScale = tipTransform.localScale;
        Vector2 textPrintedSize = tooltipTitle.printedSize;
        textPrintedSize.x *= textScale.x;
        textPrintedSize.y *= textScale.y;

        Vector4 bgBorder = background.border;

        textPrintedSize.x += bgBorder.x + bgBorder.z + (localPos.x - bgBorder.x) * 2 + 8f;
        textPrintedSize.y += bgBorder.y + bgBorder.w + (-localPos.y - bgBorder.y) * 2 + 8f;

        background.width = Mathf.RoundToInt(textPrintedSize.x);
        background.height = Mathf.RoundToInt(textPrintedSize.y);

        // Shifting by half the size places the tooltip's centre up and to the right of the cursor,
        // because Input.mousePosition has y pointing up.
        position.x += textPrintedSize.x * 0.5f;
        position.y += textPrintedSize.y * 0.5f;

        // Converts pixel coordinates to the centre-origin space that Update reverses.
        position.x -= Screen.width * 0.5f;
        position.y -= Screen.height * 0.5f;

        tooltipRoot.transform.localPosition = position;
    }


    private void TooltipsShow(string text)
    {
        // Text is set and sized only from the hidden state. A request while shown closes the
        // tooltip instead, and requests during either animation are ignored.
        if (tooltipstate == 0)
        {
            tooltipTitle.text = text;
            CalculateSizePostion();
            tooltipRoot.gameObject.SetActive(true);
            tooltipRoot.PlayForward();
            tooltipstate = 1;

        }
        else if (tooltipstate == 2)
        {
            TooltipsHide();
        }
    }

    /// <summary>
    /// Advances only the two animating states; calls in states 0 or 2 do nothing.
    /// </summary>
    public void TooltipsAnimationEnd()
    {
        if (tooltipstate == 1)
        {
            tooltipstate = 2;
        }
        else if (tooltipstate == 3)
        {
            tooltipstate = 0;
            tooltipRoot.gameObject.SetActive(false);
        }
    }

    public void TooltipsHide()
    {
        if (tooltipstate == 2)
        {
            tooltipRoot.PlayReverse();
            tooltipstate = 3;
        }
    }

    public void TooltipsClick()
    {
        if (tooltipstate == 2)
        {
            TooltipsHide();
        }
    }

    public void ShowTooltips(MilitaryUnit unit, bool isAttacker)
    {
        TooltipsShow(GetDescription(unit, isAttacker));
    }

    private string GetDescription(MilitaryUnit munit, bool isAttacker)
    {
        // runningOperation is read here even for static operations, so it must be set before any
        // tooltip is shown.
        GlobalPlayer plr;
        if (isAttacker)
        {
            plr = runningOperation.AttackerCountry;
        }
        else
        {
            plr = runningOperation.DefenderCountry;
        }

        StringBuilder sb = new StringBuilder();
        float operMod = 0; 
        // The operation modifier comes from the needed force with the same unit id, and stays 0 if
        // there is none.
        if (isAttacker)
        {
            Operation.NeededForce need = opr.neededAttackForces.Find(au => au.unitID == munit.id);
            if (need != null)
            {
                operMod = need.modifier;
            }
        }
        else
        {
            Operation.NeededForce need = opr.neededDefenceForces.Find(au => au.unitID == munit.id);
            if (need != null)
            {
                operMod = need.modifier;
            }
        }

        float operTerrain = 0;
        float operWheater = 0;
        float operCountry = 0;

        // Terrain, weather and country bonuses apply only when a province is set and the operation
        // is not static. Both sides read the attackerBattleModyfier lists and their offensive
        // values.
        if (runningOperation.OperatingProvince != null && !runningOperation.Operation.isStaticOperation)
        {
            Terrain.UnitBattleModifier mod = runningOperation.OperatingProvince.ActualTerrain.attackerBattleModyfier.Find(au => au.unitID == munit.id);
            if (mod != null)
            {
                operTerrain = mod.offensive;
            }

            mod = runningOperation.OperatingProvince.CurrWeather.attackerBattleModyfier.Find(au => au.unitID == munit.id);
            if (mod != null)
            {
                operWheater = mod.offensive;
            }

            operCountry = plr.Militarism.AttackMod;
            operCountry += plr.Army.GetUnit(munit).AttackMod;
        }

        // For example, operation 2, terrain -1, weather 0 and army 1.5 give "atak 2.5", followed
        // by the operation, terrain and army lines. The weather line is skipped because it is
        // zero.
        float allMod = operMod + operTerrain + operWheater + operCountry;

        sb.AppendFormat("atak {0}", allMod);
        sb.AppendLine();

        if (operMod != 0)
        {
            sb.AppendFormat("z operacji {0}", operMod);
            sb.AppendLine();
        }

        if (operTerrain != 0)
        {
            sb.AppendFormat("z terenu {0}", operTerrain);
            sb.AppendLine();
        }

        if (operWheater != 0)
        {
            sb.AppendFormat("z pogody {0}", operWheater);
            sb.AppendLine();
        }

        if (operCountry != 0)
        {
            sb.AppendFormat("z armii {0}", operCountry);
            sb.AppendLine();
        }

        return sb.ToString();
    }

}
