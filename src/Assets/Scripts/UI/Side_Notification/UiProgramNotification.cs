/*
 * Side-notification icon for a ProgramNotification. It shows the program's sprite, an optional
 * target flag and a progress bar filled with the remaining share of the process. The flag's
 * presence moves the bar between two heights. SetNotification caches the notification, lays out
 * the icons and localizes the days-left text once. UpdateMe refreshes the bar and the tooltip on
 * each call. The tooltip shows the program's name and days left.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiProgramNotificationIcon : UiSideNotificationIcon
{
    [SerializeField] private float yProgressWithFlag = default;
    [SerializeField] private float yProgressWithoutFlag = default;

    [SerializeField] private GameObject flagHolder = default;
    [SerializeField] private Slider progressBar = default;
    [SerializeField] private Image flagImage = default;

    private string dayLeftText;
    [SerializeField] private string dayLeftKey = "DAYS_LEFT";

    public ProgramNotification CurrentProgramNotification { get; private set; }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);
        if (CurrentNotification is ProgramNotification)
        {

            CurrentProgramNotification = CurrentNotification as ProgramNotification;
        }

        SetIcons();
        // The days-left text is looked up only on the first SetNotification and reused for later
        // notifications.
        if (dayLeftText == null)
        {
            dayLeftText = LanguageManager.Instance.GetValue(dayLeftKey);
        }
    }

    protected override void Update()
    {
        base.Update();

        notificationBackground.enabled = false;
        notificationBackground.enabled = true;
    }

    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();
        int daysLeft = CurrentProgramNotification.CurrentProgram.GetDaysToBeReady();
        // A negative day count makes setup return false right after the tooltip is cleared.
        if (daysLeft < 0) 
        {
            return false;
        }

        CurrTooltip.SetLine(string.Empty);

        // Projects show their DisplayName, and other programs fall back to Name. With 5 days left,
        // the last line reads "5 " followed by the days-left text.
        if (CurrentProgramNotification.CurrentProgram.CurrentProgram is Project)
        {
            Project p = (Project)CurrentProgramNotification.CurrentProgram.CurrentProgram;
            CurrTooltip.AddLine(p.DisplayName);
        }
        else
        {
            CurrTooltip.AddLine(CurrentProgramNotification.CurrentProgram.CurrentProgram.Name);
        }
        CurrTooltip.AddLine(string.Format("{0} {1}", daysLeft, dayLeftText));

        return true;
    }

    private void SetIcons()
    {
        if(CurrentProgramNotification == null)
        {
            return;
        }

        Sprite targetSprite = CurrentProgramNotification.TargetSprite;
        NotificationImage.overrideSprite = CurrentProgramNotification.ProgramSprite;

        // With a target sprite, the flag holder is shown and the bar sits at yProgressWithFlag.
        // Otherwise the holder is hidden and the bar moves to yProgressWithoutFlag.
        if (targetSprite != null)
        {
            flagHolder.SetActive(true);
            SetPositionY(progressBar.gameObject, yProgressWithFlag);
            flagImage.overrideSprite = targetSprite;
        }
        else
        {
            flagHolder.SetActive(false);
            SetPositionY(progressBar.gameObject, yProgressWithoutFlag);
        }
    }

    private void SetPositionY(GameObject currentGameObject, float posY)
    {
        if (currentGameObject != null)
        {
            // Only the local Y changes; X and Z are kept.
            Vector3 localPos = currentGameObject.transform.localPosition;
            currentGameObject.transform.localPosition = new Vector3(localPos.x, posY, localPos.z);
        }
    }

    public override void UpdateMe()
    {
        if (CurrentProgramNotification != null)
        {
            // The bar shows 1 minus the process stage, so a stage of 0.25 fills it to 0.75. The
            // value is written only when it differs.
            float progress = 1- CurrentProgramNotification.CurrentProgram.GetProceessStage();
            if(progressBar.value != progress)
            {
                progressBar.value = progress;
            }
            UpdateTooltip();
        }
    }
}
