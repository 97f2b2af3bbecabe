/*
 * Dialog for a building in a province, in two modes. Confirm mode shows costs against the current
 * player's stock, the building's effects and any missing project, and starts construction. Refund
 * mode shows the refund for a running build process and cancels it. The Current* properties carry
 * the selection from the Show call to the button handlers and are cleared after either action.
 * Effect rows are pooled and reused across openings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiProvinceBuildingWindow : UiBaseWindow {

  [SerializeField]
  private Image buildingIcon;
  [SerializeField]
  private Text unitName;
  [SerializeField]
  private Button confirmButton;
  [SerializeField]
  private Button refundButton;
  [SerializeField]
  private GameObject alreadyBuildingObject;
  [SerializeField]
  private UiProjectSelector missingProjectPrefab;
  [SerializeField]
  private RectTransform missingProjectRegion;

  [Header("Cost settings")]
  [SerializeField]
  private CostSettings moneyObject;
  [SerializeField]
  private CostSettings actionPointsObject;
  [SerializeField]
  private CostSettings resourcesObject;
  [SerializeField]
  private CostSettings timeObject;

  [Header("Effects settings")]
  [SerializeField]
  private Transform effectsTransform;
  [SerializeField]
  private UiTextWithIcon effectPrefab;

  [Header("Text settings")]
  [SerializeField]
  private Text costLabel;
  [SerializeField]
  private string costsTextKey;
  [SerializeField]
  private string refundValuesKey;
  [SerializeField]
  private Color normalLabelColor = Color.white;
  [SerializeField]
  private Color missingLableColor = Color.red;
  /// <summary>
  /// Filled with the player's clamped amount and the cost, for example "30/50".
  /// </summary>
  [SerializeField]
  private string valueFormat = "{0}/{1}";

  private List<UiTextWithIcon> effectIcons = new List<UiTextWithIcon>();

  private PlayerProvince CurrentProvince { get; set; }
  private ProvinceBuilding CurrentBuilding { get; set; }
  private ProvinceBuildingProcess CurrentProcess { get; set; }
  private UiProjectSelector ProjectSelector { get; set; }
  private string CostsText { get; set; }
  private string RefundValuesText { get; set; }

  public override void OnSpawn() {
    UnityUiRoot.Instance.ProvinceBuildingWindow = this;
    // Only the first spawn creates the missing-project selector and caches the two localized label
    // texts.
    if (ProjectSelector == null) {
      ProjectSelector = Instantiate(missingProjectPrefab);
      ProjectSelector.transform.SetParent(missingProjectRegion);
      ProjectSelector.transform.localScale = Vector3.one;

      LanguageManager lm = LanguageManager.Instance;
      CostsText = lm.GetValue(costsTextKey);
      RefundValuesText = lm.GetValue(refundValuesKey);
    }
  }

  /// <summary>
  /// Button visibility is set before the null check, but with a null province or building the
  /// references are cleared and the window is not shown.
  /// </summary>
  public void ShowWindow(PlayerProvince province, ProvinceBuilding building) {
    CurrentProcess = null;
    refundButton.gameObject.SetActive(false);
    confirmButton.gameObject.SetActive(true);

    if (building == null || province == null) {
      ClearReferences();
      return;
    }
    costLabel.text = CostsText;
    CurrentProvince = province;
    CurrentBuilding = building;

    SetTitleAndIcon(CurrentBuilding);
    SetCosts(CurrentBuilding);
    SetEffects(CurrentBuilding);

    Project missingProject = CurrentBuilding.GetMissingProject(HumanPlayer);
    UpdateMissingProject(missingProject);
    UpdateButton(CurrentBuilding, missingProject);

    Show();
  }

  public void ShowRefundWindow(ProvinceBuildingProcess buildingProcess) {
    refundButton.gameObject.SetActive(true);
    confirmButton.gameObject.SetActive(false);

    if (buildingProcess == null) {
      ClearReferences();
      return;
    }

    costLabel.text = RefundValuesText;
    CurrentProcess = buildingProcess;
    CurrentProvince = CurrentProcess.TargetProvince;
    CurrentBuilding = CurrentProcess.BuildingDefinition;

    SetTitleAndIcon(CurrentBuilding);
    SetRefund(CurrentBuilding);
    SetEffects(CurrentBuilding);
    UpdateMissingProject(null);

    alreadyBuildingObject.SetActive(false);
    confirmButton.targetGraphic.color = Color.white;

    Show();
  }

  public void ConfirmRefundButton() {
    if (CurrentProcess != null) {
      CurrentProcess.Cancel();
    }

    ClearReferences();
    HideWindow();
  }

  public void ConfirmButton() {
    if (CurrentProvince == null || CurrentBuilding == null) {
      return;
    }

    // Construction is started through the province owner's buildings, then the selection is
    // cleared and the window hides.
    CurrentProvince.Owner.Buildings.StartBuilding(CurrentBuilding, CurrentProvince);
    ClearReferences();
    HideWindow();
  }

  private void ClearReferences() {
    CurrentProvince = null;
    CurrentBuilding = null;
    CurrentProcess = null;
  }

  private void UpdateMissingProject(Project missingProject) {
    bool missingValue = missingProject != null;

    SetObjectActive(missingProjectRegion.gameObject, missingValue);

    if (missingValue == true) {
      ProjectSelector.LoadProject(missingProject, this);
    }
  }

  private void UpdateButton(ProvinceBuilding building, Project missingProject) {
    // Any running process in the province blocks a new build and shows the already-building
    // marker.
    bool isBuilding = CurrentProvince.BuildingProcessList.Count > 0;
    bool canAfford = building.CanAfford(CurrentPlayer);

    // Confirm is enabled only when the player can afford it, nothing is being built there, and no
    // project is missing.
    bool val = canAfford && !isBuilding && missingProject == null;
    confirmButton.enabled = val;
    alreadyBuildingObject.SetActive(isBuilding);

    confirmButton.targetGraphic.color = val ? Color.white : Color.gray;
  }

  /// <summary>
  /// All effect rows are deactivated first, so pooled rows are reused in order. The manager's
  /// settings object gets LoadEffect before its TextToShow is read; effects without settings show
  /// "NOT_SET" and no icon.
  /// </summary>
  private void SetEffects(ProvinceBuilding building) {
    DeactivateEffects();
    List<ProvinceBuildingEffect> effects = building.BuildingEffects;

    BuildingsManager bm = GlobalManager.Instance.Buildings;
    foreach (var effect in effects) {
      var icon = GetEffectObject();
      var settings = bm.GetEffectSettings(effect.Effect);
      if (settings != null) {
        settings.LoadEffect(effect);
        icon.Setup(settings.TextToShow, settings.EffectIcon);
      }
      else {
        icon.Setup("NOT_SET", null);
      }
      icon.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// The returned icon may still be inactive; SetEffects activates it after setup.
  /// </summary>
  private UiTextWithIcon GetEffectObject() {
    foreach (var icon in effectIcons) {
      if (!icon.gameObject.activeSelf) {
        return icon;
      }
    }

    UiTextWithIcon newIcon = Instantiate(effectPrefab);
    newIcon.transform.SetParent(effectsTransform);
    newIcon.transform.localScale = Vector3.one;
    effectIcons.Add(newIcon);
    return newIcon;
  }

  private void DeactivateEffects() {
    foreach (var icon in effectIcons) {
      SetObjectActive(icon.gameObject, false);
    }
  }

  private void SetTitleAndIcon(ProvinceBuilding building) {
    unitName.text = LanguageManager.Instance.GetValue(building.BuildingNameKey);
    buildingIcon.sprite = building.BuildingIcon;
  }

  /// <summary>
  /// Refund shows the building's money and resources cost; AP and time are passed 0, which hides
  /// their rows.
  /// </summary>
  private void SetRefund(ProvinceBuilding building) {
    SetCost(moneyObject, building.MoneyCost);
    SetCost(actionPointsObject, 0);
    SetCost(resourcesObject, building.ResourcesCost);
    SetCost(timeObject, 0);
  }

  private void SetCosts(ProvinceBuilding building) {
    SetCost(moneyObject, building.MoneyCost);
    SetCost(actionPointsObject, building.ActionPointsCost, CurrentPlayer.ActionPoints.ParameterValue);
    SetCost(resourcesObject, building.ResourcesCost, CurrentPlayer.Economy.NaturalResources.AvailableResources);
    SetCost(timeObject, building.BuildingTime);
  }

  /// <summary>
  /// A zero value hides the row; otherwise the plain number is shown.
  /// </summary>
  private void SetCost(CostSettings settings, int value) {
    bool activeValue = value != 0;
    SetObjectActive(settings.currentGameObject, activeValue);
    if (activeValue) {
      settings.label.text = value.ToString();
    }
  }

  private void SetCost(CostSettings settings, int value, int playerValue) {
    bool activeValue = value != 0;
    SetObjectActive(settings.currentGameObject, activeValue);
    if (activeValue) {
      // The shown player amount is clamped to 0..cost. For example, 30 against a cost of 50 shows
      // "30/50" in the missing colour, 80 shows "50/50" in the normal colour, and a negative
      // amount shows 0.
      int displayPlayerValue = Mathf.Clamp(playerValue, 0, value);
      settings.label.text = string.Format(valueFormat, displayPlayerValue.ToString(), value.ToString());
      var color = displayPlayerValue < value ? missingLableColor : normalLabelColor;
      settings.label.color = color;
    }
  }

  /// <summary>
  /// SetActive is called only when the state actually changes.
  /// </summary>
  private void SetObjectActive(GameObject currentObject, bool setActive) {
    if (currentObject.activeSelf != setActive) {
      currentObject.SetActive(setActive);
    }
  }

  [System.Serializable]
  public class CostSettings {
    public GameObject currentGameObject;
    public Image icon;
    public Text label;
  }
}
