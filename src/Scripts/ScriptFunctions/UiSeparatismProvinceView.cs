/*
 * One row of the separatism window for a single province. SetProvince stores the province's
 * separatism data and fills the name and culture. UpdateProvince, which the window calls on each
 * GUI update, refreshes the level colour, the calm-down cost, and the culture conversion costs,
 * progress and button. Clicking the row moves the camera to the province and selects it. The
 * calm-down button acts directly, with no popup. The conversion button opens a yes/no popup that
 * starts conversion when it is ready and refuses it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Realpolitiks.Separatism;

/// <summary>
/// View for each province with separatism affect. New GUI 2018 
/// </summary>
public class UiSeparatismProvinceView : UiBasicView {
    [SerializeField]
    private Text provinceName;
    [SerializeField]
    private Text cultureName;
    [SerializeField]
    private Image levelColor;
    [SerializeField]
    private Button calmDownButton;
    [SerializeField]
    private Text cashForCalmDown;
    [Space]
    [SerializeField]
    private Button conversionButton;
    [SerializeField]
    private Text conversionMoneyCost;
    [SerializeField]
    private Text conversionApCost;
    [SerializeField]
    private Text conversionTime;
    [SerializeField]
    private Image conversionProgress;
    [SerializeField]
    private GameObject costRoot;
    [SerializeField]
    private GameObject differentCivilizationIcon;

    private ProvinceSeparatism currSeparatism;


    public ProvinceSeparatism CurrSeparatism {
        get { return currSeparatism; }
    }

    public void SetProvince(ProvinceSeparatism separatism) {

        // Stored even when null; a null leaves the texts from the previous province in place, and
        // the click handlers then do nothing.
        this.currSeparatism = separatism;
        if (currSeparatism != null) {
            PlayerProvince province = currSeparatism.CurrentProvince;
            provinceName.text = province.Prov.interialName;
            cultureName.text = province.Prov.CurrentCulture.interialName;

            UpdateProvince();
        }

    }


    public void OnViewClick() {
        if (CurrSeparatism != null && CurrSeparatism.CurrentProvince != null) {

            CameraController camselect = GlobalManager.Instance.camSelector;

            camselect.SetTarget(CurrSeparatism.CurrentProvince.InstanceOnMap.Pos);
            camselect.SelectProvince(CurrSeparatism.CurrentProvince.InstanceOnMap);
        }
    }

    public void UpdateProvince() {
        if (CurrSeparatism != null) {
            levelColor.color = currSeparatism.CurrentSeparatismLevel.MapColor;

            cashForCalmDown.text = currSeparatism.GetMoneyCostTotal().ToString();
            // Calm-down is disabled at the first separatism level.
            bool isInteractable = currSeparatism.CurrentSeparatismLevel.IsFirst == false;
            calmDownButton.interactable = isInteractable;


            bool conversionReady = CurrSeparatism.ConversionProcess.IsReady;

            // Money and AP costs are written only while conversion is ready; otherwise their
            // labels keep their last values under the hidden costRoot.
            costRoot.SetActive(conversionReady);

            if (conversionReady) {
                conversionMoneyCost.text = CurrSeparatism.GetConversionMoneyCost().ToString();
                conversionApCost.text = CurrSeparatism.GetConversionApCost().ToString();
            }
            conversionTime.text = CurrSeparatism.GetConversionTime().ToString();
            conversionProgress.fillAmount = CurrSeparatism.GetConversionProgress();

            conversionButton.interactable = CurrSeparatism.CanChangeCultureConversionProcess();

            differentCivilizationIcon.SetActive(CurrSeparatism.HaveDifferentCivilization);

            // A yellow conversion button marks the Implement stage; every other stage resets it to
            // white.
            if (CurrSeparatism.ConversionProcess.ProcessStage == SeparatismConversion.ConversionStage.Implement) {
                conversionButton.targetGraphic.color = Color.yellow;
            }else {
                conversionButton.targetGraphic.color = Color.white;
            }
        }
    }

    public void CalmDownClick() {
        if (CurrSeparatism != null) {
            CurrSeparatism.CalmDownSeparatismTotal();
        } 
    }

    public void ConvertCultureClick() {
        if (CurrSeparatism != null) {
            // When conversion is ready the popup lists its costs and confirms a start; otherwise
            // it asks whether to refuse the process.
            if (CurrSeparatism.ConversionProcess.IsReady) {
                PopupHandle(ConvertProvince, true);
            } else {
                PopupHandle(RefuseConvertion, false);
            }
        }
    }

    private void PopupHandle(System.Action action, bool costs) {
        string title = null;
        string text = null;
        
        if (costs) {
            LanguageManager lang = LanguageManager.Instance;

            // The title and the different-civilization line are taken from the separatism manager
            // as given, while the money and action point labels go through the language lookup.
            title = GlobalManager.Instance.Separatism.StartConversionPopupKey;

            text = string.Empty;
            if(CurrSeparatism.HaveDifferentCivilization) {
                text += string.Format("{0}\n\n", GlobalManager.Instance.Separatism.StartConversionDifferentCulturePopupKey);
            }

            // For a different civilization the text reads: the manager's line, a blank line, then
            // the money label with ": 500" and, on the next line, the action point label with ":
            // 2", for costs of 500 and 2.
            text += string.Format("{0} : {1} \n", lang.GetValue("MONEY"), CurrSeparatism.GetConversionMoneyCost());
            text += string.Format("{0} : {1}", lang.GetValue("ACTION_POINTS"), CurrSeparatism.GetConversionApCost());
        } else {
            title = GlobalManager.Instance.Separatism.RefuseConversionPopupKey;
            // In this branch text starts as null, and appending to null yields just the province
            // name.
            text += CurrSeparatism.CurrentProvince.Prov.interialName;
        }

        UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(action, null, title, text, UiPopupSetupManager.PopupType.empty, true);
    }

    private void ConvertProvince() {
        if (CurrSeparatism != null) {
            CurrSeparatism.StartConversionProcess();
        }

    }

    private void RefuseConvertion() {
        if (CurrSeparatism != null) {
            CurrSeparatism.RefuseConversionProcess();
        }
    }
}
