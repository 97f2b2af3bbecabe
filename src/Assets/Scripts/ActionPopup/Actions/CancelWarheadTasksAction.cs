/*
 * Offers to cancel a warhead building task. Execute shows a yes/no popup with the manager's cancel
 * text, but only when the task, the manager and the UI root are all set. A yes answer only sets
 * the task's CancelNow flag.
 */
using UnityEngine;

public class CancelWarheadTasksAction : BaseAction
{

    public CancelWarheadTasksAction(PlayerNuclearPotential.WarheadBuildingTask currentTask, NuclearWarheadsManager warheadsManager, UnityUiRoot uiRoot)
    {
        this.CurrentTask = currentTask;
        this.WarheadsManager = warheadsManager;
        this.UiRoot = uiRoot;
    }

    #region Properties

    public PlayerNuclearPotential.WarheadBuildingTask CurrentTask { get; private set; }
    public NuclearWarheadsManager WarheadsManager { get; private set; }
    public UnityUiRoot UiRoot { get; private set; }

    #endregion

    public override void Execute()
    {
        if (this.CurrentTask != null && this.UiRoot != null && this.WarheadsManager != null )
        {          
            // No handler is passed for the no answer, so declining changes nothing.
            UiRoot.PopupWindow.ShowYesNoPopup(this.HandleConfirm, null, WarheadsManager.DoYouWantToCancelText, null, UiPopupSetupManager.PopupType.empty);
        }
        base.Execute();
    }
    private void HandleConfirm()
    {
        if (this.CurrentTask != null)
        {
            this.CurrentTask.CancelNow = true;
        }
    }

}
