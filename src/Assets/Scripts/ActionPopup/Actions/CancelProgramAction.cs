/*
 * Asks the user to confirm cancelling a running program or project. Execute loads the refund
 * details into the program window and shows the matching refund popup. Confirming dismisses the
 * program from its owner's programs, and declining does nothing.
 */
using UnityEngine;

public class CancelProgramAction : BaseAction
{
    protected ProgramInProcess CurrentRunningProgram { get; set; }

    [SerializeField]
    private string confirmMessageKey = "DO_YOU_WANT_CANCEL";

    public CancelProgramAction(ProgramInProcess program)
    {
        this.CurrentRunningProgram = program;
    }

    public override void Execute()
    {
        if (this.CurrentRunningProgram != null)
        {
            Program activeProgram = this.CurrentRunningProgram.CurrentProgram;
            // A program flagged IsProject is cast to Project, so it must really be a Project
            // instance or the cast throws.
            if (!activeProgram.IsProject)
            {
                UnityUiRoot.Instance.ProgramWindow.LoadProgramRefund(this.CurrentRunningProgram.Owner, this.CurrentRunningProgram.OtherPlayer, activeProgram, this.CurrentRunningProgram.SelectedProvince);
                UnityUiRoot.Instance.ProgramWindow.ShowRefundPopup(this.HandleConfirm, this.HandleDecline);
            }
            else
            {
                Project activeProject = (Project)activeProgram;
                UnityUiRoot.Instance.ProgramWindow.LoadProjectRefund(this.CurrentRunningProgram.Owner, activeProject, true);
                UnityUiRoot.Instance.ProgramWindow.ShowRefundProjectPopup(this.HandleConfirm, this.HandleDecline);
            }
        }
    }

    public void HandleConfirm()
    {
        // Acts on whatever CurrentRunningProgram holds at the moment the popup is confirmed.
        this.CurrentRunningProgram.Owner.Programs.DismistProgram(this.CurrentRunningProgram.CurrentProgram, this.CurrentRunningProgram.OtherPlayer);        
    }

    public void HandleDecline()
    {
    }
}
