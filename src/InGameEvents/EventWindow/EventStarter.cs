/*
 * Lets UI code list events from GlobalManager's event manager and fire them. Each list getter
 * refreshes CurrentEventManager, and TriggerEvent and ExecuteAllEventsOptions use only that cached
 * reference, so one getter must run first or those calls do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventStarter : MonoBehaviour
{
    protected EventManager CurrentEventManager { get; set; }
    public bool UseConditions { get; set; }

    public List<WorldEvent> GetNormalEvents()
    {
        CurrentEventManager = GlobalManager.Instance.events;
        if (CurrentEventManager != null)
        {
            return CurrentEventManager.GetNormalEvents();
        }
        return new List<WorldEvent>();
    }

    /// <summary>
    /// Returns the manager's own eventsList, not a copy, so changes to the result change the
    /// manager's list; a new empty list is returned when no manager exists.
    /// </summary>
    public List<WorldEvent> GetAllEvents()
    {
        CurrentEventManager = GlobalManager.Instance.events;
        if (CurrentEventManager != null)
        {
            return CurrentEventManager.eventsList;
        }
        return new List<WorldEvent>();
    }

    public List<WorldEvent> GetRandomEvents()
    {
        CurrentEventManager = GlobalManager.Instance.events;
        if (CurrentEventManager != null)
        {
            return CurrentEventManager.GetRandomEvents();
        }
        return new List<WorldEvent>();
    }

    /// <summary>
    /// UseConditions picks TriggerEventWithConditions over the unconditional TriggerEvent.
    /// </summary>
    public void TriggerEvent( string eventId )
    {
        if (CurrentEventManager != null)
        {
            if (!UseConditions)
            {
                CurrentEventManager.TriggerEvent(eventId, null, -1, false);
            }
            else
            {
                CurrentEventManager.TriggerEventWithConditions(eventId, -1);
            }
        }
    }

    public void ExecuteAllEventsOptions( string eventId )
    {
        if (CurrentEventManager != null)
        {
            CurrentEventManager.ExecuteAllEvetOptions(eventId, GlobalManager.Instance.Player);
        }
    }
}
