// Stand-in for Unity's player loop. Not part of Unity's API: the host drives it.
// Calls the script messages by name in Unity's order (Awake and OnEnable when a component becomes
// active, Start before its first Update, then FixedUpdate, Update, coroutines, LateUpdate each frame),
// runs coroutines and Invoke, destroys objects at the end of the frame and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        // Scene objects are held by their scene (strongly, until destroyed); prefab templates by whoever references them.
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<WeakReference<GameObject>> allObjects = new List<WeakReference<GameObject>>();
        static readonly List<Object> liveAssets = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static int suspended;

        /// <summary>Seconds of game time one frame advances.</summary>
        public static float FrameStep = 0.02f;
        /// <summary>While true, new GameObjects are prefab templates: in no scene, never given lifecycle calls.</summary>
        public static bool BuildingPrefabs;
        /// <summary>The host builds the named scene's objects when a scene is loaded.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Set once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Raised for every exception a script message throws (the message is also logged).</summary>
        public static event Action<Exception> ScriptException;

        class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Time; public float Repeat; }

        internal static void Register(GameObject go)
        {
            if (go.isPrefabAsset) allObjects.Add(new WeakReference<GameObject>(go));
            else sceneObjects.Add(go);
            everyObject = null;
        }

        // The list AllGameObjects last made, kept until an object is made or destroyed (a frame asks for it many times).
        static List<GameObject> everyObject;
        internal static void RegisterAsset(Object o) { liveAssets.Add(o); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            if (everyObject != null) return everyObject;
            allObjects.RemoveAll(w => !w.TryGetTarget(out var g) || g.destroyed);
            sceneObjects.RemoveAll(g => g.destroyed);
            var list = new List<GameObject>(sceneObjects);
            foreach (var w in allObjects) if (w.TryGetTarget(out var g)) list.Add(g);
            return everyObject = list;
        }
        /// <summary>Roots of the loaded scenes (not prefab templates), in creation order.</summary>
        public static List<GameObject> SceneRoots()
        {
            var roots = new List<GameObject>();
            foreach (var go in AllGameObjects())
                if (go.transform.parent == null && !go.isPrefabAsset) roots.Add(go);
            return roots;
        }
        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (var go in AllGameObjects())
            {
                if (go.IsPrefabAsset) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                else if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
                    for (int i = 0; i < go.components.Count; i++)
                    {
                        var c = go.components[i];
                        if (!Object.IsNull(c) && type.IsInstanceOfType(c) && go.activeInHierarchy) yield return c;
                    }
            }
            foreach (var a in liveAssets.ToArray()) if (!Object.IsNull(a) && type.IsInstanceOfType(a)) yield return a;
        }

        // ---- lifecycle ----

        /// <summary>Holds back Awake/OnEnable while the host builds a scene; the outermost EndBuild activates it.</summary>
        public static void BeginBuild() { suspended++; }
        public static void EndBuild()
        {
            if (--suspended > 0) return;
            foreach (var root in SceneRoots()) Activate(root);
        }
        internal static void EndBuildQuiet() { suspended--; }
        internal static bool Suspended { get { return suspended > 0; } }

        internal static void ComponentAdded(Component c)
        {
            if (suspended > 0 || !(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
            Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (Object.IsNull(mb)) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (!Object.IsNull(mb) && mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (suspended > 0 || Object.IsNull(go) || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Wake(mb);
            foreach (var child in go.transform.Children()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || Object.IsNull(mb)) continue;
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                StopAllCoroutines(mb);
            }
            foreach (var child in go.transform.Children())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        internal static void ParentChanged(GameObject go) { }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || suspended > 0 || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.onEnableCalled) Wake(mb);
            else if (!mb.enabled && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethodDefinition && !candidate.IsAbstract)
                    {
                        if (m == null || candidate.GetParameters().Length == 0) m = candidate;
                    }
                }
                if (m != null) break;
            }
            methodCache[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a script message by name as Unity does; an exception is logged and the loop goes on.</summary>
        internal static object CallByName(MonoBehaviour mb, string name, object arg)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                return m.Invoke(mb, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
            }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
        }

        static void Call(MonoBehaviour mb, string name)
        {
            var result = CallByName(mb, name, null);
            if (result is IEnumerator routine && !Object.IsNull(mb)) StartCoroutine(mb, routine);
        }

        internal static void Report(Exception e)
        {
            Debug.LogException(e);
            ScriptException?.Invoke(e);
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (c is MonoBehaviour mb && !Object.IsNull(mb) && mb.enabled && mb.awoken) list.Add(mb);
            }
            return list;
        }

        /// <summary>Whether an active behaviour has not had its Start yet (it gets it at the next frame).</summary>
        public static bool StartPending()
        {
            foreach (var mb in ActiveBehaviours()) if (!mb.started && mb.isActiveAndEnabled) return true;
            return false;
        }

        /// <summary>Whether the behaviour has a coroutine still running.</summary>
        public static bool HasCoroutines(MonoBehaviour owner) { return coroutines.Exists(co => co.Owner == owner); }

        static void CallAll(List<MonoBehaviour> list, string name)
        {
            foreach (var mb in list)
                if (!Object.IsNull(mb) && mb.isActiveAndEnabled && mb.started && FindMethod(mb.GetType(), name) != null) Call(mb, name);
        }

        // ---- the frame ----

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            // Each frame moves time on by the fixed FrameStep, not by the measured length of the
            // frame as in Unity.
            Time.Advance(FrameStep);
            var behaviours = ActiveBehaviours();
            foreach (var mb in behaviours)
            {
                if (Object.IsNull(mb) || mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            // FixedUpdate runs exactly once per frame here, while Unity runs it once for each
            // fixed timestep that fits in the elapsed time, which can be zero or several times in
            // one frame.
            CallAll(behaviours, "FixedUpdate");
            RunCoroutines(WaitKind.FixedUpdate);
            CallAll(behaviours, "Update");
            RunInvokes();
            RunCoroutines(WaitKind.NextFrame);
            CallAll(behaviours, "LateUpdate");
            SceneManagement.SceneManager.ProcessPendingLoad();
            RunCoroutines(WaitKind.EndOfFrame);
            // Destruction comes after the end-of-frame coroutines here, so they still see objects
            // destroyed this frame; Unity destroys them after the update loop and before
            // rendering, ahead of WaitForEndOfFrame.
            ProcessDestroy();
            Input.EndFrame();
            Time.frameCountValue++;
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float delay)
        {
            if (Object.IsNull(obj)) return;
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void ProcessDestroy()
        {
            var due = pendingDestroy.FindAll(p => p.Value <= Time.time);
            pendingDestroy.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform t) DestroyGameObject(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else { obj.destroyed = true; liveAssets.Remove(obj); }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            if (go.activeInHierarchy) Deactivate(go);
            foreach (var child in go.transform.Children()) DestroyGameObject(child.gameObject);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            everyObject = null;
            var parent = go.transform.parent;
            if (parent != null && !parent.destroyed) go.transform.SetParent(null, false);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>Destroys every scene object not kept by DontDestroyOnLoad (a scene change).</summary>
        internal static void UnloadScene()
        {
            foreach (var root in SceneRoots())
                if (!root.dontDestroyOnLoad) DestroyGameObject(root);
        }

        /// <summary>Ends a run in-process (for a host that starts the program again): destroys every object, scene and
        /// prefab template alike, with OnDisable/OnDestroy, and clears the loop, scenes, time, input and resources.</summary>
        public static void Reset()
        {
            suspended = 0;
            BuildingPrefabs = false;
            foreach (var go in AllGameObjects())
                if (go.transform.parent == null) DestroyGameObject(go);
            foreach (var a in liveAssets.ToArray()) a.destroyed = true;
            allObjects.Clear();
            sceneObjects.Clear();
            everyObject = null;
            liveAssets.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            QuitRequested = false;
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Screen.Reset();
            Input.EndFrame();
            Input.EndFrame();
            Resources.Clear();
        }

        /// <summary>Sends OnApplicationQuit to every active script (Application.Quit, or the host ending its run).</summary>
        public static void SendApplicationQuit()
        {
            foreach (var mb in ActiveBehaviours()) if (!Object.IsNull(mb)) CallByName(mb, "OnApplicationQuit", null);
        }

        // ---- coroutines ----

        internal enum WaitKind { None, NextFrame, Seconds, Realtime, EndOfFrame, FixedUpdate, Coroutine, Operation, Done }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            co.Stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (co.Stack.Count > 0)
            {
                var top = co.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (co.Kind == WaitKind.Done) return; // the routine stopped itself (StopCoroutine/StopAllCoroutines)
                if (!moved) { co.Stack.Pop(); continue; }
                var y = top.Current;
                co.YieldFrame = Time.frameCount;
                switch (y)
                {
                    case null: co.Kind = WaitKind.NextFrame; return;
                    case WaitForSeconds w: co.Kind = WaitKind.Seconds; co.ResumeAt = Time.time + w.Seconds; return;
                    case WaitForSecondsRealtime r: co.Kind = WaitKind.Realtime; co.ResumeAt = Time.realtimeSinceStartup + r.waitTime; return;
                    case WaitForEndOfFrame _: co.Kind = WaitKind.EndOfFrame; return;
                    case WaitForFixedUpdate _: co.Kind = WaitKind.FixedUpdate; return;
                    case Coroutine other: co.Kind = WaitKind.Coroutine; co.WaitingFor = other; return;
                    case AsyncOperation op: co.Kind = WaitKind.Operation; co.Operation = op; return;
                    case IEnumerator nested: co.Stack.Push(nested); continue;
                    default: co.Kind = WaitKind.NextFrame; return;
                }
            }
            Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.Kind = WaitKind.Done;
            co.Stack.Clear();
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, WaitKind phase)
        {
            switch (co.Kind)
            {
                case WaitKind.NextFrame: return phase == WaitKind.NextFrame && co.YieldFrame < Time.frameCount;
                case WaitKind.Seconds: return phase == WaitKind.NextFrame && Time.time >= co.ResumeAt;
                case WaitKind.Realtime: return phase == WaitKind.NextFrame && Time.realtimeSinceStartup >= co.ResumeAt;
                case WaitKind.EndOfFrame: return phase == WaitKind.EndOfFrame;
                case WaitKind.FixedUpdate: return phase == WaitKind.FixedUpdate && co.YieldFrame < Time.frameCount;
                case WaitKind.Coroutine: return phase == WaitKind.NextFrame && co.WaitingFor.Kind == WaitKind.Done;
                case WaitKind.Operation: return phase == WaitKind.NextFrame && co.Operation.isDone;
                default: return false;
            }
        }

        static void RunCoroutines(WaitKind phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.Kind == WaitKind.Done) continue;
                if (Object.IsNull(co.Owner)) { Finish(co); continue; }
                if (!co.Owner.gameObject.activeInHierarchy) continue;
                if (Ready(co, phase)) Step(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co) { if (co != null && co.Owner == owner) Finish(co); }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines.ToArray()) if (co.Owner == owner && co.Routine == routine) Finish(co);
        }
        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (var co in coroutines.ToArray()) if (co.Owner == owner && co.MethodName == methodName) Finish(co);
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.ToArray()) if (ReferenceEquals(co.Owner, owner)) Finish(co);
        }

        // ---- Invoke ----

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + delay, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Exists(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
        }
        static void RunInvokes()
        {
            foreach (var entry in invokes.ToArray())
            {
                if (Object.IsNull(entry.Owner)) { invokes.Remove(entry); continue; }
                if (Time.time < entry.Time || !entry.Owner.gameObject.activeInHierarchy) continue;
                if (entry.Repeat > 0f) entry.Time += entry.Repeat; else invokes.Remove(entry);
                CallByName(entry.Owner, entry.Method, null);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal Engine.WaitKind Kind;
        internal int YieldFrame;
        internal float ResumeAt;
        internal Coroutine WaitingFor;
        internal AsyncOperation Operation;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is 0.9 until the operation is done and then 1, whereas Unity's value rises from
        /// 0 as the load proceeds.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
