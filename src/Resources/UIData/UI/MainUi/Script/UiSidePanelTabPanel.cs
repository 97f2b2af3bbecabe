/*
 * Builds the side panel from a list of tab settings. Each entry spawns a content object under the
 * spawn root and a button under this object, and the two are linked to each other. The panel keeps
 * one active tab, swaps the title, and reapplies the tab's scroll position for several frames
 * after each switch. It also listens for province selection on the camera selector. For a province
 * owned by a non-human player it switches to the tab marked for other countries, and remembers
 * that owner so that repeated selections of the same country do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiSidePanelTabPanel : MonoBehaviour {
    /// <summary>
    /// Inspector settings for one tab: the content prefab, icon, title key, tooltip key, tutorial
    /// names, and whether it is the other-country tab.
    /// </summary>
    [Serializable]
    public class TabSettings {
        [SerializeField]
        private SideMenuTab tabPrafab;
        [SerializeField]
        private Sprite icon;
        [SerializeField]
        private string textToShow;
        [SerializeField]
        private string tooltipToShowKey;
        [SerializeField]
        private bool useAsOtherCountryTab;
        [SerializeField]
        private string tutorialToShow;
        [SerializeField]
        private string tutorialButtonId = string.Empty;

        public string TutorialButtonId {
            get { return tutorialButtonId; }
            set { tutorialButtonId = value; }
        }

        public SideMenuTab TabPrafab {
            get {
                return tabPrafab;
            }
        }

        public string TextToShow {
            get {
                return textToShow;
            }
        }

        public Sprite Icon {
            get {
                return icon;
            }
        }

        public bool UseAsOtherCountryTab {
            get {
                return useAsOtherCountryTab;
            }
        }

        public string GetTutorialName {
            get {
                return tutorialToShow;
            }
        }

        public string TooltipToShowKey {
            get {
                return tooltipToShowKey;
            }
        }              
    }

    [SerializeField]
    private GameObject tabSpawRoot;
    [SerializeField]
    private Text menuTitle;
    [SerializeField]
    private GameObject tabButtonPrefab;
    [SerializeField]
    private List<TabSettings> tabSettingsList;

    private List<UiSidePanelTab> tabButtons = new List<UiSidePanelTab>();
    private List<SideMenuTab> tabs = new List<SideMenuTab>();

    /// <summary>
    /// Number of extra end-of-frame scroll resets after a tab switch.
    /// </summary>
    private const int nrOfFirstTimeScrollStep = 30;

    private UiSidePanelTab CurrentActiveTab { get; set; }
    private UiSidePanelTab OtherCountryTab { get; set; }

    private Text MenuTitle {
        get { return menuTitle; }
    }

    /// <summary>
    /// Owner of the last province that opened the other-country tab. Provinces with this owner are
    /// ignored until it is cleared.
    /// </summary>
    private GlobalPlayer PreviousSelectedPlayer { get; set; }

    public void SetActiveTab(UiSidePanelTab newActive,float scrollPos = 1f) {
        if (newActive == null) {
            return;
        }

        // When leaving the other-country tab, the remembered owner is cleared unless an
        // acquisition, a liberation negotiation or a peace window is in use. Clearing it lets a
        // later selection of the same country open the tab again.
        if (CurrentActiveTab != null) {
            CurrentActiveTab.DeactivateObject();

            if (CurrentActiveTab == OtherCountryTab && CanClearPreviousPlayer) {
                PreviousSelectedPlayer = null;
            }
        }

        CurrentActiveTab = newActive;
        SetMenuTitle(CurrentActiveTab.TextToShow);
        // Resetting the counter gives every switch a fresh run of scroll resets.
        CurrentActiveTab.viewTimes = 0;
        ResetScroll(CurrentActiveTab.CurrentTab.ScrollToShow, CurrentActiveTab.CurrentTab.ScrollView, CurrentActiveTab, scrollPos);
    }

    public UiSidePanelTab GetTabFromRoot(GameObject root) {
        // Matches by GameObject, and returns null when root is not a spawned tab.
        SideMenuTab tab = tabs.Find(x => x.gameObject == root);
        if (tab != null) {
            return tab.TabPanel;
        }
        return null;
    }

    private void SetMenuTitle(string text) {
        if (MenuTitle != null) {
            LanguageManager lManager = LanguageManager.Instance;
            // Without a LanguageManager the text is shown as given.
            MenuTitle.text = lManager != null ? lManager.GetValue(text) : text;
        }
    }

    private void ResetScroll(Scrollbar currentScrollbar, ScrollRect currentScrollRect, UiSidePanelTab tab = null, float scrollPos = 1f) {
        if (currentScrollbar != null) {
            // The scroll view must be set whenever a scrollbar is. A missing viewport skips
            // setting the value but still schedules the repeats.
            if (currentScrollRect.viewport != null) {
                currentScrollbar.value = scrollPos;
            }
            // After a switch, viewTimes 0 schedules a repeat. Each end of frame adds 1 and sets
            // the value again until viewTimes reaches 30, which gives 31 sets in total. Calls made
            // without a tab set the value once.
            if (tab != null && tab.viewTimes < nrOfFirstTimeScrollStep) {
                StartCoroutine(ResetScrollAgain(currentScrollbar, currentScrollRect, tab, scrollPos));
            }
        }
    }

    private IEnumerator ResetScrollAgain(Scrollbar currentScrollbar, ScrollRect currentScrollRect, UiSidePanelTab tab, float scrollPos) {
        // Waits for the end of the current frame before setting the value again.
        yield return new WaitForEndOfFrame();
        tab.viewTimes++;
        ResetScroll(currentScrollbar, currentScrollRect, tab, scrollPos);
    }

    private void Start() {
        // Paired with the removal in OnDestroy, so a destroyed panel stops receiving selections.
        GlobalManager.Instance.camSelector.OnSelectProvince += OnProvinceSelected;
    }

    private void OnDestroy() {
        GlobalManager.Instance.camSelector.OnSelectProvince -= OnProvinceSelected;
    }

    public void OnProvinceSelected(ProvinceOnMap province, bool contex) {
        // Returns on a missing province, missing province data or missing owner, and when the
        // owner is the one already shown.
        if (province == null || province.PlayerProv == null || province.PlayerProv.Owner == null || province.PlayerProv.Owner == PreviousSelectedPlayer) {
            return;
        }

        // Selecting a human player's province leaves both the active tab and the remembered owner
        // unchanged.
        if (OtherCountryTab != null && !province.PlayerProv.Owner.IsHumanPlayer) {
            OtherCountryTab.ActivateObject();
            // Without a tab argument this sets the scroll only once, with no repeats.
            ResetScroll(OtherCountryTab.CurrentTab.ScrollToShow, OtherCountryTab.CurrentTab.ScrollView);
            // Set after ActivateObject, because switching away from this same tab inside that call
            // may clear the remembered owner.
            PreviousSelectedPlayer = province.PlayerProv.Owner;
        }
    }

    private bool CanClearPreviousPlayer {
        get {
            MapContextView.ContexView contex = GlobalManager.Instance.WorldData.MapContextView.CurrentContex;
            // False during those contexts or while those windows are open, so the country chosen
            // there is kept.
            return contex != MapContextView.ContexView.ACCQUIRE &&
                contex != MapContextView.ContexView.LIBERATE_NEGOTIATIONS && 
                !UnityUiRoot.Instance.PeaceNegotiationProvinceMenu.IsWindowVisible &&
                !UnityUiRoot.Instance.PeaceNegotiationWindow.IsWindowVisible;
        }
    }

    private void Awake() {
        UiSidePanelTab otherCountryTab = null;
        foreach (TabSettings settings in tabSettingsList) {
            // For each entry: spawn the content and its button, link them to each other, and add
            // the optional tutorial button and the tooltip.
            SideMenuTab newTab = Instantiate(settings.TabPrafab);
            newTab.AfterSpawn(tabSpawRoot.transform);
            tabs.Add(newTab);

            GameObject buttonObject = Instantiate(tabButtonPrefab);
            UiSidePanelTab newTabButton = buttonObject.GetComponent<UiSidePanelTab>();
            if (newTabButton != null) {
                // Only entries with a button id get a UiTutorialButton.
                if  (!string.IsNullOrEmpty(settings.TutorialButtonId)) {
                    UiTutorialButton tutorButton = buttonObject.AddComponent<UiTutorialButton>();
                    tutorButton.TutorialButtonId = settings.TutorialButtonId;
                }
                newTabButton.RootTabPanel = this;
                newTabButton.ObjectToActivate = newTab.gameObject;
                newTabButton.TransRect = newTab.ContentRect;
                newTabButton.Icon.sprite = settings.Icon;
                newTabButton.TextToShow = settings.TextToShow;
                newTabButton.CurrentTab = newTab;
                newTabButton.TutorialToShow = settings.GetTutorialName;
                // The tooltip text is resolved from its key when the tab is spawned, then split
                // into lines.
                UiBasicTooltip newTooltip = newTabButton.gameObject.AddComponent<UiBasicTooltip>();
                newTooltip.TooltipBasicText = LanguageManager.Instance.GetValue(settings.TooltipToShowKey);
                newTooltip.SplitLines();

                tabButtons.Add(newTabButton);

                // If several entries are flagged, the last one wins.
                if (settings.UseAsOtherCountryTab) {
                    OtherCountryTab = newTabButton;
                }
                // Back-link that GetTabFromRoot relies on.
                newTab.TabPanel = newTabButton;

                // update mil uni cost views :/ :/
                UiMilitaryUnitsView[] uiMilUni = newTab.GetComponentsInChildren<UiMilitaryUnitsView>(true);
                // GetComponentsInChildren with true includes inactive children, so these views are
                // refreshed even when they start hidden.
                for (int i = 0; i < uiMilUni.Length; i++) {
                    uiMilUni[i].UpdateMe();
                }
            }

            // The button is parented to this panel even when it has no UiSidePanelTab component.
            buttonObject.transform.SetParent(transform);

            // Ends up holding the first button that has a UiSidePanelTab component; a button
            // without one leaves it null for the next entry to fill.
            if (otherCountryTab == null) {
                otherCountryTab = newTabButton;
            }
        }

        if (otherCountryTab != null) {
            // No tab is active yet, so activating this one deactivates nothing and just shows its
            // content and title.
            otherCountryTab.ActivateObject();
        }

        // Called last, after every tab and button exists.
        ImSideMenu.Instance.SetupTeleporters();
    }

}
