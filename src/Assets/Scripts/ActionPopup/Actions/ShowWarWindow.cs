/*
 * Opens the view that fits the state of a war's theatre. A running theatre opens the running
 * theatre window. An ended or finished theatre asks the war logic to end the war for the human
 * player. Any other state does nothing.
 */
using UnityEngine;

public class ShowWarWindow : BaseAction
{
    private War currentWar;
	
	public ShowWarWindow()
    {
    }

    public ShowWarWindow( War warToShow )
    {
        this.CurrentWar = warToShow;
    }

    #region Properties

	public War CurrentWar
	{
        get{ return this.currentWar; }
		set{ this.currentWar = value; }
	}

    #endregion

    public override void Execute()
    {
        if (this.CurrentWar != null && this.CurrentWar.Theatre != null )
        {
            switch (this.CurrentWar.Theatre.TheatreState)
            {
                case TheatreOfWar.State.WasStarted:
                    {                        
                        UnityUiRoot.Instance.RunningTheatreWindow.Show(this.CurrentWar.Theatre);
                        break;
                    }
                case TheatreOfWar.State.WasEnded:
                case TheatreOfWar.State.WasFinished:
                    {                        
                        // While the peace negotiation window is already visible, TryEndWar is not
                        // called again.
                        if( !UnityUiRoot.Instance.PeaceNegotiationWindow.IsWindowVisible )
                        {
                            this.CurrentGlobalManager.war.TryEndWar(this.CurrentWar,this.HumanPlayer);
                        }                        
                        break;
                    }
                default:
                    {
                            break;
                    }
            }
        }
    }
}
