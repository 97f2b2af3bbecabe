// The windows' templates, set as their prefabs would be: a window type (popups and main windows
// start hidden, elements on screen start shown), the canvas they go to, and their buttons wired to
// the handlers the editor wired them to.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WindowsType = UiBaseWindow.WindowsType;
using Placement = UiBaseWindow.CanvasPlacement;

namespace Host
{
    public static partial class Windows
    {
        /// <summary>
        /// Takes T's template and sets its window type, its canvas placement and whether showing it
        /// pauses the game. The main panel is active only for elements on screen, so windows of
        /// every other type start hidden.
        /// </summary>
        public static T Window<T>(WindowsType type, Placement placement = Placement.DEFAULT, bool pauseGame = false) where T : UiBaseWindow
        {
            var window = Views.Template<T>();
            window.Set("windowType", type).Set("placementType", placement).Set("pauseGameOnShow", pauseGame);
            ((GameObject)Fields.Get(window, "mainPanel")).SetActive(type == WindowsType.ElementOnScreen);
            return window;
        }

        /// <summary>
        /// Reads the named field of the view through Fields.Get and casts the result; the cast
        /// throws if the field holds a different type.
        /// </summary>
        static T Part<T>(Component view, string field) where T : Component { return (T)Fields.Get(view, field); }
        static Transform Panel(UiBaseWindow window) { return ((GameObject)Fields.Get(window, "mainPanel")).transform; }
        /// <summary>
        /// Moves one part of a view under another, keeping its local position because
        /// worldPositionStays is false.
        /// </summary>
        static void Under(Component view, string child, string parent) { Part<Component>(view, child).transform.SetParent(Part<Component>(view, parent).transform, false); }

        /// <summary>A canvas template with the given component.</summary>
        public static T Canvas<T>(string name) where T : Component
        {
            var canvas = World.Prefab<T>(name);
            // A Canvas is added only when the template lacks one, as when T is Canvas itself; a
            // CanvasScaler is added every time.
            if (canvas.GetComponent<UnityEngine.Canvas>() == null) canvas.gameObject.AddComponent<UnityEngine.Canvas>();
            canvas.gameObject.AddComponent<CanvasScaler>();
            return canvas;
        }

        /// <summary>The windows the main menu spawns.</summary>
        public static void SetMenuWindows(UiStartMenu menu)
        {
            menu.Set("saveWindowPrefab", SaveWindow())
                .Set("confirmPopupPrefab", Popup())
                .Set("optionsWindowPrefab", OptionsWindow())
                .Set("creditsWindowPrefab", CreditsWindow())
                .Set("languageSelectWindowPrefab", Window<UiFirstRunLanguageSelect>(WindowsType.ImportantMainWindow));
            MenuAchievementButtons(menu);
            var flag = Views.Template<UiLanguageFlag>();
            using (Views.Editing()) Views.Wire(flag.gameObject.AddComponent<Button>(), flag.ClickChooseLanguage);
        }

        static UiPopup Popup()
        {
            var popup = Window<UiPopup>(WindowsType.InfoPopup);
            // The marker component shows the popup has already been wired, so a second call
            // returns it unchanged rather than wiring its buttons twice.
            if (popup.GetComponent<UiPopupWired>() != null) return popup;
            using (Views.Editing())
            {
                popup.gameObject.AddComponent<UiPopupWired>();
                Under(popup, "popupText", "popupTextRoot");
                Under(popup, "popupIcon", "popupIconRoot");
                Under(popup, "otherButtonLabel", "otherButton");
                Views.Wire(Part<Button>(popup, "yesButton"), popup.ClickOk);
                Views.Wire(Part<Button>(popup, "noButton"), popup.ClickNo);
                // The third button is wired to ClickNo as well, the same handler as the no button.
                Views.Wire(Part<Button>(popup, "otherButton"), popup.ClickNo);
            }
            return popup;
        }

        // Marks a popup template as wired (the template is shared by the menu and the game).
        class UiPopupWired : MonoBehaviour { }

        /// <summary>The game's main canvas: UiWindowsManager and the spawner's
        /// lists: the choose-country menu (first stage) and the in-game elements (second stage).</summary>
        public static UiSpawner MainCanvas()
        {
            var canvas = Canvas<UiSpawner>("MainCanvas");
            using (Views.Editing())
            {
                canvas.gameObject.AddComponent<UiWindowsManager>();
                var place = new GameObject("Windows").transform;
                place.SetParent(canvas.transform, false);
                // Spawned windows go under the Windows child, whose transform becomes the
                // spawner's spawnPlace.
                canvas.Set("spawnPlace", place);
                canvas.Set("firstStageSpawnElemnts", new List<Transform> { ChooseCountryMenu().transform });
                // Distinct drops any template that is yielded more than once. Spawnable then wraps
                // each element that is not a window.
                canvas.Set("secondStageSpawnElemnts", GameWindows().Distinct().Select(Spawnable).ToList());
            }
            return canvas;
        }

        /// <summary>An element on screen that is not a window gets a window of its own around it, so the
        /// spawner's ordering by window type (which has no order for other elements) can place it.</summary>
        static Transform Spawnable(Component element)
        {
            // A window is returned unchanged. Anything else is moved into the main panel of a new
            // window named after it with "Holder" appended, and that holder is returned instead.
            if (element is UiBaseWindow) return element.transform;
            var holder = Views.NewTemplate<UiBaseWindow>(element.name + "Holder");
            using (Views.Editing()) element.transform.SetParent(Panel(holder), false);
            return holder.transform;
        }

        /// <summary>The windows both stages use, children of UnityUiRoot in the scene.</summary>
        public static IEnumerable<Component> CommonWindows()
        {
            yield return Views.Template<UiTooltip>();
            yield return Popup();
            yield return Window<UiBackgroundBlend>(WindowsType.InfoPopup);
            yield return SaveWindow();
            yield return OptionsWindow();
        }

        /// <summary>The in-game windows (second stage).</summary>
        static IEnumerable<Component> GameWindows()
        {
            yield return TopBar();
            yield return Window<UiCircleMenuRoot>(WindowsType.ElementOnScreen);
            yield return Window<UiPauseMenu>(WindowsType.MainWindow, Placement.DEFAULT, true);
            yield return Window<UiProjectsWindow>(WindowsType.MainWindow);
            yield return Window<UiChooseCountriesConfirm>(WindowsType.MainWindow);
            yield return Window<UiCountriesSelectorWindow>(WindowsType.MainWindow);
            yield return Window<UiPeaceNegotiationProvinceMenu>(WindowsType.MainWindow);
            yield return Window<UiProvinceLiberationWindow>(WindowsType.MainWindow);
            yield return Window<UiStockExchangedCountrySelectView>(WindowsType.MainWindow);
            foreach (var window in SessionWindows()) yield return window;
            foreach (var window in CountryWindows()) yield return window;
            foreach (var window in DiplomacyWindows()) yield return window;
            foreach (var window in WarWindows()) yield return window;
            foreach (var window in ProjectWindows()) yield return window;
            foreach (var window in MapWindows()) yield return window;
        }

        static UiChooseCountryMenu ChooseCountryMenu()
        {
            var menu = Window<UiChooseCountryMenu>(WindowsType.ElementOnScreen);
            // A template that already holds scenario settings has been built before, so it is
            // returned without adding or wiring its parts again.
            if (menu.GetComponentInChildren<UiScenarioSettings>(true) != null) return menu;
            Views.Make<UiScenarioSettings>(Panel(menu), "ScenarioSettings");
            Views.Wire(menu.startScenarioButton, menu.StartGame);
            Views.Button(Panel(menu), "BackToMenu", menu.BackToMenu);
            var country = Views.Template<UiCountryToChoose>();
            Views.Wire(country.gameObject.AddComponent<Button>(), country.SelectCountry);
            var option = Views.Template<UiScenarioOptionToggle>();
            Views.Wire(option.CurrentToggle, option.OnValueChange);
            var scenario = Views.Template<UiScenarioButton>();
            Views.Wire(scenario.gameObject.AddComponent<Toggle>(), scenario.SelectScenario);
            Stars(menu.economyStars);
            Stars(menu.militaryStars);
            return menu;
        }

        static void Stars(UiStarPositionBase stars)
        {
            // Five child objects, Star1 to Star5, fill the stars field of each star row.
            var list = new GameObject[5];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = new GameObject("Star" + (i + 1));
                list[i].transform.SetParent(stars.transform, false);
            }
            stars.Set("stars", list);
        }

        /// <summary>The top bar: date, money, GDP and the time controls.</summary>
        static UiBaseWindow TopBar()
        {
            var bar = Views.NewTemplate<UiBaseWindow>("TopBar");
            var panel = Panel(bar);
            using (Views.Editing())
            {
                Views.Make<UiDataView>(panel, "Date");
                Views.Make<UpperMenuMoney>(panel, "Money");
                Views.Make<UiGdpSize>(panel, "Gdp");
                var time = Views.Make<UiTimeControlView>(panel, "TimeControl");
                // The pause, normal-speed and high-speed buttons are wired to the time control's
                // handlers. A click command reaches them as uGUI buttons.
                Views.Wire(time.PauseButton.GetComponent<Button>(), time.PauseGame);
                Views.Wire(Part<UITabButton>(time, "normalSpeedButton").GetComponent<Button>(), time.RunNormalSpeed);
                Views.Wire(Part<UITabButton>(time, "highSpeedButton").GetComponent<Button>(), time.RunHighSpeed);
                TopBarElements(panel);
            }
            return bar;
        }
    }
}
