// The in-game windows: AI, map modes and selection, statistics, top bar.
// The map modes' bar (UIContextViewMenu, a tab a mode), the statistics window (UiStatisticsWindow with its
// four scrolling lists, their rows and sortable column headers), the top bar's elements (action points,
// GDP growth, HDI, score, resources, the country, the statistics button) with their tooltips' lines,
// and the "automatic" toggle of the war theatre (UiPlayerAiSettings: the AI plays the player's country).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ContexView = MapContextView.ContexView;
using WindowsType = UiBaseWindow.WindowsType;

namespace Host
{
    public static partial class Windows
    {
        /// <summary>
        /// Builds the map area's windows in order; the body is lazy, so nothing is built until the
        /// caller iterates, and each step runs only when enumeration reaches it.
        /// </summary>
        static IEnumerable<Component> MapWindows()
        {
            yield return ContextViewMenu();
            yield return StatisticsWindow();
            foreach (var window in TheatreWindows()) yield return window;
            // Not yielded: it edits the running theatre's template, so it comes after
            // TheatreWindows, and it runs only if the caller enumerates past the last window.
            PlayerAiSettings();
        }

        // ---- map modes ----

        static UIContextViewMenu ContextViewMenu()
        {
            var menu = Window<UIContextViewMenu>(WindowsType.ElementOnScreen);
            // A filled categories array means an earlier build set this template up; going on
            // would add a second set of tabs and move the parts again.
            if (menu.categories.Length > 0) return menu;
            var panel = Panel(menu);
            using (Views.Editing())
            {
                Into(menu, "contexRelationBar", "contexRelationRoot");
                Into(menu, "contexRelationLabel", "contexRelationRoot");
                Into(menu, "contexTraceLabel", "contexTradeRoot");
                Into(menu, "contexSocialBar", "contexSocialRoot");
                Into(menu, "contexSocialLabel", "contexSocialRoot");
                // One entry per map mode, each pairing the view type with its tab; a type left out
                // here has no tab to switch to.
                menu.categories = new[]
                {
                    Mode(panel, ContexView.POLITIC, "Politic", menu.ContexMapPolitic),
                    Mode(panel, ContexView.TERRAIN, "Terrain", menu.ContexMapTerrain),
                    Mode(panel, ContexView.RELATION, "Relations", menu.ContexMapRelation),
                    Mode(panel, ContexView.SOCIETY, "Society", menu.ContexMapSociety),
                    Mode(panel, ContexView.COMERCE, "Commerce", menu.ContexMapComerce),
                    Mode(panel, ContexView.SCORE, "Score", menu.ContexMapScore),
                };
            }
            return menu;
        }

        // Moves a bound part under a bound object (as the prefab nests them).
        static void Into(Component view, string part, string root)
        {
            // The root field must hold a GameObject or the cast throws; SetParent with false keeps
            // the part's local position, rotation and scale rather than its place on screen.
            Part<Component>(view, part).transform.SetParent(((GameObject)Fields.Get(view, root)).transform, false);
        }

        // A mode's tab: its button wired to the menu's handler, its name, and the highlight of the active tab.
        static UIContextViewMenu.ContexCategory Mode(Transform panel, ContexView type, string name, UnityAction action)
        {
            var tab = Views.Make<UITabButton>(panel, name + "Map");
            Views.Wire(tab.GetComponent<Button>(), action);
            Label(tab.transform, name);
            // The active tab's highlight gets its own text, so the selected tab reads apart from
            // the others while the highlight shows.
            Label(tab.activateBackground.transform, null).text = "[selected]";
            return new UIContextViewMenu.ContexCategory { type = type, UITabButton = tab };
        }

        static Text Label(Transform parent, string text)
        {
            var label = parent.GetComponent<Text>() ?? parent.gameObject.AddComponent<Text>();
            // A null text leaves the label's current text, so a caller can take the Text back and
            // set it itself.
            if (text != null) label.text = text;
            return label;
        }

        // ---- the top bar ----

        /// <summary>The top bar's elements beside date, money, GDP and time (called from TopBar), and each upper
        /// menu element's tooltip: a title and a line per item its class lists (GetEnum), keys TOP_&lt;ELEMENT&gt;[_&lt;ITEM&gt;].</summary>
        static void TopBarElements(Transform panel)
        {
            Views.Make<UpperMenuCountryFlag>(panel, "Country");
            Views.Make<UpperMenuActionPoints>(panel, "ActionPoints");
            Views.Make<UpperMenuGdpGrow>(panel, "GdpGrow");
            Views.Make<UpperMenuHdi>(panel, "Hdi");
            Views.Make<UpperMenuScore>(panel, "Score");
            Views.Make<UpperMenuResources>(panel, "Resources");
            var statistics = Views.Make<StatisticWindowButton>(panel, "Statistics");
            Views.Wire(statistics.gameObject.AddComponent<Button>(), statistics.ShowStatisticsWindow);
            Label(statistics.transform, "Statistics");
            // Inactive children count too, so elements hidden at start still get their tooltips.
            foreach (var element in panel.GetComponentsInChildren<UiBasicView>(true))
            {
                // The key comes from the object's name: "GdpGrow" gives "TOP_GDPGROW". Renaming an
                // element changes its keys.
                var key = "TOP_" + element.name.ToUpperInvariant();
                // Only upper menu elements carry a tooltip; other views under the panel are passed
                // over.
                if (!(element is UpperMenuElement upper)) continue;
                upper.categoryNameKey = key;
                // An element with no items, null or empty, gets only its title.
                var items = upper.GetEnum() ?? new string[0];
                // Each line's type is the item's index in GetEnum: an item "Oil" at index 2 of
                // Resources gives type 2 and key TOP_RESOURCES_OIL.
                for (int i = 0; i < items.Length; i++)
                    upper.iconsKeys.Add(new UpperMenuElement.TooltipLineIconKey { type = i, locKey = key + "_" + items[i].ToUpperInvariant(), icon = Views.BlankSprite });
            }
        }

        // ---- statistics ----

        static UiStatisticsWindow StatisticsWindow()
        {
            var window = Window<UiStatisticsWindow>(WindowsType.MainWindow);
            // The column header is inserted beside countriesList, so a column button next to that
            // list means the window was set up by an earlier build.
            if (Part<Component>(window, "countriesList").transform.parent.GetComponentInChildren<UiStatisticsColumnButton>(true) != null) return window;
            using (Views.Editing())
            {
                Views.Button(Panel(window), "closeButton", window.HideWindow);
                // A column's name is its header object's name and label; its position in this list
                // is the index it sorts by.
                StatisticsList<UiCountryStatisticsRow>(window, "countriesList", "Country", "Score", "Money", "Provinces", "GDP", "Army", "Population", "System", "Warmonger", "Transport");
                StatisticsList<UiActiveProjectStatisticsRow>(window, "projectsList", "Project", "Money", "AP", "Resources");
                StatisticsList<UiProvinceStatisticsRow>(window, "provoncePlayerList", "Province", "GDP", "Population", "Culture", "Score", "Unhappiness", "Resources", "Country");
                // Both province lists use the same row type and columns, so they share one row
                // template.
                StatisticsList<UiProvinceStatisticsRow>(window, "provinceStatisticsList", "Province", "GDP", "Population", "Culture", "Score", "Unhappiness", "Resources", "Country");
            }
            return window;
        }

        // A scrolling list: its row prefab (a row is clicked to go to its country or project), a viewport
        // of ten rows, and a header button per column that sorts by it (the first sorts when first shown).
        static void StatisticsList<TRow>(UiStatisticsWindow window, string field, params string[] columns) where TRow : Component
        {
            // Rows are 30 high and the viewport ten rows tall: 600 by 300.
            const float rowHeight = 30f;
            var list = Part<Component>(window, field);
            var row = Views.Template<TRow>();
            // A row template can serve two lists; the Button is added only when missing, so the
            // row is wired once.
            if (row.GetComponent<Button>() == null) Views.Wire(row.gameObject.AddComponent<Button>(), Clicker(row));
            ((RectTransform)row.transform).sizeDelta = new Vector2(600f, rowHeight);
            list.Set("rowObjectPrefab", row.gameObject);
            ((RectTransform)Fields.Get(list, "viewportObject")).sizeDelta = new Vector2(600f, rowHeight * 10);
            var header = new GameObject("Columns").transform;
            header.SetParent(list.transform.parent, false);
            // Taking the list's index puts the header right before the list: with the list at 3,
            // the header takes 3 and the list moves to 4.
            header.SetSiblingIndex(list.transform.GetSiblingIndex());
            var buttons = new List<UiStatisticsColumnButton>();
            for (int i = 0; i < columns.Length; i++)
            {
                var column = Views.Make<UiStatisticsColumnButton>(header, columns[i]);
                // columnToSort is the column's position; only the first column sorts on enable, so
                // a list opens sorted by its first column.
                column.Set("columnToSort", i).Set("sortOnEnable", i == 0);
                Views.Wire(column.gameObject.AddComponent<Button>(), column.ButtonClick);
                Label(column.transform, columns[i]);
                Label(((GameObject)Fields.Get(column, "ascendingArrow")).transform, "^");
                Label(((GameObject)Fields.Get(column, "descendingArrow")).transform, "v");
                buttons.Add(column);
            }
            // The list gets the buttons after all of them exist, in column order.
            list.Set("buttonsList", buttons);
        }

        // ---- the AI plays the player's country ----

        // The war theatre's windows hold the automatic mode's toggle: the war area builds them (WarWindows, before these);
        // where it has not, the plainest ones (marked PlainTheatre): the theatre to accept, and the running theatre.
        static IEnumerable<Component> TheatreWindows()
        {
            if (Plain<UiCreateTheatreWindow>())
            {
                var create = Window<UiCreateTheatreWindow>(WindowsType.MainWindow, UiBaseWindow.CanvasPlacement.DEFAULT, true);
                // PlainTheatre marks a template set up here; a later scene build finds it and
                // skips the wiring, yet still yields the window.
                if (create.GetComponent<PlainTheatre>() == null)
                    using (Views.Editing())
                    {
                        create.gameObject.AddComponent<PlainTheatre>();
                        Views.Wire(Part<Button>(create, "acceptButton"), create.TheatreAccept);
                        ArmyViews(create);
                    }
                yield return create;
            }
            if (Plain<UiRunningTheatreView>())
            {
                var running = Window<UiRunningTheatreView>(WindowsType.MainWindow);
                if (running.GetComponent<PlainTheatre>() == null)
                    using (Views.Editing())
                    {
                        running.gameObject.AddComponent<PlainTheatre>();
                        ArmyViews(running);
                        var nuke = (GameObject)Fields.Get(running, "nukeAttackButton");
                        nuke.AddComponent<Button>().targetGraphic = nuke.AddComponent<Image>();
                        nuke.AddComponent<UiViewWithTooltip>();
                        Part<Image>(running, "peacePropouseButtonImg").gameObject.AddComponent<Button>();
                    }
                yield return running;
            }
        }

        // Whether the window is to come from here: nobody built it yet, or it is the plain one built here before.
        static bool Plain<T>() where T : Component
        {
            // True when the type is not yet built, or its built template carries PlainTheatre; a
            // template built elsewhere, without the mark, makes it false.
            return !Views.Built(typeof(T)) || Views.Template<T>().GetComponent<PlainTheatre>() != null;
        }

        /// <summary>
        /// An empty marker; only its presence on a template matters.
        /// </summary>
        class PlainTheatre : MonoBehaviour { }

        // The theatre's army views: their buttons (the view listens to them itself).
        static void ArmyViews(UiBaseWindow window)
        {
            // Inactive army views are included, so every view in the template gets its button.
            foreach (var army in window.GetComponentsInChildren<UiTheatreArmyView>(true))
                Part<Component>(army, "supportRiotersButton").gameObject.AddComponent<Button>();
        }

        // The running theatre's "automatic" switch (UiPlayerAiSettings on its humanAiToggle): the switch, the
        // automatic/manual label, and a toggle per behaviour the player may hand their country to (AIManager.PlayerAi).
        static void PlayerAiSettings()
        {
            var theatre = Views.Template<UiRunningTheatreView>();
            var holder = (GameObject)Fields.Get(theatre, "humanAiToggle");
            // A settings view already under the holder means an earlier build did this; returning
            // keeps a single one.
            if (holder.GetComponentInChildren<UiPlayerAiSettings>(true) != null) return;
            using (Views.Editing())
            {
                var settings = Views.Make<UiPlayerAiSettings>(holder.transform, "AiSettings");
                var automatic = Part<Toggle>(settings, "currentToggle");
                Views.Wire(automatic, settings.OnValueChange);
                var choice = Views.Template<UiPlayerAiToggle>();
                // The per-behaviour toggle template gets its Toggle only once; togglePrefab then
                // points at that template.
                if (choice.GetComponent<Toggle>() == null) Views.Wire(choice.gameObject.AddComponent<Toggle>(), choice.OnValueChange);
                settings.Set("togglePrefab", choice);
            }
        }

        /// <summary>
        /// Maps a row to its click handler; any other row type gets null.
        /// </summary>
        static UnityAction Clicker(Component row)
        {
            switch (row)
            {
                case UiCountryStatisticsRow country: return country.ClickOn;
                case UiActiveProjectStatisticsRow project: return project.ClickOn;
                case UiProvinceStatisticsRow province: return province.ClickOn;
                default: return null;
            }
        }
    }
}
