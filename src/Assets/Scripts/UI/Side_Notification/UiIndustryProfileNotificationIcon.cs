/// <summary>
/// Side-notification icon whose action, after the base action, opens the projects window on the
/// player's current industry level, named by its type, when the manager, player and level all
/// exist.
/// </summary>
public class UiIndustryProfileNotificationIcon : UiSideNotificationIcon
{
    public UiIndustryProfileNotificationIcon() : base() { }
    public override void NotificationAction()
    {
        base.NotificationAction();
        if(GlobalManager.Instance != null && GlobalManager.Instance.Player != null)
        {
            var profile = GlobalManager.Instance.Player.Economy.CurrentIndustryLevel;
            if(profile != null)
            {
                UnityUiRoot.Instance.ProjectsWindow.ShowProject(profile.type.ToString());
            }
        }
    }
}
