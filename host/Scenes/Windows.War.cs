// The in-game windows: war, theatres, peace, army, nuclear weapons, terrorism.
// The circle menu's war buttons (declare war, peace) sit in the circle menu root's start menu; the
// windows are wired to the handlers their prefabs call.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WindowsType = UiBaseWindow.WindowsType;

namespace Host
{
    public static partial class Windows
    {
        /// <summary>
        /// Returns the war windows' templates for a scene build. The list is built on the first
        /// call and rebuilt only when it is missing or its first entry compares equal to null,
        /// which Unity reports for a destroyed object. Checking the first entry stands for the
        /// whole list, because all the templates are made together.
        /// </summary>
        static IEnumerable<Component> WarWindows()
        {
            // (an earlier run's templates were destroyed with its engine)
            if (warWindows == null || warWindows[0] == null) warWindows = WarWindowTemplates().ToList();
            // The cached list is returned, so WarWindowTemplates runs only when the list is
            // rebuilt. Iterating the result again repeats none of the wiring.
            return warWindows;
        }

        /// <summary>
        /// The templates kept between calls. Its first entry is the declare-war window, because
        /// CircleWarButtons yields nothing.
        /// </summary>
        static List<Component> warWindows;

        // Made once a run: the templates are shared by every game scene the run loads.
        static IEnumerable<Component> WarWindowTemplates()
        {
            // The iterator is lazy, so this side effect runs only when ToList in WarWindows starts
            // the enumeration. It runs before any window is made.
            CircleWarButtons();
            yield return DeclareWarWindow();
            yield return CreateTheatreWindow();
            yield return RunningTheatreWindow();
            yield return PeaceWindow();
            yield return PeaceProvinceMenu();
            yield return SideMenu();
            yield return ArmyPanel();
            // Rows gives each cost label a row of its own, Wire gives buyButton and discardButton
            // a Button calling the window's methods, and Closer adds the close button. Each call
            // returns the window, so they chain.
            yield return Window<UiMilitaryUnitWindow>(WindowsType.MainWindow).Rows("moneyCost", "resourcesCost", "apCost", "timeToImpl", "moneyMaintence")
                .Wire("buyButton", "ClickBuy").Wire("discardButton", "ClickDiscard").Closer();
            // uslider holds a Slider, so Wire takes its slider branch here. acceptButton gets a
            // new button of its own under the window's panel, not a field's part.
            yield return Window<UiMilitaryUnitBuyWindow>(WindowsType.MainWindow).Rows("timeCost")
                .Wire("uslider", "SetSliderValue").WireNamed("acceptButton", "AcceptTransaction").Closer();
            yield return NuclearWindow();
            yield return NuclearResultWindow();
        }

        // ---- wiring as the editor does ----

        /// <summary>Wires the Button (or the slider's value) in the view's field to the view's method.</summary>
        static T Wire<T>(this T view, string field, string method, Component target = null) where T : Component
        {
            // The listeners are added inside the editing scope, like the other wiring in this
            // class.
            using (Views.Editing())
            {
                // Without a target, the method is looked up and bound on the view itself. A target
                // lets a view's part call another component.
                target = target ?? view;
                // The field may hold either a GameObject or a Component; both lead to the
                // GameObject that carries the control.
                var part = Fields.Get(view, field);
                var go = part as GameObject ?? ((Component)part).gameObject;
                var slider = go.GetComponent<Slider>();
                if (slider != null)
                {
                    // The method is found by name through reflection, and its parameter count
                    // picks the listener. A method with no parameters gets a void listener and the
                    // slider's value is dropped; otherwise the method must take the float value.
                    if (target.GetType().GetMethod(method).GetParameters().Length == 0)
                        UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(slider.onValueChanged, (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, method));
                    else UnityEditor.Events.UnityEventTools.AddPersistentListener(slider.onValueChanged, (UnityAction<float>)System.Delegate.CreateDelegate(typeof(UnityAction<float>), target, method));
                    // A slider is wired only through its value event and gets no Button.
                    return view;
                }
                // An existing Button is reused, so wiring the same part again adds no second
                // Button.
                var button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
                // The Button tints its targetGraphic. The part's own Graphic is used, for example
                // the Text of fixedLevelText; only a part without any Graphic gets a new Image.
                if (button.targetGraphic == null) button.targetGraphic = go.GetComponent<Graphic>() ?? go.AddComponent<Image>();
                // The delegate is bound to the target instance, so the method must be an instance
                // method taking no arguments.
                Views.Wire(button, (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, method));
            }
            return view;
        }

        /// <summary>A button of its own under the window's main panel, wired to the window's method.</summary>
        static T WireNamed<T>(this T window, string name, string method) where T : UiBaseWindow
        {
            // Unlike Wire, no field is read: Views.Button makes a button named name under the
            // window's main panel.
            using (Views.Editing())
            {
                // The named method of the window is bound as the click handler, e.g. HideWindow
                // for Closer.
                var button = Views.Button(Panel(window), name, (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), window, method));
                // The new button's own Image becomes the graphic its clicks tint.
                button.targetGraphic = button.gameObject.AddComponent<Image>();
            }
            return window;
        }

        /// <summary>
        /// Gives the Transform of a part stored either as a GameObject or as a Component.
        /// </summary>
        static Transform PartOf(Component view, string field) { var part = Fields.Get(view, field); return part as GameObject != null ? ((GameObject)part).transform : ((Component)part).transform; }

        /// <summary>Puts the view's part under another of its parts (either a GameObject or a component).</summary>
        static void Inside(Component view, string child, string parent) { PartOf(view, child).SetParent(PartOf(view, parent), false); }

        /// <summary>Puts each label in a row of its own (the windows hide a label's parent when its value is 0).</summary>
        static T Rows<T>(this T view, params string[] labels) where T : Component
        {
            // All the new rows are made in one editing scope.
            using (Views.Editing())
                foreach (var field in labels)
                {
                    // Each label keeps its place in the hierarchy, only one level deeper. For
                    // "moneyCost", the label's parent gets a child "moneyCostRow" and the label
                    // moves into it.
                    var label = PartOf(view, field);
                    // The row's name is the field name plus "Row"; CreateTheatreWindow finds rows
                    // by that name.
                    var row = new GameObject(field + "Row").transform;
                    // With worldPositionStays false, local position, rotation and scale are kept
                    // instead of being recomputed.
                    row.SetParent(label.parent, false);
                    label.SetParent(row, false);
                }
            // The view is returned so Rows can sit in a chain of Wire calls.
            return view;
        }

        /// <summary>
        /// Adds a close button to the window's panel that calls the window's HideWindow.
        /// </summary>
        static T Closer<T>(this T window) where T : UiBaseWindow { return window.WireNamed("closeButton", "HideWindow"); }

        // ---- declare war, peace: the circle menu's buttons on another country ----

        static void CircleWarButtons()
        {
            // The three war buttons are added to the shared circle menu template, not to a copy.
            var root = Views.Template<UiCircleMenuRoot>();
            // The search includes inactive children because CircleButton hides each button.
            // Without that, a second call would miss the hidden buttons and add the three again.
            if (root.startMenu.GetComponentInChildren<UiCircleDeclarateWar>(true) != null) return;
            using (Views.Editing())
            {
                // Each button is made under the start menu, the circle menu shown on another
                // country.
                CircleButton(Views.Make<UiCircleDeclarateWar>(root.startMenu.transform, "DeclareWar"));
                CircleButton(Views.Make<UiCirclePeaceNegotiation>(root.startMenu.transform, "PeaceNegotiation"));
                // The rioters' support is a spy operation button. Its programToStart selects which
                // program it starts.
                CircleButton(Views.Make<UiCircleStartSpyOperation>(root.startMenu.transform, "SupportRioters").Set("programToStart", global::Program.ProgramType.spySupportRiot));
            }
        }

        // A circle menu button is the button itself, hidden until the menu shows it.
        static void CircleButton(UiCircleMenuButton view)
        {
            // The part in the view's "button" field is destroyed, and the view's own object takes
            // its place as the button.
            Object.DestroyImmediate(PartOf(view, "button").gameObject);
            var button = view.gameObject.AddComponent<Button>();
            // The icon is the graphic the button tints, so the icon field must hold an Image.
            button.targetGraphic = (Image)Fields.Get(view, "icon");
            // The field now points at the new Button, not at the destroyed one.
            view.Set("button", button);
            Views.Wire(button, view.ButtonAction);
            // The button starts hidden; the circle menu shows it when it applies.
            view.gameObject.SetActive(false);
        }

        static UiDeclatrateWarWindow DeclareWarWindow()
        {
            var window = Window<UiDeclatrateWarWindow>(WindowsType.MainWindow);
            // The localisation key the window uses for its title.
            window.Set("declarateWarKey", "DECLARATE_WAR_TO");
            // The cost labels get their rows before ConfirmWar and the close button are wired.
            return window.Rows("moneyCost", "apCost").Wire("acceptButton", "ConfirmWar").Closer();
        }

        // ---- theatre of war ----

        static UiCreateTheatreWindow CreateTheatreWindow()
        {
            // The theatre window is an important main window.
            var window = Window<UiCreateTheatreWindow>(WindowsType.ImportantMainWindow);
            // Three fixed unit levels in this order, each with a name, a key and a state level:
            // all units 1, half the units 0.5, no units 0.
            window.Set("fixedLevels", new List<UiCreateTheatreWindow.FixedUnitLevel>
            {
                new UiCreateTheatreWindow.FixedUnitLevel { name = "All units", nameKey = "THEATRE_ALL_UNITS", stateLevel = 1f },
                new UiCreateTheatreWindow.FixedUnitLevel { name = "Half the units", nameKey = "THEATRE_HALF_UNITS", stateLevel = 0.5f },
                new UiCreateTheatreWindow.FixedUnitLevel { name = "No units", nameKey = "THEATRE_NO_UNITS", stateLevel = 0f },
            });
            // The army view gets the unit template's button, the slider's layout and the rioters'
            // button.
            ArmyView(Part<UiTheatreArmyView>(window, "armyView"));
            // This call creates moneyCostRow and apCostRow, which the next line looks up by name.
            window.Rows("moneyCost", "apCost");
            // The rows are made by Rows and have no fields of their own, so they are looked up by
            // name among the panel's direct children. totalTime is not found there and falls back
            // to the window's field. All three are moved under costRoot.
            foreach (var part in new[] { "moneyCostRow", "apCostRow", "totalTime" }) (Panel(window).Find(part) ?? PartOf(window, part)).SetParent(PartOf(window, "costRoot"), false);
            // fixedLevelText is not a slider, so it gets a Button and a click on the text calls
            // SetFixedLevel.
            return window.Wire("acceptButton", "TheatreAccept").Wire("closeButton", "TheatreCancel").Wire("fixedLevelText", "SetFixedLevel");
        }

        /// <summary>
        /// ArmyView runs for the theatre window and for both sides of the running theatre, three
        /// times per run.
        /// </summary>
        static void ArmyView(UiTheatreArmyView army)
        {
            using (Views.Editing())
            {
                var unit = Views.Template<UiTheatreUnitView>();
                // The unit template is shared, so the graphic is set only while it is still
                // missing.
                if (Part<Button>(unit, "changeUnitsButton").targetGraphic == null) Part<Button>(unit, "changeUnitsButton").targetGraphic = unit.gameObject.AddComponent<Image>();
                // the slider's parts sit under its root (shown and hidden with it)
                foreach (var part in new[] { "unitsSlider", "sliderUnitName", "sliderNumbers", "sliderAcceptButton", "sliderCancelButton" }) Inside(army, part, "sliderRoot");
                // Each army view's rioters' button is set up here. RiotersButton skips a button it
                // has already set up.
                RiotersButton(Part<UiSupportRiotersButton>(army, "supportRiotersButton"));
            }
        }

        // The button that sends support to the rioters, with its costs, cooldown and chance.
        static void RiotersButton(UiSupportRiotersButton button)
        {
            // A Button on the object marks it as already set up, so the costs' parts are not added
            // again.
            if (button.GetComponent<Button>() != null) return;
            // The new Image is both the button's graphic and its clickable surface.
            button.gameObject.AddComponent<Button>().targetGraphic = button.gameObject.AddComponent<Image>();
            // Each definition names the object shown for the value, the text that shows it and its
            // localisation key. Set returns the button, so the four assignments chain.
            button.Set("actionPointsObject", RiotersPart(button, "actionPoints", "RIOT_SUPPORT_AP"))
                .Set("moneyObject", RiotersPart(button, "money", "RIOT_SUPPORT_MONEY"))
                .Set("cooldownObject", RiotersPart(button, "cooldown", "RIOT_SUPPORT_COOLDOWN"))
                .Set("probabilityObject", RiotersPart(button, "probability", "RIOT_SUPPORT_PROBABILITY"));
        }

        /// <summary>
        /// Makes one child object named after the value, e.g. "cooldown", with a Text child named
        /// "label". It returns the definition that points at both objects and at the key.
        /// </summary>
        static UiSupportRiotersButton.ObjectDefinition RiotersPart(Component button, string name, string key)
        {
            var root = new GameObject(name);
            root.transform.SetParent(button.transform, false);
            var text = Views.Plain<Text>(root.transform, "label");
            return new UiSupportRiotersButton.ObjectDefinition().Set("objectToUse", root).Set("textObjectToUse", text).Set("textKeyToUse", key);
        }

        static UiRunningTheatreView RunningTheatreWindow()
        {
            // The running theatre window of a war in progress.
            var window = Window<UiRunningTheatreView>(WindowsType.MainWindow);
            using (Views.Editing())
            {
                // Each side has its own army view, and ArmyView runs for each.
                ArmyView(Part<UiTheatreArmyView>(window, "leftSideArmy"));
                ArmyView(Part<UiTheatreArmyView>(window, "rightSideArmy"));
                window.Set("leftSideArmy", Part<UiTheatreArmyView>(window, "leftSideArmy"));
                // The right side's army view is marked as not the left player.
                Part<UiTheatreArmyView>(window, "rightSideArmy").Set("isLeftTheatrePlayer", false);
                // the peace button: a button on the image the window reads it from, its tooltip beside it
                var peace = Part<Image>(window, "peacePropouseButtonImg");
                // The image moves under the peace button's object.
                peace.transform.SetParent(((GameObject)Fields.Get(window, "peacePropouseButton")).transform, false);
                // The image is wired, not the button object. Wire puts the Button on the image's
                // object and uses the image as its graphic.
                window.Wire("peacePropouseButtonImg", "ShowDiplomacyWindow");
                var nuke = (GameObject)Fields.Get(window, "nukeAttackButton");
                // The nuke button gets a tooltip view before Wire gives it a Button.
                nuke.AddComponent<UiViewWithTooltip>();
                window.Wire("nukeAttackButton", "ShowNuclearWindow");
                // The two operation slots start an operation for their side.
                window.Wire("leftOperationSlotButton", "StartLeftOperation").Wire("rightOperationSlotButton", "StartRightOperation");
                foreach (var side in new[] { "leftPlayerOperation", "rightPlayerOperation" })
                {
                    // a running operation's quit button calls it off (after a confirmation)
                    var operation = Part<UiRunningOperationView>(window, side);
                    // Each side's running operation view gets its quit button wired.
                    operation.Wire("quitButton", "CloseOperation");
                    // Both running operation views start hidden.
                    operation.gameObject.SetActive(false);
                }
                // the operations list: a starter per available operation, hidden until an operation is chosen
                var operations = Part<UiAvailableOperationView>(window, "operationsView");
                // The available operations view starts hidden.
                operations.gameObject.SetActive(false);
                // The operation starter template is shared by every starter the list spawns, so it
                // is wired once here.
                var starter = Views.Template<UiOperationStarter>();
                starter.Wire("activationButton", "OperationStarterAction");
                // The close button is made under the operations view itself and calls its CloseMe.
                Views.Button(operations.transform, "closeOperations", operations.CloseMe);
                // The terrorism time slider starts hidden.
                Part<Slider>(window, "terrorismTimeSlider").gameObject.SetActive(false);
            }
            // Closer opens its own editing scope, so it is called after this scope ends.
            return window.Closer();
        }

        // ---- peace negotiation ----

        static UiPeaceNegotiationWindow PeaceWindow()
        {
            // The peace negotiation window: three categories, propositions, and propose and cancel
            // buttons.
            var window = Window<UiPeaceNegotiationWindow>(WindowsType.MainWindow);
            using (Views.Editing())
            {
                var panel = Panel(window);
                // White peace has its own category class.
                Category<UiPeaceCategoryWhitePeace>(window, panel, "whitePeaceCategory", PeaceNegotiation.PeacePropoposeCategory.WhitePeace);
                // Proposing peace and proposing surrender share the proposition list class; they
                // differ only by category type.
                Category<UiPeaceCategoryPropositionList>(window, panel, "proposePeaceCategory", PeaceNegotiation.PeacePropoposeCategory.ProposePeace);
                Category<UiPeaceCategoryPropositionList>(window, panel, "proposeSurrenderCategory", PeaceNegotiation.PeacePropoposeCategory.ProposeSurrender);
                var proposition = Views.Template<UiPeacePropositionView>();
                // A whole proposition view is clickable and selects itself.
                Views.Wire(proposition.gameObject.AddComponent<Button>(), proposition.SelectProposition);
                // Each button's label goes inside its button.
                Inside(window, "acceptProposeButtonText", "propouseButton");
                Inside(window, "declineCancelButtonText", "cancelButton");
            }
            // The propose and cancel buttons are wired after their labels are moved.
            return window.Wire("propouseButton", "ProposeAcceptAction").Wire("cancelButton", "CancelRefuseAction");
        }

        /// <summary>
        /// Swaps the category component on a window field for the subclass T. The parts and the
        /// category type are set on the new component, and the window's field is pointed at it.
        /// </summary>
        static void Category<T>(UiPeaceNegotiationWindow window, Transform panel, string field, PeaceNegotiation.PeacePropoposeCategory type) where T : UiPeaceNegotiationCategory
        {
            // the window's field names the base class; its prefab holds the category's own class with the same parts
            var old = (UiPeaceNegotiationCategory)Fields.Get(window, field);
            // The GameObject is kept so the new component can go on the same object.
            var go = old.gameObject;
            // The parts are read before DestroyImmediate removes the old component. The names
            // below must be listed in the same order, since parts[i] is assigned to names[i].
            var parts = new[] { "selectButton", "selectToggle", "hideableRoot", "results", "scroll" }.Select(f => Fields.Get(old, f)).ToArray();
            // DestroyImmediate removes the component at once, so T can be added to the same object
            // next.
            Object.DestroyImmediate(old);
            var category = go.AddComponent<T>();
            var names = new[] { "selectButton", "selectToggle", "hideableRoot", "results", "scroll" };
            for (int i = 0; i < names.Length; i++) category.Set(names[i], parts[i]);
            // A proposition list places its propositions under the category's hideable root and
            // spawns them from the proposition template.
            if (category is UiPeaceCategoryPropositionList)
                category.Set("propositionRoot", Fields.Get(old, "hideableRoot")).Set("propositionPrefab", Views.Template<UiPeacePropositionView>());
            // The category type tells the window which of its three kinds this is.
            category.Set("categoryType", type);
            // The toggle sits inside the select button.
            Inside(category, "selectToggle", "selectButton");
            category.Wire("selectButton", "SelectCategoty");
            // Without this, the window's field would still point at the destroyed component.
            window.Set(field, category);
        }

        // The province choosing mode of a peace proposition: the provinces chosen on the map, confirm and cancel.
        static UiPeaceNegotiationProvinceMenu PeaceProvinceMenu()
        {
            var menu = Window<UiPeaceNegotiationProvinceMenu>(WindowsType.MainWindow);
            // A confirm button that already has persistent listeners means the menu template is
            // wired, so nothing is added twice.
            if (Part<Button>(menu, "confirmButton").onClick.GetPersistentEventCount() > 0) return menu;
            using (Views.Editing())
            {
                // Confirm accepts the chosen provinces; the cancel button is made under the panel.
                Views.Wire(Part<Button>(menu, "confirmButton"), menu.ProvincAccept);
                Views.Button(Panel(menu), "cancelButton", menu.ProvincCancel);
            }
            return menu;
        }

        // The side menu (ImSideMenu) with the player's provinces list, which a peace proposition taking provinces opens.
        static UiBaseWindow SideMenu()
        {
            // A new template that only holds the side menu, shown as an element on screen.
            var holder = Views.NewTemplate<UiBaseWindow>("SideMenu");
            holder.Set("windowType", WindowsType.ElementOnScreen);
            using (Views.Editing())
            {
                // The side menu sits under the holder's panel, and the provinces list sits inside
                // the side menu.
                var side = Views.Make<ImSideMenu>(Panel(holder), "ImSideMenu");
                var list = Views.Make<UiProvincesList>(side.transform, "Provinces");
                // The list's toggle shows or hides its provinces.
                Views.Wire(list.ShowProvincesToggle, list.OnChangeShowProvincesToggle);
            }
            return holder;
        }

        // The strike's result: the attack, both sides with their effects (two rows each), the environment's damage.
        static UiNuclearAttackResultWindow NuclearResultWindow()
        {
            var window = Window<UiNuclearAttackResultWindow>(WindowsType.MainWindow);
            using (Views.Editing())
            {
                // Each side gets exactly two effect rows, from EffectRows, under its own root.
                window.Set("attackerEffects", EffectRows(window, "attackerEffectsRoot")).Set("defenderEffects", EffectRows(window, "defenderEffectsRoot"));
                // The focus button scrolls the map to the target.
                window.Wire("focusButton", "ScrollToTarget");
            }
            return window.Closer();
        }

        /// <summary>
        /// Makes two rows named "effect1" and "effect2" under the root part. Each row has an icon
        /// Image and name and value Texts, in the shape of the window's EffectRow.
        /// </summary>
        static UiNuclearAttackResultWindow.EffectRow[] EffectRows(Component window, string root)
        {
            // The array's length fixes how many effects a side can show, here two.
            var rows = new UiNuclearAttackResultWindow.EffectRow[2];
            for (int i = 0; i < rows.Length; i++)
            {
                var row = new GameObject("effect" + (i + 1));
                row.transform.SetParent(PartOf(window, root), false);
                rows[i] = new UiNuclearAttackResultWindow.EffectRow
                {
                    root = row, effectIcon = Views.Plain<Image>(row.transform, "icon"),
                    effectName = Views.Plain<Text>(row.transform, "name"), effectValue = Views.Plain<Text>(row.transform, "value"),
                };
            }
            return rows;
        }

        // ---- army: the units panel (a unit's icon opens its window), the builds in progress ----

        static UiBaseWindow ArmyPanel()
        {
            // A new template holding the army's units, the nuclear button and the unit builds.
            var panel = Views.NewTemplate<UiBaseWindow>("ArmyPanel");
            panel.Set("windowType", WindowsType.ElementOnScreen);
            using (Views.Editing())
            {
                var units = Views.Make<UiMilitaryUnitsView>(Panel(panel), "Units");
                var icon = Views.Template<UiMilitaryUnitIcon>();
                // The icon template gets an Image so it can be seen and clicked.
                icon.gameObject.AddComponent<Image>();
                ((GameObject)Fields.Get(icon, "lockSprite")).SetActive(false);
                Views.Wire(icon.gameObject.AddComponent<Button>(), icon.ButtonAction);
                // The units view spawns its icons from this template.
                units.unitIconPrefab = icon.gameObject;
                var nuclear = Views.Make<NuclearWarheadsButton>(Panel(panel), "NuclearButton");
                // The nuclear button opens the nuclear window.
                Views.Wire(nuclear.gameObject.AddComponent<Button>(), nuclear.ShowNuclearWindow);
                var tasks = Views.Make<UiUnitBuildTasksView>(Panel(panel), "UnitBuilds");
                var task = Views.Template<UiUnitBuildTaskProgressView>();
                Views.Wire(task.gameObject.AddComponent<Button>(), task.StopBuildingUnit);
                // The builds view spawns its progress views from this template; a click on one
                // stops that build.
                tasks.taskProgressPrefab = task.gameObject;
            }
            return panel;
        }

        // ---- nuclear weapons ----

        // The nuclear window: the missing requirements, the atomic powers and the arsenal (build and scrap warheads)
        // side by side with the strikes on the enemies at war and the environment's damage.
        static UiBaseWindow NuclearWindow()
        {
            // The nuclear window's views come from two lists of templates; it spawns them and does
            // not hold them directly.
            var window = Window<UiNuclearWindow>(WindowsType.MainWindow);
            using (Views.Editing())
            {
                var requirements = Views.Template<UiNuclearMissingRequirementsPanel>();
                var selector = Views.Template<UiProjectSelector>();
                // Each project selector spawned by the requirements panel is clickable.
                Views.Wire(selector.gameObject.AddComponent<Button>(), selector.OnClick);
                requirements.Set("projectPrefab", selector);
                var powers = Views.Template<UiNuclearPotentialListView>();
                // First list, in order: the missing requirements, the atomic powers and the
                // arsenal.
                window.Set("viewsToSpawn", new List<GameObject> { requirements.gameObject, powers.gameObject, Arsenal().gameObject });
                // Second list: the strikes and the environment's damage.
                window.Set("viewsToSpawnSecond", new List<GameObject> { Strikes().gameObject, EnvironmentView().gameObject });
            }
            return window.Closer();
        }

        static UiNuclearArsenalPanel Arsenal()
        {
            // The arsenal template gets its build and scrap buttons and its build task template.
            var arsenal = Views.Template<UiNuclearArsenalPanel>();
            Views.Button(arsenal.transform, "buildWarheads", arsenal.AddWarheadsButtonClick);
            Views.Button(arsenal.transform, "scrapWarheads", arsenal.RemoveWarheadsButtonClick);
            var task = Views.Template<UiWarheadTaskView>();
            // A build task's cancel button removes that task.
            Views.Button(task.transform, "cancelButton", task.OnRemoveButtonClick);
            arsenal.Set("warheadBuildingTaskPrefab", task.gameObject);
            // The warheads management window is a template the arsenal spawns. It may show as a
            // second window, and its title key depends on whether warheads are built or scrapped.
            var management = Window<UiWarheadsManagementWindow>(WindowsType.MainWindow);
            management.Set("addTitleKey", "WARHEADS_BUILD").Set("removeTitleKey", "WARHEADS_SCRAP").Set("alowToShowAsSecondWindow", true);
            // The three cost labels go under costRoot, and the time label goes under timeObject.
            foreach (var label in new[] { "resourcesLabel", "maintenanceLabel", "costLabel" }) Inside(management, label, "costRoot");
            Inside(management, "timeLabel", "timeObject");
            // valueSlider holds a Slider, so Wire's slider branch applies to it; acceptButton is a
            // new button under the panel.
            management.Wire("valueSlider", "OnSliderValueChange").WireNamed("acceptButton", "OnButtonClick").Closer();
            arsenal.Set("managementWindowPrefab", management);
            return arsenal;
        }

        // The strikes: an enemy at war per view, an attack type per strike (its button asks to confirm).
        static UiNuclearAttackPanel Strikes()
        {
            // The strikes panel template; the cooldown and preparation panels each hold their
            // slider and label.
            var panel = Views.Template<UiNuclearAttackPanel>();
            panel.Set("cooldownTextKey", "NUCLEAR_COOLDOWN").Set("preparationTextKey", "NUCLEAR_PREPARATION");
            Inside(panel, "cooldownSlider", "cooldownPanel");
            Inside(panel, "cooldownLabel", "cooldownPanel");
            Inside(panel, "preparationSlider", "preparationPanel");
            Inside(panel, "preparationLabel", "preparationPanel");
            // Both panels start hidden.
            PartOf(panel, "cooldownPanel").gameObject.SetActive(false);
            PartOf(panel, "preparationPanel").gameObject.SetActive(false);
            // The attack type template gets its keys and has its attack button wired to
            // ActivateAttack.
            var attack = Views.Template<UiNuclearAttackType>();
            attack.Set("probabilityTextKey", "NUCLEAR_PROBABILITY").Set("warmongerTextKey", "NUCLEAR_WARMONGER");
            attack.Wire("attackButton", "ActivateAttack");
            // The opponent view template spawns attack types from this template. The panel
            // returned here does not refer to it.
            Views.Template<UiNuclearAttackOpponentView>().Set("attackTypePrefab", attack);
            return panel;
        }

        static UiEnvironmentView EnvironmentView()
        {
            var view = Views.Template<UiEnvironmentView>();
            // The environment view spawns project effect views from this template's object.
            view.Set("effectPrefab", Views.Template<UiProjectEffectView>().gameObject);
            return view;
        }
    }
}
