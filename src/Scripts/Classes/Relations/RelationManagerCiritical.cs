/*
 * Turns pairs of players with critical relations into a two-sided world event for the local
 * player, at most once per configured interval. The object registers with the global timer's daily
 * loop, so Tick runs on each daily update and calls HandleCriticalRelationsEvent. That method
 * checks the interval and that the dictionary is not empty, then asks GetRandomCriticalMod for a
 * pair that passes a cooldown and a roll weighted by relation. The criticalRelations dictionary is
 * shared through CriticalRelations, and this class only ever removes entries from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RelationManagerCiritical : ITick
{
    private static TimerLoop.Type timerLoopType = TimerLoop.Type.DailyUpdate;
    private RelationManager relationsManager;
    private Dictionary<int, RelationMod> criticalRelations = new Dictionary<int, RelationMod>();

    public RelationManagerCiritical(RelationManager manager)
    {
        GlobalManager.Instance.timer.AddObjectToUpdate(this, timerLoopType);

        this.relationsManager = manager;
    }

    public Dictionary<int, RelationMod> CriticalRelations
    {
        get{ return criticalRelations; }
    }

    public void Tick()
    {
        // A checkingDuration of zero or less turns the event off, but the debug list below is
        // still refreshed.
        if (relationsManager.CriticalRelationsEvent.checkingDuration > 0)
        {
            HandleCriticalRelationsEvent();
        }

        if (this.relationsManager.showCriticalRelationsDebug){
            // The list is rebuilt each tick, so pairs removed from the dictionary drop out of it.
            this.relationsManager.debugCriticalRelationsList.Clear();
            foreach(RelationMod relation in criticalRelations.Values)
            {
                if (relation.FirstPlayer != null && relation.SecondPlayer != null) {
                    this.relationsManager.debugCriticalRelationsList.Add($"{relation.FirstPlayer.Country.interialName} <=> {relation.SecondPlayer.Country.interialName}");
                }
            }
        }
    }

    private void HandleCriticalRelationsEvent()
    {
        Timer timer = GlobalManager.Instance.timer;
        if (!timer.IsIntervalueHit(relationsManager.CriticalRelationsEvent.checkingDuration))
        {
            return;
        }

        int count = criticalRelations.Count;
        if (count <= 0)
        {
            return;
        }

        RelationMod criticalMod = GetRandomCriticalMod();

        List<WorldEventOption> options = relationsManager.CriticalRelationsEvent.options;
        // Both options are needed because each one gets one side of the pair.
        if (criticalMod != null && options.Count >= 2)
        {
            WorldEvent evt = relationsManager.CriticalRelationsEvent.GetCopy();
            options = evt.options;
            evt.eventPlayer = GlobalManager.Instance.Player;
            // Option 1 swaps the roles, so the two choices target opposite players.
            SetOptionPlayers(options[0], criticalMod.FirstPlayer, criticalMod.SecondPlayer);
            SetOptionPlayers(options[1], criticalMod.SecondPlayer, criticalMod.FirstPlayer);
            if (evt.SelectedTargets == null)
            {
                evt.SelectedTargets = new List<EffectTarget>();
            }
            else
            {
                evt.SelectedTargets.Clear();
            }

            evt.SelectedTargets.Add(new EffectTarget(criticalMod.FirstPlayer));
            evt.SelectedTargets.Add(new EffectTarget(criticalMod.SecondPlayer));

            GlobalManager.Instance.events.AddEventToShow(evt, -1);
        }
    }

    private void SetOptionPlayers(WorldEventOption option, GlobalPlayer player, GlobalPlayer secondaryPlayer)
    {
        option.TargetPlayer = player;
        option.SecondaryTargetPlayer = secondaryPlayer;
        option.IsDoubleTargetOption = true;
    }

    /// <summary>
    /// Draws up to 101 random pairs. A pair still within the cooldown is removed from the
    /// dictionary itself. A pair that loses the roll is removed only from this call's copy of the
    /// keys, so it stays eligible on a later call. The winner is stamped with the current time,
    /// removed and returned. The method returns null when no pair wins.
    /// </summary>
    private RelationMod GetRandomCriticalMod()
    {
        RelationMod result = null;
        if (criticalRelations.Count == 0)
        {
            return result;
        }

        Timer timer = GlobalManager.Instance.timer;
        int coolDown = GlobalManager.Instance.relations.CooldownBetweenPairEvent;
        // A negative config value is treated as its magnitude, so -30 and 30 both mean 30.
        coolDown = coolDown >= 0 ? coolDown : -coolDown;
        int curTime = timer.GetCurentTime();
        List<int> keys = new List<int>(criticalRelations.Keys);

        int i = 0;
        int maxIterations = 100;
        while(i <= maxIterations)
        {
            i++;
            if (keys.Count == 0)
            {
                break;
            }

            int randKeyIndex = UnityEngine.Random.Range(0, keys.Count);
            int randKey = keys[randKeyIndex];
            RelationMod mod = criticalRelations[randKey];

            // Zero means the pair has never fired, so the cooldown does not apply to it. Example:
            // with coolDown 30, curTime 100 and a last event at 80, the gap is 20, which is less
            // than 30, so the pair is dropped.
            if (mod.LastTimeCriticalRelationEvent != 0 && curTime - mod.LastTimeCriticalRelationEvent < coolDown)
            {
                criticalRelations.Remove(randKey);
                keys.RemoveAt(randKeyIndex);
                continue;
            }

            // The curve maps the pair's current Relation (0..100) to a chance, clamped to 0..1.
            // With a chance of 0.25, a draw of 0.2 wins, while a draw of 0.6 only drops the key
            // for this call.
            float eventProbability = relationsManager.CriticalRelationsEventProbability.Evaluate(mod.Relation);
            eventProbability = Mathf.Clamp01(eventProbability);
            float randomValue = UnityEngine.Random.Range(0f, 1f);
            if (randomValue <= eventProbability)
            {
                result = mod;
                result.LastTimeCriticalRelationEvent = curTime;
                criticalRelations.Remove(randKey);
                break;
            }
            else
            {
                keys.RemoveAt(randKeyIndex);
                continue;
            }
        }

        return result;
    }
}
