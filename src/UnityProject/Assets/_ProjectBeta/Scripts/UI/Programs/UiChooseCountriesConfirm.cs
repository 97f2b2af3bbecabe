/*
 * Runs a map mode in which the player picks one province for a core-related program, then opens
 * that program's window. Either Start method records the initiator and target, saves the current
 * map context and pause state, switches the map to the core-province context, subscribes to the
 * camera's province selection, pauses the timer and turns off the time controls. Each selection
 * goes through the matching draw method, whose return value becomes the selected province, and the
 * confirm button shows only while one is selected. OnBeforeHideWindow runs
 * EndChoosingProvinceMode, which restores the saved context, unsubscribes and resumes time only if
 * it was running before the mode began.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class for choosing countries for selectable programs (omly for some programs like cores).
/// </summary>
public class UiChooseCountriesConfirm : UiBaseWindow
{
  /// <summary>
  /// Chooses which draw method OnProvinceSelected uses and which program window
  /// ConfirmProvinceAction opens.
  /// </summary>
  public enum SelectType
  {
    CreateNewCore,
    RefuseOwnedCore
  }

  [SerializeField]
  private GameObject confirmButton;

  [SerializeField]
  private Text selectedProvinceText;

  [SerializeField]
  [Space]
  private Text descriptionText;

  [SerializeField]
  private string descriptionKeyForAddCore;

  [SerializeField]
  private string descriptionKeyForRefuseCore;

  private GlobalPlayer currentInitiator;
  private GlobalPlayer currentTarget;
  private PlayerProvince selectedProvince;
  /// <summary>
  /// Timer state captured at the start of the mode, so ending the mode unpauses only a game that
  /// was running before.
  /// </summary>
  private bool prevPause;
  /// <summary>
  /// Context restored by EndChoosingProvinceMode; it is POLITIC until a Start method saves the real
  /// one.
  /// </summary>
  private MapContextView.ContexView prevView = MapContextView.ContexView.POLITIC;

  private SelectType currentType;

  private GlobalManager CurrentGlobalManager
  {
    get { return GlobalManager.Instance; }
  }

  private MapContextView ContexView
  {
    get { return this.CurrentGlobalManager.WorldData.MapContextView; }
  }

  private CameraController CameraSelector
  {
    get { return this.CurrentGlobalManager.camSelector; }
  }

  public override void OnSpawn()
  {
    // Registers itself on UnityUiRoot so other code reaches this window through
    // ChooseCountriesConfirm.
    UnityUiRoot.Instance.ChooseCountriesConfirm = this;
  }

  public void StartChoosingProvinceModeToMakeCore(GlobalPlayer initiatorPlayer, GlobalPlayer targetPlayer)
  {
    this.currentInitiator = initiatorPlayer;
    this.currentTarget = targetPlayer;
    currentType = SelectType.CreateNewCore;

    // Saved before switching, so this reads the player's own context and not the core-province
    // one.
    this.prevView = this.ContexView.CurrentContex;
    this.ContexView.SetContext(MapContextView.ContexView.POLITIC);
    this.ContexView.SetContext(MapContextView.ContexView.MAKE_CORE_PROVINCE);
    // Passing null draws the mode with no province picked, matching the cleared label and hidden
    // confirm button below.
    this.ContexView.DrawCoreProvinceMode(this.currentInitiator, this.currentTarget, null);
    // Stays subscribed until EndChoosingProvinceMode removes this handler.
    this.CameraSelector.OnSelectProvince += this.OnProvinceSelected;
    this.ToggleConfirmButton();
    this.Show();

    // Read before Pause so the saved value reflects the state the player left the game in.
    this.prevPause = GlobalManager.Instance.timer.IsPaused;
    GlobalManager.Instance.timer.Pause();

    // Time controls are off so the player cannot resume the game while picking.
    UiTimeControlView.Instance.SetButtonsActive(false);

    this.selectedProvinceText.text = string.Empty;
    this.descriptionText.text = LanguageManager.Instance.GetValue(this.descriptionKeyForAddCore);
  }

  /// <summary>
  /// Mirrors the make-core start; only the type, the draw method and the description key differ.
  /// </summary>
  public void StartChoosingProvinceModeToRefuseOwnedCore(GlobalPlayer initiatorPlayer, GlobalPlayer targetPlayer)
  {
    this.currentInitiator = initiatorPlayer;
    this.currentTarget = targetPlayer;
    currentType = SelectType.RefuseOwnedCore;

    this.prevView = this.ContexView.CurrentContex;
    this.ContexView.SetContext(MapContextView.ContexView.POLITIC);
    this.ContexView.SetContext(MapContextView.ContexView.MAKE_CORE_PROVINCE);
    this.ContexView.DrawCoreRefuseProvinceMode(this.currentInitiator, this.currentTarget, null);
    this.CameraSelector.OnSelectProvince += this.OnProvinceSelected;
    this.ToggleConfirmButton();
    this.Show();

    this.prevPause = GlobalManager.Instance.timer.IsPaused;
    GlobalManager.Instance.timer.Pause();

    UiTimeControlView.Instance.SetButtonsActive(false);

    this.selectedProvinceText.text = string.Empty;
    this.descriptionText.text = LanguageManager.Instance.GetValue(this.descriptionKeyForRefuseCore);
  }

  public void EndChoosingProvinceMode()
  {
    this.currentInitiator = null;
    this.currentTarget = null;
    this.ContexView.SetContext(this.prevView);
    this.selectedProvince = null;
    this.CameraSelector.OnSelectProvince -= this.OnProvinceSelected;
    if (!this.prevPause)
    {
      GlobalManager.Instance.timer.Unpause();
    }

    UiTimeControlView.Instance.SetButtonsActive(true);
  }

  //just for popup setup on confiirm button
  public void ConfirmProvinceAction()
  {
    // Does nothing without a selection; the confirm button is hidden in that case anyway.
    if (this.selectedProvince != null)
    {
      GlobalManager.Instance.timer.Unpause();
      UnityUiRoot.Instance.WindowsManager.BlockWindowsQueqing = false;

      // CreateNewCore opens the spy operation window; RefuseOwnedCore opens the plain program
      // window.
      if (currentType == SelectType.CreateNewCore)
        CurrentGlobalManager.programs.ShowSpyOperationWindow(
          this.currentInitiator,
          this.currentTarget,
          Program.ProgramType.spyMakeCoreProvince);
      else
        CurrentGlobalManager.programs.ShowProgramWindow(this.currentInitiator, this.currentTarget, Program.ProgramType.refuseOwnedCoreProvince, false);

      // Hiding runs OnBeforeHideWindow, which ends the mode and restores context and controls.
      this.HideWindow();
    }
  }

  /// <summary>
  /// Clicking a province other than the selected one passes it to the draw method, and clicking the
  /// selected one again passes null, so a second click on A after A deselects it. The field takes
  /// whatever the draw method returns. A null map province skips the redraw, but the label is still
  /// refreshed.
  /// </summary>
  public void OnProvinceSelected(ProvinceOnMap selectedMapProvince, bool useContext)
  {
    if (selectedMapProvince != null)
    {
      if (this.currentType == SelectType.CreateNewCore)
      {
        if (selectedMapProvince.PlayerProv != this.selectedProvince)
          this.selectedProvince = this.ContexView.DrawCoreProvinceMode(
            this.currentInitiator,
            this.currentTarget,
            selectedMapProvince.PlayerProv);
        else
          this.selectedProvince = this.ContexView.DrawCoreProvinceMode(
          this.currentInitiator,
          this.currentTarget,
          null);
      }
      else
      {
        if (selectedMapProvince.PlayerProv != this.selectedProvince)
          this.selectedProvince = this.ContexView.DrawCoreRefuseProvinceMode(
            this.currentInitiator,
            this.currentTarget,
            selectedMapProvince.PlayerProv);
        else
          this.selectedProvince = this.ContexView.DrawCoreRefuseProvinceMode(
          this.currentInitiator,
          this.currentTarget,
          null);
      }

      this.ToggleConfirmButton();
    }

    if (this.selectedProvince == null)
    {
      this.selectedProvinceText.text = string.Empty;
    }
    else
    {
      this.selectedProvinceText.text = this.selectedProvince.Prov.interialName;
    }
  }

  protected override void OnBeforeHideWindow()
  {
    this.EndChoosingProvinceMode();
  }

  private void ToggleConfirmButton()
  {
    // The button is shown exactly when a province is selected.
    this.confirmButton.SetActive(this.selectedProvince != null);
  }
}
