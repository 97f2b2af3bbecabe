// The economy's settings: WorldEconomy (industry profiles, ED levels, cycles, taxes, debt) and the
// players' parameter definitions (ParameterProvider).
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class World
    {
        /// <summary>
        /// Builds the economy's and the player parameters' settings from code. Line and Flat make
        /// two-key AnimationCurves, which Economy uses for its tax, unemployment and population
        /// curves. Economy also fills in three industry profiles (through Industry), three ED
        /// levels, one world cycle, debt limits and a bankruptcy event with one option. Parameters
        /// goes through every ParameterMappingType except NONE. It builds each definition through
        /// Definition and attaches the effect displays made by Shown.
        /// </summary>
        static AnimationCurve Line(float x0, float y0, float x1, float y1) { return new AnimationCurve(new Keyframe(x0, y0), new Keyframe(x1, y1)); }
        /// <summary>
        /// Both keys hold the same y, so the curve is constant between x 0 and 1. For example,
        /// Flat(0.00001f) gives 0.00001 at each end.
        /// </summary>
        static AnimationCurve Flat(float y) { return Line(0f, y, 1f, y); }

        static WorldEconomy Economy()
        {
            var economy = Manager<WorldEconomy>();
            // Industry profiles: GDP grow bonus, or its loss while the resources (population x need x base) or HDI fall short.
            economy.industryLeveles = new List<IndustryLevel>
            {
                Industry("IND_AGRICULTURE", IndustryLevel.Type.Agriculture, 1),
                Industry("IND_MINING", IndustryLevel.Type.Mining_Production, 2),
                Industry("IND_HT", IndustryLevel.Type.HT_Services, 3),
            };
            // The three levels differ only in minimumGDPpreCapita (0, 1.05, 1.5) and hdiBasicLevel
            // (1, 2, 3), and they are listed in rising threshold order. Every other modifier is
            // the same on all three.
            economy.edLeveles = new List<EDlevel>
            {
                new EDlevel { id = "ED_LOW", type = EDlevel.Type.Low, localzationKey = "ED_LOW", minimumGDPpreCapita = 0f, gdpGrowModyfier = 0.002f, populationGrowModyfier = 0.001f, maximumUnemplyerLevel = 0.5f, hightUnemployesLevel = 0.2f, minimumGdpToUneployesFight = 0.003f, hdiBasicLevel = 1 },
                new EDlevel { id = "ED_MED", type = EDlevel.Type.Med, localzationKey = "ED_MED", minimumGDPpreCapita = 1.05f, gdpGrowModyfier = 0.002f, populationGrowModyfier = 0.001f, maximumUnemplyerLevel = 0.5f, hightUnemployesLevel = 0.2f, minimumGdpToUneployesFight = 0.003f, hdiBasicLevel = 2 },
                new EDlevel { id = "ED_HIGH", type = EDlevel.Type.Hight, localzationKey = "ED_HIGH", minimumGDPpreCapita = 1.5f, gdpGrowModyfier = 0.002f, populationGrowModyfier = 0.001f, maximumUnemplyerLevel = 0.5f, hightUnemployesLevel = 0.2f, minimumGdpToUneployesFight = 0.003f, hdiBasicLevel = 3 },
            };
            // Monthly GDP grow: default + taxes + world cycle + ED level + industry profile.
            economy.gdpDefaultGrow = 0.001f;
            // A single cycle with an amplitude of 0.002 and a period of one 365-day year.
            economy.worldEconomyCycles = new List<WorldEconomy.EconomyCycle> { new WorldEconomy.EconomyCycle { amplitude = 0.002f, periodInDays = 365f } };
            economy.invisibleSinModifier = 1f;
            economy.taxesToMoneyIncome = Line(0f, 0f, 1f, 1f);
            // Keyframe(x, y) gives flat tangents, so each of these curves eases between its end
            // values. Here an untaxed country gets +0.002 and a fully taxed one gets -0.01. At a
            // rate of 0.5 it gets the midpoint, -0.004.
            economy.taxesToGdpGrow = Line(0f, 0.002f, 1f, -0.01f);
            economy.taxesToUnheappy = Line(0f, 0f, 1f, 1f);
            // A GDP change of -0.01 pushes unemployment growth to +0.005, and +0.01 pulls it to
            // -0.005. A change of 0 sits at the midpoint, 0.
            economy.gdpLeakToUnemployedGrow = Line(-0.01f, 0.005f, 0.01f, -0.005f);
            economy.unemployedToPopulationGrow = Flat(0.00001f);
            // For a GDP of 1000, the debt may reach 500 and a loan packet is 100, so five packets
            // reach the limit. Interest is one percent of the debt.
            economy.debtMaxPercentOfGdp = 0.5f;
            economy.debtMonthIntres = 0.01f;
            economy.loanPacketPercentOfGdp = 0.1f;
            economy.hightUneployesUnheappyMod = 0.1f;
            economy.maximumUnemployedChanges = 0.01f;
            // A country whose debt passes its limit goes bankrupt: the debt is written off, its provinces lose a fifth of their GDP.
            var bankruptcy = new WorldEventOption { localzationKey = "EVT_BANKRUPTCY_OK", interialText = "EVT_BANKRUPTCY_OK" };
            // Set with Value and CurrentValue both 0 clears the debt outright instead of adding to
            // it.
            bankruptcy.effects.Add(new EffectValue { ParameterMapping = ParameterProvider.ParameterMappingType.PLAYER_DEBT, ParameterToModify = "ParameterValue",
                CalculationType = EffectValue.CalculationMethod.Set, Value = 0f, CurrentValue = 0f });
            // GdpMultiplyInAllProvinces is also named in Parameters' PLAYER_GDP display list, so
            // this -0.2 effect gets its own icon and name key.
            bankruptcy.effects.Add(new EffectValue { ParameterMapping = ParameterProvider.ParameterMappingType.PLAYER_GDP, ParameterToModify = "GdpMultiplyInAllProvinces",
                Value = -0.2f, CurrentValue = -0.2f });
            economy.bankruptcyEvent = new WorldEvent { id = "EVT_BANKRUPTCY", localzationKey = "EVT_BANKRUPTCY", localzationKeyText = "EVT_BANKRUPTCY_DESC",
                graphic = Views.BlankTexture, eventIcon = Views.BlankTexture, eventSprite = Views.BlankSprite };
            // The option is added after the event is built, so the event offers it as its only
            // choice.
            economy.bankruptcyEvent.options.Add(bankruptcy);
            return economy;
        }

        static IndustryLevel Industry(string id, IndustryLevel.Type type, int level)
        {
            // The level scales every per-level field. For example, level 3 needs 0.003 resources
            // per person, requires HDI 2, and gives +0.003 GDP grow and +0.3 action points. It
            // loses -0.006 and -0.3 when short.
            return new IndustryLevel
            {
                id = id, type = type, localzationKey = id, descriptionKey = id + "_DESC", icon = Views.BlankSprite,
                baseResources = 5f, populationToRequiredResources = 0.001f * level, gdpToRequiredResources = 0f, minimumHDILevel = level - 1,
                bonusToGdpGrow = 0.001f * level, loseToGdpGrow = -0.002f * level, bonusToActionPoint = 0.1f * level, loseToActionPoints = -0.1f * level,
            };
        }

        /// <summary>The players' parameters as the editor describes them: a definition per parameter type (its name
        /// key), with the effects the scenario's events, programs, projects and rewards use named for the effect icons;
        /// the template of a liberated country's flag.</summary>
        static ParameterProvider Parameters()
        {
            var provider = Prefab<ParameterProvider>();
            var asPercent = BaseParameter.VisializeFormat.AsPercent;
            var effects = new Dictionary<ParameterProvider.ParameterMappingType, BaseParameter.ElementsVisualisation[]>
            {
                { ParameterProvider.ParameterMappingType.PLAYER_UNHAPPY, new[] { Shown("AdditionalUnhappy"), Shown("AddDissentToCountry", asPercent) } },
                { ParameterProvider.ParameterMappingType.PLAYER_RELATION, new[] { Shown(PlayerRelation.ADD_RELATION_EFFECT) } },
                { ParameterProvider.ParameterMappingType.PLAYER_GDP, new[] { Shown("GdpMultiplyInAllProvinces"), Shown("GDPGrowMod", asPercent, 1, "PARAM_GDP_GROWTH") } },
                { ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, new[] { Shown("AddProvinceToCoreBySpy", BaseParameter.VisializeFormat.DontShowValue) } },
            };
            // A type is left out when NONE, or when Definition returns null. That leaves
            // provider.Parameters with only the types whose shell has the (type, GlobalPlayer)
            // constructor.
            foreach (ParameterProvider.ParameterMappingType type in System.Enum.GetValues(typeof(ParameterProvider.ParameterMappingType)))
            {
                if (type == ParameterProvider.ParameterMappingType.NONE) continue;
                var definition = Definition(type);
                if (definition == null) continue;
                definition.LocalizationKey = "PARAM_" + type;
                // Only the four types in the effects table get named effect displays; the others
                // keep just their name key and icon.
                if (effects.TryGetValue(type, out var shown)) definition.Visualisations.AddRange(shown);
                definition.IconSprite = Views.BlankSprite;
                provider.Parameters.Add(definition);
            }
            provider.FlagTemplatesForNewCountry.Add(Views.BlankTexture);
            return provider;
        }

        // A definition as the editor stores it: the parameter with a plain modifier per modifier type, and none of
        // the game's code run (ParameterProvider.CreateParameter would run OnAfterModifiersCreated, which reads managers).
        static BaseParameter Definition(ParameterProvider.ParameterMappingType type)
        {
            // The constructor is found by reflection and invoked with a null player. A missing
            // shell or a missing constructor both make ctor null, and the type is then skipped.
            var shell = ParameterProvider.GetParameterDescriptionShell(type);
            var ctor = shell?.GetType().GetConstructor(new[] { typeof(ParameterProvider.ParameterMappingType), typeof(GlobalPlayer) });
            if (ctor == null) return null;
            var definition = (BaseParameter)ctor.Invoke(new object[] { type, null });
            var names = definition.GetModificatorStringArray();
            // Each modifier's index is its position in GetModificatorStringArray, which ties index
            // i to the name at i.
            for (int i = 0; i < names.Length; i++) definition.StaticModificator.Add(new ParameterModifier(i, definition) { ModifierId = names[i] });
            return definition;
        }

        /// <summary>
        /// Without a key the name key is "EFFECT_" plus the element. For example,
        /// Shown("GDPGrowMod", asPercent, 1, "PARAM_GDP_GROWTH") keeps its given key and shows one
        /// decimal.
        /// </summary>
        static BaseParameter.ElementsVisualisation Shown(string element, BaseParameter.VisializeFormat format = BaseParameter.VisializeFormat.AsIs, int precision = 2, string key = null)
        {
            return new BaseParameter.ElementsVisualisation(element) { LocalizationKey = key ?? "EFFECT_" + element, IconSprite = Views.BlankSprite, VizualizationFormat = format, FloatPrecision = precision };
        }
    }
}
