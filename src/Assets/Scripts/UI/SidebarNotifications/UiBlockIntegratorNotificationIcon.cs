/*
 * Sidebar notification icon that tracks the current block integrator. UpdateMe fills the progress
 * slider and swaps in the integrator's icon. Once no time is left, it marks the notification
 * expired, and it then refreshes the tooltip. The tooltip joins the localized text with the
 * integrator name, any notification content and the days left. Clicking opens a yes/no popup:
 * confirming passes the integrator to SwitchBlockIntegrator, and cancelling closes the stacked
 * background blend.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiBlockIntegratorNotificationIcon : UiSideNotificationIcon{
    [SerializeField]
    private Slider progressSlider;
    [SerializeField]
    private string popupTextKey = "BLOCK_INTEGRATOR_CANCEL_POPUP";
    [SerializeField]
    private string dayLeftKey = "DAYS_LEFT";
    /// <summary>
    /// Localized days-left text, fetched on the first SetNotification and reused for the tooltip
    /// line.
    /// </summary>
    private string dayLeftText;

    private BlockManager CurrentBlockManager {
        get {
            return GlobalManager.Instance.blocks;
        }
    }

    #region public methods

    public override void SetNotification(GameNotification notification) {
        base.SetNotification(notification);
        if(dayLeftText == null) {
            dayLeftText = LanguageManager.Instance.GetValue(dayLeftKey);
        }
    }

    public override void UpdateMe() {
        base.UpdateMe();

        BlockIntergrator integrator = CurrentBlockManager.CurrentBlockIntegrator;
        if(integrator != null) {
            int timeToBeReady = integrator.GetTimeToBeReady();
            // The slider shows the elapsed fraction of the full duration: with 30 days in total
            // and 12 left, it reads 1 - 12/30 = 0.6.
            progressSlider.value = 1f - ((float)timeToBeReady / (float)CurrentBlockManager.itegratorInplementationDuration);
            NotificationImage.overrideSprite = integrator.spriteIcon;
            // At zero or fewer days the notification is only flagged as expired; the icon itself
            // is not removed here.
            if(timeToBeReady <= 0) {
                if(CurrentNotification != null) {
                    CurrentNotification.HasExpired = true;
                }
            }
        }
        UpdateTooltip();

    }

    /// <summary>
    /// Returns false without touching the tooltip when there is no integrator; otherwise the first
    /// line is cleared before the text lines are added.
    /// </summary>
    protected override bool SetupTooltip() {
        BlockIntergrator integrator = CurrentBlockManager.CurrentBlockIntegrator;
        if(integrator != null) {
            UiTooltip tooltip = CurrTooltip;
            tooltip.Clear();
            string notifText = IconSettings.textKey;
            notifText = Localizer.GetValue(notifText);
            notifText = string.Format(notifText, integrator.interialName);
            tooltipLines = UiBasicView.SplitLines(notifText);
            tooltip.SetLine(string.Empty);
            SetTooltipsLines(tooltipLines);
            if(CurrentNotification.NotificationContent != null) {
                tooltip.AddLine(CurrentNotification.NotificationContent, null, false);
            }
            // E.g. 12 days left gives "12" followed by the localized days-left text.
            CurrTooltip.AddLine(string.Format("{0} {1}", integrator.GetTimeToBeReady(), dayLeftText), null, false);
            return true;
        }
        return false; 
    }

    public override void NotificationAction() {
        base.NotificationAction();
        BlockIntergrator integrator = CurrentBlockManager.CurrentBlockIntegrator;
        if(integrator != null) {
            string notifText = Localizer.GetValue(popupTextKey);
            notifText = string.Format(notifText, integrator.interialName);
            // The integrator name is both the popup title and the format argument of the localized
            // popup text.
            UnityUiRoot.Instance.PopupWindow.ShowYesNoPopup(
                HandleConfirm, 
                HandleCancel,
                integrator.interialName,
                notifText, 
                UiPopupSetupManager.PopupType.blockIntegratorCancel, 
                true,
                integrator.spriteIcon);
        }
    }

    
    #endregion

    #region popup

    private void HandleCancel() {
        UnityUiRoot.Instance.BackgroundBlend.CloseStacked();
    }

    private void HandleConfirm() {
        BlockIntergrator integrator = CurrentBlockManager.CurrentBlockIntegrator;
        if(integrator != null) {
            CurrentBlockManager.SwitchBlockIntegrator(integrator);
        }
    }
    #endregion
}
