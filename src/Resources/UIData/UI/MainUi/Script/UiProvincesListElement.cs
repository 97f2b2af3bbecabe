/*
 * One province entry in the side list. It shows the province name and, when clicked, moves the
 * camera selector's target to that province's map position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProvincesListElement : MonoBehaviour {

    [SerializeField]
    private Text provinceNameLabel;

    private PlayerProvince currentProvince;

    public PlayerProvince CurrentProvince {
        get { return currentProvince; }
        // Every assignment refreshes the label, so a reused pool element never shows a stale name.
        set {
            currentProvince = value;
            RefreshProvince();
        }
    }

    public Text ProvinceNameLabel {
        get { return provinceNameLabel; }
    }

    public void OnButtonClick() {
        if (CurrentProvince != null) {
            GlobalManager.Instance.camSelector.SetTarget(CurrentProvince.InstanceOnMap.Pos);
        }
    }

    protected virtual void RefreshProvince() {
        // A null province clears the name and deactivates this element.
        if (CurrentProvince == null) {
            ProvinceNameLabel.text = string.Empty;
            gameObject.SetActive(false);
            return;
        }

        ProvinceNameLabel.text = CurrentProvince.Prov.interialName;
    }
}
