/*
 * Sidebar icon for a global funding. SetNotification takes the funding from a FundingNotification
 * and looks up the human player's funder entry in it, and the tooltip shows the funding name and
 * end date. While the funding is not finished, UpdateMe fills one bar with the funding's elapsed
 * time and another with the player's cooldown. When the cooldown icon switches off, it adds an
 * unread count to the bar and makes the bar blink if the grid is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiFundingNotificationIcon : UiSideNotificationIcon {
    #region public properties

    public FundingNotification CurrentFundingNotification {
        get;
        private set;
    }

    public GlobalFunding CurrentFunding {
        get;
        private set;
    }

    public Funder PlayerFunder {
        get;
        private set;
    }

    #endregion


    [SerializeField]
    private Slider progressBar;
    [SerializeField]
    private Slider coldownProgressBar;
    [SerializeField]
    private GameObject cooldownIcon;

    #region public methods

    public override void SetNotification(GameNotification notification) {
        base.SetNotification(notification);
        if(CurrentNotification is FundingNotification) {
            CurrentFundingNotification = CurrentNotification as FundingNotification;
            CurrentFunding = CurrentFundingNotification.CurrentFunding;            
            NotificationImage.sprite = CurrentFunding.IconSprite;
            if(CurrentFunding != null) {
                PlayerFunder = CurrentFunding.GetFunder(HumanPlayer);
            }
        }
    }

    protected override bool SetupTooltip() {
        if(CurrentFunding != null) {
            CurrTooltip.Clear();

            CurrTooltip.SetLine(string.Empty);
            string notifText = string.Format("{0} ({1})", CurrentFunding.FundingName, CurrentFunding.DateWhenEndString);
            tooltipLines = UiBasicView.SplitLines(notifText);
            SetTooltipsLines(tooltipLines);
            return true;
        }
        return false;
    }

    public override void UpdateMe() {
        if(CurrentFunding != null && !CurrentFunding.FundingFinished) {
            float duration = CurrentFunding.FundingDuration;
            float daysToFinish = CurrentFunding.DaysToFinish;
            // Elapsed fraction, e.g. 20 days left of 50 gives 1 - 20/50 = 0.6.
            progressBar.value = 1f - (daysToFinish / duration);
            if(PlayerFunder != null) {
                float currCooldown = PlayerFunder.CurrentCooldown;
                float funcdingCooldown = CurrentFunding.FundingCooldown;
                // This bar fills as the cooldown runs down: 3 left of 10 gives 0.7.
                coldownProgressBar.value = 1f - (currCooldown / funcdingCooldown);
            }
            bool coolActive = PlayerFunder != null ? PlayerFunder.CurrentCooldown > 0 : false;
            // Acts only when the icon state changes, so the unread count rises once when a
            // cooldown ends rather than on every update.
            if(cooldownIcon.activeSelf != coolActive) {
                cooldownIcon.SetActive(coolActive);
                if(!coolActive) {//turn off
                    NotificationBar.AddUnreadCount(1);
                    if(!NotificationBar.IsGridVisible) {
                        NotificationBar.StartBlink();
                    }
                }
            }
        }
    }
    #endregion
}
