/*
 * After the base class fills the icon and tooltip, replaces the tooltip text with the localized
 * TipsKey string formatted with the calendar date on which the voting month begins.
 */
using UnityEngine;

public class ElectionsSoonNotificationIcon : SideNotificationIcon
{
    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);

        if (CurrentNotification != null)
        {
            Tooltips.Clear();
            
            Timer currentTime = GlobalManager.Instance.timer;
            // Days to the voting month are added to the current time value; for example, time 100
            // with 30 days left asks for the date of day 130. TipsKey is set by the base class
            // only for notifications with an icon type.
            int daysLeft = currentTime.GetDaysToGivenMonth(HumanPlayer.MonthWhenWillBeVoting);
            
            int currentTimeValue = currentTime.GetCurentTime();
            string dateInDays = currentTime.GetDateInSpecificDay(currentTimeValue + daysLeft);
            
            string tipsToShow = string.Format(Localizer.GetValue(TipsKey), dateInDays);
            Tooltips.TipsText = tipsToShow;
        }
    }
}
