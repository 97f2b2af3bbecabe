/*
 * Builds and refreshes a panel describing one country, either the one picked by the camera
 * selector or the local player when nothing is picked. OnStart creates one icon per unit type,
 * with the count set to 0 and the info button disabled. Switch then looks each of those icons up
 * by unit and writes the army count, so it depends on OnStart having run first. FixedUpdate
 * redraws the score on every physics step, and shows the relation to the local player only when
 * another country is viewed.
 */
using System.Collections.Generic;
using UnityEngine;

public class OtherCountryMenu : MonoBehaviour
{
    public UILabel scoreLb;
    public UILabel gdpSizeLb;
    public UILabel edLevelLb;
    public GameObject unitIconPrefab;
    public UIGrid unitPlaceRoot;
    public UILabel relation;
    public UILabel inWarWith;
    /// <summary>
    /// Filled only by AddUnitIcon and searched by Switch to match each unit type to its icon.
    /// </summary>
    List<MilitaryUnitIcon> unitsIcons = new List<MilitaryUnitIcon>();

    public void OnStart()
    {
        foreach (MilitaryUnit unit in GlobalManager.Instance.Data.units)
        {
            MilitaryUnitIcon icon = AddUnitIcon(unit);
            icon.numberLb.text = "0";
            icon.infoBtn.enabled = false;
        }
    }

    public MilitaryUnitIcon AddUnitIcon(MilitaryUnit munit)
    {
        GameObject sp = NGUITools.AddChild(unitPlaceRoot.gameObject, unitIconPrefab);
        MilitaryUnitIcon icon = sp.GetComponent<MilitaryUnitIcon>();
        icon.LoadUnit(munit);
        // Re-laid out after each add, so the grid stays ordered while icons are created one by
        // one.
        unitPlaceRoot.Reposition();
        unitsIcons.Add(icon);
        return icon;
    }

    public void Switch()
    {
        GlobalPlayer plr = GlobalManager.Instance.camSelector.SelectedPlayer;
        if(plr == null)
        {
            plr = GlobalManager.Instance.Player;
        }
        foreach (MilitaryUnit munit in GlobalManager.Instance.Data.units)
        {
            MilitaryUnitIcon icon = unitsIcons.Find(mui => mui.mUnit == munit);

            // The count starts at 0 and adds the Number of the single army entry for this unit
            // type.
            int nr = 0;
            ArmyUnit aunit = plr.Army.GetUnit(munit);
            nr += aunit.Number;

            icon.numberLb.text = nr.ToString();
        }
    }

    void FixedUpdate()
    {
        GlobalPlayer plr = GlobalManager.Instance.camSelector.SelectedPlayer;
        if(plr == null)
        {
            plr = GlobalManager.Instance.Player;
        }
        scoreLb.text = plr.ScorePoints.ParameterValue.ToString();
        // A reference comparison, so the relation label is hidden only when viewing the local
        // player's own country.
        if(plr == GlobalManager.Instance.Player)
        {
            relation.gameObject.SetActive(false);
        }
        else
        {
            relation.gameObject.SetActive(true);
            relation.text = GlobalManager.Instance.relations.GetPlayerRelation(plr, GlobalManager.Instance.Player).ToString();
        }
    }
}
