/*
 * War-category side notification tied to one War, whose action opens the war window for that war.
 * Its content reads as the attacker leader's country, a localized "VS", then the opponent's name.
 * UpdateState expires it when the war or its theatre is missing, or when the war involves neither
 * the human player nor a riot-player defender. It also expires when a terror war's theatre has
 * finished, or an internal war's theatre was ended or finished.
 */
using UnityEngine;

public class WarNotification : GameNotification
{
    War currentWar = null;

    public WarNotification(War war, IconNotificationType iconType) : base(GameNotificationType.SIDE_NOTIFICATION, GameNotificationCategory.WAR, iconType)
    {
        CurrentWar = war;
        UpdateNotificationContent();
        NotificationAction = new ShowWarWindow(CurrentWar);
    }

    public War CurrentWar
    {
        get { return currentWar; }
        set { currentWar = value; }
    }

    /// <summary>
    /// Leaves NotificationContent unchanged when the war or either leader is missing.
    /// </summary>
    public void UpdateNotificationContent()
    {
        if (CurrentWar == null)
        {
            return;
        }

        var warLeader1 = CurrentWar.AttackersLider;
        var warLeader2 = CurrentWar.DefendersLider;
        if (warLeader1 != null && warLeader2 != null)
        {
            var secondPlayerName = string.Empty;
            // Normal wars name the defender's country. Terror wars fill the localized terrorist
            // name template with the defender's first province name, or an empty string if it has
            // none. A terror war without CurrentTerrorism leaves the name empty.
            if (!CurrentWar.IsTerrorWar)
            {
                secondPlayerName = warLeader2.Country.interialName;
            }
            else if (CurrentWar.CurrentTerrorism != null)
            {
                var terrorismManager = CurrentWar.CurrentTerrorism.CurrentTerrorismManager;
                var terrorKey = terrorismManager.TerroristNameKey;
                secondPlayerName = string.Format(LanguageManager.Instance.GetValue(terrorKey), warLeader2.Provinces.Count > 0 ? warLeader2.Provinces[0].Prov.interialName : string.Empty);
            }

            NotificationContent = string.Format("{0} {1} {2}", warLeader1.Country.interialName, LanguageManager.Instance.GetValue("VS"), secondPlayerName);
        }
    }

    public override void UpdateState()
    {
        if (CurrentWar != null && CurrentWar.Theatre != null && 
            (CurrentWar.IsPlayerWar || CurrentWar.DefendersLider != null && CurrentWar.DefendersLider.IsRiotPlayer))
        {
            var theatre = CurrentWar.Theatre;
            if (CurrentWar.IsTerrorWar && CurrentWar.TheatreFinish)
            {
                HasExpired = true;
            }

            if (theatre == null || (CurrentWar.IsInternalWar && (theatre.TheatreState == TheatreOfWar.State.WasEnded || theatre.TheatreState == TheatreOfWar.State.WasFinished)))
            {
                HasExpired = true;
            }
        }
        else
        {
            HasExpired = true;
        }
    }
}
