/*
 * Tab button of the mobile side panel. A click forwards to the panel in Panel with true, so a
 * second click on the open tab closes the window. SetSelected turns the tab's mark and content
 * object on or off. Its category button list is read by both the panel and the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tab button of the mobile side panel: opens its tab page, with its category buttons, in the side menu window.
/// </summary>
public class UiMobileSideTabButton : MonoBehaviour
{
    [SerializeField]
    private Button buttonToUse;
    [SerializeField]
    private GameObject tabContent;
    [SerializeField]
    private List<UiMobileSideCategoryButton> categoryButtons;
    [SerializeField]
    private GameObject selectedMark;

    public UiMobileSideButtonsPanel Panel { get; set; }
    public GameObject TabContent { get { return tabContent; } }
    public List<UiMobileSideCategoryButton> CategoryButtons { get { return categoryButtons; } }

    private void Awake()
    {
        // Uses the assigned Button, or else one on this object; with neither, clicks are not
        // handled.
        Button button = buttonToUse != null ? buttonToUse : GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnTabClick);
        }
    }

    public void OnTabClick()
    {
        if (Panel != null)
        {
            Panel.TabSelect(this, true);
        }
    }

    public void SetSelected(bool isSelected)
    {
        if (selectedMark != null)
        {
            selectedMark.SetActive(isSelected);
        }
        if (tabContent != null)
        {
            tabContent.SetActive(isSelected);
        }
    }
}
