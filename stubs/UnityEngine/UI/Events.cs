// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent. Runtime listeners are
// kept in a [NonSerialized] list, so Instantiate does not copy them, as in Unity; persistent listeners
// (what the editor wires: a target object and a method name) are serialized, so a clone's point at the clone.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public enum PersistentListenerMode { EventDefined, Void }

    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
        [SerializeField] internal PersistentListenerMode m_Mode;

        internal void Invoke(object[] args)
        {
            if (Object.IsNull(m_Target)) return;
            bool passArgs = m_Mode == PersistentListenerMode.EventDefined && args.Length > 0;
            // A method is chosen by name and parameter count only, looking in the target's own
            // type first and then in its base types; Unity also matches the parameter types when
            // it resolves a persistent call.
            for (var t = m_Target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == m_MethodName && m.GetParameters().Length == (passArgs ? args.Length : 0))
                    {
                        try { m.Invoke(m_Target, passArgs ? args : null); }
                        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
                        return;
                    }
            Debug.LogWarning("Missing method " + m_MethodName + " on " + m_Target);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> calls;
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal List<Delegate> Calls { get { return calls ?? (calls = new List<Delegate>()); } }
        internal void Add(Delegate call) { if (call != null) Calls.Add(call); }
        internal void Remove(Delegate call) { Calls.RemoveAll(d => d.Equals(call)); }
        // Listeners added or removed while the event runs take effect next time, as in Unity.
        internal Delegate[] Snapshot() { return Calls.ToArray(); }
        internal void AddPersistent(Delegate call, PersistentListenerMode mode)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = call.Target as Object, m_MethodName = call.Method.Name, m_Mode = mode });
        }
        internal void InvokePersistent(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray()) call.Invoke(args);
        }

        public void RemoveAllListeners() { Calls.Clear(); }
        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].m_Target; }
        public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].m_MethodName; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke()
        {
            InvokePersistent();
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>Stand-in for the editor's wiring of persistent listeners (what a scene or prefab holds).</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.AddPersistent(call, PersistentListenerMode.Void); }
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call) { unityEvent.AddPersistent(call, PersistentListenerMode.EventDefined); }
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) { unityEvent.AddPersistent(call, PersistentListenerMode.Void); }
    }
}
