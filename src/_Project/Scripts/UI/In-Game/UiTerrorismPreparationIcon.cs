using UnityEngine;
using UnityEngine.UI;

public class UiTerrorismPreparationIcon : UiSideNotificationIcon
{
    [SerializeField]
    private Slider preparationProgress;
    [SerializeField]
    private Image flagImage;

    public TerroristsFoundNotification TerrorNotification { get; private set; }
    public TerrorismManager CurrentTerrorismManager { get; private set; }

    public override void UpdateMe()
    {
        if (TerrorNotification == null)
        {
            return;
        }

        float val = (float)TerrorNotification.CurrentPreparation.PreparationProgress / 100f;
        if (preparationProgress.value != val)
        {
            preparationProgress.value = val;
        }

        flagImage.sprite = TerrorNotification.CurrentPreparation.CurrentTerrorismManager.terroristFightIconSprite;

        TerrorNotification.UpdateExpired();
    }

    protected override bool SetupTooltip()
    {
        CurrTooltip.Clear();
        string terrorAlert = Localizer.GetValue(CurrentTerrorismManager.TextOnPreparationIcon);
        TerrorismManager.TerrorismPreparation preparation = TerrorNotification.CurrentPreparation;
        PlayerProvince p = preparation.Province;
        terrorAlert = string.Format(terrorAlert, Localizer.GetValue(p.Prov.interialName));
        CurrTooltip.SetLine(string.Empty);
        CurrTooltip.AddLine(terrorAlert);

        return true;
    }

    public override void SetNotification(GameNotification notification)
    {
        base.SetNotification(notification);

        if (CurrentNotification is TerroristsFoundNotification)
        {
            TerrorNotification = CurrentNotification as TerroristsFoundNotification;
            CurrentTerrorismManager = TerrorNotification.CurrentPreparation.CurrentTerrorismManager;
            NotificationImage.sprite = CurrentTerrorismManager.PreparationNotificationSprite;
        }
    }
}
