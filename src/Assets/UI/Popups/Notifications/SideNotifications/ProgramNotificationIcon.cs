/*
 * Side icon for a program in progress. After the base setup it takes the ProgramNotification,
 * places the program icon either as the main icon or next to a target icon, sets the tooltip to
 * the program's name key, and moves the progress bar to the program's stage on every FixedUpdate.
 */
using UnityEngine;

public class ProgramNotificationIcon : SideNotificationIcon
{
    [SerializeField]
    protected UIProgressBar progressBar;
    [SerializeField]
    protected UITexture targetIcon;
    [SerializeField]
    protected UITexture secondaryIcon;

    protected ProgramNotification CurrentProgramNotification
    {
        get;
        set;
    }
    
    protected ProgramInProcess CurrentProgram
    {
        get
        {
            return CurrentProgramNotification.CurrentProgram;
        }
    }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);
        
        if (notification is ProgramNotification)
        {
            CurrentProgramNotification = notification as ProgramNotification;
        }
        
        // Called for any notification; SetIcon does nothing unless a ProgramNotification has been
        // stored.
        SetIcon();
    }

    protected void SetIcon()
    {
        if (CurrentProgramNotification != null)
        {
        	Texture TargetIcon = CurrentProgramNotification.TargetIcon;
            // With a target icon, the main icon is cleared and the program's icon goes into the
            // secondary slot. Without one, the program's icon becomes the main icon and the target
            // texture is hidden.
            if (TargetIcon != null)
            {
                NotificationIcon = null;
                targetIcon.mainTexture = TargetIcon;
                secondaryIcon.mainTexture = CurrentProgram.CurrentProgram.Icon;
            }
            else
            {
                NotificationIcon = CurrentProgram.CurrentProgram.Icon;
                targetIcon.gameObject.SetActive(false);
            }

            Tooltips.Clear();
            // Replaces the tooltip the base class built with the program's name as the
            // localization key.
            Tooltips.LocalizationKey = CurrentProgram.CurrentProgram.Name;
        }
    }
    
    private void FixedUpdate()
    {  
        if (CurrentProgramNotification != null)
        {
            progressBar.value = CurrentProgram.GetProceessStage();
        }
    }
}
