/*
 * Holds scene references and the selected tab index for the country menu.
 */
using UnityEngine;

public class CountryMenager : MonoBehaviour
{
    public GlobalManager globalMgr;
    public Scenario scen;
    public GameData data;

    [HideInInspector]
    public int selectTab = 0;
}
