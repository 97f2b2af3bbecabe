/*
 * A circle-menu button that starts one spy operation against the selected country.
 * UpdateButtonState runs a chain of early exits that hide and disable the button for targets the
 * operation does not fit. It then handles riot support on its own, because that operation's target
 * is a block member with an active riot and depends on that riot's war. For every other operation
 * it checks whether the player can implement it and shows the success chance. When the button is
 * disabled, it also shows the end date of a running operation. ButtonAction opens province
 * selection for core making and the spy operation window otherwise, and UpdateButtonTooltip
 * reports missing action points.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UiCircleStartSpyOperation : UiCircleMenuButton {
    #region inspector properties
    [SerializeField]
    private Program.ProgramType programToStart;
    [SerializeField]
    private Text buttonLabel;
    [SerializeField]
    private Text dateLabel;
    [SerializeField]
    private Sprite noAPIcon;
    #endregion

    #region public properties

    /// <summary>
    /// The program type offset by 1500, e.g. a type value of 7 gives 1507.
    /// </summary>
    public int ProgramToStartId {
        get {
            return 1500 + (int)programToStart;
        }
    }

    /// <summary>
    /// Resolved from programToStart on first use and cached; a null result is looked up again on
    /// the next access.
    /// </summary>
    public SpyOperation CurrSpy {
        get {
            if(currSpy == null) {
                currSpy = GlobalManager.Instance.programs.GetSpyOperation(programToStart);
            }
            return currSpy;
        }
    }
    #endregion
    [SerializeField]
    private string noAPKey = "NO_ACTION_POINTS";
    private SpyOperation currSpy;
    /// <summary>
    /// Target that replaces the selected player when checking implementability and reading the end
    /// date; SetVisibilityForSupportRiot sets it to the riot's liberator, and the general path
    /// clears it at the start of each update.
    /// </summary>
    GlobalPlayer overridedSelectedPLayer;

    #region protected methods

    protected override void Awake() {
        base.Awake();
        icon.sprite = CurrSpy.IconSprite;
    }

    #endregion

    #region public methods

    public override void ButtonAction() {
        base.ButtonAction();
        if(IsForceDisabled) {
            return;
        }
        if(IsPlayerSelected && IsEnabled) {
            // Core making needs provinces chosen on the map, so it enters selection mode instead
            // of opening the operation window.
            if(programToStart == Program.ProgramType.spyMakeCoreProvince) {
                UnityUiRoot.Instance.ChooseCountriesConfirm.StartChoosingProvinceModeToMakeCore(Player, SelectedPlayer);
            } else {
                // For riot support the window targets the block member that has the riot, not the
                // selected country; other operations get the selected player back unchanged.
                GlobalPlayer defType = GetPlayerWithRiot(SelectedPlayer);
                CurrentGlobalManager.programs.ShowSpyOperationWindow(Player, defType, programToStart);
            }
            CurrentMenu.HideMenu();
        }
    }

    #endregion

    #region private methods

    protected override void UpdateButtonState() {
        if((CurrSpy == null) || (SelectedPlayer == null)) {
            ShowInMenu = false;
            IsEnabled = false;
            return;
        }

        Block block = SelectedPlayer.MemberOfBlock;
        bool isBlockOwned = (block != null && block == Player.MemberOfBlock);
        // Army morale operations target only a country outside any block or the leader of its
        // block.
        if(CurrSpy.Type == Program.ProgramType.spyLoseArmyMorale) {
            if(block != null && block.Leader != SelectedPlayer) {
                ShowInMenu = false;
                IsEnabled = false;
                return;
            }
        }
        // A country in the player's own block can only be the target of political influence; every
        // other operation is hidden for it.
        if(isBlockOwned && CurrSpy.Type != Program.ProgramType.spyInfluencePolitic) {
            ShowInMenu = false;
            IsEnabled = false;
            return;
        }
        
        // The stock exchange operation needs an open stock exchange in the target country.
        if(CurrSpy.Type == Program.ProgramType.spyStockExchangeSpecialForHumanPlayer) {
            if(SelectedPlayer == null || SelectedPlayer.Economy.StockExchange.IsStockExchangeOpen == false) {
                ShowInMenu = false;
                IsEnabled = false;
                return;
            }
        }

        // The nuclear operation needs active nuclear potential and at least one warhead.
        if (CurrSpy.Type == Program.ProgramType.spyNuclearPotential)
        {
            if (SelectedPlayer == null || SelectedPlayer.NuclearPotential.IsNuclearPotentialActive == false ||
                SelectedPlayer.NuclearPotential.WarheadsNumber == 0)
            {
                ShowInMenu = false;
                IsEnabled = false;
                return;
            }
        }

        // Block-only operations need the selected country to be in some block, not necessarily the
        // player's.
        if(CurrSpy.ShowOnlyForBlockMembers) {
            if(SelectedPlayer == null || SelectedPlayer.MemberOfBlock == null) {
                ShowInMenu = false;
                IsEnabled = false;
                return;
            }
        }

        // Riot support takes its visibility and enablement from the riot's war and is disabled
        // when resources fall short against the riot player. It returns here without running the
        // general checks below.
        if(CurrSpy.Type == Program.ProgramType.spySupportRiot) {
            bool showInMenu;
            bool isEnabled;
            GlobalPlayer riotPlayer = GetPlayerWithRiot(SelectedPlayer);
            ProgramInProcess rProgram = SetVisibilityForSupportRiot(out showInMenu, out isEnabled);
            SpyOperation support = CurrentGlobalManager.programs.GetSpyOperation(programToStart);
            ShowInMenu = showInMenu;
            IsEnabled = isEnabled;
            if(riotPlayer != null && !support.HaveResources(Player, riotPlayer)) {
                IsEnabled = false;
            }
            
            if(ShowInMenu) {
                // A disabled button with a running operation shows when it will be done; otherwise
                // the label shows the success chance, e.g. "40%".
                if(rProgram != null && IsEnabled == false ) {
                    dateLabel.text = rProgram.GetStringWhenDone();
                    SetObjectActive(dateLabel.gameObject, true);
                    SetObjectActive(buttonLabel.gameObject, false);
                } else {
                    buttonLabel.text = string.Format("{0}%", CurrentGlobalManager.programs.GetSpyOperationChance((int)programToStart, Player).ToString());
                    SetObjectActive(buttonLabel.gameObject, true);
                    SetObjectActive(dateLabel.gameObject, false);
                }
            }
            return;
        }
        overridedSelectedPLayer = null;
        bool aviable = true;
        // Block relation operations are shown only when the selected country leads its block.
        if(CurrSpy.Type == Program.ProgramType.spyBlockRelation) {
            Block selectedBlock = SelectedPlayer.MemberOfBlock;
            aviable = (selectedBlock != null && selectedBlock.Leader == SelectedPlayer);
        }

        if(CurrSpy.Type == Program.ProgramType.spyNuclearPotential && SelectedPlayer != null) {
            aviable = SelectedPlayer.NuclearPotential.IsNuclearPotentialActive;
        }

        // When no suitable adjacent province exists, SetVisibilityForMakeCore has already hidden
        // the button, and the rest of the update is skipped.
        if(CurrSpy.Type == Program.ProgramType.spyMakeCoreProvince) {
            if(!SetVisibilityForMakeCore()) {
                return;
            }
        }
        GlobalPlayer defPlayer = SelectedPlayer;
        if(overridedSelectedPLayer != null) {
            defPlayer = overridedSelectedPLayer;
        }
        IsEnabled = Player.Programs.CanImplementSpyOperation(defPlayer, CurrSpy);
        ShowInMenu = aviable;
        // Core making is enabled whenever no such operation is running against the selected
        // country and the player has the resources, even if CanImplementSpyOperation refused it.
        if(programToStart == Program.ProgramType.spyMakeCoreProvince) {
            if(!Player.Programs.IsProgramRunning(SelectedPlayer, CurrSpy.Type)) {
                if(Player.Programs.HaveResources(CurrSpy, CurrentPlayer)) {
                    IsEnabled = true;
                }
            }
        }

        buttonLabel.text = string.Format("{0}%", CurrentGlobalManager.programs.GetSpyOperationChance((int)programToStart, Player).ToString());
        if(IsEnabled) {
            dateLabel.gameObject.SetActive(false);
        } else {
            dateLabel.text = GetProgramEndDate(defPlayer);
            dateLabel.gameObject.SetActive(true);
        }

    }

    protected override void UpdateButtonTooltip() {
        SpyOperation spy = CurrentGlobalManager.programs.GetSpyOperation((int)programToStart);
        LanguageManager langManager = LanguageManager.Instance;
        if(ShowInMenu && !IsEnabled) {
            GlobalPlayer target = SelectedPlayer;
            // For riot support, the action point cost is computed against the block member with
            // the riot, as in ButtonAction.
            if (CurrSpy.Type == Program.ProgramType.spySupportRiot) {
                target = GetPlayerWithRiot(SelectedPlayer);
            }
            //AP enabled check
            if(Player.ActionPoints.ParameterValue < spy.GetOperationCostAp(Player, target)) {
                CurrTooltip.AddLine(string.Format("{0} {1} / {2}", langManager.GetValue(noAPKey),
                    Player.ActionPoints.ParameterValue.ToString(), spy.GetOperationCostAp(Player, target).ToString()), noAPIcon, true); 
            }
        }
    }

    /// <summary>
    /// Counts the manager player's provinces adjacent to the selected country that are not among
    /// that player's cores; e.g. two adjacent provinces, one already a core, leave one, so the
    /// button is shown and true is returned.
    /// </summary>
    private bool SetVisibilityForMakeCore() {
        if(SelectedPlayer == null) {
            ShowInMenu = false;
            return false;
        }
        GlobalPlayer player = GlobalManager.Instance.Player;
        var adjP = player.GetProvincesAdjacentTo(SelectedPlayer);
        if(adjP.Count > 0) {
            int availableProv = 0;
            for(int i = 0; i < adjP.Count; i++) {
                PlayerProvince prov = adjP[i];
                if(prov != null) {
                    if(!player.Country.ProvinceInCountryCore(prov.Prov.id)) {
                        availableProv++;
                    }
                }
            }
            if(availableProv > 0) {
                ShowInMenu = true;
                return true;
            }
        }
        ShowInMenu = false;
        return false;
    }

    /// <summary>
    /// The selected country must be outside any block or lead its block. The first member of its
    /// block with a riot player then supplies the riot and any support operation already running
    /// against that member. The button is shown only when the riot is at war, the war has a theatre
    /// with a participant for it, and that participant is not human-controlled. It is enabled only
    /// when no support is already running, and the riot's liberator becomes the override target.
    /// Returns the running operation, or null.
    /// </summary>
    private ProgramInProcess SetVisibilityForSupportRiot(out bool showInMenu, out bool isEnabled) {
        showInMenu = false;
        isEnabled = false;
        ProgramInProcess runningProgram = null;
        overridedSelectedPLayer = null;

        if(SelectedPlayer == null) {
            return null;
        }
        bool pSelectedIsDefender = SelectedPlayer.MemberOfBlock == null || SelectedPlayer.MemberOfBlock.Leader == SelectedPlayer;
        if(!pSelectedIsDefender) {
            return runningProgram;
        }

        GlobalPlayer riot = null;
        PlayerPrograms programs = Player.Programs;
        for(int i = 0; i < SelectedPlayer.PlayersInBlock.Count; i++) {
            GlobalPlayer target = SelectedPlayer.PlayersInBlock[i];
            if(target.RiotPlayer != null) {
                riot = target.RiotPlayer;
                runningProgram = programs.GetRunningProgram(Program.ProgramType.spySupportRiot, target);
                break;
            }
        }
        if(riot == null) {
            return runningProgram;
        }
        // Only the riot's first running war is inspected.
        if(riot.RunningWars.Count > 0) {
            War war = riot.RunningWars[0];
            TheatreOfWar theatre = war.Theatre;
            if(theatre != null) {
                TheatreParticipator part = theatre.GetParticipator(riot);
                if(part != null) {
                    showInMenu = !part.IsRiotControlledByHuman;
                    isEnabled = !part.IsRiotControlledByHuman && runningProgram == null;
                    overridedSelectedPLayer = riot.PlayerLiberator;
                }
            }
        }
        return runningProgram;
    }

    /// <summary>
    /// Returns an empty string when no operation of this type is running against the given player.
    /// </summary>
    private string GetProgramEndDate(GlobalPlayer currPlayer) {
        ProgramInProcess runningProgram = Player.Programs.GetRunningProgram(programToStart, currPlayer);
        if(runningProgram != null) {
            return runningProgram.GetEndDate();
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the first block member with a riot player, or null when none has one; operations
    /// other than riot support get the input back.
    /// </summary>
    private GlobalPlayer GetPlayerWithRiot(GlobalPlayer selectedPlayer) {
        if(programToStart != Program.ProgramType.spySupportRiot) {
            return selectedPlayer;
        }

        foreach(GlobalPlayer player in selectedPlayer.PlayersInBlock) {
            if(player.RiotPlayer != null) {
                return player;
            }
        }
        return null;
    }
    #endregion
}
