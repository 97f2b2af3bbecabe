/*
 * Opens the nuclear attack result window with the attack details stored in the popup, then marks
 * the notification that carried it as expired.
 */
using UnityEngine;

public class OpenNuclearAttackWindow : BaseAction
{
    private NuclearAttackBase.NuclearAttackPopup currentPopup;
	
	public OpenNuclearAttackWindow()
    {
    }

    public OpenNuclearAttackWindow( NuclearAttackBase.NuclearAttackPopup popupToShow, PopupNotification notification )
    {
        this.CurrentPopup = popupToShow;
        this.CurrentNotification = notification;
    }

    #region Properties

	public NuclearAttackBase.NuclearAttackPopup CurrentPopup
	{
		get { return currentPopup; }
        private set { this.currentPopup = value; }
	}

    private PopupNotification CurrentNotification { get; set; }

    #endregion


    public override void Execute()
    {
        if (this.CurrentPopup != null)
        {
            UnityUiRoot.Instance.NuclearAttackResultWindow.ShowWindow(currentPopup.attacker, currentPopup.defender, currentPopup.warmonger, currentPopup.enviroment, currentPopup.nuclearAttack, currentPopup.attackWasSuccessful, currentPopup.effectsValues);
        }
        // This runs even when no popup was set, so CurrentNotification must be non-null on every
        // call.
        this.CurrentNotification.HasExpired = true;
    }
}
