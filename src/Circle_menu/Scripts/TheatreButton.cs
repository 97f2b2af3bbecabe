/// <summary>
/// Circular-menu button for the war theatre between the player and the selected player.
/// UpdateButtonState caches their running war and shows the button only while that war has a
/// theatre that has not ended. ButtonAction starts a theatre as attacker when none exists, or opens
/// the running-theatre window once one was started.
/// </summary>
public class TheatreButton : CircleMenuButton {

    private War runningWar = null;

	public override void ButtonAction() {
        base.ButtonAction();

        if(IsForceDisabled) return;

		if (this.runningWar != null) {
            TheatreOfWar theatre = runningWar.Theatre;
			if (theatre == null) {
				runningWar.StartTheatre(TheatreOfWar.ConflictSide.Attacker);
            }
            else if (theatre.TheatreState == TheatreOfWar.State.WasStarted) {
                UnityUiRoot.Instance.RunningTheatreWindow.Show(theatre);
            }
		}

    }

	protected override void UpdateButtonState(UIButton button)
	{
		this.runningWar = this.CurrentGlobalManager.war.CountriesIsInWar(this.Player, this.SelectedPlayer);
        if (this.runningWar != null)
        {
			
            if (this.runningWar.Theatre != null)
            {
				this.ShowInMenu = (this.runningWar != null && this.runningWar.Theatre.TheatreState != TheatreOfWar.State.WasEnded);
			}
            else
			{
                this.ShowInMenu = false;
            }
		}
		else
		{
            this.ShowInMenu = false;
		}

	}
	
}
