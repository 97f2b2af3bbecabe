// The in-game windows: save, load, options, pause menu, end of game, achievements, tutorials, credits.
// The save, options and credits windows are also the main menu's (SetMenuWindows); their templates are
// wired here once, with the handlers the editor wired them to.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEditor.Events;
using WindowsType = UiBaseWindow.WindowsType;
using Placement = UiBaseWindow.CanvasPlacement;

namespace Host
{
    public static partial class Windows
    {
        static IEnumerable<Component> SessionWindows()
        {
            yield return PauseMenu();
            yield return EndGameWindow();
            yield return TutorialWindow();
            yield return TutorialLauncher();
            yield return HintPanel();
            yield return Window<UiAutosSavingFrame>(WindowsType.InfoPopup);
            // Windows the session's handlers ask about (F1 checks the event and theatre windows; the
            // tutorial window checks the projects' details window every frame); their jobs are other areas'.
            yield return Window<UiEventWindow>(WindowsType.ImportantMainWindow, Placement.DEFAULT, true);
            // Same arguments as TheatreWindows passes for this window.
            yield return Window<UiCreateTheatreWindow>(WindowsType.MainWindow, Placement.DEFAULT, true);
            yield return Window<UiProjectsWindowDetails>(WindowsType.MainWindow, Placement.FULLSCREEEN);
        }

        // A template is wired once: later scene builds reuse it.
        class SessionWired : MonoBehaviour { }
        /// <summary>
        /// True when already wired; otherwise marks the template and returns false, so the caller
        /// wires it. This is the inverse of Once, with a marker of its own.
        /// </summary>
        static bool Wired(Component template)
        {
            if (template.GetComponent<SessionWired>() != null) return true;
            using (Views.Editing()) template.gameObject.AddComponent<SessionWired>();
            return false;
        }

        // Moves a part of a view under another part (as the prefab nests them).
        static Transform Place(Component view, string field, string parent)
        {
            // The field and its new parent may each be a GameObject or a Component; the part keeps
            // its local layout and is returned.
            var t = TransformOf(Fields.Get(view, field));
            t.SetParent(TransformOf(Fields.Get(view, parent)), false);
            return t;
        }

        /// <summary>
        /// Anything but a GameObject or Component makes the cast throw.
        /// </summary>
        static Transform TransformOf(object part) { return part is GameObject go ? go.transform : ((Component)part).transform; }

        static GameObject Go(Component view, string field) { return (GameObject)Fields.Get(view, field); }

        // Persistent listeners as the editor sets them: value events that pass their value, or none.
        static void On(Slider slider, UnityAction call) { UnityEventTools.AddVoidPersistentListener(slider.onValueChanged, call); }
        /// <summary>
        /// The toggle's bool reaches the handler; the slider's listener, added as void above,
        /// passes no value.
        /// </summary>
        static void On(Toggle toggle, UnityAction<bool> call) { UnityEventTools.AddPersistentListener(toggle.onValueChanged, call); }
        static void On(Dropdown dropdown, UnityAction<int> call) { UnityEventTools.AddPersistentListener(dropdown.onValueChanged, call); }

        /// <summary>The save and load window: the new file's name and its button, the list of saves.</summary>
        public static UiSaveWindow SaveWindow()
        {
            var window = Window<UiSaveWindow>(WindowsType.MainWindow, Placement.DEFAULT, true);
            // A wired template is returned as is; later builds reuse its listeners.
            if (Wired(window)) return window;
            using (Views.Editing())
            {
                var element = Go(window, "newFileWindowElement").transform;
                // The file name field goes into the new-file element beside the save button, so
                // the element shows and hides both together.
                Place(window, "newFileName", "newFileWindowElement");
                var input = Part<InputField>(window, "newFileName");
                UnityEventTools.AddPersistentListener(input.onValueChanged, window.TextFieldValueChanged);
                Views.Button(element, "saveButton", window.CreateNewSave);
                Views.Button(Panel(window), "closeButton", window.HideWindow);
                // The save entry template is wired inside the window's guard, so it is wired once
                // along with the window.
                var entry = Views.Template<UiSaveEntry>();
                Views.Wire(Part<Button>(entry, "standardLoadButton"), entry.LoadSaveEntry);
                Views.Wire(Part<Button>(entry, "standardDeleateButton"), entry.DeleteEntry);
                Place(entry, "actionButtonText", "standardLoadButton");
                // Cloud buttons are hidden on the template, so every entry made from it starts
                // without them.
                foreach (var cloud in new[] { "cloudSaveButton", "cloudLoadButton", "cloudDeleteButton" })
                    Part<Button>(entry, cloud).gameObject.SetActive(false);
            }
            return window;
        }

        /// <summary>The options window: volumes, details, hints, autosave, language, fullscreen and resolution.</summary>
        public static UiOptionsWindow OptionsWindow()
        {
            // The flag is set on every call, before the guard, so it holds even on a template
            // wired earlier.
            var window = Window<UiOptionsWindow>(WindowsType.MainWindow).Set("alowToShowAsSecondWindow", true);
            if (Wired(window)) return window;
            using (Views.Editing())
            {
                // Toggles are on as the editor makes them; the window sets them from the settings when it shows.
                foreach (var name in new[] { "particles", "trees", "cities", "shadows", "hideHints", "fullscreenToggle" })
                    Part<Toggle>(window, name).SetIsOnWithoutNotify(true);
                // SetIsOnWithoutNotify raises no onValueChanged, and listeners are added only
                // after it, so no handler runs during setup.
                On(Part<Slider>(window, "soundsSlider"), window.OnSoundsVolumeChange);
                On(Part<Slider>(window, "musicSlider"), window.OnMusicVolumeChange);
                // hideHints is not among the graphic options and stays where it is.
                foreach (var name in new[] { "particles", "trees", "cities", "shadows", "fullscreenToggle", "resolutionsDropdown" })
                    Place(window, name, "graphicOptionRoot");
                On(Part<Toggle>(window, "particles"), window.OnParticlesChange);
                On(Part<Toggle>(window, "trees"), window.OnTreesChange);
                On(Part<Toggle>(window, "cities"), window.OnCitiesChange);
                On(Part<Toggle>(window, "shadows"), window.OnShadowsChange);
                On(Part<Toggle>(window, "hideHints"), window.OnHideHintsChange);
                Views.Wire(Part<Toggle>(window, "fullscreenToggle"), window.OnFullscreenChange);
                On(Part<Dropdown>(window, "resolutionsDropdown"), window.OnResolutionChange);
                var autosave = Go(window, "autosaveSettingsObject").transform;
                Place(window, "autosaveNameLabel", "autosaveSettingsObject");
                Views.Button(autosave, "previousAutosave", window.PreviousAutosaveOption);
                Views.Button(autosave, "nextAutosave", window.NextAutosaveOption);
                Place(window, "languageChangeDropdown", "languageSelectRoot");
                Place(window, "languageNeedRestart", "languageSelectRoot");
                On(Part<Dropdown>(window, "languageChangeDropdown"), window.SetLanguageOption);
                Views.Button(Panel(window), "resetHints", window.ResetAllHints);
                Views.Button(Panel(window), "closeButton", window.HideWindow);
            }
            return window;
        }

        /// <summary>The credits window and the credits' list (Credits) it reads.</summary>
        public static UiCreditsWindow CreditsWindow()
        {
            // imagesList is set with two entries on every call, before the guard.
            var window = Window<UiCreditsWindow>(WindowsType.MainWindow).Set("imagesList", new Texture[] { Views.BlankTexture, Views.BlankTexture });
            if (Wired(window)) return window;
            using (Views.Editing())
            {
                Place(window, "membersRoot", "scroll");
                Views.Button(Panel(window), "closeButton", window.HideWindow);
                // Credits is added only on first wiring, so the list is filled once per template.
                World.CreditsList(window.gameObject.AddComponent<Credits>());
            }
            return window;
        }

        /// <summary>The main menu's achievements and leaderboards buttons (UiStartMenu shows them on mobiles only).</summary>
        static void MenuAchievementButtons(UiStartMenu menu)
        {
            // Both buttons go under the achivemntButton object, so showing or hiding it covers
            // both.
            var root = Go(menu, "achivemntButton").transform;
            Views.Button(root, "achievementsButton", menu.ShowAchievements);
            Views.Button(root, "leaderboardsButton", menu.ShowLeaderboards);
        }

        /// <summary>The pause menu (F1): continue, save, load, options, achievements, quit to the menu.</summary>
        static UiPauseMenu PauseMenu()
        {
            var menu = Window<UiPauseMenu>(WindowsType.MainWindow, Placement.DEFAULT, true);
            if (Wired(menu)) return menu;
            using (Views.Editing())
            {
                var panel = Panel(menu);
                Views.Button(panel, "continueButton", menu.ContinueGame);
                Views.Button(panel, "saveButton", menu.ShowSaveWindow);
                Views.Button(panel, "loadButton", menu.ShowLoadWindow);
                Views.Button(panel, "optionsButton", menu.ShowOptions);
                Views.Button(panel, "achievementsButton", menu.ShowAchievements);
                Views.Button(panel, "quitToMenuButton", menu.QuitToMenu);
            }
            return menu;
        }

        /// <summary>The end of game window: title, text, the score ranking, continue and close.</summary>
        static UiScoreRankingEndGame EndGameWindow()
        {
            var window = Window<UiScoreRankingEndGame>(WindowsType.ImportantMainWindow, Placement.DEFAULT, true);
            if (Wired(window)) return window;
            using (Views.Editing())
            {
                // The image goes under imageObject, so hiding that object hides it.
                Place(window, "windowImage", "imageObject");
                Views.Wire(Go(window, "continueButton").AddComponent<Button>(), window.OnContinueButtonClick);
                Views.Wire(Go(window, "closeButton").AddComponent<Button>(), window.OnCloseButtonClick);
                Go(window, "buyFullButton").AddComponent<Button>();
            }
            return window;
        }

        /// <summary>The tutorial window: title, page text, next, previous, don't show again, close.</summary>
        static UiTutorialWindow TutorialWindow()
        {
            var window = Window<UiTutorialWindow>(WindowsType.ElementOnScreen);
            if (Wired(window)) return window;
            using (Views.Editing())
            {
                // The panel is inactive on the template, so each copy starts with it hidden.
                Panel(window).gameObject.SetActive(false);
                Place(window, "tutorialText", "displayTextRoot");
                Place(window, "tutorialImage", "displayTextRoot");
                // The navigation controls are grouped under navigationPanelRoot.
                foreach (var name in new[] { "previousButton", "nextButton", "dontShowToggle", "closeButton" })
                    Place(window, name, "navigationPanelRoot");
                Place(window, "tasksToggle", "tabsPanel");
                Place(window, "tutorialsToggle", "tabsPanel");
                Views.Wire(Part<Button>(window, "nextButton"), window.OnNextPageClick);
                Views.Wire(Part<Button>(window, "previousButton"), window.OnPreviousPageClick);
                Views.Wire(Part<Button>(window, "closeButton"), window.OnCloseButtonClick);
                Views.Wire(Part<Toggle>(window, "dontShowToggle"), window.OnDontShowToggleChange);
                On(Part<Toggle>(window, "minimalizeToggle"), window.OnMinimalizeWindow);
                Views.Wire(Part<Toggle>(window, "tutorialsToggle"), window.OnToggleValueChange);
            }
            return window;
        }

        /// <summary>The hint panel: its own button shows the next hint (OnHintPanelClick, as the editor wires it); the counter's
        /// label sits in the counter's object, hidden with it when no hint waits.</summary>
        static UiHintPanel HintPanel()
        {
            var panel = Views.Template<UiHintPanel>();
            if (Wired(panel)) return panel;
            using (Views.Editing())
            {
                // The Button goes on the panel's own object, so the whole panel is the click
                // target.
                Views.Wire(panel.gameObject.AddComponent<Button>(), panel.OnHintPanelClick);
                Place(panel, "counterLabel", "counterObject");
            }
            return panel;
        }

        /// <summary>The help button on screen: starts the game's first hint (UiTutorialLauncher).</summary>
        static UiTutorialLauncher TutorialLauncher()
        {
            var launcher = Views.Template<UiTutorialLauncher>();
            // Name and start id are set on every call, outside any guard; setting them again
            // leaves the same state.
            launcher.name = "helpButton";
            return launcher.Set("tutorialIdToStart", World.HintId);
        }
    }
}
