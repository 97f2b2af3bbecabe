/*
 * Sidebar icon for upcoming elections: its tooltip puts the date of the voting month into the
 * localized text, and clicking opens the voting window for the manager's player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiElectionsSoonNotificationIcon : UiSideNotificationIcon {

    protected override bool SetupTooltip() {
        if(CurrentNotification != null) {
            CurrTooltip.Clear();
            Timer timer = GlobalManager.Instance.timer;
            // The target day is today plus the days until the voting month; e.g. day 100 plus 45
            // gives day 145, which is then formatted as a date.
            int timeToElections = timer.GetDaysToGivenMonth(HumanPlayer.MonthWhenWillBeVoting);
            int currTime = timer.GetCurentTime();
            string dateText = timer.GetDateInSpecificDay(currTime + timeToElections);
            string notifText = Localizer.GetValue(IconSettings.textKey);
            notifText = string.Format(notifText, dateText);
            tooltipLines = UiBasicView.SplitLines(notifText);
            CurrTooltip.SetLine(string.Empty);
            SetTooltipsLines(tooltipLines);
        }
        return true;
    }

    public override void NotificationAction() {
        base.NotificationAction();
        UnityUiRoot.Instance.VotingWindow.Show(GlobalManager.Instance.Player);
    }

}
