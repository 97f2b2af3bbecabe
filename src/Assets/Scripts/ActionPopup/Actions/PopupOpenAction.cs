/*
 * Queues a described popup through the windows manager and ties its answer to a notification. The
 * constructor stores the popup's original yes and no callbacks and swaps in its own handlers. Each
 * handler runs the original callback and then marks the notification expired.
 */
using UnityEngine;
using System;

public class PopupOpenAction : BaseAction
{
    private UiWindowsManager.PopupDescription currentPopup;
    private Action popupActionYes;
    private Action popupActionNo;
	
	public PopupOpenAction()
    {
    }

    public PopupOpenAction( UiWindowsManager.PopupDescription popupToShow, PopupNotification notification )
    {
        this.CurrentPopup = popupToShow;
        this.CurrentNotification = notification;

        // The originals are saved before the swap; assigning the wrappers first would lose them,
        // and each wrapper would then call itself.
        this.popupActionYes = this.CurrentPopup.ActionAtPopupOk;
        this.popupActionNo = this.CurrentPopup.ActionAtPopupNo;

        this.CurrentPopup.ActionAtPopupOk = ClosePopupActionYes;
        this.CurrentPopup.ActionAtPopupNo = ClosePopupActionNo;
    }

    #region Properties

	public UiWindowsManager.PopupDescription CurrentPopup
	{
		get { return currentPopup; }
        private set { this.currentPopup = value; }
	}

    private PopupNotification CurrentNotification { get; set; }

    #endregion


    /// <summary>
    /// With the parameterless constructor CurrentPopup stays null, so nothing is queued.
    /// </summary>
    public override void Execute()
    {
        if (this.CurrentPopup != null)
        {
            UnityUiRoot.Instance.WindowsManager.AddPopupToShow(this.CurrentPopup);
        }
    }

    void ClosePopupActionYes()
    {
        if (this.popupActionYes != null)
        {
            this.popupActionYes();
        }
        this.CurrentNotification.HasExpired = true;
    }

    void ClosePopupActionNo()
    {
        if (this.popupActionNo != null)
        {
            this.popupActionNo();
        }
        this.CurrentNotification.HasExpired = true;
    }
}
