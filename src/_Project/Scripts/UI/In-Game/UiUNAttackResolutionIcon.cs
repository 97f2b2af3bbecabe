using UnityEngine;
using UnityEngine.UI;

public class UiUNAttackResolutionIcon : UiSideNotificationIcon
{
    [SerializeField]
    private Image flagImage;

    private AttackResolutionNotification CurrentAttackNotification { get; set; }
    private string TextOnTooltip { get; set; }

    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();
        CurrTooltip.SetLine(string.Empty);
        CurrTooltip.AddLine(TextOnTooltip);
        GlobalPlayer trgPlayer = CurrentAttackNotification.TargetPlayer;
        if (trgPlayer != null)
        {
            CurrTooltip.AddLine(trgPlayer.Country.interialName);
        }

        return true;
    }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);

        if (CurrentNotification is AttackResolutionNotification)
        {
            CurrentAttackNotification = CurrentNotification as AttackResolutionNotification;

            GlobalPlayer trgPlayer = CurrentAttackNotification.TargetPlayer;
            if (trgPlayer != null)
            {
                flagImage.sprite = trgPlayer.Country.flagSprite;
                IconNotificationSettings.SingleIconSettings settings = CurrentNotificationCenter.IconSettings.GetIconSettings(CurrentNotification.NotificationIconType);
                NotificationImage.sprite = settings.iconSprite;
                TextOnTooltip = LanguageManager.Instance.GetValue(settings.textKey);
            }
        }
    }

    public override void UpdateMe()
    {
        if (CurrentAttackNotification != null)
        {
            GlobalPlayer trgPlayer = CurrentAttackNotification.TargetPlayer;
            if ((trgPlayer != null) && (flagImage.sprite != trgPlayer.Country.flagSprite))
            {
                flagImage.sprite = trgPlayer.Country.flagSprite;
            }
        }
    }

    public override void NotificationAction()
    {
        base.NotificationAction();

        CameraController camControll = GlobalManager.Instance.camSelector;

        if ((CurrentAttackNotification != null) &&
            (CurrentAttackNotification.TargetPlayer != null))
        {
            camControll.SetTarget(CurrentAttackNotification.TargetPlayer.CapialProvince.Pos);
        }
    }
}
