// Projects, programs and buildings: ProgramManager (a program for every program type the game starts,
// a spy operation for every spy type), the national projects list (served through Resources.Load),
// BuildingsManager (one building).
using System;
using System.Collections.Generic;
using UnityEngine;
using GameProgram = global::Program;

namespace Host
{
    public static partial class World
    {
        static ProgramManager Programs()
        {
            var manager = Manager<ProgramManager>();
            // All four dismiss-refund multipliers are set to the same 0.5.
            manager.Set("noEffectInProjectIcon", Views.BlankSprite)
                .Set("projectImplementationTimeModifierToHDI", Flat(0f))
                .Set("programDissmistRefungMultiply", 0.5f).Set("projectInplementDissmistRefundMultiply", 0.5f)
                .Set("projectActiveDissmisRefungMultiply", 0.5f).Set("unitBuildProgramDissmistRefundMultiply", 0.5f);
            var programs = new List<GameProgram>();
            var spyOperations = new List<SpyOperation>();
            // Every ProgramType value except none_is_project gets one entry. Values whose name
            // starts with "spy" become SpyOperations with a 20 chance to fail; all others become
            // Programs with 0. A new enum value is therefore picked up here without any further
            // change.
            foreach (GameProgram.ProgramType type in Enum.GetValues(typeof(GameProgram.ProgramType)))
            {
                if (type == GameProgram.ProgramType.none_is_project) continue;
                if (type.ToString().StartsWith("spy")) spyOperations.Add(Diplomatic(ProgramOf(new SpyOperation(), type, 20)));
                else programs.Add(Diplomatic(ProgramOf(new GameProgram(), type, 0)));
            }
            manager.Set("programs", programs).Set("spyOperations", spyOperations);
            return manager;
        }

        // The plainest program of a type: a month to implement, three months in force, small costs, no effects.
        static T ProgramOf<T>(T program, GameProgram.ProgramType type, int chanceToFail) where T : GameProgram
        {
            // The id is "PRG_" plus the enum name. A type named X gives the id PRG_X and the
            // description key PRG_X_DESC.
            var id = "PRG_" + type;
            program.Set("programId", id).Set("name", id).Set("nameKey", id).Set("descriptionKey", id + "_DESC").Set("type", type)
                .Set("icon", Views.BlankTexture).Set("iconSprite", Views.BlankSprite)
                .Set("inplementationTime", 30).Set("durationTime", 90).Set("coldownTime", 30).Set("cooldownWhenFailed", 30)
                .Set("inplementationMoney", 50).Set("inplementationAP", 5).Set("chanceToFail", chanceToFail);
            return program;
        }

        /// <summary>The national projects: one category with roads (raising the GDP growth), railways after it, a unique
        /// satellite programme and hospitals; two implementation slots.</summary>
        static NationalProjectsList Projects()
        {
            // The list is created in memory and named after the last part of ProjectsPath.
            var list = ScriptableObject.CreateInstance<NationalProjectsList>();
            list.name = "NationalProjects";
            var first = Project("PRJ_ROADS", 30, 100);
            first.effects.Add(Effect(ParameterProvider.ParameterMappingType.PLAYER_GDP, "GDPGrowMod", 0.01f, EffectValue.EffBehaviour.resetOnEnd));
            var second = Project("PRJ_RAILWAYS", 60, 200);
            // The railways are linked to the roads in three ways: a parent reference, the roads'
            // asset name in requiredProjects, and a place in the roads' own list. They are not
            // added to the category, which holds three top-level definitions.
            second.Set("parent", first);
            second.requiredProjects.Add(first.name);
            first.list.Add(second);
            var unique = Project("PRJ_SATELLITE", 40, 300);
            unique.isUnique = true;
            var hospitals = Project("PRJ_HOSPITALS", 30, 150);
            var category = ScriptableObject.CreateInstance<NationalProjects>();
            category.name = "PRJ_CAT_ECONOMY";
            category.Set("interialName", "PRJ_CAT_ECONOMY").Set("localzationKey", "PRJ_CAT_ECONOMY").Set("descriptionTextKey", "PRJ_CAT_ECONOMY_DESC")
                .Set("icon", Views.BlankTexture).Set("groupSprite", Views.BlankSprite);
            category.definitions.Add(first);
            category.definitions.Add(unique);
            category.definitions.Add(hospitals);
            // Two implementation slots are set. scoreForRank gets an empty list, and the single
            // category is the only entry in projetCategories.
            list.Set("slotIconOnPopup", Views.BlankSprite).Set("projectImplementationSlots", 2)
                .Set("missingSlotsTilteKey", "PROJECT_NO_SLOT_TITLE").Set("missingSlotsPopupText", "PROJECT_NO_SLOT_TEXT")
                .Set("uniqueProjectPopupTitle", "PROJECT_UNIQUE_TITLE").Set("uniqueProjectImplementedByOther", "PROJECT_UNIQUE_OTHER")
                .Set("uniqueProjectImplementedSuccess", "PROJECT_UNIQUE_SUCCESS")
                .Set("scoreForRank", new List<NationalProjectsList.ScoreRankSlots>())
                .Set("projetCategories", new List<NationalProjects> { category });
            return list;
        }

        static ProjectDefinition Project(string id, int days, int money)
        {
            // The asset name is the id, which requiredProjects and buildings' RequiredProjects
            // refer to by string. Every project costs 5 action points and 5 maintenance money.
            var project = ScriptableObject.CreateInstance<ProjectDefinition>();
            project.name = id;
            project.Set("displayName", id).Set("displayNameLocKey", id).Set("descriptionKey", id + "_DESC").Set("shortDescriptionKey", id + "_DESC")
                .Set("icon", Views.BlankTexture).Set("iconSprite", Views.BlankSprite)
                .Set("inplementationTime", days).Set("inplementationMoney", money).Set("inplementationAP", 5).Set("maintanceMoney", 5);
            return project;
        }

        /// <summary>The scenario's projects asset: where the list is loaded from, and the projects window's category layout.</summary>
        static ProjectsDataBase ProjectsAsset()
        {
            var projects = Prefab<ProjectsDataBase>("Projects");
            projects.assetSavePath = ProjectsPath;
            // The category and project ids listed here must match the names Projects() gives its
            // assets, or the fullscreen window will not line them up.
            projects.FullscreenCategoriesToLoad.Add(Windows.WithIndustryProfiles(Windows.ProjectCategory("PRJ_CAT_ECONOMY", "PRJ_ROADS", "PRJ_RAILWAYS", "PRJ_SATELLITE", "PRJ_HOSPITALS")));
            return projects;
        }

        /// <summary>An effect as the editor sets one: a field of a player's parameter, its value and behaviour.</summary>
        static EffectValue Effect(ParameterProvider.ParameterMappingType mapping, string field, float value, EffectValue.EffBehaviour behaviour,
            string stringValue = "", EffectValue.TargetIdSource target = EffectValue.TargetIdSource.FromEditor)
        {
            // TargetId is always empty. The target source defaults to FromEditor; only the factory
            // overrides it, with SelectedProvince.
            return new EffectValue { ParameterMapping = mapping, ParameterToModify = field, Value = value, Behaviour = behaviour,
                StringValue = stringValue, TargetId = string.Empty, TargetIdFieldSource = target, SpriteValue = Views.BlankSprite };
        }

        static BuildingsManager Buildings()
        {
            var manager = Manager<BuildingsManager>();
            // A factory raises its province's GDP by half; a university needs the roads first.
            var factory = Building("BLD_FACTORY", 100, 30);
            // The effect is applyOnce and multiplies the selected province's GDP by 1.5, so a
            // province at 200 moves to 300.
            factory.BuildingEffects.Add(new ProvinceBuildingEffect { Effect = ProvinceBuildingEffectType.Economy,
                EffectValue = Effect(ParameterProvider.ParameterMappingType.PLAYER_CUSTOM_SETTINGS, "MultiplyProvinceGDP", 1.5f,
                    EffectValue.EffBehaviour.applyOnce, target: EffectValue.TargetIdSource.SelectedProvince) });
            var university = Building("BLD_UNIVERSITY", 150, 45);
            // The requirement is the project's asset name as a string. It must stay equal to the
            // id passed to Project().
            university.RequiredProjects.Add("PRJ_ROADS");
            university.BuildingEffects.Add(new ProvinceBuildingEffect { Effect = ProvinceBuildingEffectType.Science,
                EffectValue = Effect(ParameterProvider.ParameterMappingType.PLAYER_GDP, "GDPGrowMod", 0.01f, EffectValue.EffBehaviour.resetOnEnd) });
            // effectSettings has one entry for each effect type the two buildings use, Economy and
            // Science, giving each its icon and text key.
            manager.Set("availableBuildings", new List<ProvinceBuilding> { factory, university })
                .Set("effectSettings", new List<ProvinceBuildingEffectSettings>
                {
                    new ProvinceBuildingEffectSettings { EffectType = ProvinceBuildingEffectType.Economy, EffectIcon = Views.BlankSprite, EffectIconNGUI = Views.BlankTexture, TextKey = "BLD_EFFECT_GDP" },
                    new ProvinceBuildingEffectSettings { EffectType = ProvinceBuildingEffectType.Science, EffectIcon = Views.BlankSprite, EffectIconNGUI = Views.BlankTexture, TextKey = "BLD_EFFECT_GROWTH" },
                })
                .Set("menuButtonPrefab", Views.Template<ProvinceBuildingCircleButton>())
                .Set("buildingInCircleMenuPrefab", Windows.BuildingButton());
            return manager;
        }

        static ProvinceBuilding Building(string id, int money, int days)
        {
            // Every building costs 5 action points and 1 resource. Only the money and build time
            // differ.
            return new ProvinceBuilding().Set("buildingId", id).Set("buildingNameKey", id)
                .Set("buildingIcon", Views.BlankSprite).Set("buildingIconNGUI", Views.BlankTexture)
                .Set("moneyCost", money).Set("actionPointsCost", 5).Set("resourcesCost", 1).Set("buildingTime", days);
        }
    }
}
