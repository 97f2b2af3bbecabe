/*
 * Holds a pending world event for a player, its delay and the players it targets, and writes or
 * reads these as flat key-value entries in a SerializationInfo. Every key is built from a format
 * template filled with a caller-given type and index, so many instances can share one
 * SerializationInfo as long as SerializeMe and DeserializeMe get the same pair. On reading, stored
 * IDs are turned back into objects through GlobalManager's event manager and countries provider,
 * so those must already be loaded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

public class EventToShow
{
    private const string EVENT_ID = "EVENT_ID_{0}_{1}";
    private const string PLAYER_ID = "PLAYER_ID_{0}_{1}";
    private const string DELAY = "DELAY_{0}_{1}";
    private const string TARGET_NR = "TARGET_NR_{0}_{1}";
    /// <summary>
    /// The third slot is the target's position in the list; for example, type 1, index 2 and target
    /// 0 give "TARGET_PLAYER_ID_1_2_0".
    /// </summary>
    private const string TARGET_PLAYER_ID = "TARGET_PLAYER_ID_{0}_{1}_{2}";

    public GlobalPlayer EventPlayer { get; private set; }
    public WorldEvent CurrentEvent { get; private set; }
    public int EventDelay { get; set; }
    public List<EffectTarget> selectedTargets = new List<EffectTarget>();
    public List<EffectTarget> SelectedTargets
    {
        get { return selectedTargets; }
        set { selectedTargets = value; } 
    }

    public EventToShow() { }
    public EventToShow(GlobalPlayer eventPlayer, WorldEvent eventToShow, int delay, List<EffectTarget> selectedTargets = null)
    {
        EventPlayer = eventPlayer;
        CurrentEvent = eventToShow;
        EventDelay = delay;

        // With null the list stays empty; otherwise the items are appended to this instance's own
        // list, so later changes to the caller's list do not affect it.
        if (selectedTargets != null)
            SelectedTargets.AddRange(selectedTargets);
    }

    public void DeserializeMe(int type, int index, SerializationInfo info)
    {
        EventManager events = GlobalManager.Instance.events;
        CountriesProvider countries = GlobalManager.Instance.Countries;

        string eventId = info.GetString(String.Format(EVENT_ID, type, index));
        WorldEvent parentEvent = events.GetEventById(eventId);
        // If the stored id matches no event, CurrentEvent keeps its previous value, which is null
        // on a fresh instance.
        if (parentEvent != null)
            CurrentEvent = parentEvent;

        int playerId = info.GetInt32(String.Format(PLAYER_ID, type, index));
        GlobalPlayer currPlayer = countries.GetPlayerFromId(playerId);
        if (currPlayer != null)
            EventPlayer = currPlayer;

        EventDelay = info.GetInt32(String.Format(DELAY, type, index));

        int targetNumbers = info.GetInt32(String.Format(TARGET_NR,type,index));
        // Targets are appended to any already in the list, and any ID that resolves to no player
        // (including the -1 written for a null target) is skipped, so the list can come back
        // shorter than the saved count.
        for (int targetIndex = 0; targetIndex < targetNumbers; targetIndex++)
        {
            int targetPlayerId = info.GetInt32(String.Format(TARGET_PLAYER_ID, type, index, targetIndex.ToString()));
            GlobalPlayer targetPlayer = countries.GetPlayerFromId(targetPlayerId);
            if (targetPlayer != null)
                SelectedTargets.Add(new EffectTarget(targetPlayer));
        }
    }

    public void SerializeMe(int type, int index, SerializationInfo info)
    {
        info.AddValue(String.Format(EVENT_ID, type, index), CurrentEvent.id);
        // -1 marks a missing player, and DeserializeMe then leaves EventPlayer unchanged if no
        // player has that ID.
        info.AddValue(String.Format(PLAYER_ID, type, index), EventPlayer != null ? EventPlayer.ID : -1);
        info.AddValue(String.Format(DELAY, type, index), EventDelay);

        // The count is written first so that the reader knows how many indexed target keys to
        // read.
        info.AddValue(String.Format(TARGET_NR, type, index), SelectedTargets.Count);
        for (int targetIndex = 0; targetIndex < SelectedTargets.Count; targetIndex++)
        {
            int targetPlayerId = 0;
            if (SelectedTargets[targetIndex].TargetPlayer != null)
                targetPlayerId = SelectedTargets[targetIndex].TargetPlayer.ID;
            else
                targetPlayerId = -1;
            info.AddValue(String.Format(TARGET_PLAYER_ID, type, index, targetIndex.ToString()), targetPlayerId);
        }
    }
}
