/*
 * Lists every province with separatism, one UiSeparatismProvinceView each, and offers a
 * calm-down-all button for the highest level. Views are pooled. UpdateProvincesNr only creates
 * views when the separatism list outgrows the pool, then fills the first views and hides the rest.
 * It runs before the window is shown, on each GUI update, and whenever the human player gains,
 * gives away or changes the culture of a province. The window hides itself once no province has
 * separatism.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Realpolitiks.Separatism;

/// <summary>
/// Separatism main window (2018 version)
/// </summary>
public class UiSeparatismWindow : UiBaseWindow {
    [SerializeField]
    private GameObject provincesRoot;
    [SerializeField]
    private UiSeparatismProvinceView provincesViewPrefab;
    [SerializeField]
    private UnityEngine.UI.Button calmDownAllButton;
    [SerializeField]
    private UnityEngine.UI.Text calmDownText;
    [SerializeField]
    private string calmDownTextKey;
    [SerializeField]
    private UnityEngine.UI.Text calmDownCost;
    [SerializeField]
    private UnityEngine.UI.Image hightLevelCost;

    /// <summary>
    /// Localized format string loaded in Awake; its {0} receives the highest level's name.
    /// </summary>
    private string calmDownAllText;


    private List<UiSeparatismProvinceView> listOfViews = new List<UiSeparatismProvinceView>();

    private SeparatismManager Separatism {
        get { return GlobalManager.Instance.Separatism; }
    }
 
    public override void OnSpawn(){
        UnityUiRoot.Instance.SeparatismWindow = this;
    }

    protected override void Awake() {
        base.Awake();

        // Subscribed in Awake and removed in OnDestroy, so the human player's events stop reaching
        // the window once it is destroyed.
        HumanPlayer.OnProvinceGet += OnProvincesChange;
        HumanPlayer.OnProvinceGive += OnProvincesChange;
        HumanPlayer.OnProvinceCultureChanged += OnProvincesChange;

        calmDownAllText = LanguageManager.Instance.GetValue(calmDownTextKey);

    }

    protected void OnDestroy () {
        HumanPlayer.OnProvinceGet -= OnProvincesChange;
        HumanPlayer.OnProvinceGive -= OnProvincesChange;
        HumanPlayer.OnProvinceCultureChanged -= OnProvincesChange;
    }

    protected override void OnBeforeShowWindow(){
        UpdateProvincesNr();
    }

    protected override void OnGuiUpdate() {
        UpdateProvincesState();

        // Without a highest level, the button, cost and text keep their previous values.
        SeparatismLevel levelByWeight = Separatism.GetHightestLevel();
        if (levelByWeight != null) {
            calmDownAllButton.gameObject.SetActive(levelByWeight.IsFirst == false);
            calmDownCost.text = Separatism.GetMoneyForCalmDownAllSeparatismsAtHightestLevel().ToString();
            hightLevelCost.color = levelByWeight.MapColor;

            calmDownText.text = string.Format(calmDownAllText, levelByWeight.InternalName);
        }
    }

    /// <summary>
    ///  Update list when something has been converted in provinces (for instant update, when used NationalProvinceMannger.GivedProvinceToPlayerInfo(information)  ). 
    /// </summary>
    private void OnProvincesChange(PlayerProvince prov){
        UpdateProvincesNr();
    }

    private void UpdateProvincesNr(){

        List<ProvinceSeparatism> separatismList = Separatism.ProvinceSeparatismList;
        // Negative when the pool is larger than the list, and then the loop adds nothing, since
        // views are never destroyed. With 5 provinces and 3 views, 2 views are created.
        int neededInstanceNr = separatismList.Count - listOfViews.Count;

        for (int i = 0; i < neededInstanceNr; i++){
            UiSeparatismProvinceView viewClone = Instantiate(provincesViewPrefab);
            // SetParent keeps the world transform by default, so the local scale is reset to one
            // after parenting.
            viewClone.transform.SetParent(provincesRoot.transform);
            viewClone.transform.localScale = Vector3.one;
            //Add it to list
            listOfViews.Add(viewClone);
        }

        //Fill in data and de/active it
        for (int i = 0; i < listOfViews.Count; i++){
            UiSeparatismProvinceView currentView=listOfViews[i];

            if (i < separatismList.Count){
                currentView.SetProvince(separatismList[i]);
                currentView.gameObject.SetActive(true);
            }else{
                // Spare views drop their separatism, so clicks on them do nothing.
                currentView.SetProvince(null);
                currentView.gameObject.SetActive(false);
            }
        }


        // The window also hides when the list empties during a GUI update.
        if (separatismList.Count == 0) {
            HideWindow();
        }

        
    }

    private void UpdateProvincesState() {
        // Resizing first keeps the views matched to the current list before each view refreshes.
        UpdateProvincesNr();
        for (int i = 0; i < listOfViews.Count; i++) {
            listOfViews[i].UpdateProvince();
        }
    }

    public void CalmDownAllProvinces() {
        Separatism.CalmDownAllSeparatismsAtHightestLevel();
    }

    // Not used, allows to order by properties
    private void SortSlots(){
        // After sorting, sibling indices are set in list order so the layout shows the sorted
        // order.
        listOfViews.Sort(new System.Comparison<UiSeparatismProvinceView>(CompareSlotViews));
        for (int i = 0; i < listOfViews.Count; i++) {
            listOfViews[i].transform.SetSiblingIndex(i);
        }
    }


    /// <summary>
    /// Higher level indices come first, and equal levels are ordered by province name; if either
    /// side has no separatism, it returns 1.
    /// </summary>
    private int CompareSlotViews(UiSeparatismProvinceView currentView, UiSeparatismProvinceView nextView) {
        if (currentView.CurrSeparatism == null || nextView.CurrSeparatism == null) {
            return 1;
        }

        PlayerProvince currProvice = currentView.CurrSeparatism.CurrentProvince;
        PlayerProvince nextProvice = nextView.CurrSeparatism.CurrentProvince;

        SeparatismLevel currentLevel = currentView.CurrSeparatism.CurrentSeparatismLevel;
        SeparatismLevel nextLevel = nextView.CurrSeparatism.CurrentSeparatismLevel;

        if (currentLevel.Index < nextLevel.Index) {
            return 1;
        }
        if (currentLevel.Index > nextLevel.Index) {
            return -1;
        }

        return string.Compare(currProvice.name, nextProvice.name);
    }
}
