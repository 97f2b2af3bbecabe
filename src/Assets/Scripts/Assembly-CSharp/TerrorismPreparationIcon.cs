/*
 * Side icon for a found terrorist preparation. SetNotification keeps the notification and builds
 * the tooltip from a localized template filled with the localized province name. FixedUpdate then
 * moves the progress bar on every physics step and asks the notification to update its expiry, so
 * it needs SetNotification to have received this notification type first.
 */
using UnityEngine;

public class TerrorismPreparationIcon : SideNotificationIcon
{
    [SerializeField]
    private UIProgressBar progressBar;

    private TerroristsFoundNotification currentNotification;


    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);
        if (notification is TerroristsFoundNotification)
        {
            currentNotification = notification as TerroristsFoundNotification;
            TerrorismManager currManager = currentNotification.CurrentPreparation.CurrentTerrorismManager;
            Tooltips.Clear();
            string provinceName = currentNotification.CurrentPreparation.Province.Prov.interialName;
            

            provinceName = Localizer.GetValue(provinceName);
            string tip = Localizer.GetValue(currManager.PreparationNotificationKey);
            // The template's first placeholder receives the localized province name.
            Tooltips.TipsText = string.Format(tip, provinceName);
        }
    }

    private void FixedUpdate()
    {
        // Progress is on a 0–100 scale, so 40 becomes a bar value of 0.4.
        progressBar.value = currentNotification.CurrentPreparation.PreparationProgress / 100f;
        currentNotification.UpdateExpired();
    }
}
