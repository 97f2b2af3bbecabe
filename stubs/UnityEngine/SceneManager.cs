// Stand-in for UnityEngine.SceneManagement: loading a scene destroys what is not DontDestroyOnLoad,
// asks the host (Engine.SceneBuilder) to build the named scene, then raises sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string sceneName;
        internal int index;
        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
        public bool isLoaded { get { return sceneName != null; } }
        public bool IsValid() { return sceneName != null; }
    }

    public static class SceneManager
    {
        /// <summary>Scene names by build index; the host lists its scenes here.</summary>
        public static readonly List<string> BuildScenes = new List<string>();
        static Scene active;
        static string pendingName;
        static AsyncOperation pendingOperation;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        /// <summary>
        /// sceneCount is always 1, because only one scene is ever held here.
        /// </summary>
        public static int sceneCount { get { return 1; } }
        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// The mode is ignored: an Additive load still replaces the active scene, and sceneLoaded
        /// always reports Single, unlike Unity, which adds the scene beside those already open.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pendingName = sceneName; pendingOperation = null; }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(BuildScenes[sceneBuildIndex]); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            pendingName = sceneName;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(BuildScenes[sceneBuildIndex]); }

        /// <summary>Builds the first scene at the start, without a scene change before it.</summary>
        public static void StartWith(string sceneName) { Load(sceneName); }

        internal static void Reset()
        {
            active = default(Scene);
            pendingName = null;
            pendingOperation = null;
            sceneLoaded = null;
            sceneUnloaded = null;
        }

        internal static void ProcessPendingLoad()
        {
            if (pendingName == null) return;
            if (pendingOperation != null && !pendingOperation.allowSceneActivation) return;
            var name = pendingName; var operation = pendingOperation;
            pendingName = null; pendingOperation = null;
            var old = active;
            Engine.UnloadScene();
            if (old.sceneName != null) sceneUnloaded?.Invoke(old);
            Load(name);
            operation?.Complete();
        }

        static void Load(string name)
        {
            active = new Scene { sceneName = name, index = BuildScenes.IndexOf(name) };
            Engine.BeginBuild();
            try { Engine.SceneBuilder?.Invoke(name); }
            finally { Engine.EndBuild(); }
            Time.levelLoadTime = Time.time;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
