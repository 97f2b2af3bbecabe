/*
 * Side-notification icon for a LeaveBlockNotification. It shows, as a percentage next to the
 * country's flag, the chance that the notification's player leaves the block. SetNotification
 * caches the notification, the localized tooltip format and the flag. UpdateMe reads the chance on
 * each refresh and expires the notification once the chance falls below one percent. SetupTooltip
 * uses the chance string stored by the last UpdateMe.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiLeaveBlockNotificationIcon : UiSideNotificationIcon
{
    [SerializeField] private Text percentageLabel = default;
    [SerializeField] private Image flagImage = default;

    string percentFormat = "{0}%";

    float currentChance;
    string currentChanceString;
    string currentChanceStringFormat;

    public LeaveBlockNotification BlockNotification { get; private set; }
    public string TooltipText { get; private set; }
    public string CountryName { get; private set; }

    private float PreviousPercentage { get; set; }

    /// <summary>
    /// Chances below this value (1%) are shown as 0 and expire the notification.
    /// </summary>
    const float MIN_PERCENT = 0.01f;

    private UiCountrySelectorButton CountrySelector { get; set; }

    public override void UpdateMe()
    {
        currentChance = BlockNotification.CurrentChanceToLeaveBlock;
        if(currentChance < MIN_PERCENT)
        {
            currentChance = 0;
            BlockNotification.HasExpired = true;
        }

        // The chance is a fraction: 0.237 becomes "24" and is formatted as "24%". The label is
        // written only when its text changes.
        currentChanceString = (currentChance * 100).ToString("F0");
        currentChanceStringFormat = string.Format(percentFormat, currentChanceString);
        if (currentChanceStringFormat != percentageLabel.text)
        {
            percentageLabel.text = currentChanceStringFormat;
        }
    }

    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);

        // {0} receives the chance digits without the percent sign, and {1} receives the country
        // name.
        string textTurnedToLines = string.Format(TooltipText, currentChanceString, CountryName);
        tooltipLines = SplitLines(textTurnedToLines);
        SetTooltipsLines(tooltipLines);

        return true;
    }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);

        if(notification is LeaveBlockNotification)
        {
            BlockNotification = notification as LeaveBlockNotification;
            flagImage.sprite = BlockNotification.CurrentPlayer.Country.flagSprite;
            // CountrySelector is looked up in Awake and may be absent. When present, it targets
            // the notification's player.
            if(CountrySelector != null)
            {
                CountrySelector.PlayerToSelect = BlockNotification.CurrentPlayer;
            }
            
            var notifSettings = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);
            NotificationImage.sprite = notifSettings.iconSprite; 

            TooltipText = Localizer.GetValue(notifSettings.textKey);
            CountryName = BlockNotification.CurrentPlayer.Country.interialName;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        CountrySelector = GetComponent<UiCountrySelectorButton>();
    }
}
