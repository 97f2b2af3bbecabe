/*
 * Holds an inspector-configured list of pre-election events, each pairing a WorldEvent with a
 * probability, and rolls them for one player. HandlePlayer draws a random number per entry, then
 * checks the event and its targets for that player. For the human player it queues a copy with the
 * event manager, spacing the copies apart in time. For an AI player it immediately resolves a copy
 * with its first option. Localize reloads the localized text of every listed event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventsBeforeElections : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    private List<ElectionsEvent> eventsList = new List<ElectionsEvent>();

    public List<ElectionsEvent> EventsList
    {
        get { return this.eventsList; }
    }

    public void Localize()
    {
        foreach(EventsBeforeElections.ElectionsEvent electionsEvent in EventsList)
        {
            electionsEvent.CurrentEvent.LoadLocalization();
        }
    }

    /// <summary>
    /// eventsLimit caps only the events queued for the human player, since AI resolutions never
    /// increment eventsAdded. The limit is checked after an entry is handled, so with a limit of 0
    /// the loop stops after the first entry that gets past the skips.
    /// </summary>
    public void HandlePlayer(GlobalPlayer player, int eventsLimit)
    {
        bool isHumanPlayer = this.IsHumanPlayer(player);
        EventManager eventManager = GlobalManager.Instance.events;
        int eventsAdded = 0;
        foreach(EventsBeforeElections.ElectionsEvent electionsEvent in EventsList)
        {
            float electionEventProbability = electionsEvent.Probability;
            float randomProbability = global::UnityEngine.Random.Range(0.0f, 1.0f);

            // Random.Range over floats includes both ends, so a probability of 1 always passes,
            // and a roll above the probability skips the entry: probability 0.3 with a roll of
            // 0.45 is skipped.
            if(randomProbability > electionEventProbability)
            {
                continue;
            }

            WorldEvent we = electionsEvent.CurrentEvent;
            WorldEvent.EventTargetType targetType = we.eventTargetType;

            if(we.options.Count == 0)
            {
                Debug.LogWarningFormat("no option set for EventBeforeElections '{0}'", we.id);
                continue;
            }

            if(isHumanPlayer)
            {
                if(targetType == WorldEvent.EventTargetType.HUMAN_PLAYER || targetType == WorldEvent.EventTargetType.ALL)
                {
                    if(this.CheckEvent(player, we))
                    {
                        // Targets are calculated on the listed event and the copy is taken
                        // afterwards. Events that require a target but end up with none selected
                        // are dropped.
                        we.CalculateTargets(player);
                        if(we.RequiresTarget && we.SelectedTargets.Count == 0)
                        {
                            continue;
                        }

                        WorldEvent eveCopy = we.GetCopy();
                        // The delay grows with each queued event: with DaysBetweenElectionsEvents
                        // of 5, the first is added at 0, the second at 5 and the third at 10.
                        eventManager.AddEventToShow(eveCopy, eventsAdded * eventManager.DaysBetweenElectionsEvents);
                        eventsAdded++;
                    }
                }
            }
            else if(targetType == WorldEvent.EventTargetType.AI_PLAYER || targetType == WorldEvent.EventTargetType.ALL)
            {
                if(we.options.Count > 0 && this.CheckEvent(player, we))
                {
                    we.CalculateTargets(player);
                    if(we.RequiresTarget && we.SelectedTargets.Count == 0)
                    {
                        continue;
                    }

                    if(we.options.Count > 0)
                    {
                        WorldEvent eveCopy = we.GetCopy();
                        eventManager.SelectEventOption(eveCopy, eveCopy.options[0], player, true);
                    }
                }
            }

            if(eventsAdded >= eventsLimit)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Records the checked player on the event only when the check passes and clears it otherwise,
    /// so the field reflects the latest check.
    /// </summary>
    private bool CheckEvent(GlobalPlayer player, WorldEvent currentEvent)
    {
        bool check = currentEvent.CheckEvent(player);
        currentEvent.eventPlayer = (check) ? player : null;

        return check;
    }

    private bool IsHumanPlayer(GlobalPlayer player)
    {
        return GlobalManager.Instance.Player == player;
    }
    
    [Serializable]
    public class ElectionsEvent
    {
        [SerializeField]
        private float probability;

        [SerializeField]
        private WorldEvent currentEvent = new WorldEvent();

        public float Probability
        {
            get
            {
                return probability;
            }

            set
            {
                probability = value;
            }
        }

        public WorldEvent CurrentEvent
        {
            get
            {
                return currentEvent;
            }

            set
            {
                currentEvent = value;
            }
        }
    }
}
