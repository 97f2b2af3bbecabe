// The game's scenes as the host builds them when SceneManager loads one (Engine.SceneBuilder).
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static partial class Scenes
    {
        public const string MainMenu = "MainMenu";
        public const string Game = "Game";
        public const string Empty = "Empty";
        public static readonly string[] Names = { MainMenu, Game, Empty };

        /// <summary>
        /// Builds the scene whose name SceneManager loads. Any name other than the three listed in
        /// Names throws.
        /// </summary>
        public static void Build(string name)
        {
            switch (name)
            {
                case MainMenu: BuildMainMenu(); break;
                case Game: BuildGame(); break;
                // The Empty scene holds only an event system and the object that
                // GlobalManagerObject makes.
                case Empty: EventSystem(); GlobalManagerObject(UiWaitingScreen.Instance); break;
                default: throw new ArgumentException("No scene " + name);
            }
        }

        static void EventSystem()
        {
            var go = new GameObject("EventSystem");
            go.AddComponent<EventSystem>();
            go.AddComponent<StandaloneInputModule>();
        }

        /// <summary>
        /// Creates a root-level object with a T component, named after the type unless a name is
        /// given; Root&lt;MainMenu&gt;() gives "MainMenu".
        /// </summary>
        static T Root<T>(string name = null) where T : Component { return Views.Plain<T>(null, name ?? typeof(T).Name); }
    }
}
