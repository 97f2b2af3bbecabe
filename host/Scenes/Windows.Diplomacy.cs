// The in-game windows: programs, spy operations, blocs, UN, funding, stock exchange, liberation.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WindowsType = UiBaseWindow.WindowsType;
using ProgramType = global::Program.ProgramType;

namespace Host
{
    public static partial class Windows
    {
        /// <summary>
        /// Being an iterator, this body runs only as the caller enumerates it: the four templates
        /// that are not returned are wired at the first step, before the bar is made, and each
        /// window is built only when its turn comes, so a caller that stops early leaves the later
        /// windows unmade.
        /// </summary>
        static IEnumerable<Component> DiplomacyWindows()
        {
            CircleMenuDiplomacy();
            // These three templates are wired here but never yielded; the game spawns them from
            // their templates, so only their wiring matters.
            Views.Template<UiChooseCountriesConfirm>().WireOnce(ChooseProvinceConfirm);
            Views.Template<UiProvinceLiberationWindow>().WireOnce(LiberationWindow);
            Views.Template<UiStockExchangedCountrySelectView>().WireOnce(StockSelection);
            yield return DiplomacyBar();
            // WireOnce returns its argument, so the same template is yielded whether it was just
            // wired or was wired for an earlier scene.
            yield return Window<UiProgramInplementWindow>(WindowsType.MainWindow).WireOnce(ProgramWindowParts);
            yield return Window<UiBlockJoinWindow>(WindowsType.MainWindow).WireOnce(BlockJoinWindow);
            yield return Window<UiBlockIntegrationWindow>(WindowsType.MainWindow).WireOnce(BlockWindow);
            yield return Window<UiUnitedNationWindow>(WindowsType.MainWindow).WireOnce(UnitedNationsWindow);
            yield return Window<UiResolutionConfirmPopup>(WindowsType.InfoPopup).WireOnce(ResolutionConfirm);
            yield return Window<UiLobbingResultWindow>(WindowsType.MainWindow).WireOnce(LobbyResults);
            yield return Window<UiFundingWindow>(WindowsType.MainWindow).WireOnce(FundingWindow);
            yield return Window<UiStockExchangeWindow>(WindowsType.MainWindow).WireOnce(StockExchangeWindow);
        }

        /// <summary>Wires a window's template once: a type's template is shared by every game scene the host builds.</summary>
        static T WireOnce<T>(this T window, System.Action<T> wire) where T : Component
        {
            // The Wiring marker is the only check: on a second game scene the template already
            // carries it, so no part is moved again and no button gets a second listener.
            if (window.GetComponent<Wiring>() != null) return window;
            // The marker and the wiring are made in one Views.Editing scope, as the country
            // windows make their changes.
            using (Views.Editing())
            {
                window.gameObject.AddComponent<Wiring>();
                wire(window);
            }
            return window;
        }

        // Marks a template as wired.
        class Wiring : MonoBehaviour { }

        /// <summary>The object a view's field holds (a GameObject or a component's).</summary>
        static Transform At(Component view, string field)
        {
            // A field holding a GameObject gives that object's transform; anything else is cast to
            // Component, so a field holding neither type throws a cast error and a null field
            // throws on the access.
            var part = Fields.Get(view, field);
            // The pattern variable go is only used in the true branch, where the is test has
            // matched.
            return part is GameObject go ? go.transform : ((Component)part).transform;
        }

        /// <summary>
        /// Moves a part under another part of the same view; SetParent with false keeps the part's
        /// local position and scale instead of shifting them to hold its world position.
        /// </summary>
        static void Move(Component view, string part, string parent) { At(view, part).SetParent(At(view, parent), false); }

        /// <summary>
        /// An existing Button is reused, so a view that already has one is not given a second.
        /// </summary>
        static Button ButtonOn(Component view) { return view.GetComponent<Button>() ?? view.gameObject.AddComponent<Button>(); }
        /// <summary>
        /// The same for fields that hold a GameObject rather than a component.
        /// </summary>
        static Button ButtonOn(GameObject go) { return go.GetComponent<Button>() ?? go.AddComponent<Button>(); }

        /// <summary>Puts the named parts of a view under a row of their own (the views hide a label's parent).</summary>
        static Transform Row(Component view, string row, params string[] parts)
        {
            // The holder is new on each call; calling Row twice with the same name makes two rows.
            var holder = new GameObject(row).transform;
            // A window's rows go under its panel, any other view's under the view's own object.
            holder.SetParent(view is UiBaseWindow window ? Panel(window) : view.transform, false);
            // Parts are moved in the order given, which is their order in the row: Row(window,
            // "costs", "joinApCost", "joinMoneyCost") puts the action points before the money.
            foreach (var part in parts) At(view, part).SetParent(holder, false);
            // The holder is returned so a caller can move the whole row, as BlockJoinWindow and
            // StockExchangeWindow do.
            return holder;
        }

        // ---- the circle menu of a foreign country: programs, spy operations, the bloc button ----

        static void CircleMenuDiplomacy()
        {
            // The circle menu is a part of the shared UiCircleMenuRoot template, so the marker
            // lands on the menu and not on the root.
            var menu = Part<UiCircleMenu>(Views.Template<UiCircleMenuRoot>(), "startMenu");
            menu.WireOnce(m =>
            {
                // A two-key curve: 50 at time 0, 120 at time 10.
                m.Set("radiusAnimationCurve", Line(0f, 50f, 10f, 120f));
                // Each program or spy button carries the program it starts; the Bloc button sets
                // none. The order of the calls is the order of the buttons under the menu.
                DiplomacyCircleButton<UiCircleStartProgram>(m, "ImproveRelations").Set("programToStart", ProgramType.diplRelationAdd);
                DiplomacyCircleButton<UiCircleStartSpyOperation>(m, "CreateDissent").Set("programToStart", ProgramType.spyCreateDissent);
                DiplomacyCircleButton<UiCircleStartSpyOperation>(m, "BreakMorale").Set("programToStart", ProgramType.spyLoseArmyMorale);
                DiplomacyCircleButton<UiCircleStartSpyOperation>(m, "MakeCore").Set("programToStart", ProgramType.spyMakeCoreProvince);
                DiplomacyCircleButton<UiCircleBlock>(m, "Bloc");
            });
        }

        /// <summary>A circle menu button as its prefab holds it: the button on the button's own object, starting hidden
        /// (the menu shows its buttons), clicking it calls ButtonAction.</summary>
        static T DiplomacyCircleButton<T>(UiCircleMenu menu, string name) where T : UiCircleMenuButton
        {
            // Make builds the view with its own child button; the steps below replace that child
            // with a Button on the view's object.
            var view = Views.Make<T>(menu.transform, name);
            var made = Part<Button>(view, "button");
            // The new button, on the view's object, is created before the old one goes so the icon
            // can be its target graphic.
            var button = view.gameObject.AddComponent<Button>();
            button.targetGraphic = Part<Image>(view, "icon");
            // The field must point at the new button before the old one is destroyed, or the view
            // would hold a destroyed object.
            view.Set("button", button);
            // Destroyed at once, so the template keeps no second button object for later copies.
            Object.DestroyImmediate(made.gameObject);
            Views.Wire(button, view.ButtonAction);
            // Every circle button starts inactive; the menu shows them.
            view.gameObject.SetActive(false);
            return view;
        }

        /// <summary>
        /// The keys are built with Keyframe(time, value); e.g. Line(0f, 0f, 1f, 1f) has 0 at time 0
        /// and 1 at time 1.
        /// </summary>
        static AnimationCurve Line(float x0, float y0, float x1, float y1) { return new AnimationCurve(new Keyframe(x0, y0), new Keyframe(x1, y1)); }

        // ---- the main bar's diplomacy buttons: the bloc, the UN, the stock exchange, the liberation of provinces ----

        static UiBaseWindow DiplomacyBar()
        {
            var bar = Views.NewTemplate<UiBaseWindow>("DiplomacyBar");
            // The bar is typed as an on-screen element, not a MainWindow like the windows this
            // file yields.
            bar.Set("windowType", WindowsType.ElementOnScreen);
            var panel = Panel(bar);
            using (Views.Editing())
            {
                var block = Views.Make<BlockWindowButton>(panel, "BlocButton");
                Views.Wire(ButtonOn(block), block.ShowBlockWindow);
                // The UN button's alpha curve runs from 0 at time 0 to 1 at time 1.
                var un = Views.Make<ONZWindowButton>(panel, "UnitedNationsButton").Set("alphaAnimation", Line(0f, 0f, 1f, 1f));
                Views.Wire(ButtonOn(un), un.ShowONZWindow);
                var stock = Views.Make<StockExchangeButton>(panel, "StockExchangeButton");
                Views.Wire(ButtonOn(stock), stock.ShowStockExchangeWindow);
                // The right menu's liberation item, an NGUI button whose click list calls the view.
                var liberate = Views.Make<ReleaseProvinceView>(panel, "LiberateProvinces");
                // The view's made button is swapped for an NGUI UIButton, the type its field
                // holds; the old object is destroyed only after the new button is on the view.
                var button = liberate.gameObject.AddComponent<UIButton>();
                Object.DestroyImmediate(((Component)Fields.Get(liberate, "button")).gameObject);
                liberate.Set("button", button);
                // EventDelegate names the method as a string, so the compiler does not check that
                // ShowCountryCreation exists on the view.
                button.onClick.Add(new EventDelegate(liberate, "ShowCountryCreation"));
            }
            return bar;
        }

        // ---- the side icons of the diplomatic notifications (the side bars are the projects area's) ----

        /// <summary>The side icons of the diplomatic notifications, as IconNotificationSettings holds them: a button calling
        /// the notification's action (show a funding, cancel the bloc's integrator, show the country a UN attack targets, show
        /// the UN members); programs and popups have their own icons (World).</summary>
        public static void DiplomacyNotificationIcons(IconNotificationSettings settings)
        {
            // The list is the settings' own, appended in place: each call adds four more entries.
            var icons = (List<IconNotificationSettings.SingleIconSettings>)Fields.Get(settings, "notificationIconSettings");
            // World.Icon builds an entry from the notification type, its localization key and the
            // icon object.
            void Add(IconNotificationType type, GameObject icon, string key) { icons.Add(World.Icon(type, key, icon)); }
            Add(IconNotificationType.GLOBAL_FUNDING, NotificationIcon<UiFundingNotificationIcon>("FundingIcon"), "NOTIFICATION_FUNDING");
            Add(IconNotificationType.BLOCK_INTEGRATOR_IMPLEMENTATION, NotificationIcon<UiBlockIntegratorNotificationIcon>("BlockIntegratorIcon"), "NOTIFY_BLOCK_INTEGRATOR");
            Add(IconNotificationType.ATTACK_RESOLUTION, NotificationIcon<UiUNAttackResolutionIcon>("AttackResolutionIcon"), "NOTIFY_ATTACK_RESOLUTION");
            Add(IconNotificationType.UNITED_NATION_VOTING_RESULTS, NotificationIcon<UiUnitedNationVoitingNotificationIcon>("UnitedNationsIcon"), "NOTIFICATION_UN_VOTING");
        }

        // ---- programs and spy operations ----

        static void ProgramWindowParts(UiProgramInplementWindow window)
        {
            // Localization keys for the window's titles and buttons; both refuse buttons share the
            // CANCEL key.
            window.programWindowKey = "PROGRAM_WINDOW_TITLE";
            window.spyWindowKey = "SPY_WINDOW_TITLE";
            window.projectWindowKey = "PROJECT_WINDOW_TITLE";
            window.unitWindowKey = "UNIT_WINDOW_TITLE";
            window.implementYesButtonKey = "IMPLEMENT";
            window.implementNoButtonKey = "CANCEL";
            window.revertYesButtonKey = "REVERT";
            window.revertNoButtonKey = "CANCEL";
            // Accept and refuse in the window's button grid.
            var buttons = At(window, "buttonsRoot");
            // A button without a target graphic has nothing to tint, so an Image is added only
            // when none is set.
            if (window.yesButton.targetGraphic == null) window.yesButton.targetGraphic = window.yesButton.gameObject.AddComponent<Image>();
            window.yesButton.transform.SetParent(buttons, false);
            window.yesButtonText.transform.SetParent(window.yesButton.transform, false);
            Views.Wire(window.yesButton, window.AcceptEvent);
            // The refuse button is made here, as the window holds only its label; the label is
            // then put under it.
            var no = Views.Button(buttons, "noButton", window.RefuseEvent);
            window.noButtonText.transform.SetParent(no.transform, false);
            // The parts under their roots as the prefab holds them (the time in a row a project's refund hides).
            var costs = window.costRefundRoot.transform;
            // The array holds transforms and components alike; a Transform's transform is itself,
            // so each entry is moved the same way.
            foreach (var label in new Component[] { window.costLabel.transform, window.refundLabel.transform, window.moneyCost, window.apCost }) label.transform.SetParent(costs, false);
            // The time gets a row of its own so that hiding its parent, as a project's refund
            // does, hides the time and not the whole cost root.
            var time = new GameObject("timeRow").transform;
            time.SetParent(costs, false);
            window.timeToImplement.transform.SetParent(time, false);
            foreach (var label in new Component[] { window.moneyMaintence, window.apMaintence, window.resourcesMaintence }) label.transform.SetParent(window.maintenceRoot.transform, false);
            window.effectsList.transform.SetParent(window.effectsRoot.transform, false);
            // The HDI requirement and the project list go under the requirements root, so hiding
            // that root hides both.
            foreach (var part in new Component[] { window.hdiLabel, window.projectList.transform }) part.transform.SetParent(window.requirementsRoot.transform, false);
        }

        // The province choosing mode of the make-core operation: its confirm and cancel buttons.
        static void ChooseProvinceConfirm(UiChooseCountriesConfirm window)
        {
            // One key describes choosing a province to make a core, the other choosing one to
            // refuse a core.
            window.Set("descriptionKeyForAddCore", "CHOOSE_PROVINCE_TO_MAKE_CORE").Set("descriptionKeyForRefuseCore", "CHOOSE_PROVINCE_TO_REFUSE_CORE");
            // The confirm field holds a GameObject; the button is put on it and calls
            // ConfirmProvinceAction. Only the cancel button below is newly made.
            Views.Wire(ButtonOn((GameObject)Fields.Get(window, "confirmButton")), window.ConfirmProvinceAction);
            Views.Button(Panel(window), "cancelButton", window.HideWindow);
        }

        // ---- blocs ----

        static void BlockJoinWindow(UiBlockJoinWindow window)
        {
            Under(window, "yesButtonText", "yesButton");
            // Accept runs the bloc operation; the no button just hides the window.
            Views.Wire(Part<Button>(window, "yesButton"), window.BlockOperationAccept);
            Views.Button(Panel(window), "noButton", window.HideWindow);
            // Each label gets its own row, since the views hide a label's parent: the date and the
            // supremacy are hidden apart from each other.
            Row(window, "dateRow", "dateWhenJoiningBeAviable");
            Row(window, "supremancyRow", "supremancy");
            // Both join costs share one row, which then goes under the cost node.
            Row(window, "costs", "joinApCost", "joinMoneyCost").SetParent(At(window, "costNode"), false);
        }

        static void BlockWindow(UiBlockIntegrationWindow window)
        {
            // Keys for the activate button's text in its three states.
            window.activateProgramKey = "INTEGRATOR_ACTIVATE";
            window.refuseProgramKey = "INTEGRATOR_REFUSE";
            window.deactivateProgramKey = "INTEGRATOR_DEACTIVATE";
            Under(window, "activateButtonText", "activateButton");
            Views.Wire(Part<Button>(window, "activateButton"), window.ActiveCurrentIntergrator);
            Views.Button(Panel(window), "closeButton", window.HideWindow);
            // The row templates are wired here, inside the window's WireOnce, so they too are
            // wired only once; a click anywhere on a row calls ClickOnMe.
            var integrator = Views.Template<UiBlockIntegratorView>();
            Views.Wire(ButtonOn(integrator), integrator.ClickOnMe);
            var member = Views.Template<UiBlockMemberView>();
            Views.Wire(ButtonOn(member), member.ClickOnMe);
        }

        // ---- the United Nations ----

        static void UnitedNationsWindow(UiUnitedNationWindow window)
        {
            Views.Button(Panel(window), "closeButton", window.HideWindow);
            var voting = Views.Template<UiUNVotingResolutionView>();
            // A persistent listener on the toggle, so ApproveWidgetHandle receives the toggle's
            // new value on every change.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(Part<Toggle>(voting, "aproveVoting").onValueChanged, voting.ApproveWidgetHandle);
            // Each list is paired with its row template; the voting template is the one given the
            // toggle listener above.
            var rows = new Dictionary<UiUnBasicList, UiUNBasicView>
            {
                { window.AviableList, Views.Template<UiUNAviableResolutionView>() },
                { window.VotingList, voting },
                { window.ActiveList, Views.Template<UiUNActiveResolutionView>() },
            };
            // Each list's detail panel holds the view of the selected resolution and starts
            // hidden.
            foreach (var pair in rows)
            {
                // Each list: its rows, and the detail panel of the selected row (shown for one list at a time).
                var list = pair.Key;
                list.Set("resolutionPrefab", pair.Value);
                Move(list, "currentResolutionView", "detailPanelObject");
                At(list, "detailPanelObject").gameObject.SetActive(false);
            }
            // The already-voting text goes under its own element so it can be hidden alone.
            Move(window.AviableList, "alreadyVotingText", "alreadyVotingElement");
            // The active row template and the active list's detail view each have a duration moved
            // under their duration object.
            Move(rows[window.ActiveList], "durationTime", "durationObject");
            var current = Part<UiUNCurrentActiveResolution>(window.ActiveList, "currentResolutionView");
            Move(current, "durationTime", "durationObject");
            var proposal = Part<UiUNCurrentAviableResolution>(window.AviableList, "currentResolutionView");
            // The proposal's target name goes under the target object, which the view can hide as
            // a whole.
            Move(proposal, "targetName", "targetObject");
        }

        // What the lobbying of the members got (over the UN window).
        static void LobbyResults(UiLobbingResultWindow window)
        {
            // Lets the window open over another one, here the UN window.
            window.Set("alowToShowAsSecondWindow", true);
            Views.Button(Panel(window), "closeButton", window.HideWindow);
        }

        static void ResolutionConfirm(UiResolutionConfirmPopup popup)
        {
            popup.Set("alowToShowAsSecondWindow", true);
            Views.Button(Panel(popup), "confirmButton", popup.OnConfirmClick);
            Views.Button(Panel(popup), "cancelButton", popup.OnCancelClick);
            // Each cost object gets a new holder under the costs grid, with a label of its own;
            // the holder is the object the popup shows or hides.
            var costs = At(popup, "costsGrid");
            foreach (var name in new[] { "moneyObject", "actionPointsObject" })
            {
                var cost = (UiResolutionConfirmPopup.CostObject)Fields.Get(popup, name);
                var holder = new GameObject(name);
                holder.transform.SetParent(costs, false);
                var label = Views.Plain<Text>(holder.transform, "costLabel");
                cost.Set("mainObject", holder).Set("costLabel", label);
            }
        }

        // ---- global funding ----

        static void FundingWindow(UiFundingWindow window)
        {
            window.Set("fundingTitleKey", "FUNDING_TITLE").Set("fundingResultTitleKey", "FUNDING_RESULT_TITLE");
            Views.Button(Panel(window), "closeButton", window.HideWindow);
            // The window's funding button: the whole object is clickable, and its money, action
            // points and cooldown labels go under their objects.
            var fund = Part<UiFundingButton>(window, "FundingButton");
            Views.Wire(ButtonOn(fund), fund.OnButtonClick);
            At(fund, "moneyLabel").SetParent(At(fund, "moneyObject"), false);
            At(fund, "actionPointsLabel").SetParent(At(fund, "actionPointsObject"), false);
            At(fund, "cooldownLabel").SetParent(At(fund, "cooldownObject"), false);
            // The text and the image go under their own objects, so each can be hidden apart.
            At(window, "fundingTextLabel").SetParent(At(window, "textObject"), false);
            At(window, "fundingImage").SetParent(At(window, "imageObject"), false);
            // The views the window spawns: a reward place's effects, a funder's result with its effects, an effect.
            window.Set("effectPrefab", Views.Template<UiProjectEffectView>().gameObject)
                .Set("rewardsContainerPrefab", Views.Template<UiFundingEffectsContainer>().gameObject)
                .Set("funderResultPrefab", Views.Template<UiFunderResult>().gameObject);
            // The window's own lists, appended in place: on results it shows the results region
            // and hides the dates, the participation, the funding button and the rewards.
            var results = (List<GameObject>)Fields.Get(window, "objectsToShowOnResults");
            results.Add((GameObject)Fields.Get(window, "resultsRegion"));
            var hiddenOnResults = (List<GameObject>)Fields.Get(window, "objectsToHideOnResults");
            foreach (var name in new[] { "dateLabel", "daysLeftLabel", "participationLabel" }) hiddenOnResults.Add(Part<Component>(window, name).gameObject);
            hiddenOnResults.Add(fund.gameObject);
            hiddenOnResults.Add(At(window, "rewardRegion").gameObject);
        }

        // ---- the stock exchange ----

        static void StockExchangeWindow(UiStockExchangeWindow window)
        {
            Views.Button(Panel(window), "closeButton", window.HideWindow);
            var management = Part<UiStockExchangeManagementView>(window, "managementView");
            // The members view the management view made is destroyed and the field pointed at the
            // window's, so both views share one members view.
            Object.DestroyImmediate(Part<Component>(management, "membersView").gameObject);
            management.Set("membersView", Part<UiStockExchangeMembersView>(window, "membersView"));
            Views.Wire(Part<Button>(management, "openStockButton"), management.OpenStock);
            At(management, "openStockButton").SetParent(At(management, "openStockContainer"), false);
            // The close button is made inside its container; the open button, already a field, is
            // moved into its own.
            Views.Button(At(management, "closeStockContainer"), "closeStockButton", management.CloseStock);
            Move(management, "implementationMoney", "implementationCostView");
            Move(management, "implementationActionPoints", "implementationCostView");
            Move(management, "requiredProjectsRoot", "requiredProjectsView");
            At(management, "incomeMoney").SetParent(At(management, "incomeView"), false);
            At(management, "incomeScore").SetParent(At(management, "incomeView"), false);
            At(management, "maintenanceCosts").SetParent(At(management, "monthlyCostsView"), false);
            At(management, "worldGdpCoverageLabel").SetParent(At(management, "worldGdpCoverageView"), false);
            var members = Part<UiStockExchangeMembersView>(window, "membersView");
            // The members view is given the window it belongs to.
            members.Set("mainWindow", window);
            var slot = Views.Template<UiStockExchangeMemberSlotView>();
            Views.Wire(Part<Button>(slot, "upgradeButton"), slot.UpgradeMember);
            Views.Wire(Part<Button>(slot, "degradeButton"), slot.DegradeMember);
            // The remove-user field holds a GameObject; clicking it calls MemberClick.
            Views.Wire(ButtonOn((GameObject)Fields.Get(slot, "removeUserButton")), slot.MemberClick);
            // The upgrade and degrade buttons and the rating go under one root, so they show and
            // hide together.
            foreach (var name in new[] { "upgradeButton", "degradeButton", "ratingObject" }) Move(slot, name, "ratingRoot");
            var empty = Views.Template<UiStockExchangeEmptySlotView>();
            Views.Wire(ButtonOn(empty), empty.OnSlotClick);
            var stock = Views.Template<UiStockExchangeStockSlot>();
            // Both embargo fields hold GameObjects, each given a button with its own action, then
            // both moved under the content panel.
            Views.Wire(ButtonOn((GameObject)Fields.Get(stock, "issueEmbargoButton")), stock.IssueEmbargoButtonAction);
            Views.Wire(ButtonOn((GameObject)Fields.Get(stock, "removeEmbargoButton")), stock.RemoveEmbargoButtonAction);
            foreach (var name in new[] { "issueEmbargoButton", "removeEmbargoButton" }) Move(stock, name, "contentPanel");
            // The income gets its own row under the content panel, so hiding it leaves the embargo
            // buttons.
            Row(stock, "incomeRow", "incomeForParticipation").SetParent(At(stock, "contentPanel"), false);
        }

        // The mode that picks the countries to invite to the stock exchange on the map.
        static void StockSelection(UiStockExchangedCountrySelectView window)
        {
            // The confirm field is already a Button; only the cancel button is made here.
            Views.Wire(Part<Button>(window, "confirmButton"), window.ConfirmSelection);
            Views.Button(Panel(window), "cancelButton", window.HideWindow);
        }

        // ---- the liberation of provinces ----

        static void LiberationWindow(UiProvinceLiberationWindow window)
        {
            // Here the confirm field holds a GameObject and gets a button; the cancel button hides
            // the window.
            Views.Wire(ButtonOn((GameObject)Fields.Get(window, "confirmButton")), window.ConfirmSelection);
            Views.Button(Panel(window), "cancelButton", window.HideWindow);
        }
    }
}
