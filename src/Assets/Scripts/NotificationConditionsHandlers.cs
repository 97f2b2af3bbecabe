/*
 * Handlers that turn game state into notifications, each keeping its own dictionary or list so a
 * tracked source is not pushed twice. The peace handler pushes one notification per running peace
 * of the human player on each timer tick. The program handler, every fixed step, pushes one per
 * human-owned program in the implementing state and forgets entries whose program stopped running
 * or whose notification expired. The war handler tracks wars, supported riots, terrorism events
 * and high-warmonger countries, pushing notifications to the center and dropping its own
 * references once they expire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

//======================================================
public class PeaceNotificationsHandler : NotificationHandlerBase
{
    Dictionary<PeaceHandler.Peace, PeaceNotification> peaceNotificationsDictionary
        = new Dictionary<PeaceHandler.Peace, PeaceNotification>();

    List<PeaceHandler.Peace> runningPeaceList = new List<PeaceHandler.Peace>();

    public PeaceNotificationsHandler()
    {
        SetReferences();
    }

    public override void DailyUpdate()
    {
        TogglePeaceNotifications();
    }

    private void TogglePeaceNotifications()
    {
        // Fills the reused runningPeaceList with the player's current peaces before they are
        // scanned.
        CurrentPeaceHandler.GetPlayerPeace(HumanPlayer, runningPeaceList);
        foreach (var currentPeace in runningPeaceList)
        {
            if (peaceNotificationsDictionary.ContainsKey(currentPeace) == false)
            {
                var newNotification = new PeaceNotification(currentPeace);
                CurrentNotificationCenter.PushNotification(newNotification);
                peaceNotificationsDictionary.Add(currentPeace, newNotification);
            }
            else
            {
                // Only the dictionary entry is dropped, so if the peace still appears in the list
                // on a later tick, a new notification is created for it.
                if (currentPeace.PeaceExpired)
                {
                    peaceNotificationsDictionary.Remove(currentPeace);
                }
            }
        }
    }
}
//======================================================
public class ProgramNotificationsHandler : NotificationHandlerBase
{
    Dictionary<ProgramInProcess, ProgramNotification> programNotificationsDictionary
        = new Dictionary<ProgramInProcess, ProgramNotification>();
    
    public ProgramNotificationsHandler()
    {
        SetReferences();
    }

    public override void FastUpdate()
    {
        HandlePrograms();
    }
    private void HandlePrograms()
    {
        // Guards against running before a player exists, since Programs is read through Player.
        if (GlobalManager.Instance.Player == null) return;
        var runningPrograms = GlobalManager.Instance.Player.Programs.RunningPrograms;
        foreach (var currentProgram in runningPrograms)
        {
            ProgramNotification notification = null;
            //only for local player
            if (currentProgram.Owner != HumanPlayer)
            {
                continue;
            }
            
            if (programNotificationsDictionary.ContainsKey(currentProgram) == false)
            {
                // Only programs in the Inplementing state get a notification; others are checked
                // again on each step until they reach it.
                if(currentProgram.State == Program.ProgramState.Inplementing)
                {
                    notification = new ProgramNotification(currentProgram, GetProgramCategory(currentProgram));
                    programNotificationsDictionary.Add(currentProgram, notification);
                    CurrentNotificationCenter.PushNotification(notification);
                }
            }
        }
        RemovePrograms(runningPrograms);
    }

    /// <summary>
    /// Defaults to PROGRAM; the listed spy, relation and help program types are shown as DIPLOMATIC
    /// instead.
    /// </summary>
    private GameNotificationCategory GetProgramCategory(ProgramInProcess process)
    {
        GameNotificationCategory category = GameNotificationCategory.PROGRAM;
        switch (process.CurrentProgram.Type)
        {
            case Program.ProgramType.spyMakeCoreProvince:
            case Program.ProgramType.spyCreateDissent:
            case Program.ProgramType.spyLoseArmyMorale:
            case Program.ProgramType.spyOtherCntRelation:
            case Program.ProgramType.spyBlockRelation:
            case Program.ProgramType.spyInfluencePolitic:
            case Program.ProgramType.spyNuclearPotential:
            case Program.ProgramType.spySupportRiot:
            case Program.ProgramType.newProgramToIncreaseRelation:
            case Program.ProgramType.spyStockExchangeSpecialForHumanPlayer:
            case Program.ProgramType.diplRelationAdd:
            case Program.ProgramType.diplRelationDecr:
            case Program.ProgramType.countryHelp:
                category = GameNotificationCategory.DIPLOMATIC;
                break;
        }

        return category;
    }

    /// <summary>
    /// Keys are collected first and removed afterwards, because removing from a Dictionary while
    /// enumerating its Keys throws InvalidOperationException.
    /// </summary>
    private void RemovePrograms(List<ProgramInProcess> sourceList)
    {
        List<ProgramInProcess> programsToRemove = new List<ProgramInProcess>();
        foreach(var program in programNotificationsDictionary.Keys)
        {
            if(sourceList.Contains(program) == false)
            {
                programsToRemove.Add(program);
            }
            else if (programNotificationsDictionary[program].HasExpired)
            {
                programsToRemove.Add(program);
            }
        }

        foreach(var program in programsToRemove)
        {
            programNotificationsDictionary.Remove(program);
        }
    }
}


//======================================================
public class WarNotificationsHandler : NotificationHandlerBase
{
    LinkedList<WarNotification> warNotifications = new LinkedList<WarNotification>();
    Dictionary<TerrorismManager.TerrorismPreparation, TerroristsFoundNotification> terrorismPreparationDictionary =
        new Dictionary<TerrorismManager.TerrorismPreparation, TerroristsFoundNotification>();

    Dictionary<TerrorismManager, TerrorTriggerNotification> terrorismTriggerNotifications = new Dictionary<TerrorismManager, TerrorTriggerNotification>();

    List<WarNotification> supportedRiotsNotifications = new List<WarNotification>();

    /// <summary>
    /// Holds one tracked warmonger notification per country, matched by TargetPlayer.
    /// </summary>
    LinkedList<HighWarmongerNotification> hightWarmongerNotifications = new LinkedList<HighWarmongerNotification>();

    /// <summary>
    /// SetReferences must run first because the loop reads Terrorism. Each terrorism manager's
    /// events are subscribed to before LoadNotificationsAfterLoad is called; OnDestroy removes the
    /// same handlers.
    /// </summary>
    public WarNotificationsHandler()
    {
        SetReferences();

        foreach (var terrorismManager in Terrorism)
        {
            terrorismManager.OnNewPreparation += OnNewTerrorismPreparation;
            terrorismManager.OnTriggerToggle += OnTerrorismTriggerToggle;

            terrorismManager.LoadNotificationsAfterLoad();
        }
    }

    public override void FastUpdate()
    {
        HandleRunningWars();
        HandleRunningSupportedRiots();
    }
    /// <summary>
    /// For each country, the threshold is HighWarmonger for the human player and HighWarmongerForAi
    /// for others, so with both at 5, a BadBoy value of 5 already qualifies. An expired
    /// notification is removed from the list, so a country still over the threshold gets a new one
    /// on the next tick; countries below the threshold are not touched.
    /// </summary>
    public override void DailyUpdate()
    {
        HandleWarNotification(IconNotificationType.WAR_EXHAUSTION, WarExhaustionIsHigh);

        foreach (var cnt in CurrentGlobalManager.Countries.Gplayers)
        {
            int minWarmonger = 0;
            if (cnt.IsHumanPlayer)
                minWarmonger = Conditions.HighWarmonger;
            else
                minWarmonger = Conditions.HighWarmongerForAi;

            if (cnt.BadBoy.ParameterValue >= minWarmonger)
            {
                var warmongerNotification = GetWarmongerNotification(cnt);
                if (warmongerNotification == null)
                {
                    var newNotification = new HighWarmongerNotification(cnt);
                    CurrentNotificationCenter.PushNotification(newNotification);
                    hightWarmongerNotifications.AddLast(newNotification);
                }
                else if (warmongerNotification.HasExpired)
                {
                    hightWarmongerNotifications.Remove(warmongerNotification);
                }
            }
        }
    }

    /// <summary>
    /// Reuses an existing notification for the war. Otherwise CreateWarNotification pushes a new
    /// one, which is tracked as a riot; it returns null when the war has no theatre, and then
    /// nothing is tracked.
    /// </summary>
    public void AddSupportedRiotNotification(War war)
    {
        var notification = GetWarNotification(war);
        if (notification == null)
        {
            notification = CreateWarNotification(war);
            if (notification != null)
            {
                supportedRiotsNotifications.Add(notification);
            }
        }
    }

    private void HandleWarNotification(IconNotificationType iconType, CheckCondition conditionCheck)
    {
        HandleSingleNotification(GameNotificationCategory.WAR, iconType, conditionCheck);
    }

    /// <summary>
    /// Creates and pushes a notification when terror starts and none is stored; when terror stops
    /// and one is stored, it is expired and forgotten. Any other combination does nothing.
    /// </summary>
    private void OnTerrorismTriggerToggle(TerrorismManager terrorismManager)
    {
        TerrorTriggerNotification terrorNotification;
        terrorismTriggerNotifications.TryGetValue(terrorismManager, out terrorNotification);
        if (terrorNotification == null)
        {
            if (terrorismManager.TerrorIsRunning)
            {
                terrorNotification = new TerrorTriggerNotification(terrorismManager);
                CurrentNotificationCenter.PushNotification(terrorNotification);
                terrorismTriggerNotifications.Add(terrorismManager, terrorNotification);
            }
        }
        else
        {
            if (terrorismManager.TerrorIsRunning == false)
            {
                terrorNotification.HasExpired = true;
                terrorismTriggerNotifications.Remove(terrorismManager);
            }
        }
    }

    /// <summary>
    /// Internal wars are skipped until their theatre exists and has started. An expired
    /// notification is dropped from the list, so a war that is still running gets a fresh one on
    /// the next step; a notification whose war is gone is expired first.
    /// </summary>
    private void HandleRunningWars()
    {
        foreach (var currentWar in HumanPlayer.RunningWars)
        {
            TheatreOfWar warTheatre = currentWar.Theatre;
            if(currentWar.IsInternalWar)
            {
                if(warTheatre == null || warTheatre.TheatreState != TheatreOfWar.State.WasStarted)
                {
                    continue;
                }
            }

            var warNotification = (GetWarNotification(currentWar));
            if (warNotification == null)
            {
                CreateWarNotification(currentWar);
            }
            else if(warNotification.HasExpired)
            {
                warNotifications.Remove(warNotification);
            }
            else if(warNotification.CurrentWar == null)
            {
                warNotification.HasExpired = true;
                warNotifications.Remove(warNotification);
            }
        }
    }

    /// <summary>
    /// After RemoveAt, i is decremented so that the item shifted into slot i is checked next rather
    /// than skipped.
    /// </summary>
    private void HandleRunningSupportedRiots()
    {
        for(int i = 0; i < supportedRiotsNotifications.Count; i++)
        {
            var warNotification = supportedRiotsNotifications[i];
            if (warNotification.HasExpired)
            {
                warNotification.HasExpired = true;
                supportedRiotsNotifications.RemoveAt(i);
                warNotifications.Remove(warNotification);
                i--;
            }
            else if (warNotification.CurrentWar == null)
            {
                warNotification.HasExpired = true;
                supportedRiotsNotifications.RemoveAt(i);
                warNotifications.Remove(warNotification);
                i--;
            }
        }
    }

    /// <summary>
    /// Returns null, pushing nothing, when the war has no theatre. Internal is checked before
    /// terror, so a war flagged as both gets REBELS_FIGHT.
    /// </summary>
    private WarNotification CreateWarNotification(War war)
    {
        if (war.Theatre == null) return null;

        IconNotificationType iconType = IconNotificationType.WAR_ICON;
        if (war.IsInternalWar)
        {
            iconType = IconNotificationType.REBELS_FIGHT;
        }
        else if(war.IsTerrorWar)
        {
            iconType = IconNotificationType.TERROSISM_FIGHT;
        }

        var currentWarNotification = new WarNotification(war, iconType);

        CurrentNotificationCenter.PushNotification(currentWarNotification);

        warNotifications.AddLast(currentWarNotification);

        return currentWarNotification;
    }

    private WarNotification GetWarNotification(War war)
    {
        foreach (var notification in warNotifications)
        {
            if (notification.CurrentWar == war)
            {
                return notification;
            }
        }

        return null;
    }

    private HighWarmongerNotification GetWarmongerNotification(GlobalPlayer badBoy)
    {
        foreach(var notification in hightWarmongerNotifications)
        {
            if(notification.TargetPlayer == badBoy)
            {
                return notification;
            }
        }

        return null;
    }

    private void HandleTerroristsPreparation()
    {
    }

    /// <summary>
    /// Dictionary.Add throws if the same preparation object is raised twice.
    /// </summary>
    private void OnNewTerrorismPreparation(TerrorismManager.TerrorismPreparation newPreparation)
    {
        TerroristsFoundNotification notification = null;
        notification = new TerroristsFoundNotification(newPreparation);
        terrorismPreparationDictionary.Add(newPreparation, notification);

        CurrentNotificationCenter.PushNotification(notification);
    }

    /// <summary>
    /// The comparison is inclusive: a value equal to HighWarExhaustion counts as high.
    /// </summary>
    private bool WarExhaustionIsHigh()
    {
        return HumanPlayer.WarExhaustion.ParameterValue >= Conditions.HighWarExhaustion;
    }

    private bool WarmongerIsHigh()
    {
        return HumanPlayer.BadBoy.ParameterValue >= Conditions.HighWarmonger;
    }

    private bool TerrorIsRunning()
    {
        foreach(var terrorism in Terrorism)
        {
            if (terrorism.TerrorIsRunning)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Skips null entries so unsubscribing also works when some managers are already gone.
    /// </summary>
    public void OnDestroy()
    {
        if (Terrorism != null)
        {
            foreach (var terrorismManager in Terrorism)
            {
                if (terrorismManager != null)
                {
                    terrorismManager.OnNewPreparation -= OnNewTerrorismPreparation;
                    terrorismManager.OnTriggerToggle -= OnTerrorismTriggerToggle;
                }
            }
        }
    }
}
