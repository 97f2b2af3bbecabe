/*
 * One unit type's share of the riot-support units, found by unit id; the copy constructor serves
 * cloning, and UnitPercentage reports any share of 0 or less as 0.
 */
using System;
using UnityEngine;

[Serializable]
public class TheatreRiotSupportUnitSettings {

    [SerializeField]
    private string unitId = string.Empty;
    [Range(0f, 1f)]
    [SerializeField]
    private float unitPercentage = 0.1f;

    public TheatreRiotSupportUnitSettings() {

    }

    public TheatreRiotSupportUnitSettings(TheatreRiotSupportUnitSettings source) {
        unitId = source.UnitId;
        unitPercentage = source.UnitPercentage;
    }

    public string UnitId {
        get { return unitId; }
    }

    public float UnitPercentage {
        get {
            if (unitPercentage <= 0) {
                return 0;
            }
            return unitPercentage;
        }
    }

}
