/*
 * Map marker for one province's separatism level. Assigning CurrentSeparatism shows the marker and
 * tints its sprite with the level colour, or hides the marker at the first level. Hovering fills
 * the shared tooltip with the level and the total calm-down cost. Clicking opens a yes/no popup
 * for paying that cost, and a yes calls the total calm-down. At the first level, or with no
 * separatism set, hovering shows no tooltip and clicking opens no popup.
 */
using UnityEngine;
using Realpolitiks.Separatism;


/// <summary>
/// Class describes positional GameObject: separatism icon on map in game. Icon has hover and click option.
/// </summary>
public class UiMapSeparatismLevel : BaseHoveClickObject {
    [SerializeField]
    private GameObject objectToHide;
    [SerializeField]
    private SimpleSprite mapDealSpriteMesh;
    [SerializeField]
    private Sprite cashSprite;
    [SerializeField]
    private string calmDownLevelKey;
    [SerializeField]
    private string calmDownCostKey;
    [SerializeField]
    private string popupTitleKey;
    [SerializeField]
    private string popupTextKeyKey;

    /// <summary>
    /// Localized texts are fetched on the first hover and reused afterwards; they stay null until
    /// then.
    /// </summary>
    private string calmDownLevelText;
    private string calmDownCostText;

    private ProvinceSeparatism currentSeparatism;

    public ProvinceSeparatism CurrentSeparatism {
        get { return currentSeparatism; }
        set {
            currentSeparatism = value;
            UpdateSeparatism();
        }
    }

    public UiTooltip CurrTooltip {
        get { return UiTooltip.Instance; }
    }


    public override void OnClick() {
        if (CurrentSeparatism != null && CurrentSeparatism.CurrentSeparatismLevel.IsFirst == false) {

            // The popup text key is a format string whose {0} receives the total money cost.
            string text = string.Format(LanguageManager.Instance.GetValue(popupTextKeyKey), CurrentSeparatism.GetMoneyCostTotal().ToString());
            UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(CalmDownSeparatist, null, LanguageManager.Instance.GetValue(popupTitleKey), text, UiPopupSetupManager.PopupType.rebelOwn, true);
        }
    }


    private void CalmDownSeparatist() {
        if (CurrentSeparatism != null) {
            CurrentSeparatism.CalmDownSeparatismTotal();
        }
    }



    public override bool HaveClickTooltip {
        get { return true; }
    }

    public override void OnHoverIn() {

        if (calmDownCostText == null) {
            calmDownCostText = LanguageManager.Instance.GetValue(calmDownCostKey);
        }
        if (calmDownLevelText == null) {
            calmDownLevelText = LanguageManager.Instance.GetValue(calmDownLevelKey);
        }


        // The camera selector is needed to turn the marker's world position into a screen position
        // for the tooltip.
        if (CurrentSeparatism != null && GlobalManager.Instance.camSelector != null && CurrentSeparatism.CurrentSeparatismLevel.IsFirst == false) {


            CurrTooltip.SetLine(null, null);
            CurrTooltip.AddLine(string.Format(calmDownLevelText, CurrentSeparatism.CurrentSeparatismLevel.InternalName), null);
            CurrTooltip.AddLine(string.Format("{0} {1}", calmDownCostText, CurrentSeparatism.GetMoneyCostTotal().ToString()), cashSprite);

            Vector3 screenPos = GlobalManager.Instance.camSelector.Cam.WorldToScreenPoint(transform.position);

            CurrTooltip.Hide();
            CurrTooltip.Show(screenPos);
            // Marks this marker as the tooltip's owner; OnHoverOut clears it again.
            CurrTooltip.CurrentObject = gameObject;
        }
    }

    public override void OnHoverOut() {
        if (CurrentSeparatism != null) {
            CurrTooltip.Hide();
            CurrTooltip.CurrentObject = null;
        }
    }

    private void UpdateSeparatism() {
        // A missing sprite mesh also keeps the marker hidden, because the tint step below needs
        // it.
        bool setActive = CurrentSeparatism != null && CurrentSeparatism.CurrentSeparatismLevel.IsFirst == false && mapDealSpriteMesh != null;
        SetObjectActive(objectToHide, setActive);
        if (setActive) {
            mapDealSpriteMesh.SetColor(CurrentSeparatism.CurrentSeparatismLevel.MapColor);
        }
    }


    private void SetObjectActive(GameObject currentObject, bool setActive){
        if (currentObject.activeSelf != setActive){
            currentObject.SetActive(setActive);
        }
    }
}
