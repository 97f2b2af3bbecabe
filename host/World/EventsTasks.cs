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

        /// <summary>The AI: a default behaviour for every AI country, and the rioters' and terrorists' behaviours
        /// (their action handler lists are where the AI's actions go).</summary>
        static AIManager AI()
        {
            var ai = Manager<AIManager>();
            ai.Set("emptyAIPrefab", Prefab<AIBehaviourObject>("EmptyAIBehaviour")).Set("emptyPrefab", Prefab<Transform>("AIPlayer").gameObject)
                .Set("aiSettingsObjects", new List<AIBehaviourObject> { Behaviour(ai, "DefaultAI") })
                .Set("riotAIBehaviourObject", Behaviour(ai, "RiotAI")).Set("terrorismAIBehaviourObject", Behaviour(ai, "TerrorismAI"))
                .Set("useDefaultAI", true).Set("defaultAIIndex", 0).Set("defaultAIname", "DefaultAI");
            return ai;
        }

        static AIBehaviourObject Behaviour(AIManager ai, string name)
        {
            using (Views.Editing())
            {
                var go = new GameObject(name);
                go.transform.SetParent(ai.transform, false);
                return go.AddComponent<AIBehaviourObject>();
            }
        }
    }
}
