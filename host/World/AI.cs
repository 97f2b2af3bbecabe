// The AI: AIManager's template with its behaviours as the editor sets them. Each behaviour object holds
// its action handlers as children, made by the game's ActionHandlerProvider from the manager's empty
// prefab, in a peace list and a war list; the handlers' settings are the plainest values that let each
// act about once a month in the small world (taxes, debt, units, projects, industry, spying, stock
// exchange, funding, elections, warheads, blocs, war, peace, theatre operations).
using System.Collections.Generic;
using UnityEngine;
using GameProgram = global::Program;
using HandlerType = ActionHandler.Type;

namespace Host
{
    public static partial class World
    {
        /// <summary>Days between most handlers' actions: a month.</summary>
        public const int AIInterval = 30;

        /// <summary>The AI: a default behaviour for every AI country, the behaviour the player may hand their
        /// country's war to (the theatre's automatic mode), and the rioters' and terrorists' behaviours.</summary>
        static AIManager AI()
        {
            var ai = Manager<AIManager>();
            var empty = Prefab<Transform>("AIPlayer").gameObject;
            // Both prefab fields are set. The empty object is also what the provider clones every
            // handler from.
            ai.Set("emptyAIPrefab", Prefab<AIBehaviourObject>("EmptyAIBehaviour")).Set("emptyPrefab", empty);

            var countryAI = Behaviour(ai, "DefaultAI");
            // The peace list is normalBehaviour. Handlers go into each list in the order given
            // here.
            Handlers(countryAI, countryAI.normalBehaviour, empty, HandlerType.TaxHandler, HandlerType.DebtHandler, HandlerType.UnitHandlerPeaceDefault,
                HandlerType.ProjectHandler, HandlerType.IndustryProfileHandler, HandlerType.SpyActionsHandler, HandlerType.StockExchangeHandler,
                HandlerType.FundingHandler, HandlerType.ElectionsHandler, HandlerType.NuclearArsenalHandler, HandlerType.BlockBehaviour,
                HandlerType.WarDeclarationHandler);
            // At war, UnitHandlerWarDefault replaces the peace unit handler, and the operations,
            // peace talks and nuclear attack handlers join in.
            Handlers(countryAI, countryAI.warBehaviour, empty, HandlerType.TaxHandler, HandlerType.DebtHandler, HandlerType.UnitHandlerWarDefault,
                HandlerType.OperationHandlerNeutral, HandlerType.PeaceNegotiationsHandler, HandlerType.NuclearAttackHandler, HandlerType.ElectionsHandler);

            var playerAI = Behaviour(ai, "PlayerAI");
            playerAI.TooltipKey = "AI_PLAYER_AUTOMATIC";
            playerAI.IconSprite = Views.BlankSprite;
            // Only a war list: what the player hands over is the theatre's units and operations,
            // not taxes, projects or elections.
            Handlers(playerAI, playerAI.warBehaviour, empty, HandlerType.UnitHandlerWarDefault, HandlerType.OperationHandlerNeutral);

            var riotAI = Behaviour(ai, "RiotAI");
            // Rioters and terrorists only run operations and the simpler peace talks.
            Handlers(riotAI, riotAI.warBehaviour, empty, HandlerType.OperationHandlerNeutral, HandlerType.PeaceNegotiationsDumbHandler);
            var terrorAI = Behaviour(ai, "TerrorismAI");
            Handlers(terrorAI, terrorAI.warBehaviour, empty, HandlerType.OperationHandlerNeutral, HandlerType.PeaceNegotiationsDumbHandler);

            // defaultAIIndex 0 and defaultAIname "DefaultAI" both point at countryAI, the only
            // entry of aiSettingsObjects, whose object is named "DefaultAI". Index, name and list
            // must change together.
            ai.Set("aiSettingsObjects", new List<AIBehaviourObject> { countryAI }).Set("playerAi", new List<AIBehaviourObject> { playerAI })
                .Set("riotAIBehaviourObject", riotAI).Set("terrorismAIBehaviourObject", terrorAI)
                .Set("useDefaultAI", true).Set("defaultAIIndex", 0).Set("defaultAIname", "DefaultAI");
            return ai;
        }

        static AIBehaviourObject Behaviour(AIManager ai, string name)
        {
            using (Views.Editing())
            {
                // Made inside an Editing scope and under the manager, so the behaviour objects are
                // template parts that come with the manager.
                var go = new GameObject(name);
                go.transform.SetParent(ai.transform, false);
                return go.AddComponent<AIBehaviourObject>();
            }
        }

        // As the AI editor adds a handler: the provider makes it, it goes under the behaviour object and into the list.
        static void Handlers(AIBehaviourObject behaviour, List<ActionHandler> list, GameObject empty, params HandlerType[] types)
        {
            foreach (var type in types)
            {
                var handler = ActionHandlerProvider.GetActionHandler(type, empty);
                // false keeps the handler's local transform as the provider made it.
                handler.transform.SetParent(behaviour.transform, false);
                Settings(handler);
                list.Add(handler);
            }
        }

        // The handlers' settings (the fields their GetCopyFor hands on to each country's copy).
        static void Settings(ActionHandler handler)
        {
            // UnitHandlerBase comes first, so it takes both unit handlers, with the peace one
            // getting extra settings. A handler type with no case keeps the values the provider
            // gave it.
            switch (handler)
            {
                case UnitHandlerBase units:
                    // Every unit has a setting (the handler reads one per unit); the AI builds no transport planes.
                    units.unitSettings = new List<FloatValue> { new FloatValue(UnitIds[0], 0.8f), new FloatValue(UnitIds[1], 0.2f), new FloatValue("UNIT_TRANSPORT", 0f) };
                    units.unitsPriority = new List<IntValue> { new IntValue(UnitIds[0], 0), new IntValue(UnitIds[1], 1), new IntValue("UNIT_TRANSPORT", 2) };
                    // The handler starts from 5 of UnitIds[0] and none of the others.
                    units.basicUnitsNumber = new List<IntValue> { new IntValue(UnitIds[0], 5), new IntValue(UnitIds[1], 0), new IntValue("UNIT_TRANSPORT", 0) };
                    units.maxArmyLimit = 1000;
                    if (units is UnitHandlerPeaceDefault peace) { peace.daysBetweenHandle = AIInterval; peace.armyLimitPercentage = 0.5f; }
                    break;
                case TaxHandler tax: tax.handlerInterval = AIInterval; tax.taxPercentage = 0.5f; break;
                case DebtHandler debt: debt.handlerInterval = AIInterval; break;
                case ProjectHandler projects:
                    projects.handlerInterval = AIInterval;
                    projects.projectsSetupList = ProjectSettings("PRJ_ROADS", "PRJ_RAILWAYS");
                    projects.hdiBoostProjects = ProjectSettings("PRJ_ROADS");
                    projects.resourcesBoostProjects = ProjectSettings("PRJ_ROADS");
                    break;
                case IndustryProfileHandler industry: industry.timeBetweenHandle = AIInterval; break;
                case SpyActionsHandler spies:
                    spies.HandlerInterval = AIInterval;
                    // A limit equal to the number of countries, so every country counts as a top
                    // economy in the small world.
                    spies.TopEconomyLimit = CountryIds.Length;
                    // One setting per political system, each aimed at countries of that same
                    // system, with a 90-day cooldown. The relation points fall from 40 at 0
                    // relations to 0 at 100, so 20 at 50.
                    foreach (PoliticSystem.Type system in System.Enum.GetValues(typeof(PoliticSystem.Type)))
                        spies.SpyOperationsList.Add(new AISpySettings
                        {
                            InitiatorSystem = system, OperationType = GameProgram.ProgramType.spyCreateDissent, ActionCooldown = 90,
                            OpponentSystemPoints = new List<AISpySettings.SystemPoints> { new AISpySettings.SystemPoints { SystemType = system, Points = 30f } },
                            RelationPoints = Line(0f, 40f, 100f, 0f), AdditionalRandomRange = 10f, PointsForHumanPlayer = -15f,
                        });
                    break;
                case StockExchangeHandler stock: stock.handlerInterval = AIInterval; break;
                case FundingHandler funding:
                    funding.handlerInterval = AIInterval;
                    // Every country is inside the limit, and a start probability of 100 at both
                    // ends leaves no random spread.
                    funding.onlyIfTopEconomy = CountryIds.Length;
                    funding.startMinProbabilit = 100;
                    funding.startMaxProbabilit = 100;
                    break;
                case ElectionsHandler elections:
                    elections.revokeParameterProbability = Flat(0.5f);
                    elections.revokeAllParametersProbability = Flat(0.25f);
                    break;
                case NuclearArsenalHandler warheads: warheads.timeToHandle = AIInterval; break;
                case NuclearAttackHandler nuclear: nuclear.timeBetweenHandle = AIInterval; break;
                case BlockBehavior blocks:
                    blocks.daysBetweenTopEconomyActions = AIInterval;
                    // Actions come every 30 days plus up to 10 more, for top economies and members
                    // alike.
                    blocks.additionalRandomDaysBetweenTopEconomyActions = 10;
                    blocks.daysBetweenMemberActions = AIInterval;
                    blocks.additionalRandomDaysBetweenMemberActions = 10;
                    blocks.topEconomyListLimit = CountryIds.Length;
                    // Only countries it is already on good terms with (60 of 100; the neighbours start at 45 to 55, historic
                    // enemies at 15) are courted for a bloc.
                    blocks.minimumRelationsToConsiderCalculations = 60f;
                    // Points for the distance between capitals fall from 10 at 0 to 0 at 100.
                    blocks.pointsForDistanceBetweenCapitals = Line(0f, 10f, 100f, 0f);
                    break;
                case WarDeclarationHandler war:
                    war.daysBetweenHandle = AIInterval;
                    // A check every 30 to 60 days, after a first delay of up to 30 days.
                    war.additionalRandomDaysBetweenHandle = 30;
                    war.startDelayRandomRange = 30;
                    // Points (a chance in 100 a check) only against a neighbour it is on bad terms with (relations run 0..100).
                    war.relationPoints = Line(0f, 100f, 25f, 0f);
                    // The -100 against a country that is not adjacent outweighs the 100 relation
                    // points at most. At relations of 12.5 a neighbour scores 50, and from 25
                    // upwards it scores 0.
                    war.notAdjacentCountry = -100f;
                    war.strangerIsInWar = 0f;
                    war.warReasonSettings = new List<WarDeclarationHandler.WarReasonSettings>();
                    // Every system proposes only to take a province. War.cs offers that proposal
                    // with a needed score of 0.
                    foreach (PoliticSystem.Type system in System.Enum.GetValues(typeof(PoliticSystem.Type)))
                        war.warReasonSettings.Add(new WarDeclarationHandler.WarReasonSettings
                        {
                            AttackerSystem = system,
                            PropositionProbability = new List<WarDeclarationHandler.WarReasonProbability>
                            {
                                new WarDeclarationHandler.WarReasonProbability { PropositionType = ProposeOfPeace.ProposeType.AccuireProvince, Probability = 1f },
                            },
                        });
                    break;
                case PeaceNegotiationsHandler negotiations:
                    // Talks are checked weekly, and after 120 days of war a white peace is made.
                    negotiations.daysBetweenHandle = 7;
                    negotiations.whitePeaceAfterDays = 120;
                    break;
                case OperationHandlerNeutral operations: operations.startOperationProbability = Flat(0.5f); break;
            }
        }

        static List<ProjectHandler.ProjectSettings> ProjectSettings(params string[] ids)
        {
            var list = new List<ProjectHandler.ProjectSettings>();
            // Only the id is set, and every other setting keeps its default.
            foreach (var id in ids) list.Add(new ProjectHandler.ProjectSettings { ProjectId = id });
            return list;
        }
    }
}
