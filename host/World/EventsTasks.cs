// Events, tasks, score ranking and the AI.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class World
    {
        /// <summary>The events: a flood only an effect triggers; the roads' opening, a random event once the player's roads
        /// stand (tolls bring money and an info notification, free passage a GDP growth bonus for 90 days); and the map deals
        /// (every 30 days a trade offer on an AI country's capital).</summary>
        static EventManager Events()
        {
            var events = Manager<EventManager>();
            var option = new WorldEventOption { localzationKey = "EVT_OK", interialText = "EVT_OK" };
            // The flood is built here rather than through Event(), so it has no eventTargetType
            // and no conditions. canBeOnlyTriggered leaves an effect as its only way in. Its one
            // choice is the shared OK option, which has no duration or effects.
            var flood = new WorldEvent { id = "EVT_FLOOD", localzationKey = "EVT_FLOOD", localzationKeyText = "EVT_FLOOD_DESC", canBeOnlyTriggered = true,
                graphic = Views.BlankTexture, eventIcon = Views.BlankTexture, eventSprite = Views.BlankSprite };
            flood.options.Add(option);
            // Condition's flag defaults to true, so the roads' opening qualifies while the
            // player's custom settings answer HaveActiveProject for PRJ_ROADS, the id that
            // Projects() gives the roads project.
            var roads = Event("EVT_ROADS_OPENING", Condition(ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, "HaveActiveProject", "PRJ_ROADS"));
            roads.isRandomEvent = true;
            roads.applyOnlyOnce = true;
            // The tolls option has a duration of 0 and two applyOnce effects: 150 money, and
            // TriggerInfoNotification with the string INFO_TOLLS. That string must equal the id
            // registered in NotificationSettings' triggeredInfoNotifications.
            roads.options.Add(Option("EVT_ROADS_TOLLS", 0,
                Effect(ParameterProvider.ParameterMappingType.PLAYER_MONEY, "ParameterValue", 150f, EffectValue.EffBehaviour.applyOnce),
                Effect(ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, "TriggerInfoNotification", 0f, EffectValue.EffBehaviour.applyOnce, "INFO_TOLLS")));
            // The free-passage option lasts 90 days. Its resetOnEnd effect adds 0.005 to
            // GDPGrowMod, half of what the roads project itself adds, and takes it off again when
            // the 90 days end.
            roads.options.Add(Option("EVT_ROADS_FREE", 90,
                Effect(ParameterProvider.ParameterMappingType.PLAYER_GDP, "GDPGrowMod", 0.005f, EffectValue.EffBehaviour.resetOnEnd)));
            // Both lists are assigned whole here, replacing anything the manager already held.
            events.eventsList = new List<WorldEvent> { flood, roads };
            events.chanceToDayEvent = 100;

            // A second EventManager holds only the deal. It is never returned or placed in the
            // main list; the deal manager reaches it through sourceEvents.
            var dealEvents = Manager<EventManager>("MapDealEvents");
            var deal = Event("EVT_TRADE_DEAL");
            // RequiresTarget together with the IsHumanPlayer check set to false picks an AI
            // country as the deal's target, not the human player. After it is shown, the deal
            // waits 60 days before it can appear again.
            deal.RequiresTarget = true;
            deal.cooldownAfterShown = 60;
            deal.TargetPlayerConditions.Add(Condition(ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, "IsHumanPlayer", string.Empty, false));
            // Signing pays 80 money once. Declining carries no effects at all, so it only closes
            // the offer.
            deal.options.Add(Option("EVT_TRADE_SIGN", 0, Effect(ParameterProvider.ParameterMappingType.PLAYER_MONEY, "ParameterValue", 80f, EffectValue.EffBehaviour.applyOnce)));
            deal.options.Add(Option("EVT_TRADE_DECLINE", 0));
            dealEvents.eventsList = new List<WorldEvent> { deal };
            // The settings are 30-day intervals with probability 1f, at most one offer standing,
            // at most one per interval, and a 30-day offer length. Icons appear only on the
            // POLITIC map view.
            var mapDeals = new MapDealsManager().Set("sourceEvents", dealEvents).Set("calculationInterval", 30).Set("calculationProbability", 1f)
                .Set("maximumOffers", 1).Set("maximumOffersPerInterval", 1).Set("offerDuration", 30)
                .Set("whereToShowIcons", new List<MapContextView.ContexView> { MapContextView.ContexView.POLITIC });
            events.Set("mapDeals", mapDeals);
            Windows.MapDealMark();
            return events;
        }

        /// <summary>
        /// Builds a main-player event whose id also serves as its title key, with id + "_DESC" as
        /// its text key. The target type is HUMAN_PLAYER and the art is blank. The conditions
        /// passed in are appended, so a call with none, as for the trade deal, adds no conditions.
        /// </summary>
        static WorldEvent Event(string id, params PropertyCondition[] conditions)
        {
            var worldEvent = new WorldEvent { id = id, localzationKey = id, localzationKeyText = id + "_DESC", eventTargetType = WorldEvent.EventTargetType.HUMAN_PLAYER,
                graphic = Views.BlankTexture, eventIcon = Views.BlankTexture, eventSprite = Views.BlankSprite };
            worldEvent.conditions.AddRange(conditions);
            return worldEvent;
        }

        /// <summary>
        /// The same key is used as both the localization key and the inner text. A days value of 0,
        /// as every option here except free passage passes, gives the option no duration.
        /// </summary>
        static WorldEventOption Option(string key, int days, params EffectValue[] effects)
        {
            var option = new WorldEventOption { localzationKey = key, interialText = key, durationTime = days };
            option.effects.AddRange(effects);
            return option;
        }

        /// <summary>A condition as the editor sets one: a parameter's field (or check method) compared with a value.</summary>
        static T Condition<T>(T condition, ParameterProvider.ParameterMappingType mapping, string field, string text, bool flag) where T : PropertyCondition
        {
            // The comparison is always EQUAL. StringValue and BoolValue are both written whatever
            // field is checked, so the checker uses whichever one fits FieldToCheck. The generic
            // form hands a PropertyTaskCondition back typed, so it can go into task lists.
            condition.ParameterMapping = mapping;
            condition.FieldToCheck = field;
            condition.CompareType = PropertyCondition.ComparisonType.EQUAL;
            condition.StringValue = text;
            condition.BoolValue = flag;
            return condition;
        }

        /// <summary>
        /// This overload wraps a plain PropertyCondition. Because the flag defaults to true, the
        /// deal's IsHumanPlayer check must pass false explicitly.
        /// </summary>
        static PropertyCondition Condition(ParameterProvider.ParameterMappingType mapping, string field, string text, bool flag = true)
        {
            return Condition(new PropertyCondition(), mapping, field, text, flag);
        }

        /// <summary>The missions: build the roads, then the railways, two at a time; each rewards score, money and action points.</summary>
        static TaskManager Tasks()
        {
            var tasks = Manager<TaskManager>();
            // The cap of 2 equals the number of missions, so both can be active at the same time.
            tasks.maxActiveTasks = 2;
            tasks.taskList = new List<Task> { Mission("TSK_ROADS", "PRJ_ROADS", 10, 150), Mission("TSK_RAILWAYS", "PRJ_RAILWAYS", 20, 300) };
            return tasks;
        }

        /// <summary>Borea's own mission set, chosen in the choose-country menu in place of the scenario's missions: the roads
        /// by 1 May 2000, and the railways; completing both wins, the roads' date passing ends the game.</summary>
        static CountryTaskManager BoreaMissions()
        {
            // mainTasksToRemove names the ids that Tasks() creates. If those ids change, the
            // scenario's missions are no longer replaced.
            var missions = Prefab<CountryTaskManager>("BoreaMissions");
            missions.Set("managerId", "CTM_BOREA").Set("managerTitleKey", "CTM_BOREA").Set("managerDescriptionKey", "CTM_BOREA_DESC")
                .Set("managerIcon", Views.BlankSprite).Set("maxActiveTasks", 2).Set("mainTasksToRemove", new List<string> { "TSK_ROADS", "TSK_RAILWAYS" });
            var roads = Mission("TSK_BOR_ROADS", "PRJ_ROADS", 10, 150);
            // Only the roads mission carries the CurrentDate check. Condition always sets EQUAL,
            // so the checker receives this string exactly as written.
            roads.conditions.Add(Condition(new PropertyTaskCondition(), ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, "CurrentDate", "<-1-5-2000", true));
            missions.TaskList = new List<Task> { roads, Mission("TSK_BOR_RAILWAYS", "PRJ_RAILWAYS", 20, 300) };
            // The endgame window reuses the manager's own title and description keys.
            missions.EndgameSettings.Set("titleKey", "CTM_BOREA").Set("scenarioDescription", "CTM_BOREA_DESC");
            return missions;
        }

        /// <summary>
        /// Every mission awards 5 action points on a win and 2 score on resigning. Its trigger
        /// condition (IsHumanPlayer true) offers it only to the human player. It completes once the
        /// named project is active, for example TSK_ROADS when PRJ_ROADS is.
        /// </summary>
        static Task Mission(string id, string project, int score, int money)
        {
            var task = new Task { uniqueId = id, titlenKey = id, desctiptionKey = id + "_DESC", title = id, desctiption = string.Empty,
                scoreWhenWin = score, moneyWhenWin = money, actionPointsWhenWin = 5, scoreWhenResign = 2,
                eventIdWhenWin = string.Empty, countryTasksToForceComplete = string.Empty };
            task.triggerConditions.Add(Condition(new PropertyTaskCondition(), ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, "IsHumanPlayer", string.Empty, true));
            task.conditions.Add(Condition(new PropertyTaskCondition(), ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, "HaveActiveProject", project, true));
            return task;
        }

        /// <summary>The score ranking contest: every 180 days the three best scores get money (200, 100, 50); the leader's
        /// score grows a fifth faster.</summary>
        static ScoreRankingManager Rankings(ScoreRankingManager manager)
        {
            var ranking = new ScoreRanking { TitleKey = "RANK_SCORE", DescriptionKey = "RANK_SCORE_DESC", UniqueId = "RANK_SCORE", RankingIcon = Views.BlankSprite };
            ranking.Set("descriptionRewardKey", "RANK_SCORE_REWARD");
            // Each place has its own ScoreRankRewards with one applyOnce money effect. The array
            // order gives the places from first to third.
            foreach (var money in new[] { 200f, 100f, 50f })
                ranking.RewardsList.Add(new ScoreRankRewards { RewardsList = new List<EffectValue>
                    { Effect(ParameterProvider.ParameterMappingType.PLAYER_MONEY, "ParameterValue", money, EffectValue.EffBehaviour.applyOnce) } });
            manager.RankingsList = new List<ScoreRanking> { ranking };
            // The ranking and its progress popup share the same 180-day interval.
            return manager.Set("rankingInterval", 180).Set("progressPopupInterval", 180)
                .Set("infoWindowTitle", "SCORE_RANKING").Set("finalWindowTitle", "SCORE_RANKING_END")
                .Set("scoreModifierByRank", Line(1f, 0.2f, 3f, 0f));
        }

        /// <summary>The side bar icons (the default one, and the icons of empty project slots, buildings, running programs
        /// and projects, info notifications, popups, the industry profile to raise, the unhappiest province, high separatism,
        /// the economy's warnings (falling GDP, unemployment, elections soon, near bankruptcy, a loan coming, the profile's missing requirements),
        /// the stock exchange's and a bloc member about to leave; the diplomatic ones are added by Windows.DiplomacyNotificationIcons)
        /// and the info notifications effects can trigger.</summary>
        static void NotificationSettings(NotificationCenter center)
        {
            // The icon settings live on a component of the notification center, which must already
            // carry it.
            var settings = center.GetComponent<IconNotificationSettings>();
            settings.Set("defaultIconPrefab", Windows.NotificationIcon<UiSideNotificationIcon>("NotificationIcon"));
            // The private list is read and added to in place, so any entries it already held stay
            // ahead of these.
            var icons = (List<IconNotificationSettings.SingleIconSettings>)Fields.Get(settings, "notificationIconSettings");
            icons.Add(Icon(IconNotificationType.EMPTY_PROJECT_SLOT, "NOTIFY_EMPTY_PROJECT_SLOT", Windows.NotificationIcon<UiEmptyProjectSlot>("EmptyProjectSlotIcon")));
            icons.Add(Icon(IconNotificationType.PROVINCE_BUILDING, "NOTIFY_PROVINCE_BUILDING", Windows.NotificationIcon<UiProvinceBuildingNotificationIcon>("BuildingIcon")));
            icons.Add(Icon(IconNotificationType.PROGRAM_PROCESS, "NOTIFY_PROGRAM", Windows.NotificationIcon<UiProgramNotificationIcon>("ProgramIcon")));
            icons.Add(Icon(IconNotificationType.TRIGGERED_INFO, "NOTIFY_INFO", Windows.NotificationIcon<UiTriggeredInfoNotificationIcon>("InfoIcon")));
            icons.Add(Icon(IconNotificationType.NEW_POPUP, "NOTIFY_POPUP", Windows.NotificationIcon<UiPopupNotificationIcon>("PopupIcon")));
            icons.Add(Icon(IconNotificationType.INCREASE_ECONOMY_PROFILE, "NOTIFY_INCREASE_ECONOMY_PROFILE", Windows.NotificationIcon<UiIndustryProfileNotificationIcon>("IndustryProfileIcon")));
            icons.Add(Icon(IconNotificationType.HIGHEST_UNHAPPY, "NOTIFY_HIGHEST_UNHAPPY", Windows.NotificationIcon<UiHighestUnhappyNotificationIcon>("UnhappyIcon")));
            icons.Add(Icon(IconNotificationType.HIGH_SEPARATISM_LEVEL, "NOTIFY_HIGH_SEPARATISM", Windows.NotificationIcon<UiSideNotificationIcon>("SeparatismIcon")));
            // The GDP and unemployment icons also get teleportToSideMenu set on their component,
            // with "gdp" and "unemployment", before they are registered.
            var gdp = Windows.NotificationIcon<UiNegativeGdpNotificationIcon>("NegativeGdpIcon");
            gdp.GetComponent<UiNegativeGdpNotificationIcon>().Set("teleportToSideMenu", "gdp");
            icons.Add(Icon(IconNotificationType.NEGATIVE_GDP, "NOTIFY_NEGATIVE_GDP", gdp));
            var unemployment = Windows.NotificationIcon<UiHighUnemploymentNotificationIcon>("UnemploymentIcon");
            unemployment.GetComponent<UiHighUnemploymentNotificationIcon>().Set("teleportToSideMenu", "unemployment");
            icons.Add(Icon(IconNotificationType.HIGH_UNEMPLOYMENT, "NOTIFY_HIGH_UNEMPLOYMENT", unemployment));
            icons.Add(Icon(IconNotificationType.ELECTION_INCOMING, "NOTIFY_ELECTIONS_SOON", Windows.NotificationIcon<UiElectionsSoonNotificationIcon>("ElectionsIcon")));
            icons.Add(Icon(IconNotificationType.NEAR_BANKRUPTCY, "NOTIF_BANKRUPTCY", Windows.NotificationIcon<UiNearBankruptcyNotification>("BankruptcyIcon")));
            icons.Add(Icon(IconNotificationType.LOAN_INCOMING, "NOTIFY_LOAN_INCOMING", Windows.NotificationIcon<UiSideNotificationIcon>("LoanIcon")));
            icons.Add(Icon(IconNotificationType.MISSING_ECONOMY_PROFILE, "NOTIFY_MISSING_ECONOMY_PROFILE", Windows.NotificationIcon<UiSideNotificationIcon>("MissingProfileIcon")));
            icons.Add(Icon(IconNotificationType.STOCK_EXCHANGE_SLOT, "NOTIFY_STOCK_EXCHANGE_SLOT", Windows.NotificationIcon<UiStockSlotAvailableNotificationIcon>("StockSlotIcon")));
            icons.Add(Icon(IconNotificationType.STOCK_EXCHANGE_LOW_PERCENTAGE, "NOTIFY_STOCK_EXCHANGE_LOW", Windows.NotificationIcon<UiStockExchangeLowPercentNotificationIcon>("StockLowIcon")));
            icons.Add(Icon(IconNotificationType.STOCK_EXCHANGE_NO_MEMBER_INCOME, "NOTIFY_STOCK_NO_MEMBER_INCOME", Windows.NotificationIcon<UiNoIncomeFromStockMemberNotificationIcon>("NoStockIncomeIcon")));
            icons.Add(Icon(IconNotificationType.LEAVE_BLOCK, "NOTIFY_LEAVE_BLOCK", Windows.NotificationIcon<UiLeaveBlockNotificationIcon>("LeaveBlockIcon")));
            // This list replaces the center's triggered info notifications. Its INFO_TOLLS id is
            // the one the roads' tolls option triggers.
            center.Set("triggeredInfoNotifications", new List<InfoNotificationSetting>
            {
                new InfoNotificationSetting().Set("category", GameNotificationCategory.INTERNAL_INFO).Set("id", "INFO_TOLLS")
                    .Set("popupTitleKey", "INFO_TOLLS").Set("popupDescriptionKey", "INFO_TOLLS_DESC").Set("popupIcon", Views.BlankSprite),
            });
        }

        /// <summary>A side bar icon's settings: its type, text, prefab, blank art, clickable.</summary>
        public static IconNotificationSettings.SingleIconSettings Icon(IconNotificationType type, string key, GameObject prefab)
        {
            // Every icon built here gets the blank sprite and texture and is clickable. Only the
            // type, text key and prefab differ.
            return new IconNotificationSettings.SingleIconSettings { iconType = type, textKey = key, iconSprite = Views.BlankSprite, iconTexture = Views.BlankTexture,
                isClickable = true, iconPrefab = prefab };
        }

        static ScoreRankingManager ScoreRanking()
        {
            // Rankings fills whatever manager it is given. Here it receives a fresh one.
            return Rankings(Manager<ScoreRankingManager>());
        }
    }
}
