// The in-game windows: economy, taxes, debt, industry, elections, riots, separatism, relations.
// The country panel (always on screen, as the game's side panel) shows the economy and politics with the
// tax slider, the loan and pay-debt buttons, the industry profiles and the separatism button; the pay-debt,
// voting and separatism windows open from it or from the game. The event window (bankruptcy, ignored
// elections, critical relations, after a riot) is set up here; the program window (an industry change's refund)
// is the diplomacy area's.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WindowsType = UiBaseWindow.WindowsType;

namespace Host
{
    public static partial class Windows
    {
        /// <summary>
        /// An iterator: nothing is built until the caller enumerates it. The windows are made in
        /// this order, one per step, and enumerating twice runs each builder again.
        /// </summary>
        static IEnumerable<Component> CountryWindows()
        {
            yield return CountryPanel();
            yield return PayDebtWindow();
            yield return VotingWindow();
            yield return SeparatismWindow();
            yield return EventWindow();
        }

        /// <summary>
        /// Wires only a button with no persistent listener, so a template set up by an earlier
        /// build keeps a single one.
        /// </summary>
        static void WireOnce(Button button, UnityAction action)
        {
            if (button.onClick.GetPersistentEventCount() == 0) Views.Wire(button, action);
        }

        /// <summary>
        /// Reuses the part's Button when it has one instead of adding another.
        /// </summary>
        static Button ButtonOf(Component part)
        {
            return part.GetComponent<Button>() ?? part.gameObject.AddComponent<Button>();
        }

        /// <summary>The country panel: economy (GDP growth, balance, taxes, debt, loan, unemployment, population,
        /// HDI, ED level), the industry profiles (one view with its button per level) and politics (the system, the
        /// next elections, the relations with the country selected on the map, the separatism button).</summary>
        static UiBaseWindow CountryPanel()
        {
            var panel = Views.NewTemplate<UiBaseWindow>("CountryPanel");
            var root = Panel(panel);
            using (Views.Editing())
            {
                var economy = Views.Plain<RectTransform>(root, "Economy");
                Views.Make<UiGdpGrowth>(economy, "GdpGrowth");
                Views.Make<UiMoneyBalance>(economy, "Balance");
                var taxes = Views.Make<UiTaxes>(economy, "Taxes");
                // The listener is persistent (stored with the slider), and UnityEventTools comes
                // from UnityEditor, so this code builds only with the editor.
                UnityEditor.Events.UnityEventTools.AddPersistentListener(taxes.taxSlider.onValueChanged, taxes.SetTaxRate);
                var debt = Views.Make<UiDebtView>(economy, "PublicDebt");
                Views.Wire(debt.payDebtButton, debt.PayDebt);
                Views.Make<UiDebtCost>(economy, "DebtCost");
                var loan = Views.Make<TakeLoanView>(economy, "TakeLoan");
                Views.Wire(loan.gameObject.AddComponent<Button>(), loan.TakeLoan);
                Views.Make<UiUnemployment>(economy, "Unemployment");
                Views.Make<UiPopulation>(economy, "Population");
                Views.Make<UiPopulationGrowth>(economy, "PopulationGrowth");
                Views.Make<UiHdi>(economy, "Hdi");
                Views.Make<UiEDLevel>(economy, "EdLevel");

                var industry = Views.Make<UiIndustryProfileMenuView>(root, "Industry");
                industry.Set("industryProfilePrefab", IndustryProfileView().gameObject);

                var politics = Views.Plain<RectTransform>(root, "Politics");
                Views.Make<UiPoliticSystem>(politics, "PoliticSystem");
                var election = Views.Make<UiNextElection>(politics, "NextElection");
                Views.Button(election.transform, "showElection", election.ShowElectionWindow);
                Views.Make<UiRelation>(politics, "RelationWithSelected");
                var separatism = Views.Make<SeparatismWindowButton>(politics, "Separatism");
                Views.Wire(separatism.gameObject.AddComponent<Button>(), separatism.ShowSeparatismWindow);
            }
            return panel;
        }

        /// <summary>A level of the industry profile: its name, costs, requirements and the button that starts
        /// the change to it, or cancels the change under way.</summary>
        static UiIndustryProfileViewWithButton IndustryProfileView()
        {
            var view = Views.Template<UiIndustryProfileViewWithButton>();
            var button = Part<Button>(view, "activateButton");
            // A wired activate button marks a view already set up. Return before the icons and the
            // Image are added a second time.
            if (button.onClick.GetPersistentEventCount() > 0) return view;
            using (Views.Editing())
            {
                IndustryIcons(view);
                // The Image is added only when missing. It gives the button a graphic for its
                // color transitions.
                if (button.targetGraphic == null) button.targetGraphic = button.gameObject.AddComponent<Image>();
                Under(view, "buttonLabel", "activateButton");
                WireOnce(button, view.OnButtonClick);
            }
            return view;
        }

        /// <summary>An industry profile view's icons (bonuses, requirements, costs), each with its label.</summary>
        public static void IndustryIcons(UiIndustryProfileView view)
        {
            // Reads the fields declared on UiIndustryProfileView and keeps only the IconSettings
            // ones. Each call adds a new GameObject with a label per such field, so it must not
            // run twice on one view.
            foreach (var field in Fields.Serialized(typeof(UiIndustryProfileView)))
            {
                if (field.FieldType.Name != "IconSettings") continue;
                var icon = field.GetValue(view);
                var iconObject = new GameObject(field.Name);
                iconObject.transform.SetParent(view.transform, false);
                icon.Set("iconObject", iconObject).Set("label", Views.Plain<Text>(iconObject.transform, "label"));
            }
        }

        static UiPayDebtWindow PayDebtWindow()
        {
            var window = Window<UiPayDebtWindow>(WindowsType.MainWindow);
            using (Views.Editing())
            {
                // Both checks make a rebuild leave the window as it is: the listener is added only
                // to an empty event, and the buttons only when the window has no Button at all,
                // inactive ones included.
                if (window.debtSlider.onValueChanged.GetPersistentEventCount() == 0)
                    UnityEditor.Events.UnityEventTools.AddPersistentListener(window.debtSlider.onValueChanged, window.SetPayValue);
                if (window.GetComponentInChildren<Button>(true) == null)
                {
                    Views.Button(Panel(window), "confirmPayButton", window.ConfirmPay);
                    Views.Button(Panel(window), "cancelPayButton", window.HideWindow);
                }
            }
            return window;
        }

        /// <summary>The voting window: the three political parameters (each with its revoke button) and a
        /// button per decision (accept, revoke a parameter, revoke all).</summary>
        static UiVotingWindow VotingWindow()
        {
            var window = Window<UiVotingWindow>(WindowsType.ImportantMainWindow, UiBaseWindow.CanvasPlacement.DEFAULT, true);
            using (Views.Editing())
            {
                // The option prefab is wired before the early return below, so it is set up even
                // when the parameter views already exist.
                var option = window.optionPrefab;
                WireOnce(ButtonOf(option), option.SelectOption);
                // Parameter views already present, inactive ones too, mean an earlier build made
                // them.
                if (window.GetComponentInChildren<UiVotingParameterView>(true) != null) return window;
                var parameters = new[]
                {
                    VotingRules.ParametersTypeForRevoke.EconomyControl, VotingRules.ParametersTypeForRevoke.PersonalControl, VotingRules.ParametersTypeForRevoke.Militarism,
                };
                foreach (var type in parameters)
                {
                    var view = Views.Make<UiVotingParameterView>(Panel(window), type.ToString());
                    // Any type other than the first two takes the militarism key.
                    var key = type == VotingRules.ParametersTypeForRevoke.EconomyControl ? "ECONOM_FREEDOM_VS_INTERV"
                        : type == VotingRules.ParametersTypeForRevoke.PersonalControl ? "PERSONAL_FREEDOM_VS_CONTROL" : "PACIFISM_VS_MILITARISM";
                    view.Set("type", type).Set("currentValueKey", key).Set("targetValueKey", "VOTING_TARGET");
                    var revoke = (GameObject)Fields.Get(view, "revokeButton");
                    Views.Wire(revoke.AddComponent<Button>(), view.RevokeVotingResult);
                }
            }
            return window;
        }

        /// <summary>The separatism window: a row per separatist province (calm down, convert the culture) and
        /// the button that calms down the provinces at the highest level.</summary>
        static UiSeparatismWindow SeparatismWindow()
        {
            var window = Window<UiSeparatismWindow>(WindowsType.MainWindow);
            using (Views.Editing())
            {
                window.Set("calmDownTextKey", "SEP_CALM_DOWN_ALL");
                var all = Part<Button>(window, "calmDownAllButton");
                WireOnce(all, window.CalmDownAllProvinces);
                Under(window, "calmDownText", "calmDownAllButton");
                var row = Views.Template<UiSeparatismProvinceView>();
                WireOnce(Part<Button>(row, "calmDownButton"), row.CalmDownClick);
                var convert = Part<Button>(row, "conversionButton");
                if (convert.targetGraphic == null) convert.targetGraphic = convert.gameObject.AddComponent<Image>();
                WireOnce(convert, row.ConvertCultureClick);
                // Transform.Find with a bare name looks only at the panel's direct children.
                if (Panel(window).Find("closeButton") == null) Views.Button(Panel(window), "closeButton", window.HideWindow);
            }
            return window;
        }

        /// <summary>The event window: title, text and a button per option.</summary>
        static UiEventWindow EventWindow()
        {
            var window = Window<UiEventWindow>(WindowsType.ImportantMainWindow, UiBaseWindow.CanvasPlacement.DEFAULT, true);
            using (Views.Editing())
            {
                var option = window.optionPrefab;
                WireOnce(ButtonOf(option), option.SelectOption);
                // The parts the window shows and hides as groups: the main country, the target countries, the system parameters.
                if (window.mainCountry.transform.parent == Panel(window))
                {
                    var mainCountry = Views.Plain<RectTransform>(Panel(window), "mainCountryRoot");
                    window.mainCountry.transform.SetParent(mainCountry, false);
                    window.mainCountryFlag.transform.SetParent(mainCountry, false);
                    var targets = ((GameObject)Fields.Get(window, "targetCountryObject")).transform;
                    ((GameObject)Fields.Get(window, "targetCountryRoot")).transform.SetParent(targets, false);
                    var parameters = ((GameObject)Fields.Get(window, "systemParametersPanel")).transform;
                    foreach (var parameter in new[] { "economicParameter", "personalParameter", "pacifismParameter" })
                        Part<Component>(window, parameter).transform.SetParent(parameters, false);
                }
            }
            return window;
        }
    }
}
