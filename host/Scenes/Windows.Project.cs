// The in-game windows: projects, buildings, events, missions, score, notifications. Each prefab's
// buttons are wired to the handlers the editor wired them to; a label whose holder the view shows and hides
// sits in a holder of its own, as in the prefabs.
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using WindowsType = UiBaseWindow.WindowsType;

namespace Host
{
    public static partial class Windows
    {
        /// <summary>
        /// ProjectsWindow runs before the first yield and is not yielded itself; Windows.cs yields
        /// the projects window.
        /// </summary>
        static IEnumerable<Component> ProjectWindows()
        {
            ProjectsWindow();
            yield return GameMenu();
            yield return SideBar();
            yield return BuildingWindow();
            yield return EventWindow();
            yield return TaskWindow();
            yield return TaskCompletePopup();
            yield return RankingWindow();
        }

        // Marks a template as wired (templates live for the whole run; a scene may be built again).
        class ProjectWired : MonoBehaviour { }

        /// <summary>
        /// True the first time a template is seen, marking it; false after. This is the inverse of
        /// Wired, and its marker is a separate type, so neither guard sees the other's marks.
        /// </summary>
        static bool Once(Component template)
        {
            if (template.GetComponent<ProjectWired>() != null) return false;
            using (Views.Editing()) template.gameObject.AddComponent<ProjectWired>();
            return true;
        }

        /// <summary>
        /// A field may hold a GameObject or a Component; anything else makes the cast throw.
        /// </summary>
        static Transform Of(Component view, string field)
        {
            var part = Fields.Get(view, field);
            return part is GameObject go ? go.transform : ((Component)part).transform;
        }

        /// <summary>Puts the view's label (or other part) into a holder of its own under the given parent part (or the view).</summary>
        static void Holder(Component view, string part, string parent, string holder = null)
        {
            // Without a holder name, the part's name minus "Label" is used: "moneyCostLabel" gives
            // "moneyCost".
            var go = new GameObject(holder ?? part.Replace("Label", string.Empty));
            // A null parent puts the holder directly under the view.
            go.transform.SetParent(parent != null ? Of(view, parent) : view.transform, false);
            // The part moves last, into the holder, keeping its local layout; hiding the holder
            // then hides the part.
            Of(view, part).SetParent(go.transform, false);
        }

        /// <summary>A fixed text the prefab carries, localized when shown.</summary>
        static void Label(GameObject go, string key)
        {
            go.AddComponent<Text>();
            // The Text starts empty; UiLabelLocalization holds the key its text comes from.
            go.AddComponent<UiLabelLocalization>().Set("localizationKey", key);
        }

        static void Close(UiBaseWindow window) { Views.Button(Panel(window), "closeButton", window.HideWindow); }

        // ---- projects ----

        /// <summary>The projects window (Windows.cs yields it; the fullscreen details window is the same window with a
        /// project's details, and is set up alike): its close button, the category toggle, slot and list row templates.</summary>
        static void ProjectsWindow()
        {
            // The plain projects window's result is unused; only the details window needs to know
            // whether this call set it up.
            ProjectsWindow(Views.Template<UiProjectsWindow>());
            var details = Views.Template<UiProjectsWindowDetails>();
            // The details window is passed as a UiProjectsWindow, so it gets the same close
            // button, toggle and row setup, and its detail view's parts are placed only on that
            // first setup.
            if (ProjectsWindow(details))
                using (Views.Editing()) ProjectViewParts(Part<UiSingleProjectView>(details, "detailsView"));
        }

        static bool ProjectsWindow(UiProjectsWindow window)
        {
            // Already set up: returning false makes the caller skip its extras as well.
            if (!Once(window)) return false;
            using (Views.Editing())
            {
                Close(window);
                var toggle = Views.Template<UiProjectCategoryToggle>();
                // These templates can be shared with other windows, so each gets its control only
                // when it has none.
                if (toggle.GetComponent<Toggle>() == null)
                    UnityEventTools.AddPersistentListener(toggle.gameObject.AddComponent<Toggle>().onValueChanged, toggle.StateChanged);
                var slot = Views.Template<UiProjectSlotView>();
                if (slot.GetComponent<Button>() == null)
                {
                    Views.Wire(slot.gameObject.AddComponent<Button>(), slot.SelectProjectClick);
                    // The project's name, icon and progress show while the slot is in use.
                    foreach (var part in new[] { "projectNameLabel", "implementationProgressSlider", "projectIconImage" }) Place(slot, part, "slotInUseObject");
                }
                // The list of the category's projects by name: rows of a set height in a viewport of three rows.
                var hierarchy = Part<UiProjectsSimplifiedHierarchy>(window, "projectsHierarchyView");
                // Rows 30 high in a viewport 90 high give three visible rows, both 200 wide.
                var row = Views.Template<UiSimplifiedProjectView>();
                ((RectTransform)row.transform).sizeDelta = new Vector2(200f, 30f);
                hierarchy.Set("rowObjectPrefab", row.gameObject);
                ((RectTransform)Of(hierarchy, "viewportObject")).sizeDelta = new Vector2(200f, 90f);
            }
            return true;
        }

        /// <summary>A category's page of the projects window, as laid out in the editor: a project view per project.</summary>
        public static UiProjectCategoryLoader ProjectCategory(string categoryId, params string[] projectIds)
        {
            // One prefab per category id; the loader's list gets a position per project id, in the
            // order given.
            var loader = World.Prefab<UiProjectCategoryLoader>(categoryId);
            loader.CategoryId = categoryId;
            using (Views.Editing())
                foreach (var id in projectIds)
                    loader.ViewsList.Add(new UiProjectPosition { ProjectId = id, ProjectView = ProjectView(loader.transform, id) });
            return loader;
        }

        /// <summary>The industry profiles' places in a category's page, as the economy page holds them: a view per level
        /// that loads its level itself, found by the level's type (an industry icon's click shows it).</summary>
        public static UiProjectCategoryLoader WithIndustryProfiles(UiProjectCategoryLoader loader)
        {
            using (Views.Editing())
                foreach (IndustryLevel.Type type in System.Enum.GetValues(typeof(IndustryLevel.Type)))
                {
                    // One view per industry level type, named after it; loadSelfOnAwake lets the
                    // view load its own level.
                    var view = Views.Make<UiIndustryProfileViewSimplified>(loader.transform, type.ToString()).Set("loadSelfOnAwake", true);
                    view.IndustryLevelType = type;
                    view.IsOnFullscreen = true;
                    IndustryIcons(view);
                    // ProjectId holds the level type's name, which is how the view is found by its
                    // type.
                    loader.ViewsList.Add(new UiProjectPosition { ProjectId = type.ToString(), IndustryProfileView = view });
                }
            return loader;
        }

        static UiSingleProjectView ProjectView(Transform parent, string name)
        {
            var view = Views.Make<UiSingleProjectView>(parent, name);
            ProjectViewParts(view);
            // The Button sits on the whole view, so a click anywhere on it runs
            // OnButtonClickAction.
            Views.Wire(view.gameObject.AddComponent<Button>(), view.OnButtonClickAction);
            return view;
        }

        // A project view's labels in the holders it shows and hides, its effect rows, the unique project's mark.
        static void ProjectViewParts(UiSingleProjectView view)
        {
            // Each holder is named from its label (moneyCost, actionPointsCost under costsRegion,
            // and so on) and is added after its region's existing children, in call order.
            Holder(view, "moneyCostLabel", "costsRegion");
            Holder(view, "actionPointsCostLabel", "costsRegion");
            Holder(view, "maintanceMoneyLabel", "maintanceRegion");
            Holder(view, "maintanceApLabel", "maintanceRegion");
            Holder(view, "resourcesCostLabel", "maintanceRegion");
            Holder(view, "hdiRequiredLabel", "requirementsRegion");
            Holder(view, "timeLabel", "timeRegion");
            // The unique mark carries fixed localized text, keyed by the phrase itself.
            Label(Of(view, "uniqueProjectObject").gameObject, "Unique project");
            // Every project view set up here is in fullscreen mode, those of category pages
            // included.
            view.Set("projectEffectPrefab", Views.Template<UiProjectEffectView>().gameObject).Set("isOnFullscreenMode", true);
        }

        // ---- the game's menu buttons and the side notification bars ----

        /// <summary>The buttons that open the projects, the missions and the score ranking.</summary>
        static UiBaseWindow GameMenu()
        {
            var menu = Views.NewTemplate<UiBaseWindow>("GameMenu");
            var panel = Panel(menu);
            using (Views.Editing())
            {
                var projects = Views.Plain<ProjectsWindowButton>(panel, "ProjectsButton");
                Views.Wire(projects.gameObject.AddComponent<Button>(), projects.ShowProjectsWindow);
                // The curve rises from 0 to 1 at its middle and falls back to 0: a fade in and out
                // over its length.
                var tasks = Views.Make<TaskWindowButton>(panel, "MissionsButton").Set("alphaAnimation", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)));
                Views.Wire(tasks.gameObject.AddComponent<Button>(), tasks.ShowTaskWindow);
                var rank = Views.Make<UiScoreRankView>(panel, "ScoreRank");
                Views.Wire(rank.gameObject.AddComponent<Button>(), rank.OnScoreRankClick);
            }
            return menu;
        }

        /// <summary>The side notification bars, one per category: the country's own matters, its projects and programs,
        /// its wars, diplomatic programs and fundings, popups waiting to be read. A bar's button opens its row of icons.</summary>
        static UiBaseWindow SideBar()
        {
            var bar = Views.NewTemplate<UiBaseWindow>("SideBar");
            using (Views.Editing())
                foreach (var category in new[] { GameNotificationCategory.INTERNAL_INFO, GameNotificationCategory.PROGRAM, GameNotificationCategory.WAR,
                    GameNotificationCategory.DIPLOMATIC, GameNotificationCategory.POPUPS })
                {
                    // One bar per listed category, named after it, e.g. "WAR"; categories not
                    // listed get no bar.
                    var notifications = Views.Make<UiSideNotificationBar>(Panel(bar), category.ToString());
                    notifications.Set("notificationCategory", category)
                        .Set("alphaAnimation", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)));
                    // gridMask goes into a holder named "icons" under screenPositionObject, then
                    // the grid goes into the mask, so the grid ends two levels under the screen
                    // position.
                    Holder(notifications, "gridMask", "screenPositionObject", "icons");
                    Of(notifications, "notificationsGrid").SetParent(Of(notifications, "gridMask"), false);
                    // The unread count sits in unreadGameObject, so hiding that object hides the
                    // count.
                    Of(notifications, "unreadLabel").SetParent(Of(notifications, "unreadGameObject"), false);
                    ((RectTransform)Of(notifications, "gridMask")).sizeDelta = new Vector2(600f, 60f);
                    Views.Wire(notifications.gameObject.AddComponent<Button>(), notifications.OnMainButtonClick);
                }
            return bar;
        }

        /// <summary>A side bar icon's template: the icon's button runs its action.</summary>
        public static GameObject NotificationIcon<T>(string name) where T : UiSideNotificationIcon
        {
            // Each call makes a new template under the given name.
            var icon = Views.NewTemplate<T>(name);
            using (Views.Editing()) Views.Wire(icon.gameObject.AddComponent<Button>(), icon.NotificationAction);
            return icon.gameObject;
        }

        // ---- buildings ----

        /// <summary>The button of a building in the province's circle menu.</summary>
        public static UiCircleBuildingAtProvince BuildingButton()
        {
            var building = Views.Template<UiCircleBuildingAtProvince>();
            if (!Once(building)) return building;
            using (Views.Editing())
            {
                // The button is the menu entry itself (the view made one as a child: not in the prefab).
                Object.DestroyImmediate(Part<Button>(building, "button").gameObject);
                // The Button goes on the view's own object; its target graphic is the icon when
                // that field holds an Image, otherwise null.
                var button = building.gameObject.AddComponent<Button>();
                button.targetGraphic = Fields.Get(building, "icon") as Image;
                // The button field is pointed at the new Button only after the old one is
                // destroyed, so the view does not keep the destroyed one.
                building.Set("button", button).Set("dateLabelTextKey", "BLD_DAYS_LEFT");
                Label(Of(building, "alreadyCompleteMark").gameObject, "BLD_BUILT");
                Label(Of(building, "missingProjectMark").gameObject, "MISSING_PROJECT_BUILDING");
                Views.Wire(button, building.ButtonAction);
            }
            return building;
        }

        static UiProvinceBuildingWindow BuildingWindow()
        {
            var window = Window<UiProvinceBuildingWindow>(WindowsType.MainWindow);
            if (!Once(window)) return window;
            using (Views.Editing())
            {
                foreach (var cost in new[] { "moneyObject", "actionPointsObject", "resourcesObject", "timeObject" })
                {
                    // A cost's object is named from its field minus "Object" (moneyObject gives
                    // money), with an icon and a label inside, and the window's field gets all
                    // three.
                    var go = new GameObject(cost.Replace("Object", string.Empty));
                    go.transform.SetParent(Panel(window), false);
                    window.Set(cost, new UiProvinceBuildingWindow.CostSettings
                        { currentGameObject = go, icon = Views.Plain<Image>(go.transform, "icon"), label = Views.Plain<Text>(go.transform, "label") });
                }
                window.Set("costsTextKey", "BLD_COSTS").Set("refundValuesKey", "BLD_REFUND");
                Views.Wire(Part<Button>(window, "confirmButton"), window.ConfirmButton);
                Views.Wire(Part<Button>(window, "refundButton"), window.ConfirmRefundButton);
                Close(window);
            }
            return window;
        }

        // ---- events ----

        /// <summary>The map deal's mark on a province's name (the name's template is the map's): hidden until a deal
        /// stands there.</summary>
        public static void MapDealMark()
        {
            var deal = Part<UiProvinceDeal>(Views.Template<NewProvinceWidget>(), "mapDealObject");
            // Guarded on the deal part itself, so the mark is hidden only once per template.
            if (!Once(deal)) return;
            using (Views.Editing()) deal.ObjectToHide.SetActive(false);
        }

        // ---- missions ----

        static UiTaskWindow TaskWindow()
        {
            var window = Window<UiTaskWindow>(WindowsType.MainWindow);
            if (!Once(window)) return window;
            using (Views.Editing())
            {
                var view = Views.Template<UiActiveTaskView>();
                // Each value goes under its object, so hiding the object hides the value with it.
                Of(view, "scoreToWin").SetParent(Of(view, "scoreObject"), false);
                Of(view, "moneyLabel").SetParent(Of(view, "moneyObject"), false);
                Of(view, "apLabel").SetParent(Of(view, "apObject"), false);
                Of(view, "warmongerLabel").SetParent(Of(view, "warmongerObject"), false);
                Views.Wire(Of(view, "resignButton").gameObject.AddComponent<Button>(), view.ResignTask);
                // The no-task element shows fixed text from NO_TASK_AVAILABLE.
                Label(Of(window, "noTaskElement").gameObject, "NO_TASK_AVAILABLE");
                Close(window);
            }
            return window;
        }

        static UiPopupTaskComplete TaskCompletePopup()
        {
            var popup = Window<UiPopupTaskComplete>(WindowsType.ImportantMainWindow);
            if (!Once(popup)) return popup;
            using (Views.Editing())
            {
                // Holders are named e.g. "scoreReward" and "warmongerReward", with "Label"
                // dropped, all under mainPanel.
                foreach (var reward in new[] { "score", "money", "warmongerLabel", "actionPoints" })
                    Holder(popup, reward, "mainPanel", reward.Replace("Label", string.Empty) + "Reward");
                Views.Button(Panel(popup), "okButton", popup.ClickOK);
            }
            return popup;
        }

        // ---- score ranking ----

        static UiScoreRankingWindow RankingWindow()
        {
            var window = Window<UiScoreRankingWindow>(WindowsType.MainWindow);
            if (!Once(window)) return window;
            using (Views.Editing())
            {
                // The contest's progress is in the info panel (hidden when the window shows the results), the last
                // contest's rewards in their own group.
                Of(window, "intervalView").SetParent(Of(window, "infoPanel"), false);
                Of(window, "previousRewards").SetParent(Of(window, "previousRewardsObject"), false);
                Close(window);
            }
            return window;
        }
    }
}
