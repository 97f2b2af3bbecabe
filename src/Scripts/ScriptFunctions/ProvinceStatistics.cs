/*
 * Fills a statistics DataGrid with one row per province or one row per country, chosen by
 * statisticsType, under a header row of sort buttons. The first UpdateData builds the header and
 * the rows once. Each call then repositions the header, hides its buttons and refreshes the grid.
 * The next FixedUpdate shows the buttons again and asks the header grid to reposition. Clicking a
 * header button sorts the grid by that column.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Class describes data for Statistics page for state statistics and for province statistics
/// </summary>
public class ProvinceStatistics : MonoBehaviour {

    public DataGrid grid;

    public StatisticsType statisticsType;

    /// <summary>
    /// For GlobalInit class and language file lookup
    /// </summary>
    public List<string> columnNameKeys;

    /// <summary>
    /// Set at the start of InitializeStructure, so the header and rows are built only once and
    /// later updates reuse them.
    /// </summary>
    private bool isInitialized;

    public bool IsInitialized {
        get { return isInitialized; }
    }

    public UIGrid gridHeader;

    public UIButton buttonPrefab;

    /// <summary>
    /// Set by UpdateStatistics and cleared in FixedUpdate once the header buttons are shown again.
    /// </summary>
    private bool shouldReenableItems = false;
    

    private List<GameObject> headerItems = new List<GameObject>();

    public void UpdateData() {

        if (!isInitialized) {
            InitializeStructure();
        }

        UpdateStatistics();

    }



    private void CreateHeader() {
        // Without a header grid no header buttons are created.
        if (gridHeader != null) {
            headerItems.Clear();
            LanguageManager languageManager = LanguageManager.Instance;

            for (int i = 0; i < columnNameKeys.Count; i++) {

                string textKey = languageManager.GetValue(columnNameKeys[i]);

                GameObject header = NGUITools.AddChild(gridHeader.gameObject, buttonPrefab.gameObject);
                headerItems.Add(header);
                
                UIButton button = header.GetComponent<UIButton>();

                GridCell headerCell = header.GetComponent<GridCell>();
                headerCell.HideIcons();
                // The header cell shows the localized text looked up from the column key.
                headerCell.storedData = textKey;
                headerCell.UpdateText();

                // Copied into a local on each pass so each button sorts by its own column and not
                // by the loop's final index.
                int columnNumber = i; //Local variable for onBntClick

                button.onBntClick = delegate(string id) {
                    grid.SortData(columnNumber, headerCell);
                };               
            }

            gridHeader.repositionNow = true;
        }
    }


    private void InitializeStructure() {

        isInitialized = true;

        CreateHeader();

        // Any other statistics type gets a header but no rows.
        switch (statisticsType) {
            case StatisticsType.PROVINCE_STATISTICS:

                InitializeProvinces();

                break;

            case StatisticsType.STATES_STATISTICS:

                InitializeStates();

                break;
        }
    }


    private void InitializeProvinces() {
        List<GlobalPlayer> list = GlobalManager.Instance.Countries.Gplayers;

        foreach (GlobalPlayer entry in list) {
            List<PlayerProvince> provinces = entry.Provinces;

            foreach (PlayerProvince province in provinces) {
                // A foreach variable cannot be passed by ref, so a local copy goes to the row
                // container.
                PlayerProvince provinceCopy = province;
                SingleRowContainer rowContainer = new SingleRowContainer(ref provinceCopy);
                grid.addRow(rowContainer, SingleRowContainer.ViewType.PROVINCE_STATISTICS);
            }
        }
    }


    private void InitializeStates() {
        List<GlobalPlayer> list = GlobalManager.Instance.Countries.Gplayers;

        foreach (GlobalPlayer entry in list) {
            GlobalPlayer copyEntry = entry;
            SingleRowContainer rowContainer = new SingleRowContainer(ref copyEntry);
            grid.addRow(rowContainer, SingleRowContainer.ViewType.STATES_STATISTICS);
        }
    }

    // Because of NGUI bug, when header is outside of scope, it is disabled
    private void FixedUpdate() {
        if (shouldReenableItems) {
            SetObjectListActive(headerItems, true);
            gridHeader.repositionNow = true;
            shouldReenableItems = false;
        }
    }


    private void UpdateStatistics() {
        // The header is repositioned and its buttons hidden before the grid refresh; FixedUpdate
        // turns them back on afterwards.
        gridHeader.Reposition();
        SetObjectListActive(headerItems, false);
        shouldReenableItems = true;
        grid.UpdateData();
    }

    private void SetObjectListActive(List<GameObject> currentObjectList, bool setActive) {
        foreach (GameObject entry in currentObjectList) {
            entry.SetActive(setActive);
        }
    }


    public enum StatisticsType {
        PROVINCE_STATISTICS, STATES_STATISTICS
    }
}
