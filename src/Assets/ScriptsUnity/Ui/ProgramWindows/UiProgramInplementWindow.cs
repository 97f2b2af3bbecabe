/*
 * Fills a modal dialog for a program, spy operation, project or unit refund. It shows the name,
 * icon, description, cost or refund amounts, upkeep, requirements and effects, then holds Yes/No
 * callbacks. A caller first runs one Load method to fill the panels and then one Show…Popup
 * method, which shows the window and stores the actions that AcceptEvent or RefuseEvent run after
 * hiding it. Effect rows and required-project rows are pooled: the lists only grow by
 * instantiating prefabs, and rows past the current content are deactivated. When a project is
 * loaded, OnGuiUpdate watches its active flag and closes the window once it turns active.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UiProgramInplementWindow : UiBaseWindow {
  public Text windowName;

  /// <summary>
  /// Language keys for the window title; each Load method picks one of them.
  /// </summary>
  public string programWindowKey;
  public string spyWindowKey;
  public string projectWindowKey;
  public string unitWindowKey;

  public Text programName;
  public Image programIcon;
  public Text description;
  public GameObject effectsRoot;
  public GameObject requirementsRoot;
  public GameObject costRefundRoot;
  public GameObject maintenceRoot;

  public Text apCost;
  public Text moneyCost;
  public Text timeToImplement;
  public Text moneyMaintence;
  public Text apMaintence;
  public Text resourcesMaintence;
  public Text hdiLabel;

  public GameObject costLabel;
  public GameObject refundLabel;

  public Button yesButton;
  public Text yesButtonText;
  public Text noButtonText;

  /// <summary>
  /// The implement pair labels the buttons for cost views and the revert pair for refund views, as
  /// chosen in LoadButtonTexts.
  /// </summary>
  public string implementYesButtonKey;
  public string implementNoButtonKey;
  public string revertYesButtonKey;
  public string revertNoButtonKey;

  public GameObject effectsList;
  public UiEffectIcon effectIconPrefab;

  public GameObject projectList;
  public UiRequiredProjectView requiredProjectPrefab;

  /// <summary>
  /// Pooled rows; a row whose index is past the current number of entries is kept but deactivated.
  /// </summary>
  private List<UiEffectIcon> effectIcons = new List<UiEffectIcon>();
  private List<UiRequiredProjectView> projectIcons = new List<UiRequiredProjectView>();
  [SerializeField]
  private GridLayoutGroup buttonsRoot;
  [SerializeField]
  private float mobileButtonHeight = 40;

  /// <summary>
  /// Replaced on each popup show and may be null; the stored action is not cleared after it runs.
  /// </summary>
  private Action acceptAction;
  private Action refuseAction;

  public Color buttonActive = Color.white;
  public Color buttonInactive = Color.gray;

  /// <summary>
  /// Last seen active state of currProject, compared in OnGuiUpdate to detect a change from
  /// inactive to active.
  /// </summary>
  private bool currProjectIsActive;

  private Project currProject;
  public string effectDurationKey = "EVENT_EFFECT_TEMPORARY";
  /// <summary>
  /// Localized duration format, loaded on the first LoadEffects call and reused afterwards; it is
  /// passed to string.Format with the duration as its only argument.
  /// </summary>
  private string effectDurationText;

  /// <summary>
  /// The setter marks the project as active before storing it, so the first OnGuiUpdate cannot see
  /// an inactive-to-active change and close the window at once. That update then copies the real
  /// state, and only a later change to active hides the window.
  /// </summary>
  private Project CurrProject {
    get { return currProject; }
    set {
      currProjectIsActive = true;
      currProject = value;
    }
  }


  public override void OnSpawn() {
    // Registers this instance in UnityUiRoot so other UI code can reach it through ProgramWindow.
    UnityUiRoot.Instance.ProgramWindow = this;
    if (GlobalManager.Instance.IsRunningOnMobile()) {
      buttonsRoot.cellSize = new Vector2(buttonsRoot.cellSize.x, mobileButtonHeight);
    }
  }

  /// <summary>
  /// gp pays and targetPlayer is passed both to the cost getters and to effects aimed at another
  /// player; maintenance and requirement panels are hidden, and the null project stops OnGuiUpdate
  /// from watching anything.
  /// </summary>
  public void LoadProgram(GlobalPlayer gp, GlobalPlayer targetPlayer, Program prog) {

    windowName.text = LanguageManager.Instance.GetValue(programWindowKey);

    LoadProgramCostRefundInfo(gp, targetPlayer, prog, false);
    LoadButtonTexts(false);
    maintenceRoot.SetActive(false);
    requirementsRoot.SetActive(false);

    LoadEffects(prog.Effects, false, targetPlayer, null, prog.DurationTime);

    CurrProject = null;
  }

  public void LoadSpyOperation(GlobalPlayer gp, GlobalPlayer other, SpyOperation spy, PlayerProvince province) {
    windowName.text = LanguageManager.Instance.GetValue(spyWindowKey);

    LoadProgramCostRefundInfo(gp, other, spy, false);
    LoadButtonTexts(false);

    // The money label is written again from the spy operation's cost for gp and other, with no
    // refund multiplier.
    int moneyCostValue = spy.GetOperationCostMoney(gp, other);
    SetupSuppliesLabel(moneyCost, moneyCostValue, gp.Economy.Money.ParameterValue, false);
    maintenceRoot.SetActive(false);
    requirementsRoot.SetActive(false);

    // province reaches only the effects that add a province to core.
    LoadEffects(spy.Effects, false, other, province, spy.DurationTime);

    CurrProject = null;
  }

  public void LoadProject(GlobalPlayer gp, Project proj) {
    windowName.text = LanguageManager.Instance.GetValue(projectWindowKey);
    LoadProjectCostRefundInfo(gp, proj, false);
    LoadButtonTexts(false);
    programName.text = proj.DisplayName;
    LoadMaintenceInfo(gp, proj, false);
    LoadRequirmentsInfo(gp, proj);

    LoadEffects(proj.Effects, false, null, null, proj.DurationTime);

    CurrProject = proj;
  }

  /// <summary>
  /// The title depends only on whether prog is a SpyOperation; amounts are scaled by the program
  /// refund multiplier inside LoadProgramCostRefundInfo.
  /// </summary>
  public void LoadProgramRefund(GlobalPlayer gp, GlobalPlayer other, Program prog, PlayerProvince province = null) {
    if (prog is SpyOperation) {
      windowName.text = LanguageManager.Instance.GetValue(spyWindowKey);
    }
    else {
      windowName.text = LanguageManager.Instance.GetValue(programWindowKey);
    }

    LoadProgramCostRefundInfo(gp, other, prog, true);
    LoadButtonTexts(true);
    maintenceRoot.SetActive(false);
    requirementsRoot.SetActive(false);

    LoadEffects(prog.Effects, false, other, province, prog.DurationTime);

    CurrProject = null;
  }

  /// <summary>
  /// No target player is given, the name is the localized "ARMY" text, and effects load with revert
  /// set to true.
  /// </summary>
  public void LoadUnitsRefund(GlobalPlayer gp, Program prog) {
    windowName.text = LanguageManager.Instance.GetValue(unitWindowKey);
    LoadProgramCostRefundInfo(gp, null, prog, true);
    LoadButtonTexts(true);
    programName.text = LanguageManager.Instance.GetValue("ARMY");
    maintenceRoot.SetActive(false);
    requirementsRoot.SetActive(false);

    LoadEffects(prog.Effects, true, null, null, prog.DurationTime);

    CurrProject = null;
  }

  /// <summary>
  /// When duringImplementation is true, the maintenance panel is hidden and effects load
  /// unreverted; otherwise maintenance is shown in refund form and effects are reverted.
  /// </summary>
  public void LoadProjectRefund(GlobalPlayer gp, Project proj, bool duringImplementation) {
    windowName.text = LanguageManager.Instance.GetValue(projectWindowKey);
    LoadProjectCostRefundInfo(gp, proj, true);
    LoadButtonTexts(true);

    if (!duringImplementation) {
      LoadMaintenceInfo(gp, proj, true);
    }
    else {
      maintenceRoot.SetActive(false);
    }
    requirementsRoot.SetActive(false);

    LoadEffects(proj.Effects, !duringImplementation, null, null, proj.DurationTime);
    CurrProject = proj;
  }

  /// <summary>
  /// The window is hidden before the stored action runs.
  /// </summary>
  public void AcceptEvent() {
    HideWindow();
    if (acceptAction != null) {
      acceptAction();
    }
  }

  public void RefuseEvent() {
    HideWindow();
    if (refuseAction != null) {
      refuseAction();
    }
  }

  private void LoadButtonTexts(bool refund) {
    var lm = LanguageManager.Instance;
    if (!refund) {
      yesButtonText.text = lm.GetValue(implementYesButtonKey);
      noButtonText.text = lm.GetValue(implementNoButtonKey);
    }
    else {
      yesButtonText.text = lm.GetValue(revertYesButtonKey);
      noButtonText.text = lm.GetValue(revertNoButtonKey);
    }
  }

  /// <summary>
  /// Money and AP costs come from the program for initiator and targetPlayer, scaled by the refund
  /// multiplier when refund is true and then truncated toward zero by the int cast. For example, a
  /// cost of 75 with a multiplier of 0.5 gives 37.5, shown as 37.
  /// </summary>
  private void LoadProgramCostRefundInfo(GlobalPlayer initiator, GlobalPlayer targetPlayer, Program prog, bool refund) {
    if (!refund) {
      programName.text = prog.Name;
    }
    else {
      programName.text = prog.Name;
    }

    programIcon.sprite = prog.IconSprite;
    description.text = prog.Description;

    float refundMultiply = 1;
    if (refund) {
      refundMultiply = GlobalManager.Instance.programs.programDissmistRefungMultiply;
    }

    var moneyCostValue = (int)((float)prog.GetOperationCostMoney(initiator, targetPlayer) * refundMultiply);
    var apCostValue = (int)((float)prog.GetOperationCostAp(initiator, targetPlayer) * refundMultiply);
    var timeCostValue = initiator.Programs.GetProjectImplementationTime(prog);

    // In a refund the implementation time is ignored, so the panel hides only when money and AP
    // are both zero; otherwise the time must also be zero.
    bool refundTime = refund ? true : timeCostValue == 0;

    if (moneyCostValue == 0 && apCostValue == 0 && refundTime) {
      costRefundRoot.SetActive(false);
    }
    else {
      costRefundRoot.SetActive(true);

      SetupSuppliesLabel(moneyCost, moneyCostValue, initiator.Economy.Money.ParameterValue, refund);
      SetupSuppliesLabel(apCost, apCostValue, initiator.ActionPoints.ParameterValue, refund);
      if (!refund) {
        CheckLabel(timeToImplement, timeCostValue);
        timeToImplement.text = timeCostValue.ToString();
      }
      else {
        // In refund mode the time label is passed 0 and its text is not rewritten.
        CheckLabel(timeToImplement, 0);
      }
    }

    CheckRefundLabel(refund);
  }

  /// <summary>
  /// Refund view titles the dialog with the localized "DO_YOU_WANT_CANCEL" text and moves the
  /// project name into the description. The multiplier depends on state: one value for
  /// Inplementing, another for Active, and 1 for any other state or when not refunding.
  /// </summary>
  private void LoadProjectCostRefundInfo(GlobalPlayer initiator, Project project, bool refund) {
    if (!refund) {
      programName.text = project.DisplayName;
      // An empty DescriptionKey falls back to the raw Description; otherwise the key is localized.
      description.text = string.IsNullOrEmpty(project.DescriptionKey) ? project.Description : LanguageManager.Instance.GetValue(project.DescriptionKey);
    }
    else {
      programName.text = LanguageManager.Instance.GetValue("DO_YOU_WANT_CANCEL");
      description.text = project.DisplayName;
    }

    programIcon.sprite = project.IconSprite;

    float refundMultiply = 1.0f;
    if (refund && project.State == Program.ProgramState.Inplementing) {
      refundMultiply = GlobalManager.Instance.programs.projectInplementDissmistRefundMultiply;
    }
    else if (refund && project.State == Program.ProgramState.Active) {
      refundMultiply = GlobalManager.Instance.programs.projectActiveDissmisRefungMultiply;
    }

    var moneyCostValue = (int)((float)project.GetProjectMoneyCost(initiator) * refundMultiply);
    var apCostValue = (int)((float)project.GetProjectAPCost(initiator) * refundMultiply);
    var timeCostValue = initiator.Programs.GetProjectImplementationTime(project);
    // The resources amount is never multiplied; it appears only in the refund branch below.
    var resourcesValue = project.GetProjectResourcesCost(initiator);

    bool refundTime = refund ? true : timeCostValue == 0;

    if (moneyCostValue == 0 && apCostValue == 0 && refundTime) {
      costRefundRoot.SetActive(false);
    }
    else {
      costRefundRoot.SetActive(true);

      if (!refund) {
        SetupSuppliesLabel(moneyCost, moneyCostValue, initiator.Economy.Money.ParameterValue, refund);
        SetupSuppliesLabel(apCost, apCostValue, initiator.ActionPoints.ParameterValue, refund);
        CheckLabel(timeToImplement, timeCostValue);
        timeToImplement.text = timeCostValue.ToString();
      }
      else {
        SetupSuppliesLabel(moneyCost, moneyCostValue, initiator.Economy.Money.ParameterValue, refund);
        SetupSuppliesLabel(apCost, apCostValue, initiator.ActionPoints.ParameterValue, refund);
        SetupSuppliesLabel(resourcesMaintence, resourcesValue, initiator.Economy.NaturalResources.ParameterValue, refund);
        // Refund view hides the whole time row through its parent object rather than only the
        // label.
        timeToImplement.transform.parent.gameObject.SetActive(false);
      }
    }

    CheckRefundLabel(refund);
  }

  /// <summary>
  /// Exactly one of the two headers is shown: the cost header for implementing and the refund
  /// header for refunds.
  /// </summary>
  private void CheckRefundLabel(bool refund) {
    if (!refund) {
      costLabel.SetActive(true);
      refundLabel.SetActive(false);
    }
    else {
      costLabel.SetActive(false);
      refundLabel.SetActive(true);
    }
  }

  /// <summary>
  /// The panel is hidden when resources, AP and money upkeep are all zero. Money and AP labels get
  /// no player value to compare, while resources are compared with the player's available natural
  /// resources.
  /// </summary>
  private void LoadMaintenceInfo(GlobalPlayer initiator, Project project, bool refund) {
    int resourcesMaintenceValue = project.GetProjectResourcesCost(initiator);
    int apMaintenceValue = project.GetProjectAPMaintance(initiator);
    int moneyMaintenceValue = project.GetProjectMoneyMaintance(initiator);

    if (resourcesMaintenceValue == 0 && apMaintenceValue == 0 && moneyMaintenceValue == 0) {
      maintenceRoot.SetActive(false);
    }
    else {
      maintenceRoot.SetActive(true);
      SetupLabel(moneyMaintence, moneyMaintenceValue, refund);
      SetupLabel(apMaintence, apMaintenceValue, refund);
      SetupSuppliesLabel(resourcesMaintence, resourcesMaintenceValue, initiator.Economy.NaturalResources.AvailableResources, refund);
    }
  }

  /// <summary>
  /// Rows list required projects first, then forbidden ones. A required row is flagged as met when
  /// that project is active, and a forbidden row when it is not active; the last argument marks
  /// forbidden rows. For example, with 2 required, 1 forbidden and a pool of 5, rows 0–1 are
  /// required, row 2 is forbidden, and rows 3–4 are hidden.
  /// </summary>
  private void LoadRequirmentsInfo(GlobalPlayer initiator, Project project) {
    int hdiRequired = project.RequiredHDILevel;

    if (hdiRequired == 0 && project.RequiredProjectsList.Count == 0 && project.ForbiddenProjectsList.Count == 0) {
      requirementsRoot.SetActive(false);
    }
    else {
      requirementsRoot.SetActive(true);

      // Once any requirement exists, the HDI label is filled even when the required level is 0.
      SetupSuppliesLabel(hdiLabel, hdiRequired, initiator.Economy.HDI.HdiLevel, false);

      var requiredProjects = project.RequiredProjectsList;
      var forbiddenProject = project.ForbiddenProjectsList;

      int requiredIconToCreate = requiredProjects.Count + forbiddenProject.Count;

      // The pool only grows, by exactly the shortfall.
      if (projectIcons.Count < requiredIconToCreate) {
        AddProjects(requiredIconToCreate - projectIcons.Count);
      }

      int currIndex = 0;
      for (int i = 0; i < requiredProjects.Count; i++) {
        bool projectIsActive = initiator.Programs.IsProjectActive(requiredProjects[i].Pid);

        projectIcons[currIndex].gameObject.SetActive(true);
        projectIcons[currIndex].SetupProject(requiredProjects[i], projectIsActive, false);
        currIndex++;
      }
      for (int i = 0; i < forbiddenProject.Count; i++) {
        bool projectIsNotActive = !initiator.Programs.IsProjectActive(forbiddenProject[i].Pid);

        projectIcons[currIndex].gameObject.SetActive(true);
        projectIcons[currIndex].SetupProject(forbiddenProject[i], projectIsNotActive, true);
        currIndex++;
      }

      for (int i = currIndex; i < projectIcons.Count; i++) {
        projectIcons[i].gameObject.SetActive(false);
      }
    }
  }

  /// <summary>
  /// Each effect is loaded through one of three LoadEffect forms. Effects aimed at another player,
  /// player-relation mappings and "AssimilationCountryToOwn" get otherPlayer. The two
  /// add-province-to-core parameters get province. All others get neither.
  /// </summary>
  private void LoadEffects(List<EffectValue> effectVaules, bool revert, GlobalPlayer otherPlayer, PlayerProvince province, int duration) {
    var otherPlayerValue = otherPlayer;

    if (effectDurationText == null) {
      effectDurationText = LanguageManager.Instance.GetValue(effectDurationKey);
    }
    if (effectVaules.Count == 0) {
      effectsRoot.SetActive(false);
    }
    else {
      effectsRoot.SetActive(true);
      // Grow the pool so there is one icon per effect.
      if (effectIcons.Count < effectVaules.Count) {
        AddEffects(effectVaules.Count - effectIcons.Count);
      }

      for (int i = 0; i < effectIcons.Count; i++) {
        if (i < effectVaules.Count) {
          var currEffect = effectVaules[i];
          effectIcons[i].gameObject.SetActive(true);
          if (currEffect.ToOtherPlayer == true ||
              currEffect.ParameterMapping == ParameterProvider.ParameterMappingType.PLAYER_RELATION ||
              currEffect.ParameterToModify == "AssimilationCountryToOwn") {
            effectIcons[i].LoadEffect(currEffect, revert, otherPlayerValue);
          }
          else if (currEffect.ParameterToModify == "AddProvinceToCore" || currEffect.ParameterToModify == "AddProvinceToCoreBySpy") {
            effectIcons[i].LoadEffect(currEffect, revert, null, province);
          }
          else {
            effectIcons[i].LoadEffect(currEffect, revert);
          }

          // A duration suffix is added only for effects that are not applyOnce and only when
          // duration is positive; it is appended after LoadEffect has set the name.
          if (currEffect.Behaviour != EffectValue.EffBehaviour.applyOnce && duration > 0) {
            effectIcons[i].effectName.text = effectIcons[i].effectName.text + " (" + string.Format(effectDurationText, duration.ToString()) + ")";
          }
        }
        else {
          effectIcons[i].gameObject.SetActive(false);
        }
      }
    }
  }

  /// <summary>
  /// Program and project popups enable or grey out the Yes button from allow, while both refund
  /// popups always enable it.
  /// </summary>
  public void ShowProgramPopup(bool allow, Action YesAction, Action NoAction) {
    YesBntActive(allow);
    ShowProgramWindow(YesAction, NoAction);
  }

  public void ShowProjectPopup(bool allow, Action YesAction, Action NoAction) {
    YesBntActive(allow);
    ShowProgramWindow(YesAction, NoAction);
  }

  public void ShowRefundPopup(Action YesAction, Action NoAction = null) {
    YesBntActive(true);
    ShowProgramWindow(YesAction, NoAction);
  }

  public void ShowRefundProjectPopup(Action YesAction, Action NoAction) {
    YesBntActive(true);
    ShowProgramWindow(YesAction, NoAction);
  }

  /// <summary>
  /// The window is shown before the actions are stored; both actions are overwritten, and a null
  /// one simply does nothing when its button fires.
  /// </summary>
  private void ShowProgramWindow(Action YesAction, Action NoAction) {
    Show();
    acceptAction = YesAction;
    refuseAction = NoAction;
  }

  /// <summary>
  /// Disabling the Button component blocks clicks, and the target graphic is tinted by hand with
  /// buttonActive or buttonInactive.
  /// </summary>
  public void YesBntActive(bool active) {
    if (active) {
      yesButton.enabled = true;
      yesButton.targetGraphic.color = buttonActive;
    }
    else {
      yesButton.enabled = false;
      yesButton.targetGraphic.color = buttonInactive;
    }
  }

  protected override void OnStart() {
    base.OnStart();
  }

  /// <summary>
  /// Show and hide each pair one stacked call on the shared background blend.
  /// </summary>
  protected override void OnBeforeShowWindow() {
    var br = UnityUiRoot.Instance.BackgroundBlend;
    br.ShowStacked();
  }

  protected override void OnBeforeHideWindow() {
    var br = UnityUiRoot.Instance.BackgroundBlend;
    br.CloseStacked();
  }

  /// <summary>
  /// Runs only while a project is loaded. If the project changes from inactive to active while the
  /// dialog is open, it closes; the stored flag is then updated every call.
  /// </summary>
  protected override void OnGuiUpdate() {
    if (CurrProject != null) {
      var newIsactive = CurrProject.IsProjectActive;
      if (!currProjectIsActive && newIsactive) {
        HideWindow();
      }
      currProjectIsActive = newIsactive;
    }
  }

  private void AddEffects(int nr) {
    for (int i = 0; i < nr; i++) {
      AddEffect();
    }
  }

  /// <summary>
  /// After SetParent the scale is reset to one, so the row ignores whatever scale reparenting
  /// produced.
  /// </summary>
  private void AddEffect() {
    UiEffectIcon newIcon = Instantiate(effectIconPrefab);
    newIcon.transform.SetParent(effectsList.transform);
    newIcon.transform.localScale = Vector3.one;
    effectIcons.Add(newIcon);
  }

  private void AddProjects(int nr) {
    for (int i = 0; i < nr; i++) {
      AddProject();
    }
  }

  private void AddProject() {
    UiRequiredProjectView newProject = Instantiate(requiredProjectPrefab);
    newProject.transform.SetParent(projectList.transform);
    newProject.transform.localScale = Vector3.one;
    projectIcons.Add(newProject);
  }

  /// <summary>
  /// Returns white when the current value meets or exceeds the required one and red otherwise; for
  /// example, 5 against 5 gives white and 4 against 5 gives red.
  /// </summary>
  private Color GetLabelColor(int currentValue, int requiredValue) {
    Color val = currentValue >= requiredValue ? Color.white : Color.red;
    return val;
  }

}
