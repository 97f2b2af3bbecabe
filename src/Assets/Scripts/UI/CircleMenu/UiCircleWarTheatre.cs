/*
 * A circle-menu button for the theatre of war between the player and the selected country.
 * UpdateButtonState caches that war and shows the button only while the war has a theatre that has
 * not ended. ButtonAction starts a theatre on the attacker side when none exists, or opens the
 * running-theatre window once the theatre has been started.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCircleWarTheatre : UiCircleMenuButton {

    #region public methods

    public override void ButtonAction() {
        base.ButtonAction();
        if(IsForceDisabled) {
            return;
        }
        if(runningWar != null) {
            TheatreOfWar theatre = runningWar.Theatre;
            if(theatre == null) {
                runningWar.StartTheatre(TheatreOfWar.ConflictSide.Attacker);
            } else {
                if(theatre.TheatreState == TheatreOfWar.State.WasStarted) {
                    UnityUiRoot.Instance.RunningTheatreWindow.Show(theatre);
                }
            }
        }
    }
    #endregion

    #region private methods

    private War runningWar;

    protected override void UpdateButtonState() {
        runningWar = CurrentGlobalManager.war.CountriesIsInWar(Player, SelectedPlayer);
        if(runningWar != null) {
            if(runningWar.Theatre != null) {
                ShowInMenu = (runningWar != null && runningWar.Theatre.TheatreState != TheatreOfWar.State.WasEnded);
            } else {
                ShowInMenu = false;
            }
        } else {
            ShowInMenu = false;
        }
    }
    #endregion
}
