// Events, tasks, score ranking and the AI.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class World
    {
        static EventManager Events()
        {
            var events = Manager<EventManager>();
            var option = new WorldEventOption { localzationKey = "EVT_OK", interialText = "EVT_OK" };
            var flood = new WorldEvent { id = "EVT_FLOOD", localzationKey = "EVT_FLOOD", localzationKeyText = "EVT_FLOOD_DESC", canBeOnlyTriggered = true,
                graphic = Views.BlankTexture, eventIcon = Views.BlankTexture, eventSprite = Views.BlankSprite };
            flood.options.Add(option);
            events.eventsList = new List<WorldEvent> { flood };
            return events;
        }

        static TaskManager Tasks()
        {
            return Manager<TaskManager>();
        }

        static ScoreRankingManager ScoreRanking()
        {
            return Manager<ScoreRankingManager>();
        }
    }
}
