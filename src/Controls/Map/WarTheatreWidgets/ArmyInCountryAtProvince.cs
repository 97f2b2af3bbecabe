/*
 * Shows a country's army units as a pooled list of widgets at a province, with the list revealed
 * by hovering. UpdateWarList grows the widget pool to the unit count and never shrinks it, fills
 * widgets in reverse unit order and disables the surplus. It skips the fill while the list root is
 * hidden, so the list refreshes only on calls made after OnHoverIn.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmyInCountryAtProvince : BaseHoveClickObject {

    [SerializeField]
    private UnitInTheatreAtProvince unitGuiPrefab;

    [SerializeField]
    private Transform listRoot;
    

    [SerializeField]
    private Vector3 distanceBetweenUnits;


    private List<UnitInTheatreAtProvince> unitsWidgets = new List<UnitInTheatreAtProvince>();

    public void UpdateWarList(GlobalPlayer country, bool asReserve) {
        if(country == null) {
            SetObjectActive(gameObject, false);
            return;
        }

        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        if (!listRoot.gameObject.activeSelf) {
            //no need to be working
            return;
        }

        List<ArmyUnit> armyUnits = country.Army.UnitsList;
        int countUnits = armyUnits.Count;
        // Adds only the missing widgets; when the pool is already large enough, the count is zero
        // or negative and the loop does nothing.
        for (int i = countUnits - unitsWidgets.Count, j = 0; j < i; j++) {
            AddWarGui();
        }
        for (int k = 0; k < unitsWidgets.Count; k++) {   
            
            if (k < countUnits) {
                // Reverse order: with 3 units and 5 widgets, widgets 0 to 2 show units 2, 1, 0,
                // and widgets 3 and 4 are hidden.
                int id = countUnits - k - 1;
                SetObjectActive(unitsWidgets[k].gameObject, true);

                if (asReserve) {
                    unitsWidgets[k].UpdateArmyReserveUnit(armyUnits[id], country);
                }
                else {
                    unitsWidgets[k].UpdateArmyInWarUnit(armyUnits[id], country);
                }
                
            }
            else {
                SetObjectActive(unitsWidgets[k].gameObject, false);
            }

        }

        UpdatePositions();
    }

    /// <summary>
    /// Places widget k at distanceBetweenUnits times k + 1, counting hidden widgets too; active
    /// ones always form a prefix of the pool, so they stay contiguous.
    /// </summary>
    private void UpdatePositions() {
        Vector3 vector = this.distanceBetweenUnits;
        foreach (UnitInTheatreAtProvince unitInTheatreAtProvince in this.unitsWidgets)
        {
            unitInTheatreAtProvince.transform.localPosition = vector;
            vector += this.distanceBetweenUnits;
        }
    }

    private void AddWarGui()
    {
        UnitInTheatreAtProvince gui = GameObject.Instantiate(unitGuiPrefab);
        gui.transform.SetParent(listRoot);
        gui.transform.localRotation = Quaternion.identity;
        gui.transform.localScale = Vector3.one;
        gui.transform.localPosition = Vector3.zero;
        unitsWidgets.Add(gui);
    }

    public override void OnHoverIn() {
        listRoot.gameObject.SetActive(true);
    }

    public override void OnHoverOut() {
        listRoot.gameObject.SetActive(false);
    }


}
