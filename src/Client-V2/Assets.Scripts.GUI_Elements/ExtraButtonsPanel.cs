/// <summary>
/// Button handlers that open the task window or the nations window. When the player belongs to a
/// block, one opens the block window set to that block. The statistics handler does nothing.
/// </summary>
public class ExtraButtonsPanel : UiBaseWindow 
{
    public void ShowStatisticsWindow( ) 
    {
    }

    public void ShowTaskWindow( ) 
    {
        UnityUiRoot.Instance.TaskWindow.Show();
    }

    public void ShowResolutionWindow( ) 
    {
        UnityUiRoot.Instance.UnityNationsWindow.Show( );
    }

    public void ShowBlockWindow( )
    {
        var player = GlobalManager.Instance.Player;
        if ( player.MemberOfBlock != null )
        {
            UiBlockIntegrationWindow window = UnityUiRoot.Instance.BlockWindow;
            window.CurrBlock = player.MemberOfBlock;
            window.Show( );
        }
    }
}
