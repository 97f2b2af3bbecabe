/*
 * One implementation slot in the slots panel. LoadProject shows a running program's icon, name and
 * progress, or switches to the empty-slot state when given null. RefreshView empties the slot once
 * its program is active, flagged for removal, or gone. The close button opens a refund popup, and
 * on confirmation the program is dismissed and the slot emptied.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProjectSlotView : UiBasicView
{
    #region Properties and variables with reference objects in scene.
    [Header("Slot settings")]
    [SerializeField]
    private GameObject slotNotInUseObject;

    [Header("Project settings")]
    [SerializeField]
    private Text projectNameLabel;
    [SerializeField]
    private Slider implementationProgressSlider;
    [SerializeField]
    private Image projectIconImage;
    [SerializeField]
    private GameObject slotInUseObject;
    #endregion

    public ProgramInProcess CurrentProgramProcess { get; private set; }
    private Project CurrentProject { get; set; }

    public void LoadProject(ProgramInProcess programProcess)
    {
        if(programProcess == null)
        {
            CurrentProject = null;
            CurrentProgramProcess = null;
            slotInUseObject.SetActive(false);
            slotNotInUseObject.SetActive(true);
            return;
        }
        // The Project cast is redone only when the program id differs from the cached project.
        // Non-project programs leave CurrentProject null, so their name comes from the
        // localization key.
        if(CurrentProject == null || CurrentProject.ProgramId != programProcess.CurrentProgram.ProgramId)
        {
            if (programProcess.CurrentProgram.IsProject)
            {
                CurrentProject = (Project) programProcess.CurrentProgram;
            }
            else
            {
                CurrentProject = null;
            }
        }
        slotInUseObject.SetActive(true);
        slotNotInUseObject.SetActive(false);
        CurrentProgramProcess = programProcess;
        projectIconImage.sprite = CurrentProgramProcess.CurrentProgram.IconSprite;
        if (CurrentProject != null)
        {
            projectNameLabel.text = CurrentProject.DisplayName;
        }
        else
        {
            projectNameLabel.text = LanguageManager.Instance.GetValue(CurrentProgramProcess.CurrentProgram.NameKey);
        }
        // RefreshView may immediately empty the slot again if the program is already active or
        // marked for removal.
        RefreshView();
    }

    public void RefreshView()
    {
        if (CurrentProgramProcess == null || CurrentProgramProcess.State == Program.ProgramState.Active || CurrentProgramProcess.RemoveNotification)
        {
            LoadProject(null);
            return;
        }
        // The slider shows 1 minus the process stage; for example, a stage of 0.25 shows 0.75.
        implementationProgressSlider.value = 1 - CurrentProgramProcess.GetProceessStage();
    }

    public void SelectProjectClick()
    {
        if(CurrentProgramProcess != null && CurrentProgramProcess.CurrentProgram.IsProject)
        {
            Project project = CurrentProgramProcess.CurrentProgram as Project;
            UnityUiRoot.Instance.ProjectsWindow.ShowProject(project.Definition.name);
        }
    }
    public void CloseProjectClick()
    {
        if (CurrentProgramProcess == null)
        {
            return;
        }
        Program program = CurrentProgramProcess.CurrentProgram;
        GlobalPlayer player = CurrentProgramProcess.Owner;
        // Projects and industry programs use different refund popups; any other program kind does
        // nothing.
        if (program.IsProject)
        {
            Project project = program as Project;
            UnityUiRoot.Instance.ProgramWindow.LoadProjectRefund(player, project, true);
            UnityUiRoot.Instance.ProgramWindow.ShowRefundProjectPopup(HandleConfirm, null);
        }
        else if (program.IsIndustryProgram)
        {
            UnityUiRoot.Instance.ProgramWindow.LoadProgramRefund(player, null, program, null);
            UnityUiRoot.Instance.ProgramWindow.ShowRefundPopup(HandleConfirm, null);
        }
    }

    /// <summary>
    /// Runs only after the user confirms. The process is read here rather than at click time, so it
    /// acts on whatever the slot holds at that moment.
    /// </summary>
    private void HandleConfirm()
    {
        if (CurrentProgramProcess == null)
        {
            return;
        }
        CurrentProgramProcess.Owner.Programs.DismistProgram(CurrentProgramProcess.CurrentProgram, CurrentProgramProcess.OtherPlayer);
        LoadProject(null);
    }

}
