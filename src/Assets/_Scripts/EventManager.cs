/*
 * Manages world events as a Unity component that the game timer ticks once per loop after StartNew
 * has registered it. StartNew gathers events from this manager, the extra manager prefabs, the
 * map-deals source and the three election sets into an id dictionary and into normal, random and
 * scenario check lists. Each Tick counts down delayed events, shows at most one queued event, then
 * activates, neutralizes or ends the options players chose, and finally rolls percentage chances
 * to check scenario, normal and random events for new ones to queue. Choosing an option in
 * SelectEventOption creates a scheduled EventToInplement. GetManagerSaveState and LoadValues
 * snapshot and restore all of these lists, and EventToInplement writes itself into
 * SerializationInfo under index-suffixed keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// SaveState and LoadState from iSaver are empty here; manager state instead goes through
/// GetManagerSaveState and LoadValues. Tick from ITick only runs once StartNew has added this
/// object to the timer.
/// </summary>
public class EventManager : MonoBehaviour, ITick, iSaver
{
    /// <summary>
    /// Holder klasa koja prima sve informacije o eventu
    /// </summary>
    [System.Serializable]
    public class EventToInplement
    {
        /// <summary>
        /// The event whose option this entry applies; Tick drops the entry if it is null, and
        /// LoadValues drops it when the saved id resolves to no event.
        /// </summary>
        public WorldEvent wEvent;
        /// <summary>
        /// Index into wEvent.options found by reference in SelectEventOption, so it is -1 when the
        /// chosen option is not in that list.
        /// </summary>
        public int optionId;
        /// <summary>
        /// Timer time at which Tick activates the option; the test is equality with the current
        /// time, so activation happens only on a tick whose time matches exactly.
        /// </summary>
        public int dayWhenBeExecuted;
        /// <summary>
        /// Timer time at which Tick deactivates the option and removes this entry; on ticks between
        /// activation and this day, Tick neutralizes the option instead.
        /// </summary>
        public int dayWhenBeEnded;
        public bool wasActivated;
        /// <summary>
        /// Filled only by DeserializeMe; Copy turns the source's value into PlayerToUse through the
        /// country provider, rather than copying the source's PlayerToUse reference.
        /// </summary>
        private int playerToUseId;

        /// <summary>
        /// Every key has the entry index put into {0}, so many entries can share one
        /// SerializationInfo without colliding.
        /// </summary>
        private const string IMPL_EVENT_ID = "IMPL_EVENT_ID_{0}";
        private const string IMPL_OPTION_ID = "IMPL_OPTION_ID_{0}";
        private const string IMPL_DAY_WHEN_ACTIVE = "IMPL_DAY_WHEN_ACTIVE_{0}";
        private const string IMPL_DAY_WHEN_END = "IMPL_DAY_WHEN_END_{0}";
        private const string IMPL_WAS_ACTIVATE = "IMPL_WAS_ACTIVATE_{0}";
        private const string IMPL_PLAYER_ID = "IMPL_PLAYER_ID_{0}";

        private const string IMPL_IS_DOUBLE_TARGET = "IS_DOUBLE_TARGET_{0}";
        private const string IMPL_TARGET = "IMPL_TARGET_{0}";
        private const string IMPL_SECONDARY_TARGET = "IMPL_SECONDARY_TARGET_{0}";

        private const string IMPL_TARGET_NR = "IMPL_TARGET_NR_{0}";
        /// <summary>
        /// {0} is the entry index and {1} the position in SelectedTargets, giving one key per
        /// target per entry.
        /// </summary>
        private const string IMPL_TARGET_PLAYER = "IMPL_TARGET_PLAYER_{0}_{1}";

        private const string IMPL_NEUTRAL_NR = "IMPL_NEUTRAL_NR_{0}";
        /// <summary>
        /// The neutralization keys use the entry index in {0} and the modifier position in {1};
        /// each modifier stores five values under these keys.
        /// </summary>
        private const string IMPL_NEUTRAL_CURR = "IMPL_NEUTRAL_CURR_{0}_{1}";
        private const string IMPL_NEUTRAL_OWNER = "IMPL_NEUTRAL_OWNER_{0}_{1}";
        private const string IMPL_NEUTRAL_OTHER = "IMPL_NEUTRAL_OTHER_{0}_{1}";
        private const string IMPL_NEUTRAL_MAPPING = "IMPL_NEUTRAL_MAPPING_{0}_{1}";
        private const string IMPL_NEUTRAL_FIELD = "IMPL_NEUTRAL_FIELD_{0}_{1}";

        private GlobalPlayer playerToUse;
        /// <summary>
        /// Targets captured when the option was chosen; Tick writes them back onto wEvent before
        /// activating or ending the option, so the event carries this entry's targets.
        /// </summary>
        private List<EffectTarget> selectedTargets;
        /// <summary>
        /// Passed to ActivateOption and NeutralizeOption; its entries are what SerializeMe writes
        /// out and what CopyNeutralization updates after a load.
        /// </summary>
        private List<ParameterModifierDynamic> neutralizeModifiers;
        /// <summary>
        /// Saved neutralization values read back by DeserializeMe; they are not turned into
        /// modifiers directly but matched against NeutralizeModifiers by CopyNeutralization.
        /// </summary>
        private List<NeutralizationData> serializedNeutralizationList;

        public GlobalPlayer PlayerToUse
        {
            get { return playerToUse; }
            set { playerToUse = value; }
        }

        public List<EffectTarget> SelectedTargets
        {
            get { return selectedTargets; }
            set { selectedTargets = value; }
        }

        public List<ParameterModifierDynamic> NeutralizeModifiers
        {
            get { return neutralizeModifiers; }
            set { neutralizeModifiers = value; }
        }

        public List<NeutralizationData> SerializedNeutralizationList
        {
            get { return serializedNeutralizationList; }
            set { serializedNeutralizationList = value; }
        }

        /// <summary>
        /// When true, ending the option uses DeactivateDoubleTargetOption with TargetPlayer and
        /// SecondaryTargetPlayer, and both players' IDs are serialized.
        /// </summary>
        public bool IsDoubleTargetEvent
        {
            get;
            set;
        }

        public GlobalPlayer TargetPlayer
        {
            get;
            set;
        }

        public GlobalPlayer SecondaryTargetPlayer
        {
            get;
            set;
        }

        /// <summary>
        /// The three lists are created up front so DeserializeMe, Copy and CopyNeutralization can
        /// add to and iterate them without null checks.
        /// </summary>
        public EventToInplement()
        {
            this.selectedTargets = new List<EffectTarget>();
            this.neutralizeModifiers = new List<ParameterModifierDynamic>();
            this.serializedNeutralizationList = new List<NeutralizationData>();
        }

        /// <summary>
        /// Rebuilds an entry from a deserialized one: the event comes from GetCopy on the source's
        /// event, the player is resolved from the source's stored ID, and targets go into a new
        /// list holding the same EffectTarget objects. Neutralization state is not copied here;
        /// LoadValues calls CopyNeutralization after reactivation instead.
        /// </summary>
        public void Copy(EventToInplement source)
        {
            this.wEvent = source.wEvent != null ? source.wEvent.GetCopy() : null;
            this.optionId = source.optionId;
            this.dayWhenBeExecuted = source.dayWhenBeExecuted;
            this.dayWhenBeEnded = source.dayWhenBeEnded;
            this.wasActivated = source.wasActivated;

            this.IsDoubleTargetEvent = source.IsDoubleTargetEvent;
            this.TargetPlayer = source.TargetPlayer;
            this.SecondaryTargetPlayer = source.SecondaryTargetPlayer;

            var wantedPlayer = GlobalManager.Instance.Countries.GetPlayerFromId(source.playerToUseId);
            this.PlayerToUse = wantedPlayer;
            this.SelectedTargets.Clear();
            this.SelectedTargets = new List<EffectTarget>(source.selectedTargets);
        }

        /// <summary>
        /// Restores saved CurrentValue into each modifier of this entry by finding saved data with
        /// the same mapping type, field name, owner ID and other-player ID. If several saved
        /// records match one modifier, the last one in the list wins. It only has an effect once
        /// NeutralizeModifiers is populated, which is why LoadValues calls it after ActivateOption.
        /// </summary>
        public void CopyNeutralization(EventToInplement  source)
        {
            foreach (var item in this.NeutralizeModifiers)
            {
                ParameterProvider.ParameterMappingType mappingType = item.CurrEffect.ParameterMapping;
                string field = item.CurrEffect.ParameterToModify;
                foreach (var neutralizeData in source.SerializedNeutralizationList)
                {
                    if (mappingType == neutralizeData.mappingType
                        && field == neutralizeData.field
                        && item.Owner.ID == neutralizeData.ownerId
                        && item.OtherPlayerId == neutralizeData.otherId)
                    {
                        item.CurrentValue = neutralizeData.currentValue;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the entry stored under the given index. The event is looked up by id in the
        /// manager's dictionary, then falls back to the relations manager's critical-relations
        /// event; if neither matches, wEvent stays null. Targets whose IDs no longer resolve to a
        /// player are skipped, so the loaded list can be shorter than the saved count.
        /// SerializationInfo getters throw when a key is missing, so the keys read here must match
        /// those SerializeMe writes.
        /// </summary>
        public void DeserializeMe(int index, System.Runtime.Serialization.SerializationInfo info)
        {
            var eventManager = GlobalManager.Instance.events;
            var playersProvider = GlobalManager.Instance.Countries;
            string num = index.ToString();
						var evID = info.GetString(string.Format(IMPL_EVENT_ID, num));
            var foundEvent = eventManager.GetEventById(evID);
            if (foundEvent != null)
            {
                this.wEvent = foundEvent;
            }
            else
            {
                var criticalRelationsEvent = GlobalManager.Instance.relations.CriticalRelationsEvent;
                if ((criticalRelationsEvent != null) && (criticalRelationsEvent.id == evID))
                {
                    this.wEvent = criticalRelationsEvent;
                }
            }

            this.optionId = info.GetInt32(string.Format(IMPL_OPTION_ID, num));
            this.dayWhenBeExecuted = info.GetInt32(string.Format(IMPL_DAY_WHEN_ACTIVE, num));
            this.dayWhenBeEnded = info.GetInt32(string.Format(IMPL_DAY_WHEN_END, num));
            this.wasActivated = info.GetBoolean(string.Format(IMPL_WAS_ACTIVATE, num));
            // Kept as a raw ID; it becomes a player only when Copy is called on a new entry built
            // from this one.
            this.playerToUseId = info.GetInt32(string.Format(IMPL_PLAYER_ID, num));
            int targetsNumber = info.GetInt32(string.Format(IMPL_TARGET_NR, num));
            for (int i = 0; i < targetsNumber; ++i)
            {
                int targetIndex = info.GetInt32(string.Format(IMPL_TARGET_PLAYER, num, i.ToString()));
                var wantedPlayer = playersProvider.GetPlayerFromId(targetIndex);
                if (wantedPlayer != null)
                {
                    this.SelectedTargets.Add(new EffectTarget(wantedPlayer));
                }
            }

            this.IsDoubleTargetEvent = info.GetBoolean(string.Format(IMPL_IS_DOUBLE_TARGET, num));
            // The two target IDs are only read when the flag is set, mirroring SerializeMe, which
            // only writes them in that case.
            if (this.IsDoubleTargetEvent)
            {
                int targetIndex = info.GetInt32(string.Format(IMPL_TARGET, num));
                this.TargetPlayer = playersProvider.GetPlayerFromId(targetIndex);
            
                targetIndex = info.GetInt32(string.Format(IMPL_SECONDARY_TARGET, num));
                this.SecondaryTargetPlayer = playersProvider.GetPlayerFromId(targetIndex);
            }

            int neutralizeCount = info.GetInt32(string.Format(IMPL_NEUTRAL_NR, num));
            for(int i = 0; i < neutralizeCount; ++i)
            {
                string index_in_string = i.ToString();
                var neutralizeData = new NeutralizationData();
                neutralizeData.currentValue = info.GetSingle(string.Format(IMPL_NEUTRAL_CURR, num, index_in_string));
                neutralizeData.ownerId = info.GetInt32(string.Format(IMPL_NEUTRAL_OWNER, num, index_in_string));
                neutralizeData.otherId = info.GetInt32(string.Format(IMPL_NEUTRAL_OTHER, num, index_in_string));
                neutralizeData.field = info.GetString(string.Format(IMPL_NEUTRAL_FIELD, num, index_in_string));
                // The enum was written as an int, so it is cast back here; renumbering the enum
                // would change what saved values mean.
                neutralizeData.mappingType = (ParameterProvider.ParameterMappingType)info.GetInt32(string.Format(IMPL_NEUTRAL_MAPPING, num, index_in_string));

                this.SerializedNeutralizationList.Add(neutralizeData);
            }
        }

        /// <summary>
        /// Writes this entry under keys suffixed with index. wEvent must be non-null, and for
        /// double-target entries both target players must be set, since their IDs are read without
        /// checks; a missing PlayerToUse is stored as -1.
        /// </summary>
        public void SerializeMe(int index, System.Runtime.Serialization.SerializationInfo info)
        {
            string index_in_string = index.ToString();
            info.AddValue(string.Format(IMPL_EVENT_ID, index_in_string), this.wEvent.id);
            info.AddValue(string.Format(IMPL_OPTION_ID, index_in_string), this.optionId);
            info.AddValue(string.Format(IMPL_DAY_WHEN_ACTIVE, index_in_string), this.dayWhenBeExecuted);
            info.AddValue(string.Format(IMPL_DAY_WHEN_END, index_in_string), this.dayWhenBeEnded);
            info.AddValue(string.Format(IMPL_WAS_ACTIVATE, index_in_string), this.wasActivated);
            if (this.PlayerToUse != null)
            {
                info.AddValue(string.Format(IMPL_PLAYER_ID, index_in_string), this.PlayerToUse.ID);
            }
            else
            {
                info.AddValue(string.Format(IMPL_PLAYER_ID, index_in_string), -1);
            }

            info.AddValue(string.Format(IMPL_IS_DOUBLE_TARGET, index_in_string), this.IsDoubleTargetEvent);
            if (this.IsDoubleTargetEvent)
            {
                info.AddValue(string.Format(IMPL_TARGET, index_in_string), this.TargetPlayer.ID);
                info.AddValue(string.Format(IMPL_SECONDARY_TARGET, index_in_string), this.SecondaryTargetPlayer.ID);
            }

            // A null target list is written as a count of 0, so DeserializeMe's target loop reads
            // nothing for it.
            if (this.SelectedTargets != null)
            {
                info.AddValue(string.Format(IMPL_TARGET_NR, index_in_string), this.SelectedTargets.Count);
                for (int i = 0; i < this.SelectedTargets.Count; ++i)
                {
                    var currentTarget = this.SelectedTargets[i];
                     info.AddValue(string.Format(IMPL_TARGET_PLAYER, index_in_string, i.ToString()), currentTarget.TargetPlayer.ID);
                }
            }
            else
            {
                 info.AddValue(string.Format(IMPL_TARGET_NR, index_in_string), 0);
            }

            // Each modifier's Owner and CurrEffect are read without null checks; a missing
            // OtherPlayer is stored as -1.
            info.AddValue(string.Format(IMPL_NEUTRAL_NR, index_in_string), this.NeutralizeModifiers.Count);

            for (int i = 0; i < this.NeutralizeModifiers.Count; ++i)
            {
                string currentIndex = i.ToString();
                var neutralizeModifier = this.NeutralizeModifiers[i];
                info.AddValue(string.Format(IMPL_NEUTRAL_CURR, index_in_string, currentIndex), neutralizeModifier.CurrentValue);
                info.AddValue(string.Format(IMPL_NEUTRAL_OWNER, index_in_string, currentIndex), neutralizeModifier.Owner.ID);
                if (neutralizeModifier.OtherPlayer != null)
                {
                    info.AddValue(string.Format(IMPL_NEUTRAL_OTHER, index_in_string, currentIndex), neutralizeModifier.OtherPlayer.ID);
                }
                else
                {
                    info.AddValue(string.Format(IMPL_NEUTRAL_OTHER, index_in_string, currentIndex), -1);
                }
                info.AddValue(string.Format(IMPL_NEUTRAL_MAPPING, index_in_string, currentIndex), (int)neutralizeModifier.CurrEffect.ParameterMapping);
                info.AddValue(string.Format(IMPL_NEUTRAL_FIELD, index_in_string, currentIndex), neutralizeModifier.CurrEffect.ParameterToModify);
            }
        }
    }

    /// <summary>
    /// One saved modifier value plus the four fields CopyNeutralization uses to match it back to a
    /// live modifier.
    /// </summary>
    public struct NeutralizationData
    {
        public float currentValue;
        public ParameterProvider.ParameterMappingType mappingType;
        public string field;
        public int ownerId;
        public int otherId;
    }

    /// <summary>
    /// This manager's own events; StartNew also appends events from the extra prefabs and the
    /// map-deals source. GetEventWithId, TriggerEvent, TriggerEventWithConditions and
    /// ExecuteAllEvetOptions search this list, so election events, which never enter it, are not
    /// found by them.
    /// </summary>
    [HideInInspector]
    public List<WorldEvent> eventsList;

    [SerializeField]
    private MapDealsManager mapDeals;

    [SerializeField]
    private EventsBeforeElections democracyEvents;

    [SerializeField]
    private EventsBeforeElections authoritarianismEvents;

    [SerializeField]
    private EventsBeforeElections totalitarianismEvents;

    /// <summary>
    /// Other EventManager objects whose eventsList entries StartNew merges into this manager; null
    /// slots are skipped.
    /// </summary>
    [SerializeField]
    private List<EventManager> additionalEventPrefabs = new List<EventManager>();

    /// <summary>
    /// Percent chance per check day: Random.Range(0, 100) returns 0..99, so 50 gives a 50% chance,
    /// 0 never checks and 100 always does.
    /// </summary>
    public int chanceToDayEvent = 50;
    /// <summary>
    /// Normal and random checks run only on days where time % interval is 0; with 3 they run on
    /// days 0, 3, 6 and so on, and 0 means every tick.
    /// </summary>
    public int checkEventInterval = 1;
    /// <summary>
    /// HandleRandomEvents waits for the end of the frame whenever the loop index is a multiple of
    /// this value; 0 makes it wait on every iteration.
    /// </summary>
    public int randomEventCalculationPerFrame = 10;
    public string temporaryTextKey = "EVENT_EFFECT_TEMPORARY";
    public string dayLeftForEffects = "EFFECT_DAY_LEFT";

    [Header("Scenario events settings")]
    public int chanceToDayScenarioEvent = 50;
    /// <summary>
    /// Unlike checkEventInterval, 0 here means the scenario roll never happens and Tick only counts
    /// the scenario counters down.
    /// </summary>
    public int checkScenarioEventInterval = 1;

    [Header("Debug options")]
    [SerializeField]
    private bool _showTriggerEventEffects = false;


    /// <summary>
    /// Id to event for every registered event, election events included; when two events share an
    /// id, the first one registered stays.
    /// </summary>
    private Dictionary<string, WorldEvent> allEvents = new Dictionary<string, WorldEvent>();
    /// <summary>
    /// Event whose window is open; SelectEventOption ignores choices for any other event unless
    /// told otherwise, then clears this field.
    /// </summary>
    private WorldEvent curentlyCheckedEvent;

    /// <summary>
    /// Events that are neither scenario nor random, checked by CheckEvents; applyOnlyOnce events
    /// are removed once queued.
    /// </summary>
    private List<WorldEvent> outsideCheckingList = new List<WorldEvent>();
    private List<WorldEvent> randomCheckingList = new List<WorldEvent>();
    private List<WorldEvent> scenarioCheckingList = new List<WorldEvent>();

    /// <summary>
    /// Events ready to display; CheckEventToShow takes one per Tick, so several queued events
    /// appear on consecutive ticks.
    /// </summary>
    private Queue<EventToShow> eventsToShow = new Queue<EventToShow>();
    /// <summary>
    /// Options chosen through SelectEventOption, waiting to be activated, neutralized and ended by
    /// Tick.
    /// </summary>
    private List<EventToInplement> eventToInplement = new List<EventToInplement>();
    /// <summary>
    /// Events whose EventDelay is counted down each Tick before their conditions are checked again.
    /// </summary>
    private List<EventToShow> delayedEventsToShow = new List<EventToShow>();
    /// <summary>
    /// Scratch lists rebuilt on each random or scenario pass and shuffled in place, so the live
    /// check lists keep their order.
    /// </summary>
    private List<WorldEvent> randomEventsTemporaryList = new List<WorldEvent>();
    private List<WorldEvent> randomScenarioEventsTemporaryList = new List<WorldEvent>();

    [Header("Events before elections")]
    [SerializeField]
    private int daysBeforeElections = 30;
    [SerializeField]
    private int daysBetweenElecitonsEvents = 3;
    /// <summary>
    /// Passed to EventsBeforeElections.HandlePlayer for whichever political system the player has.
    /// </summary>
    [SerializeField]
    private int maxElectionEvents = 2;

    /// <summary>
    /// Events flagged CheckAfterNewGame, kept unique by id, and checked once by
    /// TriggerFirstDayEvents.
    /// </summary>
    private List<WorldEvent> eventsToCheckAfterNewGameList = new List<WorldEvent>();

    /// <summary>
    /// Static, so every EventManager registers with the same timer loop.
    /// </summary>
    public static TimerLoop.Type timerLoopType = TimerLoop.Type.DailyUpdate;

    // Use this for initialization
    protected virtual void Start()
	{
	}

    /// <summary>
    /// Scratch list reused by HandleAIPlayers; each call clears it before filling it.
    /// </summary>
    private List<GlobalPlayer> availablePlayers = new List<GlobalPlayer>();

    public bool ShowTriggerEventEffects
    {
        get { return _showTriggerEventEffects; }
    }

    public List<EventManager> AdditionalEventPrefabs
    {
        get
        {
            return additionalEventPrefabs;
        }
    }

    public Dictionary<string, WorldEvent> AllEvents
    {
        get
        {
            return allEvents;
        }
    }

    public EventsBeforeElections DemocracyEvents
    {
        get { return democracyEvents; }
    }

    public EventsBeforeElections AuthoritarianismEvents
    {
        get { return authoritarianismEvents; }
    }

    public EventsBeforeElections TotalitarianismEvents
    {
        get { return totalitarianismEvents; }
    }

    public int DaysBeforeElections
    {
        get { return daysBeforeElections; }
    }

    public int DaysBetweenElectionsEvents
    {
        get { return daysBetweenElecitonsEvents; }
    }

    public MapDealsManager MapDeals
    {
        get { return mapDeals; }
    }

    public List<WorldEvent> EventsToCheckAfterNewGameList
    {
        get { return eventsToCheckAfterNewGameList; }
    }

    /// <summary>
    /// Registers every event source in order. Own events get eid values from 0, and each later
    /// source continues the count; for example 3 own events get 0..2 and a prefab with 2 events
    /// gets 3 and 4. Election events are only added to the dictionary and localized, so they never
    /// enter the check lists. Timer registration comes last, after all lists are filled.
    /// </summary>
    public void StartNew()
	{
        int lastID = this.AddEventsToLists(this.name, this.eventsList, 0);

        foreach (var item in this.additionalEventPrefabs)
        {
            if (item != null)
            {
                // Prefab events are appended to this manager's eventsList and localized, so id
                // lookups on eventsList find them.
                lastID = this.AddEventsToLists(item.name, item.eventsList, lastID, true);
            }
        }

        // mapDeals must be assigned, since its SourceEvents is read without a null check.
        if (this.mapDeals.SourceEvents != null)
        {
            // forceOnlyTrigger sets canBeOnlyTriggered, so CheckEvents and the random and scenario
            // passes skip map-deal events and they fire only through the trigger methods.
            lastID = this.AddEventsToLists(this.mapDeals.SourceEvents.name, this.mapDeals.SourceEvents.eventsList, lastID, true, true);
        }

        if (this.DemocracyEvents != null)
        {
            this.AddElectionEventsToLists(this.DemocracyEvents);
            this.DemocracyEvents.Localize();
        }

        if (this.AuthoritarianismEvents != null)
        {
            this.AddElectionEventsToLists(this.AuthoritarianismEvents);
            this.AuthoritarianismEvents.Localize();
        }

        if (this.TotalitarianismEvents != null)
        {
            this.AddElectionEventsToLists(this.TotalitarianismEvents);
            this.TotalitarianismEvents.Localize();
        }

        GlobalManager.Instance.timer.AddObjectToUpdate(this, EventManager.timerLoopType);
    }

    public void SaveState(BinaryWriter bw)
    {}

    public void TriggerFirstDayEvents()
    {
        if (this.EventsToCheckAfterNewGameList == null)
        {
            return;
        }

        for (int i = 0; i < this.EventsToCheckAfterNewGameList.Count; i++  )
        {
            // A delay of -1 makes TriggerEventWithConditions check conditions now and queue the
            // event for display without delay.
            this.TriggerEventWithConditions(this.EventsToCheckAfterNewGameList[i].id, -1);
        }
    }

    /// <summary>
    /// Picks the election event set by the player's political system; other system types, or a
    /// missing set, do nothing.
    /// </summary>
    public void HandlePlayerBeforeElections(GlobalPlayer player)
    {
        var playerPoliticalSystem = player.PoliticSystem.type;
        if (playerPoliticalSystem == PoliticSystem.Type.Democracy)
        {
            if (this.DemocracyEvents != null)
            {
                this.DemocracyEvents.HandlePlayer(player, this.maxElectionEvents);
            }
        }
        else if (playerPoliticalSystem == PoliticSystem.Type.Autoritarism)
        {
            if (this.AuthoritarianismEvents != null)
            {
                this.AuthoritarianismEvents.HandlePlayer(player, this.maxElectionEvents);
            }
        }
        else if(playerPoliticalSystem == PoliticSystem.Type.Totalitarim)
        {
            if (this.TotalitarianismEvents)
            {
                this.TotalitarianismEvents.HandlePlayer(player, this.maxElectionEvents);
            }
        }
    }

    public void LoadState(BinaryReader br)
    {
        //nothing to do
    }

    /// <summary>
    /// A delay of 0 or less queues the given event object straight away. A positive delay replaces
    /// any delayed entry with the same event object and player, so at most one such entry exists
    /// for that pair and the countdown restarts.
    /// </summary>
    public void AddEventToShow(WorldEvent newEvent, int startDelay = -1)
    {
        var eventToShow = new EventToShow(newEvent.eventPlayer, newEvent, startDelay, newEvent.SelectedTargets);
        if (startDelay <= 0)
        {
            this.eventsToShow.Enqueue(eventToShow);
        }
        else
        {
            var searchedDelayedEvent = this.GetDelayedEventToShow(newEvent);
            if (searchedDelayedEvent != null)
            {
                this.delayedEventsToShow.Remove(searchedDelayedEvent);
            }
            this.delayedEventsToShow.Add(eventToShow);
        }
    }

    public List<WorldEvent> GetRandomEvents()
    {
        return this.randomCheckingList;
    }

    public List<WorldEvent> GetNormalEvents()
    {
        return this.outsideCheckingList;
    }

    /// <summary>
    /// Matches by reference on the event and its current eventPlayer; TriggerEvent instead matches
    /// delayed entries by event id.
    /// </summary>
    public EventToShow GetDelayedEventToShow(WorldEvent delayedEvent)
    {
        var searchedEventPlayer = delayedEvent.eventPlayer;
        var foundEvent = this.delayedEventsToShow.Find(currentEvent =>
        {
            return (currentEvent.CurrentEvent == delayedEvent) && (currentEvent.EventPlayer == searchedEventPlayer);
        });

        return foundEvent;
    }

    /// <summary>
    /// Order matters: delayed events are counted down and may be queued before CheckEventToShow
    /// takes one, and option scheduling runs before the random rolls. The scenario roll runs on its
    /// own interval, while the early return below skips normal and random handling on days off
    /// their interval.
    /// </summary>
    public void Tick()
    {
        this.mapDeals.Tick();
        this.HandleDelayedEvents();

        this.CheckEventToShow();

        int curentTime = GlobalManager.Instance.timer.GetCurentTime();
        // After RemoveAt the index is stepped back, so the entry that moved into slot i is not
        // skipped.
        for (var i = 0; i < this.eventToInplement.Count; ++i)
        {
            var eventToApply = this.eventToInplement[i];
            if (eventToApply == null || eventToApply.wEvent == null)
            {
                this.eventToInplement.RemoveAt(i);
                --i;
                continue;
            }

            if (!eventToApply.wasActivated)
            {
                if (eventToApply.dayWhenBeExecuted == curentTime)
                {
                    // Saved targets are put back on the event first, so the event carries this
                    // entry's targets when the option runs.
                    eventToApply.wEvent.SelectedTargets = eventToApply.SelectedTargets;
                    eventToApply.wEvent.ActivateOption(eventToApply.optionId, eventToApply.PlayerToUse, eventToApply.NeutralizeModifiers);
                    eventToApply.wasActivated = true;
                }
            }
            else if (this.eventToInplement[i].dayWhenBeEnded == curentTime)
            {
                var endingEvent = eventToApply.wEvent;
                endingEvent.SelectedTargets = eventToApply.SelectedTargets;
                if (!eventToApply.IsDoubleTargetEvent)
                {
                    eventToApply.wEvent.DeactivateOption(eventToApply.optionId, eventToApply.PlayerToUse);
                }
                else
                {
                    eventToApply.wEvent.DeactivateDoubleTargetOption(eventToApply.optionId, eventToApply.PlayerToUse,
                        eventToApply.TargetPlayer, eventToApply.SecondaryTargetPlayer);
                }
                this.eventToInplement.RemoveAt(i);
                --i;
            }
            else
            {
                // On every tick after activation and before the end day, the option's
                // neutralization is applied again with the entry's modifier list.
                eventToApply.wEvent.NeutralizeOption(eventToApply.NeutralizeModifiers);
            }
        }

        // On scenario check days the scenario counters are not decreased; they only go down on the
        // other days.
        if (this.checkScenarioEventInterval != 0 && curentTime % this.checkScenarioEventInterval == 0)
        {
            if (UnityEngine.Random.Range(0, 100) < this.chanceToDayScenarioEvent)
            {
                this.HandleRandomScenarioEvents();
            }
        }
        else
        {
            this.DecreaseCheckTimes(this.scenarioCheckingList);
        }

        // TicksToNextCheck for normal and random events therefore counts check days, not ticks.
        if (this.checkEventInterval != 0)
        {
            if (curentTime % this.checkEventInterval != 0)
            {
                return;
            }
        }

        this.DecreaseCheckTimes(this.outsideCheckingList);
        this.DecreaseCheckTimes(this.randomCheckingList);

        if (UnityEngine.Random.Range(0, 100) < this.chanceToDayEvent)
        {
            this.CheckEvents();
        }
    }

    /// <summary>
    /// Takes one queued entry; entries without an event or player are dropped. The shown event is
    /// marked triggered, and so is the event in eventsList with the same id, which is the one
    /// GetEventById and WasEventAlreadyTriggered see.
    /// </summary>
    private void CheckEventToShow()
    {
        if (this.eventsToShow.Count > 0)
        {
            var eventToShow = this.eventsToShow.Dequeue();
            if (eventToShow.CurrentEvent != null && eventToShow.EventPlayer != null)
            {
                var questionEvent = eventToShow.CurrentEvent;
                var eventFromList = this.eventsList.Find(obj => { return obj.id == questionEvent.id; });
                if (eventFromList != null)
                {
                    eventFromList.EventTriggered = true;
                }
                questionEvent.EventTriggered = true;
                questionEvent.SelectedTargets = eventToShow.SelectedTargets;
                this.ShowEventWindow(questionEvent, eventToShow.EventPlayer);
            }
        }
    }

    /// <summary>
    /// Resets the counter so the event is eligible at the next check. Routing looks only at
    /// isRandomEvent, so a scenario event goes to the normal list here, and the event is not added
    /// to the id dictionary.
    /// </summary>
    public void AddEvent(WorldEvent wEvent)
    {
        wEvent.TicksToNextCheck = 0;
        if (wEvent.isRandomEvent)
        {
            randomCheckingList.Add(wEvent);
        }
        else
        {
            outsideCheckingList.Add(wEvent);
        }
    }


    /// <summary>
    /// Runs every option of the event on target at once, bypassing the show queue and scheduling.
    /// eventId must exist in eventsList, since the found event is used without a null check; the
    /// human player is set as eventPlayer and used to calculate targets.
    /// </summary>
    public void ExecuteAllEvetOptions(string eventId, GlobalPlayer target)
    {
        var playerToUse = GlobalManager.Instance.Player;
        var wEvent = this.eventsList.Find(ev => ev.id == eventId);
        wEvent.eventPlayer = playerToUse;
        wEvent.CalculateTargets(playerToUse);
        wEvent.CheckConditions(target);

        for (var i = 0; i < wEvent.options.Count; i++)
        {
            wEvent.ActivateOption(i, target, null, false, 0, true);
        }
    }

    /// <summary>
    /// Linear search of eventsList; GetEventById uses the dictionary and also finds election
    /// events.
    /// </summary>
    public WorldEvent GetEventWithId(string id)
    {
        return this.eventsList.Find(ev => ev.id == id);
    }

    /// <summary>
    /// Shows an event without checking its conditions now. A countryId that resolves to no player,
    /// or a null one, falls back to the human player. A positive delay adds a delayed copy only if
    /// none is pending for this event and player, so a second trigger does not restart the
    /// countdown. With no delay, any pending delayed copy is cancelled and a copy is queued.
    /// </summary>
    public void TriggerEvent(string eventId, string countryId = null, int startDelay = -1, bool showImediate = false)
    {
        var gm = GlobalManager.Instance;
        GlobalPlayer targetPlayer = null;
        // Any non-null countryId, the empty string included, is looked up.
        if(countryId != null || countryId == string.Empty)
        {
            targetPlayer = gm.Countries.GetPlayerFromCountryId(countryId);
        }

        if(targetPlayer == null)
        {
            targetPlayer = gm.Player;
        }

        var wEvent = this.GetEventWithId(eventId);
        if (wEvent == null)
        {
            Debug.LogWarning(string.Format("Event with this id {0} didn't exist", eventId));
            return;
        }

        wEvent.eventPlayer = targetPlayer;
        wEvent.CalculateTargets(targetPlayer);
        if (wEvent.RequiresTarget && wEvent.SelectedTargets.Count == 0)
        {
            // Target not found, we should skip showing the event
            Debug.LogWarning(string.Format("target for event {0} not found.", eventId));
            return;
        }

        var getDelayedEventToShow = this.delayedEventsToShow.Find(currentEvent =>
        {
            return (currentEvent.CurrentEvent.id == wEvent.id) && (currentEvent.EventPlayer == targetPlayer);
        });

        bool wasDelayedEventToShow = (getDelayedEventToShow != null);

        if (startDelay > 0)
        {
            if (!wasDelayedEventToShow)
            {
                var wEventCopy = wEvent.GetCopy();
                this.delayedEventsToShow.Add(new EventToShow(targetPlayer, wEventCopy, startDelay, wEvent.SelectedTargets));
            }
        }
        else
        {
            if (wasDelayedEventToShow)
            {
                this.delayedEventsToShow.Remove(getDelayedEventToShow);
            }

            // The original event's delay is cleared before copying, so the queued copy has no
            // delay.
            wEvent.EventDelay = 0;
            wEvent.eventPlayer = targetPlayer;
            var wEventCopy = wEvent.GetCopy();
            this.eventsToShow.Enqueue(new EventToShow(targetPlayer, wEventCopy, 0, wEventCopy.SelectedTargets));
            // CheckEventToShow shows the front of the queue, which is this event only if the queue
            // was empty before.
            if (showImediate)
            {
                this.CheckEventToShow();
            }
        }
    }

    /// <summary>
    /// Returns false for an unknown id.
    /// </summary>
    public bool WasEventAlreadyTriggered(string eventId)
    {
        var worldEvent = this.GetEventById(eventId);
        if (worldEvent != null)
        {
            return worldEvent.EventTriggered;
        }
        return false;
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift entries not yet visited. An entry added with
    /// EventDelay 3 reaches 0 on the third call that processes it. Due entries are removed whether
    /// or not they pass, so an event that fails its conditions or finds no target is dropped, not
    /// retried.
    /// </summary>
    private void HandleDelayedEvents()
    {
        for (int i = this.delayedEventsToShow.Count - 1; i >= 0; i--)
        {
            var currentEvnetToShow = this.delayedEventsToShow[i];
            currentEvnetToShow.EventDelay--;
            if (currentEvnetToShow.EventDelay <= 0)
            {
                this.delayedEventsToShow.RemoveAt(i);
                // The stored player is set before the check, but CheckEvent may replace it:
                // human-target events use the human player, and AI or all-target events pick a
                // random passing country.
                currentEvnetToShow.CurrentEvent.eventPlayer = currentEvnetToShow.EventPlayer;
                var eventToCheck = currentEvnetToShow.CurrentEvent;
                if (this.CheckEvent(eventToCheck))
                {
                    if (eventToCheck.RequiresTarget)
                    {
                        eventToCheck.CalculateTargets(eventToCheck.eventPlayer);
                        if (eventToCheck.SelectedTargets.Count == 0)
                        {
                            continue;
                        }
                    }

                    this.eventsToShow.Enqueue(new EventToShow(eventToCheck.eventPlayer, eventToCheck, 0, eventToCheck.SelectedTargets));
                }
            }
        }
    }

    /// <summary>
    /// A positive delay skips the condition check now and leaves it to HandleDelayedEvents when the
    /// delay ends; 0 or less checks conditions, starts the cooldown and computes targets, and
    /// queues a copy at once. -1 and 0 behave the same, since the delay is clamped to 0. An unknown
    /// id only logs a warning.
    /// </summary>
    public void TriggerEventWithConditions(string eventId, int delay)
    {
        var wEvent = this.eventsList.Find(ev => ev.id == eventId);
        if (wEvent == null)
        {
            Debug.LogWarningFormat("WRONG_ID effect - trigger ewent with condition : event - {0}", eventId);
        }
        if (wEvent != null)
        {
            if (((delay > 0) || (this.CheckEvent(wEvent))))
            {
                if (delay <= 0)
                {
                    wEvent.ActivateCooldown();
                    wEvent.CalculateTargets(wEvent.eventPlayer);
                    if (wEvent.RequiresTarget && wEvent.SelectedTargets.Count == 0)
                    {
                        return;
                    }
                }
                var copy   = wEvent.GetCopy();
                int delayToUse = delay < 0 ? 0 : delay;
                var eventToShow = new EventToShow(copy.eventPlayer, copy, delayToUse, copy.SelectedTargets);

                if (delay > 0)
                {
                    this.delayedEventsToShow.Add(eventToShow);
                }
                else
                {
                    this.eventsToShow.Enqueue(eventToShow);
                }

                // Removal only touches outsideCheckingList, so random or scenario events with
                // applyOnlyOnce stay in their lists here.
                if (wEvent.applyOnlyOnce)
                {
                    this.outsideCheckingList.Remove(wEvent);
                }
            }
        }
    }

    /// <summary>
    /// Scans the normal list from the end and queues at most one event per call. An event that
    /// passes but has no target still gets its cooldown and counter reset, and the scan goes on.
    /// When nothing is queued, the random pass starts as a coroutine spread over frames.
    /// </summary>
    private void CheckEvents()
    {
		bool foundEvent= false;
		for (var i = this.outsideCheckingList.Count - 1; i >= 0; --i)
		{
			var wEvent = this.outsideCheckingList[i];
			if (wEvent.TicksToNextCheck <= 0 && !wEvent.canBeOnlyTriggered)
			{
				// The counter is reset before the check, so a failing event waits checkingDuration
				// check days before it is tried again.
				wEvent.TicksToNextCheck = wEvent.checkingDuration;
				if (this.CheckEvent(wEvent))
				{
					wEvent.ActivateCooldown();
					wEvent.CalculateTargets(wEvent.eventPlayer);
					if (wEvent.RequiresTarget && wEvent.SelectedTargets.Count == 0)
					{
						continue;
					}

					var wEventCopy = wEvent.GetCopy();
					this.eventsToShow.Enqueue(new EventToShow(wEventCopy.eventPlayer, wEventCopy, 0, wEventCopy.SelectedTargets));
					if (wEvent.applyOnlyOnce)
					{
						this.outsideCheckingList.RemoveAt(i);
					}
					foundEvent = true;						
					break;
				}
			}
		}

        if (!foundEvent)
        {
            this.StartCoroutine(this.HandleRandomEvents());
        }
    }

    /// <summary>
    /// Returns null for an unknown id; Dictionary throws on a null key, so id must not be null.
    /// </summary>
    public WorldEvent GetEventById(string id)
    {
        WorldEvent wEvent = null;
        this.AllEvents.TryGetValue(id, out wEvent);
        return wEvent;
    }

    /// <summary>
    /// Registers election events in the id dictionary only, so they are never checked periodically.
    /// </summary>
    private void AddElectionEventsToLists(EventsBeforeElections events)
    {
        foreach (var item in events.EventsList)
        {
            this.AddEventToGlobalList(item.CurrentEvent);
        }
    }

    /// <summary>
    /// Returns the next free eid. Each event goes to exactly one check list, with scenario taking
    /// priority over random. An event whose id is already registered is still added to its check
    /// list and to eventsList, but the dictionary keeps the first one and a warning is logged.
    /// </summary>
    private int AddEventsToLists(string managerName, List<WorldEvent> eventList, int startingNumber, bool addToEventsList = false, bool forceOnlyTrigger = false)
    {
        int currId = startingNumber;
        foreach (var wEvent in eventList)
        {
            wEvent.eid = currId;
            wEvent.EventTriggered = false;
            if (forceOnlyTrigger)
            {
                wEvent.canBeOnlyTriggered = true;
            }
            ++currId;
            wEvent.TicksToNextCheck = 0;
            if (wEvent.isScenarioEvent)
            {
                scenarioCheckingList.Add(wEvent);
            }
            else if (wEvent.isRandomEvent)
            {
                randomCheckingList.Add(wEvent);
            }
            else
            {
                outsideCheckingList.Add(wEvent);
            }

            if (addToEventsList)
            {
                eventsList.Add(wEvent);
                wEvent.LoadLocalization();
            }

            if (wEvent.CheckAfterNewGame
                   && (this.EventsToCheckAfterNewGameList.Find(obj => { return obj.id == wEvent.id; }) == null))
            {
                this.EventsToCheckAfterNewGameList.Add(wEvent);
            }

            if (!this.AddEventToGlobalList(wEvent))
            {
                Debug.LogWarningFormat("Event witch id {0} alredy exist [Manager Object Name: {1}]", wEvent.id, managerName);
            }
        }

        return currId;
    }

    /// <summary>
    /// Turns a chosen option into a scheduled entry. It only accepts the event whose window is
    /// open, unless ignoreCurrentEvent is set, and clears that event afterwards, so a second choice
    /// for the same window is ignored. The option index is found by reference and is -1 if the
    /// option is not in the list.
    /// </summary>
    public void SelectEventOption(WorldEvent worldEvent, WorldEventOption eventOption, GlobalPlayer player, bool ignoreCurrentEvent = false)
    {
        if ((this.curentlyCheckedEvent == worldEvent) || ignoreCurrentEvent)
        {
            int id = worldEvent.options.FindIndex(opt => opt == eventOption);
            var tmp = new EventToInplement();
            tmp.optionId = id;
            tmp.wEvent = worldEvent;
            tmp.PlayerToUse = player;
            // Both durations are raised to at least 1. With time 10, applyTimeDuration 0 and
            // durationTime 5, the option activates on day 11, is neutralized on days 12 to 15, and
            // ends on day 16.
            tmp.dayWhenBeExecuted = GlobalManager.Instance.timer.GetCurentTime() + Mathf.Max(1, eventOption.applyTimeDuration);
            tmp.dayWhenBeEnded = tmp.dayWhenBeExecuted + Mathf.Max(1, eventOption.durationTime);
            tmp.wasActivated = false;
            // The entry shares the event's target list object rather than copying it.
            tmp.SelectedTargets = worldEvent.SelectedTargets;

            tmp.IsDoubleTargetEvent = eventOption.IsDoubleTargetOption;
            tmp.TargetPlayer = eventOption.TargetPlayer;
            tmp.SecondaryTargetPlayer = eventOption.SecondaryTargetPlayer;

            this.eventToInplement.Add(tmp);
            this.curentlyCheckedEvent = null;
        }
    }

    /// <summary>
    /// Returns false without replacing anything when the id is already present, so the first
    /// registration wins.
    /// </summary>
    public bool AddEventToGlobalList(WorldEvent wEvent)
    {
        var getEventById = GetEventById(wEvent.id);
        if (getEventById == null)
        {
            AllEvents.Add(wEvent.id, wEvent);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shuffles and checks random events in one pass: each iteration swaps a random element from
    /// 0..i into slot i, handles it, and removes it, so the scratch list always holds i + 1
    /// elements and each event is looked at once, in random order. It stops at the first event
    /// queued. With a per-frame value of 10 and 25 events, it waits for the frame end at i = 20, 10
    /// and 0.
    /// </summary>
    private IEnumerator HandleRandomEvents()
    {
        this.randomEventsTemporaryList.Clear();
        this.randomEventsTemporaryList.AddRange(this.randomCheckingList);

        for (int i = this.randomEventsTemporaryList.Count - 1; i >= 0; i--)
        {
            // Once the live random list is empty, the remaining iterations do nothing.
            if (this.randomCheckingList.Count > 0)
            {
                int pickIndex = UnityEngine.Random.Range(0, i + 1);
                var randEvent = this.randomEventsTemporaryList[pickIndex];
                this.randomEventsTemporaryList[pickIndex] = this.randomEventsTemporaryList[i];
                this.randomEventsTemporaryList[i] = randEvent;
                if( this.randomEventCalculationPerFrame == 0 || i % this.randomEventCalculationPerFrame == 0 )
                {
                    yield return new WaitForEndOfFrame();
                }
                if (randEvent.canBeOnlyTriggered)
                {
                    this.randomEventsTemporaryList.RemoveAt(i);
                    continue;
                }
                else if (randEvent.TicksToNextCheck <= 0)
                {
                    randEvent.TicksToNextCheck = randEvent.checkingDuration;
                    if (this.CheckEvent(randEvent))
                    {
                        randEvent.ActivateCooldown();
                        randEvent.CalculateTargets(randEvent.eventPlayer);
                        if (randEvent.RequiresTarget && randEvent.SelectedTargets.Count == 0)
                        {
                            this.randomEventsTemporaryList.RemoveAt(i);
                            continue;
                        }

                        var randomEvent = randEvent.GetCopy();
                        this.eventsToShow.Enqueue(new EventToShow(randomEvent.eventPlayer, randomEvent, 0, randomEvent.SelectedTargets));
                        if (randEvent.applyOnlyOnce)
                        {
                            // For applyOnlyOnce the event leaves the live list for good; the break
                            // below skips the general removal at the end of the loop.
                            this.randomCheckingList.Remove(randEvent);
                            this.randomEventsTemporaryList.RemoveAt(i);
                        }
                    
                        break;
                    }
                }
                this.randomEventsTemporaryList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Same shuffle-and-check pass as HandleRandomEvents over the scenario list, but it runs
    /// synchronously inside Tick without waiting for frames, and queues at most one event.
    /// </summary>
    private void HandleRandomScenarioEvents()
    {
        this.randomScenarioEventsTemporaryList.Clear();
        this.randomScenarioEventsTemporaryList.AddRange(this.scenarioCheckingList);

        for (int i = this.randomScenarioEventsTemporaryList.Count - 1; i >= 0; i--)
        {
            if (this.scenarioCheckingList.Count > 0)
            {
                int pickIndex = UnityEngine.Random.Range(0, i + 1);
                var randEvent = this.randomScenarioEventsTemporaryList[pickIndex];
                this.randomScenarioEventsTemporaryList[pickIndex] = this.randomScenarioEventsTemporaryList[i];
                this.randomScenarioEventsTemporaryList[i] = randEvent;
                if (randEvent.canBeOnlyTriggered)
                {
                    this.randomScenarioEventsTemporaryList.RemoveAt(i);
                    continue;
                }
                else if (randEvent.TicksToNextCheck <= 0)
                {
                    randEvent.TicksToNextCheck = randEvent.checkingDuration;
                    if (this.CheckEvent(randEvent))
                    {
                        randEvent.ActivateCooldown();
                        randEvent.CalculateTargets(randEvent.eventPlayer);
                        if (randEvent.RequiresTarget && randEvent.SelectedTargets.Count == 0)
                        {
                            this.randomScenarioEventsTemporaryList.RemoveAt(i);
                            continue;
                        }

                        var randomEvent = randEvent.GetCopy();
                        this.eventsToShow.Enqueue(new EventToShow(randomEvent.eventPlayer, randomEvent, 0, randomEvent.SelectedTargets));
                        if (randEvent.applyOnlyOnce)
                        {
                            this.scenarioCheckingList.Remove(randEvent);
                            this.randomScenarioEventsTemporaryList.RemoveAt(i);
                        }
                    
                        break;
                    }
                }
                this.randomScenarioEventsTemporaryList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Human-target events are checked against the human player only, AI-target events against
    /// every other country, and all-target events against every country; any other target type
    /// fails. Passing checks set eventPlayer on the event.
    /// </summary>
    private bool CheckEvent(WorldEvent worldEvent)
    {
        GlobalPlayer player = GlobalManager.Instance.Player;
        switch (worldEvent.eventTargetType)
        {
            case WorldEvent.EventTargetType.AI_PLAYER:
                {
                    return this.HandleAIPlayers(worldEvent, player, availablePlayers);
                }
            case WorldEvent.EventTargetType.HUMAN_PLAYER:
                {
                    return this.CheckEventOnPlayer(player, worldEvent);
                }
            case WorldEvent.EventTargetType.ALL:
                {
                    return this.HandleAIPlayers(worldEvent, null, availablePlayers);
                }
        }
        return false;
    }

    /// <summary>
    /// Fills availablePlayers with the countries that pass and returns whether any did. The final
    /// assignment is needed because CheckEventOnPlayer leaves eventPlayer set to the last country
    /// checked, or null if that one failed; for example, if A and C pass and B fails, the event
    /// ends on A or C chosen at random.
    /// </summary>
    private bool HandleAIPlayers(WorldEvent currentEvent, GlobalPlayer humanPlayer, List<GlobalPlayer> availablePlayers)
    {
        var aiPlayers = GlobalManager.Instance.Countries.Gplayers;
        availablePlayers.Clear();
        for (int i = 0; i < aiPlayers.Count; i++)
        {
            GlobalPlayer currPlayer = aiPlayers[i];
            // A null humanPlayer lets every country through, which is how the all-target type is
            // handled.
            if ((currPlayer != humanPlayer) || (humanPlayer == null))
            {
                bool checkResult = this.CheckEventOnPlayer(currPlayer, currentEvent);
                if (checkResult)
                {
                    availablePlayers.Add(currPlayer);
                }
            }
        }

        var availablePlayersCount = availablePlayers.Count;
        if (availablePlayersCount == 1)
        {
            currentEvent.eventPlayer = availablePlayers[0];
        }
        else if (availablePlayersCount > 1)
        {
            currentEvent.eventPlayer = availablePlayers[UnityEngine.Random.Range(0, availablePlayersCount)];
        }
        return availablePlayersCount > 0;
    }

    /// <summary>
    /// Side effect: sets the event's eventPlayer to player on success and to null on failure, even
    /// if another player was set before.
    /// </summary>
    public bool CheckEventOnPlayer(GlobalPlayer player, WorldEvent currentEvent)
    {
        bool checkEvent = currentEvent.CheckEvent(player);
		if( checkEvent ){

			//add this so we can make sure we get an event target
			currentEvent.eventPlayer = player;
		}else{
			currentEvent.eventPlayer = null;
		}
		return checkEvent;
    }

    /// <summary>
    /// An event with no options is logged and not shown. AI targets of events with HideWindowForAI,
    /// and any target of events with hideWindow, get option 0 chosen automatically; otherwise the
    /// window opens and the choice waits for SelectEventOption. Opening another window before a
    /// choice replaces curentlyCheckedEvent, so a choice for the earlier event is then ignored.
    /// Achievements are checked in every case that reaches the end.
    /// </summary>
    public void ShowEventWindow(WorldEvent worldEvent, GlobalPlayer eventCountryTarget)
    {
        var hasOptions = (worldEvent.options.Count > 0);
        if (!hasOptions)
        {
            Debug.LogError(string.Format("Event with id '{0}' must have one or more options to choose", worldEvent.id));
            return;
        }

        this.curentlyCheckedEvent = worldEvent;
        var eventWindow = UnityUiRoot.Instance.EventWindow;

        if (worldEvent.HideWindowForAI && eventCountryTarget != null && !eventCountryTarget.IsHumanPlayer)
        {
            if (hasOptions)
            {
                this.SelectEventOption(worldEvent, worldEvent.options[0], eventCountryTarget, true);
            }
        }
        else if (!worldEvent.hideWindow)
        {
            if (worldEvent.eventPlayer == null)
            {
                worldEvent.eventPlayer = eventCountryTarget;
            }
            eventWindow.Load(worldEvent);
            eventWindow.Show();
        }
        else if (hasOptions)
        {
            this.SelectEventOption(worldEvent, worldEvent.options[0], eventCountryTarget, true);
        }

        var achievementsManager = AchievementsManager.Instance;
        if (achievementsManager != null)
        {
            achievementsManager.CheckAchievementsList<AchievementEventTriggered>(achievementsManager.TriggeredEventsAchievements);
        }
    }

    /// <summary>
    /// Counters stop at 0, and 0 means the event is due at its next check.
    /// </summary>
    private void DecreaseCheckTimes(List<WorldEvent> eventsList)
    {
        foreach (WorldEvent worldEvent in eventsList)
        {
            if (worldEvent.TicksToNextCheck > 0)
            {
                worldEvent.TicksToNextCheck--;
            }
        }
    }

    /// <summary>
    /// The lists are new, but they hold the same event, entry and show objects as the live state.
    /// The queue is written out in dequeue order. eventsAlreadyActivated gets every registered
    /// event whose applyOnlyOnce flag is set; the filter reads only that flag.
    /// </summary>
    public EventManagerSaveState GetManagerSaveState()
    {
        EventManagerSaveState saveState = new EventManagerSaveState();
        saveState.outsideEventsList = new List<WorldEvent>(outsideCheckingList);
        saveState.randomEventList = new List<WorldEvent>(randomCheckingList);
        saveState.scenarioEventList = new List<WorldEvent>(scenarioCheckingList);
        saveState.eventsToInplement = new List<EventToInplement>(eventToInplement);
        saveState.delayedEvents = new List<EventToShow>(delayedEventsToShow);

        saveState.eventsToShow = new List<EventToShow>();
        foreach (EventToShow eventToShow in this.eventsToShow)
        {
            saveState.eventsToShow.Add(eventToShow);
        }

        saveState.eventsAlreadyActivated = new List<WorldEvent>();
        foreach (WorldEvent worldEvent in AllEvents.Values)
        {
            if (worldEvent.applyOnlyOnce)
            {
                saveState.eventsAlreadyActivated.Add(worldEvent);
            }
        }

        return saveState;
    }

    /// <summary>
    /// Replaces every list with the saved ones and rebuilds scheduled entries through Copy. Entries
    /// whose event could not be resolved are dropped. Entries already activated are activated
    /// again, with true and their end day as extra arguments, and then get their neutralization
    /// values restored. Entries without a resolved player are kept but not reactivated.
    /// </summary>
    public void LoadValues(EventManagerSaveState source)
    {
        outsideCheckingList.Clear();
        outsideCheckingList = new List<WorldEvent>(source.outsideEventsList);
        randomCheckingList.Clear();
        randomCheckingList = new List<WorldEvent>(source.randomEventList);
        scenarioCheckingList.Clear();
        scenarioCheckingList = new List<WorldEvent>(source.scenarioEventList);

        //### delayed events to show
        delayedEventsToShow.Clear();
        delayedEventsToShow = new List<EventToShow>(source.delayedEvents);

        //### events to show
        eventsToShow.Clear();
        // Re-enqueued in list order, so display order matches the saved queue.
        foreach (var item in source.eventsToShow)
        {
            eventsToShow.Enqueue(item);
        }

        //### events to inplement
        eventToInplement.Clear();
        foreach (var item in source.eventsToInplement)
        {
            var tmp = new EventToInplement();
            tmp.Copy(item);
            if (tmp.wEvent == null)
            {
                continue;
            }
            this.eventToInplement.Add(tmp);
            if (tmp.wasActivated)
            {
                if (tmp.PlayerToUse != null && tmp.wEvent != null)
                {
                    tmp.wEvent.SelectedTargets = tmp.SelectedTargets;
                    // Double-target settings are put back on the option itself before
                    // reactivation, but only when optionId is inside the options list.
                    if (tmp.IsDoubleTargetEvent && tmp.optionId < tmp.wEvent.options.Count)
                    {
                        var wantedOption = tmp.wEvent.options[tmp.optionId];
                        wantedOption.IsDoubleTargetOption = true;
                        wantedOption.TargetPlayer = tmp.TargetPlayer;
                        wantedOption.SecondaryTargetPlayer = tmp.SecondaryTargetPlayer;
                    }
                    tmp.wEvent.ActivateOption(tmp.optionId, tmp.PlayerToUse, tmp.NeutralizeModifiers, true, tmp.dayWhenBeEnded);
                    tmp.wasActivated = true;
                    // Must run after ActivateOption, because only then does NeutralizeModifiers
                    // contain the modifiers to match against the saved values.
                    tmp.CopyNeutralization(item);
                }
            }
        }
    }
}
