/*
 * Holds the icon image and bonus text of one military attack modifier.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiMilitaryUnitAttackMod : MonoBehaviour
{

	#region Fields
	public Image  icon;
	public Text   attackBonus;
	#endregion
}
