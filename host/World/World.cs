// The world the host ships, as prefabs the editor would have made: GlobalManager's templates
// (scenario, player, managers), the language, the Timer's loops. The scenario's data is split by
// area in the other files of this folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Host
{
    public static partial class World
    {
        /// <summary>A prefab template holding a component of type T (no scene, no lifecycle).</summary>
        public static T Prefab<T>(string name = null) where T : Component
        {
            using (Views.Editing()) return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }

        /// <summary>A manager's template (its settings are set by the file of its area).</summary>
        public static T Manager<T>(string name = null) where T : Component { return Prefab<T>(name); }

        /// <summary>A part of a manager on the manager's own object (as its prefab holds it), set in the named field.</summary>
        public static T Part<T>(Component owner, string field) where T : Component
        {
            var part = owner.GetComponent<T>() ?? owner.gameObject.AddComponent<T>();
            owner.Set(field, part);
            return part;
        }

        /// <summary>The LoadingManager's language manager: English and Polish (in LanguageManager.Languages' order), each read
        /// from the host's language files of its name.</summary>
        public static GameObject Languages()
        {
            var manager = Prefab<LanguageManager>();
            manager.Set("languageCollection", new[] { Language("English", "english"), Language("Polski", "polish") });
            return manager.gameObject;
        }

        static Language Language(string name, string files)
        {
            var language = Prefab<Language>(name);
            var settings = new List<CSVImportSettings>();
            var paths = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data"), files + "*.txt");
            Array.Sort(paths, StringComparer.Ordinal);
            foreach (var path in paths)
            {
                var file = new TextAsset(File.ReadAllText(path)) { name = Path.GetFileNameWithoutExtension(path) };
                settings.Add(new CSVImportSettings().Set("textFile", file).Set("colunmIndex", 1).Set("linesToSkip", 1));
            }
            return language.Set("languageNameKey", name).Set("languageFlag", Views.BlankSprite).Set("languageSettings", settings);
        }

        /// <summary>A TimerLoop for every loop type the game registers objects on.</summary>
        public static List<TimerLoop> TimerLoops()
        {
            var loops = new List<TimerLoop>();
            foreach (TimerLoop.Type type in Enum.GetValues(typeof(TimerLoop.Type)))
            {
                bool daily = type != TimerLoop.Type.GuiUpdate && type != TimerLoop.Type.ProvincesGui;
                var loop = Prefab<TimerLoop>(type + "Loop");
                loop.Set("type", type).Set("runOnceByDay", daily).Set("startWhenScenarioStart", false)
                    .Set("timeInSecondsBetweenUpdate", GameHost.FrameStep).Set("pauseWhenGameIsPaused", true);
                loops.Add(loop);
            }
            return loops;
        }

        /// <summary>GlobalManager's fields as its scene object holds them: templates, scene references, settings.</summary>
        public static void SetUpGlobalManager(GlobalManager gm, Timer timer, UiWaitingScreen waiting)
        {
            gm.timer = timer;
            gm.Set("waitingScreen", waiting).Set("playerInfo", gm.gameObject.AddComponent<PlayerInfoProvider>());
            gm.guiFont = Views.BlankFont;
            gm.guiFontMaterial = Views.BlankMaterial;
            gm.defaultProvinceFontAsset = ScriptableObject.CreateInstance<TMPro.TMP_FontAsset>();
            gm.defaultSpritesInTextAtlas = ScriptableObject.CreateInstance<TMPro.TMP_SpriteAsset>();
            gm.scenariousPrafab = new[] { Scenario().gameObject };
            gm.gPlayerPrefab = Prefab<GlobalPlayer>("GlobalPlayer");
            gm.mapProvinceNamePrefab = Views.Template<NewProvinceWidget>();
            gm.guiEditorPrafab = Prefab<GUILayoutEditor>().gameObject;
            gm.notificationCenterPrefab = Notifications().gameObject;
            gm.resolutionsManagerPrafab = ResolutionsManager().gameObject;
            gm.tutorialsPrefab = Tutorials().gameObject;
            gm.Set("soundManager", Sounds().gameObject).Set("parametersProvider", Parameters());
            gm.Set("autosaveSettingsList", new List<AutosaveSettings>
            {
                new AutosaveSettings().Set("textKey", "AUTOSAVE_NEVER").Set("autosaveDurationInMonths", 0),
                new AutosaveSettings().Set("textKey", "AUTOSAVE_MONTHLY").Set("autosaveDurationInMonths", 1),
                new AutosaveSettings().Set("textKey", "AUTOSAVE_YEARLY").Set("autosaveDurationInMonths", 12),
            });
            Resources.Add(ProjectsPath, Projects());
        }

        static NotificationCenter Notifications()
        {
            var center = Manager<NotificationCenter>();
            Part<IconNotificationSettings>(center, "iconSettings");
            Part<NotificationConditions>(center, "conditions").Set("currentNotificationCenter", center);
            Part<HintsLocalization>(center, "hintsLocalizationKeys");
            NotificationSettings(center);
            WarNotificationIcons(center.GetComponent<IconNotificationSettings>());
            Windows.DiplomacyNotificationIcons(center.GetComponent<IconNotificationSettings>());
            return center;
        }

        static SoundsManager Sounds()
        {
            var audio = Prefab<DarkTonic.MasterAudio.MasterAudio>();
            audio.groupBuses = new List<DarkTonic.MasterAudio.GroupBus> { new DarkTonic.MasterAudio.GroupBus { busName = "Sounds" }, new DarkTonic.MasterAudio.GroupBus { busName = "Ambient" } };
            audio.musicPlaylists = new List<DarkTonic.MasterAudio.MasterAudio.Playlist>
            {
                new DarkTonic.MasterAudio.MasterAudio.Playlist { playlistName = "Menu" },
                new DarkTonic.MasterAudio.MasterAudio.Playlist { playlistName = "Peace" },
                new DarkTonic.MasterAudio.MasterAudio.Playlist { playlistName = "War" },
            };
            var sounds = Prefab<SoundsManager>();
            sounds.Set("masterAudioPrefab", audio).Set("playlistPrefab", Prefab<DarkTonic.MasterAudio.PlaylistController>())
                .Set("soundsBusNames", new List<string> { "Sounds" }).Set("uiAmbientBusName", "Ambient")
                .Set("menuPlaylistName", "Menu").Set("peacePlaylistName", "Peace").Set("warPlaylistName", "War");
            return sounds;
        }
    }
}
