// Stand-in for Unity's ParticleSystem and Animator components: nothing is simulated or animated;
// play state and animator parameters are kept and read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] bool m_PlayOnAwake = true;
        [NonSerialized] bool commanded;
        [NonSerialized] bool playing;

        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        /// <summary>Playing while active, from activation when playOnAwake (as Unity starts it) or from Play, until Stop.</summary>
        public bool isPlaying { get { return gameObject.activeInHierarchy && (commanded ? playing : m_PlayOnAwake); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { Set(true, withChildren); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Set(false, withChildren); }
        void Set(bool play, bool withChildren)
        {
            if (!withChildren) { commanded = true; playing = play; return; }
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps.Set(play, false);
        }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

        /// <summary>A fixed hash of the name (FNV-1a), the same for the same name.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? string.Empty) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        // A trigger is a bool parameter that stays set until a transition consumes it; no state machine runs here.
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { bools[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { bools[id] = false; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool v) && v; }
    }
}
