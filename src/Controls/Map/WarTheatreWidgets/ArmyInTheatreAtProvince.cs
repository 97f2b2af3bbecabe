/*
 * Shows a theatre participator's current army as a pooled row of unit widgets and sizes a
 * background bar to match. UpdateWarList grows the pool to the unit count, shows widget k with
 * unit k when that unit passes CheckIfCanShowUnit, and hides the rest. UpdatePositions then packs
 * the visible widgets together and scales the background by the share of widgets shown, using the
 * size and position Awake captured.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmyInTheatreAtProvince : MonoBehaviour {

    [SerializeField]
    private UnitInTheatreAtProvince unitGuiPrefab;

    [SerializeField]
    private Transform listRoot;


    [SerializeField]
    private Vector3 distanceBetweenUnits;

    [SerializeField]
    private bool invertList;

    [SerializeField]
    private Transform background;

    private Vector3 deffScale;
    private Vector3 deffPos;

    private List<UnitInTheatreAtProvince> unitsWidgets = new List<UnitInTheatreAtProvince>();

    /// <summary>
    /// Must run before UpdatePositions, which scales from these captured defaults.
    /// </summary>
    private void Awake() {
        deffScale = background.localScale;
        deffPos = background.localPosition;
    }

    public void UpdateWarList(TheatreParticipator participator)
    {
        if (participator == null)
        {
            // A null participator hides this whole widget and leaves the pool untouched.
            gameObject.SetActive(false);
            return;
        }

        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        List<TheatreUnits> theatreUnits = participator.CurrentArmy.GetTheatreUnits();
        int countUnits = theatreUnits.Count;
        for (int i = countUnits - unitsWidgets.Count, j = 0; j < i; j++)
        {
            AddWarGui();
        }
        
        for(int k = 0; k < unitsWidgets.Count; k++) {
            int id = k;
            if (invertList) {
                id = countUnits - 1 - k;
            }

            TheatreUnits unit = k < countUnits ? theatreUnits[k] : null;
            if (k < countUnits && 
                CheckIfCanShowUnit(unit, participator)
                )
            {
                unitsWidgets[k].gameObject.SetActive(true);
                unitsWidgets[k].UpdateUnit(unit);
            }
            else
            {
                unitsWidgets[k].gameObject.SetActive(false);
            }
        }

        UpdatePositions();
    }

    /// <summary>
    /// Sea units are hidden when the war has no sea path, and transport units when the army does
    /// not need transport; every other unit is shown.
    /// </summary>
    private bool CheckIfCanShowUnit(TheatreUnits unit, TheatreParticipator participator) {
        if (unit.UnitDefinition.unitType == MilitaryUnit.UnityType.Sea &&
           participator.CurrentTheatre.War.IsSeaPathBetween == false) {
            return false;
        }

        if (unit.UnitDefinition.isTransportUnit &&
            participator.CurrentArmy.IsTransportUnitRequired == false) {
            return false;
        }
        return true;
    }

    public void UpdatePositions()
    {
        float countDisplayed = 0;
        float countAll = 0;

        Vector3 vector = this.distanceBetweenUnits;
        foreach (UnitInTheatreAtProvince unitInTheatreAtProvince in this.unitsWidgets)
        {
            // Only active widgets advance the offset, so hidden units leave no gaps.
            if (unitInTheatreAtProvince.gameObject.activeSelf) {
                unitInTheatreAtProvince.transform.localPosition = vector;
                vector += this.distanceBetweenUnits;

                countDisplayed++;
            }
            countAll++;
        }

        // The share counts pool size, not unit count: 3 shown of 4 widgets gives 0.75, so the
        // background x scale becomes the default x times 0.8625 and its x position the default x
        // times 0.75.
        float percentageOfDisplayed = countDisplayed / countAll;
        background.localScale = new Vector3(deffScale.x * percentageOfDisplayed * 1.15f, deffScale.y, deffScale.z);
        background.localPosition = new Vector3(deffPos.x * percentageOfDisplayed, deffPos.y, deffPos.z);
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
}
