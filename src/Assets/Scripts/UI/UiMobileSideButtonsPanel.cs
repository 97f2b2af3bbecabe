using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Side panel used on mobiles instead of the side menu tabs: a column of tab buttons,
/// each opening its page in the side menu window.
/// </summary>
public class UiMobileSideButtonsPanel : MonoBehaviour
{
    [SerializeField]
    private UiMobileSideMenuWindow sideMenuWindow;
    [SerializeField]
    private List<UiMobileSideTabButton> tabButtons;

    private UiMobileSideTabButton CurrentTab { get; set; }

    public UiMobileSideMenuWindow SideMenuWindow { get { return sideMenuWindow; } }

    private void Awake()
    {
        foreach (UiMobileSideTabButton tab in tabButtons)
        {
            tab.Panel = this;
            for (int i = 0; i < tab.CategoryButtons.Count; i++)
            {
                UiMobileSideCategoryButton category = tab.CategoryButtons[i];
                category.Window = sideMenuWindow;
                if (category.CategoryContent == null)
                {
                    continue;
                }
                foreach (SideMenuElementToTeleport element in category.CategoryContent.GetComponentsInChildren<SideMenuElementToTeleport>(true))
                {
                    element.MobileTab = tab;
                    element.MobileCategoryIdx = i;
                }
            }
        }
    }

    private void Start()
    {
        if (ImSideMenu.Instance != null)
        {
            ImSideMenu.Instance.SetupTeleportersForMobile(this);
        }
    }

    /// <summary>
    /// Opens the tab in the side menu window; a click on the open tab closes the window when hideIfOpen is set.
    /// </summary>
    public void TabSelect(UiMobileSideTabButton tab, bool hideIfOpen)
    {
        if (tab == null)
        {
            return;
        }

        if (tab == CurrentTab && sideMenuWindow.IsVisible)
        {
            if (hideIfOpen)
            {
                tab.SetSelected(false);
                sideMenuWindow.Hide();
                CurrentTab = null;
            }
            return;
        }

        if (CurrentTab != null)
        {
            CurrentTab.SetSelected(false);
        }
        CurrentTab = tab;
        tab.SetSelected(true);
        sideMenuWindow.ShowTab(tab);
    }
}
