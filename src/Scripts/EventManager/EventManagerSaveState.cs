/*
 * Saves and restores the event manager's lists through .NET custom serialization. GetObjectData
 * writes each list as a count under a fixed key, plus per-element entries whose keys embed the
 * element index. The deserialization constructor reads them back in the same order. World events
 * are written as their id, TicksToNextCheck and EventTriggered. On load each id is looked up
 * through GlobalManager.Instance.events, so that manager must already hold its events, and ids it
 * cannot find are dropped. EventToShow and EventToInplement entries write and read their own
 * fields, given the index.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventManagerSaveState : ISerializable
{
    /// <summary>
    /// List ids passed to EventToShow.SerializeMe and DeserializeMe together with the index; save
    /// and load pass the same id for the same list.
    /// </summary>
    private const int EVENT_TO_SHOW_LIST_ID = 0;
    private const int DELAYED_EVENT_LIST_ID = 1;

    /// <summary>
    /// Key names are part of the saved data, including the spelling of the EVENT_TO_INPLEMENT keys.
    /// Renaming any of them makes older saves unreadable, because SerializationInfo.GetInt32 and
    /// GetString throw when a name is absent. The {0} templates receive the element index, so the
    /// second outside event's id is stored under EVENT_OUTSIDE_1.
    /// </summary>
    private const string EVENT_OUTSIDE_NR = "EVENT_OUTSIDE_NR";
    private const string EVENT_OUTSIDE_ID = "EVENT_OUTSIDE_{0}";
    private const string EVENT_OUTSIDE_TO_NEXT = "EVENT_OUTSIDE_NEXT_{0}";
    private const string EVENT_OUTSIDE_TRIGGER = "EVENT_OUTSIDE_TRIGGER_{0}";

    private const string EVENT_RANDOM_NR = "EVENT_RANDOM_NR";
    private const string EVENT_RANDOM_ID = "EVENT_RANDOM_{0}";
    private const string EVENT_RANDOM_TO_NEXT = "EVENT_RANDOM_NEXT_{0}";
    private const string EVENT_RANDOM_TRIGGER = "EVENT_RANDOM_TRIGGER_{0}";

    private const string EVENT_SCENARIO_NR = "EVENT_SCENARIO_NR";
    private const string EVENT_SCENARIO_ID = "EVENT_SCENARIO_{0}";
    private const string EVENT_SCENARIO_TO_NEXT = "EVENT_SCENARIO_NEXT_{0}";
    private const string EVENT_SCENARIO_TRIGGER = "EVENT_SCENARIO_TRIGGER_{0}";

    private const string EVENT_TO_SHOW_NR = "EVENT_TO_SHOW_NR";
    private const string EVENT_TO_SHOW = "EVENT_TO_SHOW_{0}";

    private const string DELAYED_EVENT_NR = "DELAYED_EVENT_NR";
    private const string DELAYED_EVENT = "DELAYED_EVENT_{0}";

    private const string EVENT_TO_INPLEMENT_NR = "EVENT_TO_INPLEMENT_NR";
    private const string EVENT_TO_INPLEMENT = "EVENT_TO_INPLEMENT_{0}";

    private const string ALREADY_ACTIVATED_COUNT = "ALREADY_ACTIVATED_COUNT";
    private const string ACTIVATED_EVENT_ID = "ACTIVATED_EVENT_ID_{0}";
    private const string ACTIVATED_EVENT_STATE = "ACTIVATED_EVENT_STATE_{0}";

    public List<WorldEvent> outsideEventsList = new List<WorldEvent>();
    public List<WorldEvent> randomEventList = new List<WorldEvent>();
    public List<WorldEvent> scenarioEventList = new List<WorldEvent>();

    public List<EventManager.EventToInplement> eventsToInplement = new List<EventManager.EventToInplement>();

    public List<EventToShow> eventsToShow = new List<EventToShow>();
    public List<EventToShow> delayedEvents = new List<EventToShow>();

    /// <summary>
    /// Events whose EventTriggered flag is saved separately under the ACTIVATED keys.
    /// </summary>
    public List<WorldEvent> eventsAlreadyActivated = new List<WorldEvent>();

    public EventManagerSaveState()
    {
    }

    /// <summary>
    /// Deserialization constructor used by the formatter. The load order mirrors GetObjectData, and
    /// every count key it reads must be present in the data.
    /// </summary>
    public EventManagerSaveState(SerializationInfo info, StreamingContext context)
    {
        LoadEventList(info, outsideEventsList, EVENT_OUTSIDE_NR, EVENT_OUTSIDE_ID, EVENT_OUTSIDE_TO_NEXT, EVENT_OUTSIDE_TRIGGER);
        LoadEventList(info, randomEventList, EVENT_RANDOM_NR, EVENT_RANDOM_ID, EVENT_RANDOM_TO_NEXT, EVENT_RANDOM_TRIGGER);
        LoadEventList(info, scenarioEventList, EVENT_SCENARIO_NR, EVENT_SCENARIO_ID, EVENT_SCENARIO_TO_NEXT, EVENT_SCENARIO_TRIGGER);

        LoadEventToShowList(info, eventsToShow, EVENT_TO_SHOW_LIST_ID, EVENT_TO_SHOW_NR, EVENT_TO_SHOW);
        LoadEventToShowList(info, delayedEvents, DELAYED_EVENT_LIST_ID, DELAYED_EVENT_NR, DELAYED_EVENT);

        LoadAlreadyActivatedEvents(info);

        // Each EventToInplement reads its own fields for its index; the instances are created here
        // and appended in saved order.
        int count = info.GetInt32(EVENT_TO_INPLEMENT_NR);
        for(int index = 0; index < count; index++)
        {
            EventManager.EventToInplement toInplement = new EventManager.EventToInplement();
            toInplement.DeserializeMe(index, info);
            eventsToInplement.Add(toInplement);
        }
    }

    /// <summary>
    /// Reads the count stored under nrTag. For each index it fetches the id and resolves it through
    /// the event manager; if found, it restores TicksToNextCheck and EventTriggered on the returned
    /// object and adds it. An unknown id skips the whole entry, so the list can come back shorter
    /// than it was saved.
    /// </summary>
    private void LoadEventList(SerializationInfo info, List<WorldEvent> list, string nrTag, string elmTag, string elmTagNext, string elmTagTrigger)
    {
        if (list == null)
        {
            return;
        }

        EventManager events = GlobalManager.Instance.events;

        int eventsCount = info.GetInt32(nrTag);
        for(int index = 0; index < eventsCount; index++)
        {
            string localIndex = index.ToString();
            string eventId = info.GetString(string.Format(elmTag, localIndex));
            WorldEvent we = events.GetEventById(eventId);
            if(we != null)
            {
                we.TicksToNextCheck = info.GetInt32(string.Format(elmTagNext, localIndex));
                we.EventTriggered = info.GetBoolean(string.Format(elmTagTrigger, localIndex));
                list.Add(we);
            }
        }
    }

    /// <summary>
    /// Recreates one EventToShow per saved count and lets each read itself, given its index and the
    /// list id.
    /// </summary>
    private void LoadEventToShowList(SerializationInfo info, List<EventToShow> list, int type, string nrTag, string elmTag)
    {
        if(list == null)
        {
            return;
        }

        int eventsToShowCount = info.GetInt32(nrTag);
        for(int index = 0; index < eventsToShowCount; index++)
        {
            EventToShow etp = new EventToShow();
            etp.DeserializeMe(type, index, info);
            list.Add(etp);
        }
    }

    /// <summary>
    /// GetObjectData and the constructor must keep the same keys and list ids, since the loader
    /// reads each count without checking that it exists.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        SaveEventList(info, outsideEventsList, EVENT_OUTSIDE_NR, EVENT_OUTSIDE_ID, EVENT_OUTSIDE_TO_NEXT, EVENT_OUTSIDE_TRIGGER);
        SaveEventList(info, randomEventList, EVENT_RANDOM_NR, EVENT_RANDOM_ID, EVENT_RANDOM_TO_NEXT, EVENT_RANDOM_TRIGGER);
        SaveEventList(info, scenarioEventList, EVENT_SCENARIO_NR, EVENT_SCENARIO_ID, EVENT_SCENARIO_TO_NEXT, EVENT_SCENARIO_TRIGGER);

        SaveEventToShowList(info, eventsToShow, EVENT_TO_SHOW_LIST_ID, EVENT_TO_SHOW_NR, EVENT_TO_SHOW);
        SaveEventToShowList(info, delayedEvents, DELAYED_EVENT_LIST_ID, DELAYED_EVENT_NR, DELAYED_EVENT);

        SaveAlreadyActivatedEvents(info);

        info.AddValue(EVENT_TO_INPLEMENT_NR, eventsToInplement.Count);
        for(int index = 0; index < eventsToInplement.Count; index++)
        {
            eventsToInplement[index].SerializeMe(index, info);
        }
    }

    /// <summary>
    /// Resets the list, then for each saved id finds the event in the manager and applies its
    /// stored EventTriggered flag; ids not found are skipped.
    /// </summary>
    void LoadAlreadyActivatedEvents(SerializationInfo info)
    {
        if(eventsAlreadyActivated != null)
        {
            eventsAlreadyActivated.Clear();
        }
        else
        {
            eventsAlreadyActivated = new List<WorldEvent>();
        }

        EventManager events = GlobalManager.Instance.events;

        int count = info.GetInt32(ALREADY_ACTIVATED_COUNT);
        for(int index = 0; index < count; index++)
        {
            string localIndex = index.ToString();
            string fieldEvent = string.Format(ACTIVATED_EVENT_ID, localIndex);
            string fieldState = string.Format(ACTIVATED_EVENT_STATE, localIndex);
            string id = info.GetString(fieldEvent);
            bool state = info.GetBoolean(fieldState);
            WorldEvent we = events.GetEventById(id);
            if(we != null)
            {
                we.EventTriggered = state;
            }
        }
    }

    /// <summary>
    /// A null list is saved as a count of 0, so the loader still finds ALREADY_ACTIVATED_COUNT.
    /// </summary>
    void SaveAlreadyActivatedEvents(SerializationInfo info)
    {
        int count = (this.eventsAlreadyActivated != null) ? this.eventsAlreadyActivated.Count : 0;
        info.AddValue(ALREADY_ACTIVATED_COUNT, count);
        for(int index = 0; index < count; index++)
        {
            string localIndex = index.ToString();
            WorldEvent we = this.eventsAlreadyActivated[index];

            string fieldEvent = string.Format(ACTIVATED_EVENT_ID, localIndex);
            string fieldState = string.Format(ACTIVATED_EVENT_STATE, localIndex);
            info.AddValue(fieldEvent, we.id);
            info.AddValue(fieldState, we.EventTriggered);
        }
    }

    /// <summary>
    /// A null list still writes a count of 0, keeping nrTag present for LoadEventList. Otherwise
    /// each element writes its id, TicksToNextCheck and EventTriggered under its index.
    /// </summary>
    private void SaveEventList(SerializationInfo info, List<WorldEvent> list, string nrTag, string elmTag, string elmTagNext, string elmTagTrigger)
    {
        if(list == null)
        {
            info.AddValue(nrTag, 0);
            return;
        }

        info.AddValue(nrTag, list.Count);

        for (int index = 0; index < list.Count; index++)
        {
            string localIndex = index.ToString();
            WorldEvent we = list[index];

            info.AddValue(string.Format(elmTag, localIndex), we.id);
            info.AddValue(string.Format(elmTagNext, localIndex), we.TicksToNextCheck);
            info.AddValue(string.Format(elmTagTrigger, localIndex), we.EventTriggered);
        }
    }

    /// <summary>
    /// Removes null entries from the live list first, walking backwards so RemoveAt does not shift
    /// entries still to be checked. The saved count then equals the number of entries SerializeMe
    /// writes: [a, null, b] is saved as count 2, with b at index 1.
    /// </summary>
    private void SaveEventToShowList(SerializationInfo info, List<EventToShow> list, int type, string nrTag, string elmTag)
    {
        if(list == null)
        {
            return;
        }

        //Clean the list
        for(int i = list.Count - 1; i >= 0; i--)
        {
            EventToShow eventToShow = list[i];
            if(eventToShow == null)
            {
                list.RemoveAt(i);
            }
        }

        info.AddValue(nrTag, list.Count);
        for (int index = 0; index < list.Count; index++)
        {
            list[index].SerializeMe(type, index, info);
        }
    }
}
