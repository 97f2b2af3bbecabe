/*
 * Holds one level's chance of firing an event and the event ids to choose from. GetRandomEvent
 * rolls the chance and on success returns one id chosen uniformly; otherwise it returns an empty
 * string.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Realpolitiks.Separatism
{
    [System.Serializable]
    public class SeparatismEventSetting
    {
        [Tooltip("Probability to start single event from the list after separatism level change")]
        [SerializeField, Range(0f, 1f)]
        private float eventProbability = 0.5f;

        [Tooltip("After 'Event Probability' check, single event from the list will be randomized and triggered")]
        [SerializeField]
        private List<string> eventsList = new List<string> ();


        public float EventProbability
        {
            get { return eventProbability; }
        }


        public List<string> EventsList
        {
            get { return eventsList; }
        }


        public string GetRandomEvent ()
        {
            if (EventsList.Count == 0 || EventProbability == 0f)
                return string.Empty;
            else
            {
                float rnd = Random.Range(0f, 1f);

                // Example: with probability 0.5, a roll of 0.3 picks an event and a roll of 0.7
                // returns empty. The float roll can equal 1, so a probability of 1 always passes.
                if (rnd <= EventProbability)
                {
                    // The int overload excludes its upper bound, so indices run from 0 to Count -
                    // 1.
                    string rndEventId = EventsList[Random.Range(0, EventsList.Count)];
                    return rndEventId;
                }
            }

            return string.Empty;
        }
    }
}
