/*
 * Shows or hides a linked object to match a toggle's state, calling SetActive only when the two
 * differ.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiStatisticsCategoryButton : MonoBehaviour
{
    [SerializeField]
    private GameObject objectToShow;

    [SerializeField]
    private Toggle toggleToUse;

    public void OnToggle()
    {
        bool isOn = toggleToUse.isOn;

        if (objectToShow.activeSelf != isOn)
        {
            objectToShow.SetActive(isOn);
        }
    }
}
