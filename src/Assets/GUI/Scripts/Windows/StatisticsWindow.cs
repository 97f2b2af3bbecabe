/*
 * Runs a popup that switches between two statistics views, province and states, each made of a
 * scroll view plus a grid header. Show hides both tab buttons, sets a flag and opens the province
 * view. The next FixedUpdate clears the flag, shows the tabs again and recalculates both views'
 * scrollbars. Switching views turns off the other view's root and header, refreshes the chosen
 * data, sets the shared scrollbar to 0 and marks the matching tab active.
 */
using System;
using UnityEngine;

public class StatisticsWindow : PopupWidget
{
    public UIScrollView provinceStatisticsRoot;
    public UIScrollView statesStatisticsRoot;
    public ProvinceStatistics provinceStatistics;
    public ProvinceStatistics statesStatistics;
    public UIScrollBar scrollBar;
    public TabButton provinceTab;
    public TabButton nationsTab;
    /// <summary>
    /// Set by Show and cleared by the first FixedUpdate that sees it, so the tabs reappear one
    /// physics step after the window opens.
    /// </summary>
    bool shouldReactivateTabs;

    public override void OnSpawn(MainMenu mainMenu) {
        mainMenu.StatisticsWindow = this;
    }

    public override void Show(Action YesAction, System.Action NoAction, string text) {
        base.Show(YesAction, NoAction, text);
        provinceTab.gameObject.SetActive(false);
        nationsTab.gameObject.SetActive(false);
        shouldReactivateTabs = true;

        ShowProvinceStatistics();
    }

    void Start() {
        OnStart();
        provinceTab.Active = true;
    }

    public void UpdateData() {
        provinceStatistics.UpdateData();
        statesStatistics.UpdateData();        
        // Both data sets are refreshed, but only the province scroll view recalculates its
        // scrollbars here.
        provinceStatisticsRoot.UpdateScrollbars();
    }

    public void HideContentOnPanel() {
        statesStatisticsRoot.gameObject.SetActive(false);
        statesStatistics.gridHeader.gameObject.SetActive(false);
    
        provinceStatisticsRoot.gameObject.SetActive(false);
        provinceStatistics.gridHeader.gameObject.SetActive(false);

        provinceTab.gameObject.SetActive(false);
        nationsTab.gameObject.SetActive(false);

    }

    public void ShowProvinceStatistics() {
        statesStatisticsRoot.gameObject.SetActive(false);
        statesStatistics.gridHeader.gameObject.SetActive(false);

        provinceStatisticsRoot.gameObject.SetActive(true);
        provinceStatistics.gridHeader.gameObject.SetActive(true);

        provinceStatistics.UpdateData();
        // One scrollbar serves both views, so each switch resets it to 0.
        scrollBar.value = 0.0f;

        provinceTab.Active = true;
        nationsTab.Active = false;
        provinceStatisticsRoot.UpdateScrollbars();
    }

    public void ShowStatesStatistics() {
        statesStatisticsRoot.gameObject.SetActive(true);
        statesStatistics.gridHeader.gameObject.SetActive(true);

        provinceStatisticsRoot.gameObject.SetActive(false);
        provinceStatistics.gridHeader.gameObject.SetActive(false);
        statesStatistics.UpdateData();
        scrollBar.value = 0.0f;

        provinceTab.Active = false;
        nationsTab.Active = true;
        statesStatisticsRoot.UpdateScrollbars();
    }

    void FixedUpdate() {
        if (shouldReactivateTabs) {
            shouldReactivateTabs = false;
            provinceTab.gameObject.SetActive(true);
            nationsTab.gameObject.SetActive(true);
            // Both views are recalculated because either one may be showing by this step.
            statesStatisticsRoot.UpdateScrollbars();
            provinceStatisticsRoot.UpdateScrollbars();
        }
    }
}
