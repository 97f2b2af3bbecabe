/*
 * Drives one circular-menu button that launches a single spy operation, chosen by programToStart,
 * against the selected player. UpdateButtonState runs a chain of checks that each hide and disable
 * the button and return. If all pass, it asks the player's programs whether the operation can run
 * and fills either a success-chance label or an end-date label. ButtonAction relies on those
 * flags: it acts only when a target is selected and the button is enabled, then closes the menu.
 */
using UnityEngine;

public class StartSpyProgramButton : CircleMenuButton {

	[SerializeField]
	private Program.ProgramType programToStart;

	[SerializeField]
	private UILabel buttonLabel;

	[SerializeField]
	private UILabel dateLabel;

	/// <summary>
	/// Shifts the enum value by 1500, so an enum value of 3 gives 1503.
	/// </summary>
	public int ProgramToStartId {
		get {
			return 1500 + (int)this.programToStart;
		}
    }

    /// <summary>
    /// Cached on the first read of CurrSpy; while the lookup returns null, every read retries it.
    /// </summary>
    private SpyOperation currSpy;
    public SpyOperation CurrSpy {
        get {
            if(currSpy == null) {
                currSpy = GlobalManager.Instance.programs.GetSpyOperation(programToStart);
            }
            return currSpy;
        }
    }

    protected override void SetupIcon(UITexture iconSlot) {
        iconSlot.mainTexture = CurrSpy.Icon;
    }

    public override void ButtonAction() {
        base.ButtonAction();

        if(IsForceDisabled) return;

        if (this.IsPlayerSelected && this.IsEnabled) {
            // The make-core operation needs a province picked first, so it hands off to the
            // country chooser instead of opening the operation window.
            if (this.programToStart == Program.ProgramType.spyMakeCoreProvince) {
                UnityUiRoot.Instance.ChooseCountriesConfirm.StartChoosingProvinceModeToMakeCore(Player, SelectedPlayer);
            }
            else {
                // For riot support, the window target is the block member that has a riot, and it
                // may be null when none does.
                GlobalPlayer riot = GetPlayerWithRiot(SelectedPlayer);
                CurrentGlobalManager.programs.ShowSpyOperationWindow(this.Player, riot, this.programToStart);
            }
            
            CurrentMenu.HideMenu();
        }

    }

    /// <summary>
    /// Returns the selected player unchanged for every operation except riot support. For that one
    /// it scans the selected player's block members in order and returns the first whose RiotPlayer
    /// is set, or null.
    /// </summary>
    private GlobalPlayer GetPlayerWithRiot(GlobalPlayer selectedPlayer) {
        if(this.programToStart != Program.ProgramType.spySupportRiot) {
            return selectedPlayer;
        }

        foreach (var item in selectedPlayer.PlayersInBlock) {
            if (item.RiotPlayer != null) {
                return item;
            }
        }

        return null;
    }

    protected override void UpdateButtonTooltip(TooltipsDescription tooltip) {
        SpyOperation so = this.CurrentGlobalManager.programs.GetSpyOperation((int)this.programToStart);
        tooltip.SetText(string.Empty);
        // The AP text is added only for a visible, disabled button whose player has fewer action
        // points than the cost; for example, 3 AP against a cost of 5 gives "AP 3 / 5".
        if (this.ShowInMenu && !this.IsEnabled && this.Player.ActionPoints.ParameterValue < (float)so.GetOperationCostAp(this.Player, this.SelectedPlayer))
        {
            tooltip.AddText(string.Format("AP {0} / {1}", this.Player.ActionPoints.ParameterValue.ToString(), so.GetOperationCostAp(this.Player, this.SelectedPlayer).ToString()), true);
        }
    }

    protected override void UpdateButtonState(UIButton button)
	{
        if (CurrSpy == null || SelectedPlayer == null)
        {
            ShowInMenu = false;
            IsEnabled = false;
            return;
        }

        Block selBlock = SelectedPlayer.MemberOfBlock;
        // Shared membership counts only when both sides are in the same non-null block; inside a
        // block, every operation but influence politics is hidden.
        bool sameBlock = selBlock != null && selBlock == Player.MemberOfBlock;
        if (sameBlock && CurrSpy.Type != Program.ProgramType.spyInfluencePolitic) {
            ShowInMenu = false;
            IsEnabled = false;
            return;
        }

        if (this.CurrSpy.Type == Program.ProgramType.spyStockExchangeIncome) {
            if (this.SelectedPlayer == null || !this.SelectedPlayer.Economy.StockExchange.IsStockExchangeOpen) {
                this.ShowInMenu = false;
                this.IsEnabled = false;
                return;
            }
        }

        if(CurrSpy.Type == Program.ProgramType.spyNuclearPotential) {
            if(SelectedPlayer == null ||  !SelectedPlayer.NuclearPotential.IsNuclearPotentialActive || SelectedPlayer.NuclearPotential.WarheadsNumber == 0) {
                ShowInMenu = false;
                IsEnabled = false;
                return;
            }
        }

        if (CurrSpy.ShowOnlyForBlockMembers) {
            if (SelectedPlayer == null || SelectedPlayer.MemberOfBlock == null)
            {
                ShowInMenu = false;
                IsEnabled = false;
                return;
            }
        }

        if(CurrSpy.Type == Program.ProgramType.spySupportRiot) {
            // The helper only decides visibility here: when it hides the button the method stops,
            // and otherwise both flags are recomputed below.
            SetVisibilityForSupportRiot(out bool showOrButton, out bool enabled);
            ShowInMenu = showOrButton;
            IsEnabled = enabled;

            if(ShowInMenu == false) {
                return;
            }
        }

        bool show = true;
        if (CurrSpy.Type == Program.ProgramType.spyBlockRelation) {
            Block block = SelectedPlayer.MemberOfBlock;
            // Block relation is shown only when the selected player leads its block; IsEnabled is
            // still computed and the labels updated even when it is hidden.
            show = block != null && block.Leader == SelectedPlayer;
        }
        else if(CurrSpy.Type == Program.ProgramType.spyNuclearPotential && SelectedPlayer != null) {
            show = SelectedPlayer.NuclearPotential.IsNuclearPotentialActive;
        }

        this.IsEnabled = Player.Programs.CanImplementSpyOperation(SelectedPlayer, CurrSpy);
        ShowInMenu = show;

        if (this.IsEnabled)
        {
            // An enabled button shows the success chance, for example "40%"; a disabled one shows
            // when the same operation already running against this target ends, or nothing.
            this.buttonLabel.text = this.CurrentGlobalManager.programs.GetSpyOperationChance((int)this.programToStart, this.Player).ToString() + "%";
            this.buttonLabel.gameObject.SetActive(true);
            this.dateLabel.gameObject.SetActive(false);
        }
        else
		{
            this.dateLabel.text = GetProgramEndDate();
            this.dateLabel.gameObject.SetActive(true);
            this.buttonLabel.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Both outputs start false and stay false unless every step passes: the selected player is
    /// outside any block or leads it, a block member has a riot player, that riot has a running
    /// war, and the first such war has a theatre participator for the riot. The button is then
    /// shown and enabled only when that riot is not human-controlled.
    /// </summary>
    private void SetVisibilityForSupportRiot(out bool showInMenu, out bool isEnabled) {
        showInMenu = false;
        isEnabled = false;
        if(SelectedPlayer == null) {
            return;
        }

        // Only for players outside a block or for the block leader
        bool isBlockLeader = SelectedPlayer.MemberOfBlock == null || SelectedPlayer.MemberOfBlock.Leader == SelectedPlayer;
        if (!isBlockLeader) {
            return;
        }
        GlobalPlayer riot = null;
        foreach (var member in SelectedPlayer.PlayersInBlock) {
            if(member.RiotPlayer != null) {
                riot = member.RiotPlayer;
                break;
            }
        }
        if(riot == null) {
            return;
        }
        if(riot.RunningWars.Count > 0) {
            War war =  riot.RunningWars[0];
            TheatreOfWar theather = war.Theatre;
            if(theather != null) {
                TheatreParticipator participator = theather.GetParticipator(riot);
                if(participator != null) {
                    showInMenu = !participator.IsRiotControlledByHuman;
                    isEnabled = !participator.IsRiotControlledByHuman;
                }
            }
        }
    }

    private string GetProgramEndDate() {
        ProgramInProcess program = Player.Programs.GetRunningProgram(this.programToStart, SelectedPlayer);
        if (program != null)
        {
            return program.GetEndDate();
        }

        return string.Empty;
    }

}
