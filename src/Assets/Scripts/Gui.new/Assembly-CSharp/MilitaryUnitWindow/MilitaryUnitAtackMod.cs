/*
 * Holds references to an icon texture and an attack bonus label, and has no logic.
 */
using UnityEngine;

public class MilitaryUnitAtackMod : MonoBehaviour {
    public UITexture icon;

    public UILabel attackBonus;

}
