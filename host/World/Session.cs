// The session's data as its prefabs hold it: the tutorials and hints (TutorialManager), the achievements
// and leaderboards (the LoadingManager's achievements prefab, Steam on the desktop), the credits' list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static partial class World
    {
        /// <summary>The hint the help button starts: three pages, with "don't show again".</summary>
        public const string HintId = "HINT_WELCOME";

        /// <summary>GlobalManager's tutorial system: one info hint of three pages.</summary>
        static TutorialManager Tutorials()
        {
            // The page keys are the hint id plus the page number, for example HINT_WELCOME_2.
            var pages = new List<TutorialPage>();
            for (int i = 1; i <= 3; i++) pages.Add(new TutorialPage { PageTextKey = HintId + "_" + i, PageSprite = Views.BlankSprite });
            // TutorialId is HintId, so the help button and this container stay matched through the
            // same constant.
            var hint = new TutorialContainer { TutorialId = HintId, TutorialTitleKey = HintId + "_TITLE", TutorialPages = pages };
            var manager = Prefab<TutorialManager>();
            manager.TutorialsList = new List<TutorialContainer> { hint };
            return manager;
        }

        /// <summary>The achievements prefab LoadingManager spawns: AchievementsManager (Steam, a stand-in
        /// that is not signed in) and LeaderboardsManager, with achievements the game's state unlocks.</summary>
        public static GameObject Achievements()
        {
            // LeaderboardsManager sits on the same GameObject as AchievementsManager, so spawning
            // the prefab brings both.
            var manager = Prefab<AchievementsManager>("Achievements");
            manager.gameObject.AddComponent<LeaderboardsManager>();
            // The date and win achievements are tied to ScenarioId. The province achievement
            // counts 3.
            manager.Set("systemType", AchievementsManager.AchivemnetSystemType.Steam)
                .Set("_declareWarAchievement", Achievement<AchievementBase>("ACH_DECLARE_WAR", "Declare a war"))
                .Set("_playScenarioToDateAchievements", new List<AchievementPlayScenarioToDate>
                {
                    Achievement<AchievementPlayScenarioToDate>("ACH_2000_MARCH", "Play 2000 until March")
                        .Set("scenarioId", ScenarioId).Set("year", 2000).Set("month", 3).Set("day", 1),
                })
                .Set("_winScenarioAchievements", new List<AchievementScenarioBase>
                {
                    Achievement<AchievementScenarioBase>("ACH_2000_WIN", "Win 2000").Set("scenarioId", ScenarioId),
                })
                .Set("_possessProvincesAchievements", new List<AchievementPossessProvinces>
                {
                    Achievement<AchievementPossessProvinces>("ACH_PROVINCES_3", "Possess 3 provinces").Set("provincesCount", 3),
                });
            // The manager's single achievements, each with its id and name as the editor sets them.
            foreach (var (field, id, name) in new[]
            {
                ("_successfulNuclearAttack", "ACH_NUCLEAR_ATTACK", "A successful nuclear attack"),
                ("_winAsRiot", "ACH_WIN_AS_RIOT", "Win as rioters"),
                ("_winWithRiot", "ACH_WIN_WITH_RIOT", "Win with the rioters' support"),
                ("_winWithTerrorism", "ACH_WIN_WITH_TERRORISM", "Win with terrorism"),
                ("_destroyOtherCountry", "ACH_DESTROY_COUNTRY", "Destroy a country"),
                ("_scoreRankingRewardAchievement", "ACH_SCORE_RANKING", "Win a score contest"),
                ("_acquireProvinceNegotiationsAchievement", "ACH_PEACE_ACQUIRE", "Acquire a province in peace negotiations"),
                ("_liberateProvinceNegotiationsAchievement", "ACH_PEACE_LIBERATE", "Liberate a province in peace negotiations"),
                ("_systemChangeAchievement", "ACH_REVOLUTION", "Change the political system by revolution"),
                ("_industryProfileToHigherAchievement", "ACH_INDUSTRY_PROFILE", "Raise the industry profile"),
                ("_ignoredVotingAchievement", "ACH_IGNORE_VOTING", "Dictatorship: ignore the voting"),
                ("_successfulResolutionAchievement", "ACH_RESOLUTION", "A successful resolution"),
                ("_successfulSpyOperationAchievement", "ACH_SPY_OPERATION", "A successful spy operation"),
                ("_successfulStockSpyOperationAchievement", "ACH_STOCK_SPY_OPERATION", "Win with a stock spy operation"),
                ("_successfulFunding", "ACH_FUNDING", "A successful funding"),
            })
                manager.Set(field, Achievement<AchievementBase>(id, name));
            // The GameObject is returned instead of the component, since LoadingManager spawns it
            // as a prefab.
            return manager.gameObject;
        }

        static T Achievement<T>(string id, string name) where T : AchievementBase, new()
        {
            // The achievement id is used for both the desktop and mobile ids. The name goes only
            // into debugName.
            return new T().Set("achievementId", id).Set("id_ForMobile", id).Set("debugName", name);
        }

        /// <summary>The credits' list: a company and two teams.</summary>
        public static void CreditsList(Credits credits)
        {
            // The list is replaced as a whole. The company entry passes no people, so its names
            // list is empty.
            credits.Set("members", new List<global::Credits.CreditsMemeber>
            {
                Member(global::Credits.CreditsMemeber.Type.Company, "The Studio"),
                Member(global::Credits.CreditsMemeber.Type.Member, "CREDITS_DESIGN", "A. Designer", "B. Designer"),
                Member(global::Credits.CreditsMemeber.Type.Member, "CREDITS_PROGRAMMING", "C. Programmer"),
            });
        }

        static Credits.CreditsMemeber Member(global::Credits.CreditsMemeber.Type type, string key, params string[] people)
        {
            // The names are copied into a new list. No names give an empty list, not null.
            return new global::Credits.CreditsMemeber().Set("memberType", type).Set("functionsKey", key).Set("peoplesNames", new List<string>(people));
        }
    }
}
