// War and army: WarManager, the units, nuclear warheads, terrorism, the environment.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class World
    {
        static WarManager War()
        {
            var war = Manager<WarManager>();
            Part<OperationImageSettings>(war, "operationsImages");
            // Theatres: the armies travel 1 day per 10 distance units; the theatre costs 1 money and 3 AP per unit.
            war.armyTravelSpeed = 10f;
            war.theatreStartMoneyCostPerDistance = 1f;
            war.theatreStartApCostPerDistance = 3f;
            // Taking over a province lasts between 4 and 7 days.
            war.changeProvinceMinDuration = 4;
            war.changeProvinceMaxDuration = 7;
            war.defaultUnitDamage = 5;
            // The final offensive opens once a side holds 50 of the 100 points that win a theatre.
            war.operationFinalAttackState = 50f;
            war.WarExhaustionToUnhappy = Flat(0f);
            // A side losing its theatre loses population: a monthly rate of the order of the ED levels' growth (0.001).
            war.warDefenderToPopulationGrow = -0.001f;
            war.badBoyPointFromWarWithoutCasusBeli = Flat(3f);
            // Peace: a refused proposal waits 10 days (the AI's 30); a treaty lasts 30 days.
            war.cooldownAfterHummanPeacePropose = 10;
            war.cooldownAfterAIPeacePropose = 30;
            war.maxPeaceDuration = 30;
            war.lackOfTransportUnits = "LACK_OF_TRANSPORT";
            // Support for rioters the player backs: every 30 days, 1 AP and 10 money for each infantry unit sent
            // (10% of their army), 80% of tries succeed.
            war.RiotSupportSettings.Set("supportCooldown", 30).Set("successProbability", 0.8f).Set("maxArmyLimitToUnitsPercentage", 0.1f)
                .Set("actionPointsPerUnit", 1).Set("moneyPerUnit", 10)
                .Set("unitSettings", new List<TheatreRiotSupportUnitSettings> { new TheatreRiotSupportUnitSettings().Set("unitId", "UNIT_INFANTRY").Set("unitPercentage", 1f) })
                .Set("successPopupTitleKey", "RIOT_SUPPORT_SUCCESS").Set("successPopupTextKey", "RIOT_SUPPORT_SUCCESS_TEXT")
                .Set("failPopupTitleKey", "RIOT_SUPPORT_FAIL").Set("failPopupTextKey", "RIOT_SUPPORT_FAIL_TEXT");
            // Offensive is the only operation marked as the final one.
            war.operations = new List<Operation> { Assault(), Offensive(), Defence() };
            // A political victory needs a score of 50, while taking a province needs none.
            war.proposesOfPeace = new List<ProposeOfPeace>
            {
                Peace("PEACE_POLITICAL_VICTORY", ProposeOfPeace.ProposeType.PoliticalVictory, 50),
                Peace("PEACE_ACQUIRE_PROVINCE", ProposeOfPeace.ProposeType.AccuireProvince, 0),
            };
            // The high interval ends at 1.01, above 1, so an advantage of exactly 1 still falls
            // below its upper bound.
            war.operationAdvantage.intervals = new List<OperationAdvantage.AdvantageDecription>
            {
                new OperationAdvantage.AdvantageDecription("ADVANTAGE_LOW", 0f, 0.5f),
                new OperationAdvantage.AdvantageDecription("ADVANTAGE_HIGH", 0.5f, 1.01f),
            };
            // Three star thresholds, roughly thirds of 1.
            war.Set("militaryStarLevels", new[] { 0.34f, 0.67f, 1f })
                .Set("scoreChangePopupIntervalsHumanAI", new List<int> { 50 })
                .Set("whitePeaceScoreToGdpProposer", Flat(1f)).Set("whitePeaceScoreToGdpReceiver", Flat(1f))
                .Set("unitRecruitmentTimeModifierToHDI", Flat(0f));
            return war;
        }

        // An operation: 10 days to prepare, won by the side whose units hold out; 50 points of the 100 that win a theatre.
        static Operation Assault()
        {
            // One assault won brings 50 points, which is operationFinalAttackState, so the final
            // offensive opens after it. Two wins reach the 100 that win a theatre.
            return new Operation
            {
                name = "OP_ASSAULT", localzationKey = "OP_ASSAULT", icon = Views.BlankSprite, timeToRun = 10, scoreToAddWhenWin = 50,
                warEuxhautionOnAttackerLose = 5, warEuxhautionOnDefenderLose = 5, deadlyLevel = 0.5f,
                neededAttackForces = Forces(("UNIT_INFANTRY", 5, 1), ("UNIT_TANKS", 1, 2)),
                neededDefenceForces = Forces(("UNIT_INFANTRY", 5, 1), ("UNIT_TANKS", 1, 2)),
            };
        }

        // The final offensive, open once a side holds a winning score: winning it wins the theatre.
        static Operation Offensive()
        {
            return new Operation
            {
                name = "OP_FINAL_OFFENSIVE", localzationKey = "OP_FINAL_OFFENSIVE", icon = Views.BlankSprite, timeToRun = 5, scoreToAddWhenWin = 50,
                isFinalOffensiveOperation = true, deadlyLevel = 1f,
                neededAttackForces = Forces(("UNIT_INFANTRY", 5, 1)), neededDefenceForces = Forces(("UNIT_INFANTRY", 5, 1)),
            };
        }

        // Holding the line: a static operation that strengthens the defenders.
        static Operation Defence()
        {
            return new Operation
            {
                name = "OP_DEFENCE", localzationKey = "OP_DEFENCE", icon = Views.BlankSprite, timeToRun = 3, isStaticOperation = true,
                neededAttackForces = Forces(("UNIT_INFANTRY", 5, 1)), neededDefenceForces = Forces(("UNIT_INFANTRY", 5, 1)),
            };
        }

        static List<Operation.NeededForce> Forces(params (string unit, int number, int modifier)[] forces)
        {
            var list = new List<Operation.NeededForce>();
            foreach (var f in forces) list.Add(new Operation.NeededForce { unitID = f.unit, number = f.number, modifier = f.modifier });
            return list;
        }

        static ProposeOfPeace Peace(string key, ProposeOfPeace.ProposeType type, int neededScore)
        {
            var peace = new ProposeOfPeace
            {
                name = key, nameLocalizationKey = key, descriptionKey = key + "_DESC", descriptionSurrenderKey = key + "_SURRENDER_DESC",
                type = type, neededScore = neededScore, affectOnBadBoyWinner = 2, affectOnBadBoyLoser = 0,
            };
            // Set by name because these two fields are private.
            return peace.Set("scorePointsForWinner", Flat(10f)).Set("scorePointsForLoser", Flat(-10f));
        }

        /// <summary>
        /// Index order is the units' index order. AI.cs reads UnitIds[0] and UnitIds[1], and the
        /// transport takes the next index, UnitIds.Length.
        /// </summary>
        public static readonly string[] UnitIds = { "UNIT_INFANTRY", "UNIT_TANKS" };

        static List<MilitaryUnit> Units()
        {
            var units = new List<MilitaryUnit>();
            for (int i = 0; i < UnitIds.Length; i++)
            {
                var unit = new MilitaryUnit
                {
                    id = UnitIds[i], localzationKey = UnitIds[i], descriptionKey = UnitIds[i] + "_DESC", icon = Views.BlankTexture, index = i,
                    recruitmentAPPrice = 1 + i, recruitmentMoney = 10 + 20 * i, recruitmentTime = 10 + 10 * i, maintainPrice = 0.1f + 0.2f * i, resourcesCost = 1 + i,
                };
                unit.Set("unitSprite", Views.BlankSprite);
                foreach (var other in UnitIds)
                {
                    // Modifiers against both ground units, 10 for infantry and 20 for tanks, with
                    // the same priority for every target. The transport appears in none of these
                    // lists.
                    unit.battleModyfier.Add(new MilitaryUnit.UnitVersusBattleModifier { unitID = other, offensive = 10 + 10 * i });
                    unit.attackPriorities.Add(new MilitaryUnit.AttackPriorities { unitID = other, priority = 100 });
                }
                units.Add(unit);
            }
            // Planes that carry the ground units to a theatre with no land border between the sides.
            var transport = new MilitaryUnit
            {
                id = "UNIT_TRANSPORT", localzationKey = "UNIT_TRANSPORT", descriptionKey = "UNIT_TRANSPORT_DESC", icon = Views.BlankTexture, index = UnitIds.Length,
                isTransportUnit = true, unitType = MilitaryUnit.UnityType.Air, recruitmentAPPrice = 1, recruitmentMoney = 20, recruitmentTime = 5, maintainPrice = 0.1f, resourcesCost = 1,
            };
            transport.Set("unitSprite", Views.BlankSprite);
            units.Add(transport);
            return units;
        }

        // Warheads: 20 money, 1 resource and 10 days each, 1 money a month to keep; only a country with the
        // satellite programme has a nuclear potential. A strike: 3 days to prepare, 30 days between strikes,
        // 2% of environment damage a warhead (at most 10% a strike).
        static NuclearWarheadsManager Warheads()
        {
            var warheads = Manager<NuclearWarheadsManager>();
            warheads.Set("moneyToBuildWarhead", 20).Set("timeToBuildWarhead", 10).Set("moneyMaintenancePerWarhead", 1).Set("resourcesPerWarhead", 1)
                .Set("requiredProjects", new List<string> { "PRJ_SATELLITE" })
                .Set("cooldownBetweenAttacks", 30).Set("environmentalDamagePerWarhead", 0.02f).Set("maxDamagePerAttack", 0.1f)
                .Set("nuclearAttacks", new List<NuclearAttackBase> { Strike<NuclearAttackArmy>("NUKE_ARMY", 0.1f), Strike<NuclearAttackCivil>("NUKE_CIVIL", 0.001f) });
            return warheads;
        }

        // A strike on the army in the theatre (a warhead per 10 units) or on the cities (a warhead per 1000 people and per province).
        static T Strike<T>(string key, float warheadsPerUnit) where T : NuclearAttackBase
        {
            var strike = Prefab<T>(key);
            strike.Set("uniqueID", key).Set("nuclearAttackNameKey", key).Set("nuclearAttackDescriptionKey", key + "_DESC")
                .Set("atomicExplosionSprite", Views.BlankSprite).Set("nuclearAttackSprite", Views.BlankSprite)
                .Set("baseSuccessProbability", 0.8f).Set("warheadsPerUnitModifier", warheadsPerUnit).Set("baseWarmongerAfterAttack", 5)
                .Set("preparationTime", 3).Set("deleayBeforeShowSuccessWindow", 0.1f)
                .Set("attackeEffects", new[] { Described("NUKE_EFFECT_WARMONGER") });
            if (strike is NuclearAttackCivil)
                strike.Set("warheadsPerProvince", 1f).Set("targetEffects", new[] { Described("NUKE_EFFECT_POPULATION"), Described("NUKE_EFFECT_GDP") });
            else strike.Set("targetEffects", new[] { Described("NUKE_EFFECT_UNITS") });
            return strike;
        }

        static NuclearAttackBase.EffectDescription Described(string key) { return new NuclearAttackBase.EffectDescription { nameKey = key, icon = Views.BlankSprite }; }

        static TerrorismManager Terrorism()
        {
            // A threat to Aldenia only, from February 2000: accepted, terrorists are found every 20 days in one of its
            // provinces; their attack comes 50 days later (2% a day) unless the player beats them in a theatre first.
            var terrorism = Manager<TerrorismManager>();
            terrorism.UniqueId = "TERROR_1";
            terrorism.Set("startYear", 2000).Set("startMonth", 2).Set("startDay", 1).Set("onlyForCountries", new List<string> { "ALD" });
            terrorism.triggerOnce = true;
            terrorism.terrorTriggerProbability = 100;
            // The trigger is checked every 10 days and stays open for 120 days.
            terrorism.triggerCheckTime = 10;
            terrorism.triggerDuration = 120;
            terrorism.terroristAttackProbability = 100;
            terrorism.timeBetweenAttacks = 20;
            terrorism.maximumProvinceED = EDlevel.Type.Hight;
            terrorism.percentIteration = 2f;
            terrorism.Set("howToTargetProvinces", TerrorismManager.ProvinceTargetType.RANDOM_PLAYER_PROVINCE);
            terrorism.availableUnits = new List<TerrorismManager.TerroristsUnit> { new TerrorismManager.TerroristsUnit { unitId = "UNIT_INFANTRY", unitMinAmount = 3, unitMaxAmount = 6 } };
            terrorism.terroristFightIconSprite = Views.BlankSprite;
            terrorism.TextureOnTeroristsFound = Views.BlankTexture;
            terrorism.TitleOnWarOnTerror = "TERROR_WAR_TITLE";
            terrorism.TextOnWarOnTerror = "TERROR_WAR_TEXT";
            terrorism.TextOnWarOnTerrorEnd = "TERROR_END";
            terrorism.TitleOnTerroristsFound = "TERROR_FOUND_TITLE";
            terrorism.TextOnPreparationIcon = "TERROR_PREPARATION";
            terrorism.TextOnTerroristsFound = "TERROR_FOUND";
            terrorism.TextOnConfirmTerroristsFoundButton = "TERROR_FOUND_OK";
            terrorism.Set("triggerNotificationSprite", Views.BlankSprite).Set("preparationNotificationSprite", Views.BlankSprite)
                .Set("terroristNameKey", "TERRORISTS").Set("textOnWarNotificationKey", "TERROR_WAR_NOTIFICATION").Set("notificationTextKey", "TERROR_NOTIFICATION")
                .Set("preparationNotificationKey", "TERROR_PREPARATION");
            terrorism.whatAfterAcceptWarOnTerror = TerrorOption("TERROR_ACCEPT", null, 0);
            terrorism.whatAfterIgnoreWarOnTerror = TerrorOption("TERROR_IGNORE", null, 0);
            // Each is paid once: -100 money after the attack and +50 after a win. Accepting or
            // ignoring does nothing, and no effect lasts beyond that moment.
            terrorism.whatAfterTerroristsAttack = TerrorOption("TERROR_ATTACK", Effect(ParameterProvider.ParameterMappingType.PLAYER_MONEY, "ParameterValue", -100f, EffectValue.EffBehaviour.applyOnce), 0);
            terrorism.whatAfterWinWithTerrorists = TerrorOption("TERROR_WIN", Effect(ParameterProvider.ParameterMappingType.PLAYER_MONEY, "ParameterValue", 50f, EffectValue.EffBehaviour.applyOnce), 0);
            return terrorism;
        }

        /// <summary>The side bar's war icons with their texts: wars, warheads being built, the rebels and the war on terror
        /// (the default icon); peace talks, war exhaustion, environment damage, the terrorist threat, terrorists found and a
        /// high warmonger (each with its own icon).</summary>
        static void WarNotificationIcons(IconNotificationSettings settings)
        {
            // The list is read from the private field and filled in place, so the settings
            // object's own list has to exist already.
            var icons = (List<IconNotificationSettings.SingleIconSettings>)Fields.Get(settings, "notificationIconSettings");
            // This shared icon serves wars, warheads being built, rebels and the war on terror.
            var prefab = Windows.NotificationIcon<UiSideNotificationIcon>("NotificationIcon");
            icons.Add(Icon(IconNotificationType.WAR_ICON, "NOTIFY_WAR", prefab));
            icons.Add(Icon(IconNotificationType.PEACE_IN_PROGRESS, "NOTIFY_PEACE", Windows.NotificationIcon<UiPeaceNotificationIcon>("PeaceIcon")));
            var exhaustion = Windows.NotificationIcon<UiHightWarLosesIcon>("WarExhaustionIcon");
            // Set on the icon's component, which it sends to the "exhaustion" side menu.
            exhaustion.GetComponent<UiHightWarLosesIcon>().Set("teleportToSideMenu", "exhaustion");
            icons.Add(Icon(IconNotificationType.WAR_EXHAUSTION, "NOTIFY_WAR_EXHAUSTION", exhaustion));
            icons.Add(Icon(IconNotificationType.WARHEAD_BUILDING, "NOTIFY_WARHEADS", prefab));
            icons.Add(Icon(IconNotificationType.ENVIROMENT_NUKE_DAMAGE, "NOTIFY_ENVIRONMENT", Windows.NotificationIcon<UiEnviromentDamageNotificationIcon>("EnvironmentIcon")));
            icons.Add(Icon(IconNotificationType.TERRORISTS_TRIGGER, "NOTIFY_TERROR", Windows.NotificationIcon<UiTerrorTriggerNotificationIcon>("TerrorIcon")));
            icons.Add(Icon(IconNotificationType.FOUND_TERROISTS, "NOTIFY_TERRORISTS_FOUND", Windows.NotificationIcon<UiTerrorismPreparationIcon>("TerroristsFoundIcon")));
            icons.Add(Icon(IconNotificationType.HIGH_WARMONGER, "NOTIF_HIGH_WARMONGER", Windows.NotificationIcon<UiHighWarmongerNotificationIcon>("WarmongerIcon")));
            icons.Add(Icon(IconNotificationType.REBELS_FIGHT, "NOTIFY_REBELS_FIGHT", prefab));
            icons.Add(Icon(IconNotificationType.TERROSISM_FIGHT, "NOTIFY_TERRORISM_FIGHT", prefab));
        }

        // An event of the terrorism: its title, text and button (KEY, KEY_TEXT, KEY_OK) and its effect.
        static TerrorismManager.TerroristEventOption TerrorOption(string key, EffectValue effect, int days)
        {
            var option = new TerrorismManager.TerroristEventOption
            {
                eventTitle = key, eventTitleKey = key, eventContentText = key + "_TEXT", eventContentTextKey = key + "_TEXT",
                confirmButtonText = key + "_OK", confirmButtonTextKey = key + "_OK", eventTexture = Views.BlankTexture, modifierIcon = Views.BlankTexture,
                modifierSprite = Views.BlankSprite, effectsDuration = days, eventEffects = new List<EffectValue>(),
            };
            // A null effect leaves the list empty instead of holding a null entry.
            if (effect != null) option.eventEffects.Add(effect);
            return option;
        }

        static EnvironmentManager Environment()
        {
            var environment = Manager<EnvironmentManager>();
            // The damage (0 to 1) heals by 1% every 30 days; from 5% every country's GDP grows 0.5% less.
            environment.Set("decreaseDamageInterval", 30).Set("decreaseDamageValue", 0.01f);
            var damaged = new EnvironmentState().Set("damageValueToActivate", 0.05f).Set("stateNameKey", "ENV_DAMAGED").Set("stateIcon", Views.BlankSprite);
            // resetOnEnd takes the GDP malus away again when the damaged state ends.
            damaged.Effects.Add(Effect(ParameterProvider.ParameterMappingType.PLAYER_GDP, "GDPGrowMod", -0.005f, EffectValue.EffBehaviour.resetOnEnd));
            // The states are listed in rising order of the damage that activates them. The clean
            // state at 0 hides the map marker.
            environment.Set("environmentStateLevels", new List<EnvironmentState>
            {
                new EnvironmentState().Set("damageValueToActivate", 0f).Set("stateNameKey", "ENV_CLEAN").Set("stateIcon", Views.BlankSprite).Set("hideMarker", true),
                damaged,
            });
            return environment;
        }
    }
}
