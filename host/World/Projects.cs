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
            manager.Set("noEffectInProjectIcon", Views.BlankSprite)
                .Set("projectImplementationTimeModifierToHDI", Flat(1f))
                .Set("programDissmistRefungMultiply", 0.5f).Set("projectInplementDissmistRefundMultiply", 0.5f)
                .Set("projectActiveDissmisRefungMultiply", 0.5f).Set("unitBuildProgramDissmistRefundMultiply", 0.5f);
            var programs = new List<GameProgram>();
            var spyOperations = new List<SpyOperation>();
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
            var id = "PRG_" + type;
            program.Set("programId", id).Set("name", id).Set("nameKey", id).Set("descriptionKey", id + "_DESC").Set("type", type)
                .Set("icon", Views.BlankTexture).Set("iconSprite", Views.BlankSprite)
                .Set("inplementationTime", 30).Set("durationTime", 90).Set("coldownTime", 30).Set("cooldownWhenFailed", 30)
                .Set("inplementationMoney", 50).Set("inplementationAP", 5).Set("chanceToFail", chanceToFail);
            return program;
        }

        /// <summary>The national projects: one category with a project and its follow-up.</summary>
        static NationalProjectsList Projects()
        {
            var list = ScriptableObject.CreateInstance<NationalProjectsList>();
            list.name = "NationalProjects";
            var first = Project("PRJ_ROADS", 30, 100);
            var second = Project("PRJ_RAILWAYS", 60, 200);
            second.Set("parent", first);
            second.requiredProjects.Add(first.name);
            first.list.Add(second);
            var category = ScriptableObject.CreateInstance<NationalProjects>();
            category.name = "PRJ_CAT_ECONOMY";
            category.Set("interialName", "PRJ_CAT_ECONOMY").Set("localzationKey", "PRJ_CAT_ECONOMY").Set("descriptionTextKey", "PRJ_CAT_ECONOMY_DESC")
                .Set("icon", Views.BlankTexture).Set("groupSprite", Views.BlankSprite);
            category.definitions.Add(first);
            list.Set("slotIconOnPopup", Views.BlankSprite).Set("projectImplementationSlots", 2)
                .Set("projetCategories", new List<NationalProjects> { category });
            return list;
        }

        static ProjectDefinition Project(string id, int days, int money)
        {
            var project = ScriptableObject.CreateInstance<ProjectDefinition>();
            project.name = id;
            project.Set("displayName", id).Set("displayNameLocKey", id).Set("descriptionKey", id + "_DESC").Set("shortDescriptionKey", id + "_DESC")
                .Set("icon", Views.BlankTexture).Set("iconSprite", Views.BlankSprite)
                .Set("inplementationTime", days).Set("inplementationMoney", money).Set("inplementationAP", 5).Set("maintanceMoney", 5);
            return project;
        }

        static BuildingsManager Buildings()
        {
            var manager = Manager<BuildingsManager>();
            var building = new ProvinceBuilding().Set("buildingId", "BLD_FACTORY").Set("buildingNameKey", "BLD_FACTORY")
                .Set("buildingIcon", Views.BlankSprite).Set("buildingIconNGUI", Views.BlankTexture)
                .Set("moneyCost", 100).Set("actionPointsCost", 5).Set("resourcesCost", 1).Set("buildingTime", 30);
            manager.Set("availableBuildings", new List<ProvinceBuilding> { building })
                .Set("menuButtonPrefab", Views.Template<ProvinceBuildingCircleButton>())
                .Set("buildingInCircleMenuPrefab", Views.Template<UiCircleBuildingAtProvince>());
            return manager;
        }
    }
}
