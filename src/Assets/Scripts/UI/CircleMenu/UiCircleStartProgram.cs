/*
 * A circle-menu button that starts a diplomatic program against the selected country. The program
 * is resolved from its type on first use and cached, and Awake takes its icon from it.
 * UpdateButtonState sets visibility and enablement from block membership and from whether the
 * player can implement the program. For the core-refusal program it also requires a core province
 * inside the selected country. When disabled, the button shows the end date of a running or
 * blocking program, and it shows the failure chance when there is one. Clicking opens either
 * province selection or the program window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCircleStartProgram : UiCircleMenuButton {
    #region inspector properties
    [SerializeField]
    private Program.ProgramType programToStart;
    [SerializeField]
    private Program.ProgramType blockProgramBy;
    [SerializeField]
    private Text dateLabel;
    [SerializeField]
    private Text probabilityLabel;
    [SerializeField]
    private Sprite noAPIcon;
    #endregion

    [SerializeField]
    private string noAPKey = "NO_ACTION_POINTS";
    private Program currProgram;

    #region public properties

    /// <summary>
    /// Cached after the first non-null lookup; a null result is looked up again on the next access,
    /// and while it stays null the button is hidden.
    /// </summary>
    public Program CurrProgram {
        get {
            if(currProgram == null) {
                currProgram = GlobalManager.Instance.programs.GetProgram(programToStart);
            }
            return currProgram;
        }
    }
    #endregion

    #region protected methods

    protected override void Awake() {
        base.Awake();
        if(CurrProgram != null) {
            icon.sprite = CurrProgram.IconSprite;
        }
    }

    #endregion

    #region public methods

    public override void ButtonAction() {
        base.ButtonAction();
        if(IsForceDisabled) {
            return;
        }
        if(IsPlayerSelected && IsEnabled) {
            // Core refusal needs provinces picked on the map, so it enters a selection mode
            // instead of opening the program window.
            if(programToStart == Program.ProgramType.refuseOwnedCoreProvince) {
                UnityUiRoot.Instance.ChooseCountriesConfirm.StartChoosingProvinceModeToRefuseOwnedCore(Player, SelectedPlayer);
            } else {
                CurrentGlobalManager.programs.ShowProgramWindow(Player, SelectedPlayer, programToStart, false);
            }
            CurrentMenu.HideMenu();
        }
    }

    #endregion

    #region private methods

    protected override void UpdateButtonState() {
        if(CurrProgram == null) {
            ShowInMenu = false;
            return;
        }

        bool aviable = true;
        // Block-only programs need both players in the same non-null block; otherwise the button
        // is hidden and disabled and the rest of the update is skipped.
        if(CurrProgram.ShowOnlyForBlockMembers) {
            Block currBlock = Player.MemberOfBlock;
            bool value = (currBlock != null && SelectedPlayer != null && SelectedPlayer.MemberOfBlock == currBlock);
            ShowInMenu = value;
            IsEnabled = value;
            if(value == false) {
                return;
            }
        }

        IsEnabled = Player.Programs.CanImplementProgram(SelectedPlayer, CurrProgram);
        ShowInMenu = aviable;

        if(programToStart == Program.ProgramType.refuseOwnedCoreProvince) {
            // With no core provinces there is nothing to refuse, so the button is hidden;
            // otherwise it shows only if some core lies in the selected country.
            if(Player.Country.coreProvinces.Count == 0) {
                ShowInMenu = false;
            } else {
                ShowInMenu = Player.Country.HaveCoreProvinceInOtherCountry(SelectedPlayer);
            }
        }


        if(IsEnabled){
            dateLabel.gameObject.SetActive(false);
        } else {
            dateLabel.gameObject.SetActive(true);
            dateLabel.text = GetProgramEndDate();
        }

        if(probabilityLabel != null) {
            Program program = CurrentGlobalManager.programs.GetProgram((int)programToStart);
            // Programs with no chance to fail hide the percentage label; e.g. a probability of 75
            // is shown as "75%".
            bool haveProb = program.ChanceToFail > 0;
            probabilityLabel.gameObject.SetActive(haveProb);
            if(haveProb) {
                probabilityLabel.text = string.Format("{0}%", program.GetProbability().ToString());
            }
        }
    }

    protected override void UpdateButtonTooltip() {
        Program program = CurrentGlobalManager.programs.GetProgram((int)programToStart);
        LanguageManager langManager = LanguageManager.Instance;
        // Only a shortage of action points adds a line, written as the localized text followed by
        // current and required points, e.g. "3 / 5"; other reasons for being disabled add nothing.
        if(ShowInMenu && !IsEnabled) {
            //AP enabled check
            if(Player.ActionPoints.ParameterValue < program.GetOperationCostAp(Player, SelectedPlayer)) {
                CurrTooltip.AddLine(string.Format("{0} {1} / {2}", langManager.GetValue(noAPKey),
                    Player.ActionPoints.ParameterValue.ToString(), program.GetOperationCostAp(Player, SelectedPlayer).ToString()), noAPIcon, true);
            }
        }
    }

    private string GetProgramEndDate() {
        // Checks the player's own running instance first, then the blocking program type; returns
        // an empty string when neither runs, which leaves the label blank.
        ProgramInProcess runningProgram = Player.Programs.GetRunningProgram(programToStart, SelectedPlayer);
        if(runningProgram != null) {
            return runningProgram.GetEndDate();
        } else {
            runningProgram = CurrentGlobalManager.programs.GetRunningProgram(Player, SelectedPlayer, (int)blockProgramBy);
            if(runningProgram != null) {
                return runningProgram.GetEndDate();
            }
        }
        return string.Empty;
    }
    #endregion
}
