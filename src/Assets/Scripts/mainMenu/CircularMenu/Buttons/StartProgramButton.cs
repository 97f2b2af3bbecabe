/*
 * Offers starting one program type against the selected player. CurrProgram looks that program up
 * once and caches it. UpdateButtonState decides visibility, enabled state and the labels.
 * Block-only programs appear only between members of the same block. ButtonAction opens the
 * program window only while the button is enabled.
 */
using UnityEngine;

public class StartProgramButton : CircleMenuButton
{
    [SerializeField]
    private UILabel dateLabel;

    [SerializeField]
    private Program.ProgramType programToStart;

    [SerializeField]
    private Program.ProgramType blockProgramBy;

    [SerializeField]
    private UILabel probabilityLabel;

    private Program currProgram;

    public Program CurrProgram
    {
        get
        {
            if (currProgram == null)
            {
                // Cached after the first lookup, so a program set up later for the same type is
                // not picked up.
                currProgram = GlobalManager.Instance.programs.GetProgram(programToStart);
            }

            return currProgram;
        }
    }

    protected override void SetupIcon(UITexture iconSlot)
    {
        iconSlot.mainTexture = CurrProgram.Icon;
    }

    public override void ButtonAction()
    {
        base.ButtonAction();
        if (IsForceDisabled)
        {
            return;
        }

        if (IsPlayerSelected && IsEnabled)
        {
            CurrentGlobalManager.programs.ShowProgramWindow(Player, SelectedPlayer, programToStart, false);
            CurrentMenu.HideMenu();
        }
    }

    protected override void UpdateButtonState(UIButton button)
    {
        bool show = true;
        // For block-only programs, a pair outside a shared block hides and disables the button and
        // returns early, leaving the labels as they were.
        if (CurrProgram.ShowOnlyForBlockMembers)
        {
            Block block = Player.MemberOfBlock;
            bool sameBlock = block != null && SelectedPlayer != null && SelectedPlayer.MemberOfBlock == block;
            ShowInMenu = sameBlock;
            IsEnabled = sameBlock;
            if (!sameBlock)
            {
                return;
            }
        }

        IsEnabled = Player.Programs.CanImplementProgram(SelectedPlayer, CurrProgram);
        ShowInMenu = show;

        if (IsEnabled)
        {
            dateLabel.gameObject.SetActive(false);
        }
        else
        {
            dateLabel.gameObject.SetActive(true);
            // A disabled button shows when a blocking program ends, or an empty label if none is
            // running.
            dateLabel.text = GetProgramEndDate();
        }

        if (probabilityLabel != null)
        {
            Program theProgram = CurrentGlobalManager.programs.GetProgram((int)programToStart);
            // The chance is shown only for programs that can fail.
            bool showProbabilityTag = theProgram.ChanceToFail > 0;
            probabilityLabel.gameObject.SetActive(showProbabilityTag);
            if (showProbabilityTag)
            {
                probabilityLabel.text = string.Format("{0}%", theProgram.GetProbability().ToString());
            }
        }
    }

    protected override void UpdateButtonTooltip(TooltipsDescription tooltip)
    {
        Program theProgram = CurrentGlobalManager.programs.GetProgram((int)programToStart);
        tooltip.SetText(string.Empty);
        if (ShowInMenu && !IsEnabled)
        {
            if (Player.ActionPoints.ParameterValue < theProgram.GetOperationCostAp(Player, SelectedPlayer))
            {
                // Unlike the other buttons, the current AP is shown unclamped.
                tooltip.AddText($"AP {Player.ActionPoints.ParameterValue.ToString()} / {theProgram.GetOperationCostAp(Player, SelectedPlayer).ToString()}", true);
            }
        }
    }

    private string GetProgramEndDate()
    {
        // Checks a running program of this same type first, then one of the blockProgramBy type
        // between the same two players.
        ProgramInProcess runningProgram = Player.Programs.GetRunningProgram(programToStart, SelectedPlayer);
        if (runningProgram != null)
        {
            return runningProgram.GetEndDate();
        }

        runningProgram = CurrentGlobalManager.programs.GetRunningProgram(Player, SelectedPlayer, (int)blockProgramBy);
        if (runningProgram != null)
        {
            return runningProgram.GetEndDate();
        }

        return string.Empty;
    }
}
