// The first scene: UiWaitingScreen, LoadingManager (with its LanguageManager), Timer (with its
// TimerLoops), GlobalManager (with its templates), then the main menu (UiStartMenu) and an EventSystem.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Order matters: the waiting screen is built first because the LoadingManager (as guiRoot)
        /// and the GlobalManager both take it. The menu's parts come after the managers.
        /// </summary>
        static void BuildMainMenu()
        {
            var waiting = Views.Make<UiWaitingScreen>(null);
            waiting.gameObject.AddComponent<Canvas>();
            waiting.gameObject.AddComponent<CanvasScaler>();
            // The background and the loading label go under the root CanvasGroup's object, so
            // fading that group's alpha fades both.
            var fading = ((CanvasGroup)Fields.Get(waiting, "root")).transform;
            ((Component)Fields.Get(waiting, "background")).transform.SetParent(fading, false);
            ((Component)Fields.Get(waiting, "loadingLabel")).transform.SetParent(fading, false);
            waiting.Set("loadingBackgrounds", new List<UiWaitingScreen.LoadingScreen> { new UiWaitingScreen.LoadingScreen { graphic = Views.BlankTexture } })
                .Set("loadingLocalizationKey", "LOADING").Set("fadeDuration", 0.1f);

            var loading = Root<LoadingManager>();
            loading.Set("guiRoot", waiting).Set("mainMenuSceneName", MainMenu).Set("gameSceneName", Game)
                .Set("emptyLoadingSceneName", Empty).Set("languageManager", World.Languages())
                .Set("achivementManagerPrefab", World.Achievements())
                .Set("versionText", "1.0").Set("demoText", string.Empty)
                .Set("normalSpashFadeoutTime", 0.1f).Set("longSpashFadeoutTime", 0.1f);

            GlobalManagerObject(waiting);

            EventSystem();
            UiRoot();
            StartMenu();
        }

        // GlobalManager with its Timer on one object (Timer first, so its loops are there when GlobalManager
        // registers on them): a later scene that brings its own GlobalManager destroys both (a loaded game, the quit).
        static GlobalManager GlobalManagerObject(UiWaitingScreen waiting)
        {
            // The object is named GlobalManager because the GlobalManager component is added to
            // this Timer's object below.
            var timer = Root<Timer>("GlobalManager");
            timer.Set("timeProgressLevels", new[]
            {
                new Timer.TimeProceessLevel { timeLevel = Timer.TimeLevel.pause, name = "pause", timeScale = 0.1f },
                new Timer.TimeProceessLevel { timeLevel = Timer.TimeLevel.normal, name = "normal", timeScale = 0.1f },
                new Timer.TimeProceessLevel { timeLevel = Timer.TimeLevel.fast, name = "fast", timeScale = 0.05f },
            });
            timer.Set("timerLoops", World.TimerLoops());

            var gm = timer.gameObject.AddComponent<GlobalManager>();
            World.SetUpGlobalManager(gm, timer, waiting);
            return gm;
        }

        // The menu's UnityUiRoot: where the menu's windows register and queue (UiWindowsManager).
        static UnityUiRoot UiRoot()
        {
            var root = Root<UnityUiRoot>();
            root.gameObject.AddComponent<UiPopupSetupManager>();
            root.gameObject.AddComponent<Canvas>();
            root.gameObject.AddComponent<CanvasScaler>();
            root.windowsManager = root.gameObject.AddComponent<UiWindowsManager>();
            return root;
        }

        // The main menu canvas: UiStartMenu with its buttons (wired as in the editor) under its menu root.
        static void StartMenu()
        {
            var menu = Views.Make<UiStartMenu>(null, "StartMenu");
            menu.gameObject.AddComponent<Canvas>();
            menu.gameObject.AddComponent<CanvasScaler>();
            var root = ((GameObject)Fields.Get(menu, "menuRoot")).transform;
            foreach (var name in new[] { "continueButton", "loadButton", "quitButton", "mobileMenuButtons", "achivemntButton" })
            {
                // A listed field may hold a component or a GameObject. The cast that doesn't match
                // gives null and its line does nothing, so each part is moved once, and a null
                // field is skipped by both.
                var part = Fields.Get(menu, name);
                (part as Component)?.transform.SetParent(root, false);
                (part as GameObject)?.transform.SetParent(root, false);
            }
            ((GameObject)Fields.Get(menu, "movieSlot")).SetActive(false);
            // Made after the loop, then moved to index 0 so New Game comes first among the menu
            // root's children. Options and Credits are appended at the end.
            Views.Button(root, "NewGame", menu.StartNewGame).transform.SetSiblingIndex(0);
            Views.Wire((Button)Fields.Get(menu, "continueButton"), menu.ContinueGame);
            Views.Wire((Button)Fields.Get(menu, "loadButton"), menu.LoadGame);
            Views.Button(root, "Options", menu.ShowOptions);
            Views.Button(root, "Credits", menu.ShowCredits);
            Views.Wire((Button)Fields.Get(menu, "quitButton"), menu.QuitGame);
            Windows.SetMenuWindows(menu);
        }
    }
}
