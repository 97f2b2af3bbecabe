/*
 * Side-notification icon for a PeaceNotification. SetNotification caches the notification, sets
 * its icon and the notification's player sprite, and points the country selector at the non-human
 * party of the peace. It also precomputes an "ends in" date line from the peace's end day. Each
 * tooltip setup rebuilds the main text from a localized format filled with the player name, then
 * adds the date line and any content. UpdateMe only re-syncs the flag sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPeaceNotificationIcon : UiSideNotificationIcon
{
    [SerializeField] private Image countryFlag = default;

    public PeaceNotification CurrentPeaceNotification { get; private set; }
    public string MainTooltipText { get; private set; }
    public string DateTooltipText { get; private set; }

    public UiCountrySelectorButton CountrySelector { get; private set; }

    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);

        var notifSettings = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);
        MainTooltipText = string.Format(Localizer.GetValue(notifSettings.textKey), CurrentPeaceNotification.PlayerName);

        tooltipLines = SplitLines(MainTooltipText);
        SetTooltipsLines(tooltipLines);
        CurrTooltip.AddLine(DateTooltipText);

        if(CurrentNotification.NotificationContent != null)
        {
            CurrTooltip.AddLine(CurrentNotification.NotificationContent);
        }

        return true;
    }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);
        if (CurrentNotification is PeaceNotification)
        {
            CurrentPeaceNotification = CurrentNotification as PeaceNotification;
            var notifSettings = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);
            NotificationImage.sprite = notifSettings.iconSprite;
            PeaceHandler.Peace peace = CurrentPeaceNotification.CurrentPeace;
            if(peace != null && CountrySelector != null)
            {
                // A peace is a key/value pair of players. When the key is the human player the
                // value is selected, otherwise the key is.
                GlobalPlayer player = peace.Key.IsHumanPlayer ? peace.Value : peace.Key;
                CountrySelector.PlayerToSelect = player;
            }

            countryFlag.overrideSprite = CurrentPeaceNotification.PlayerSprite;

            string text1 = LanguageManager.Instance.GetValue("ENDS_IN");
            // The date line joins the localized ENDS_IN text with the timer's date for the peace's
            // EndDay. Every later tooltip setup reuses it.
            DateTooltipText = string.Format("{0} {1}", text1, GlobalManager.Instance.timer.GetDateInSpecificDay(peace.EndDay));
        }
    }

    public override void UpdateMe()
    {
        // The sprite is reassigned only when it differs, so the image is not touched on every
        // refresh.
        if (CurrentPeaceNotification != null && countryFlag.overrideSprite != CurrentPeaceNotification.PlayerSprite)
        {
            countryFlag.overrideSprite = CurrentPeaceNotification.PlayerSprite;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        CountrySelector = GetComponent<UiCountrySelectorButton>();
    }
}
