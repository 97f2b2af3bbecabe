/*
 * Lists the current player's provinces as pooled buttons under this object and shows how many
 * there are. Each UpdateMe grows the pool to the province count, hands each element its province
 * and hides the spare ones. The toggle decides whether the matched elements are visible. Awake
 * registers this list with the UI root as the side menu province list, so other code reaches it
 * there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiProvincesList : UiBasicView {
    [SerializeField]
    private UiProvincesListElement provincePrefab;

    [SerializeField]
    private Text provincesAmountLabel;

    [SerializeField]
    private Toggle showProvincesToggle;

    /// <summary>
    /// Pool of spawned elements. It only grows, and elements past the current province count are
    /// kept inactive for reuse.
    /// </summary>
    private List<UiProvincesListElement> elementsList = new List<UiProvincesListElement>();

    public UiProvincesListElement ProvincePrefab {
        get { return provincePrefab; }
    }

    public List<UiProvincesListElement> ElementsList {
        get { return elementsList; }
    }

    public Text ProvincesAmountLabel {
        get { return provincesAmountLabel; }
    }

    public Toggle ShowProvincesToggle {
        get { return showProvincesToggle; }
    }

    protected int PreviousProvincesCount { get; set; }

    protected GlobalPlayer PreviousPlayer { get; set; }

    public override void UpdateMe() {
        if (CurrentPlayer == null) {
            return;
        }
        int provincesCount = CurrentPlayer.Provinces.Count;

        ReloadPlayer();

        PreviousPlayer = CurrentPlayer;
        PreviousProvincesCount = provincesCount;
    }

    /// <summary>
    /// Sets the toggle and records the player and the count. The elements take on the new
    /// visibility on the next spawn pass or toggle callback.
    /// </summary>
    public void SetProvincesListVisible(bool setVisible) {
        ShowProvincesToggle.isOn = setVisible;

        PreviousPlayer = CurrentPlayer;
        PreviousProvincesCount = CurrentPlayer.Provinces.Count;
    }

    /// <summary>
    /// Hides everything first, so that switching the toggle off leaves no element visible, then
    /// respawns only when the toggle is on.
    /// </summary>
    public void OnChangeShowProvincesToggle() {
        HideAllElements();

        if (ShowProvincesToggle.isOn) {
            SpawnProvincesList();
        }
    }

    protected void ReloadPlayer() {
        SpawnProvincesList();

        ProvincesAmountLabel.text = CurrentPlayer != null ? CurrentPlayer.Provinces.Count.ToString() : string.Empty;
    }

    protected void SpawnProvincesList() {
        if (CurrentPlayer == null) {
            return;
        }

        List<PlayerProvince> provinces = CurrentPlayer.Provinces;
        // This is negative when the pool is larger than the list, and then the spawn loop is
        // skipped. With 5 provinces and 3 elements, 2 are spawned; with 2 provinces and 5
        // elements, none are spawned and the last 3 are hidden.
        int nrOfElements = provinces.Count - ElementsList.Count;

        for (int i = 0; i < nrOfElements; i++) {
            UiProvincesListElement newProvince = Instantiate(ProvincePrefab);
            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is set back to 1.
            newProvince.transform.SetParent(transform);
            newProvince.transform.localScale = Vector3.one;

            ElementsList.Add(newProvince);
        }

        for (int i = 0; i < ElementsList.Count; i++) {
            if (i < provinces.Count) {
                // Setting CurrentProvince also refreshes the element's name label.
                ElementsList[i].CurrentProvince = provinces[i];

                ElementsList[i].gameObject.SetActive(ShowProvincesToggle.isOn);
            }
            else {
                ElementsList[i].gameObject.SetActive(false);
            }
        }

        // This also updates the count label, so ReloadPlayer ends up writing the same number to it
        // a second time.
        PreviousProvincesCount = provinces.Count;
        ProvincesAmountLabel.text = PreviousProvincesCount.ToString();
    }

    protected void HideAllElements() {
        for (int i = 0; i < ElementsList.Count; i++) {
            ElementsList[i].gameObject.SetActive(false);
        }
    }

    protected override void Awake() {
        base.Awake();

        UnityUiRoot.Instance.SideMenuProvincesList = this;
    }
}
