/*
 * Holds a persistent MonoBehaviour singleton that forwards scores and UI requests to a platform
 * implementation. Start picks the iOS or Android implementation from AchievementsManager's system
 * type. Each LeaderboardType maps to one of three serialized board settings. Calls do nothing
 * while no implementation is set, which includes the Steam case.
 */
using SA.Common.Pattern;
using SA.Android.GMS.Connect;
using SA.iOS.GameKit;
using UnityEngine;

public class LeaderboardsManager : MonoBehaviour
{
    public static LeaderboardsManager Instance { get; private set; }

        [SerializeField ]   LeaderboardsManager.LeaderbordSetting scoreScenario2020;
        [SerializeField ]  LeaderboardsManager.LeaderbordSetting scoreScenario2050;
        [SerializeField ]  LeaderboardsManager.LeaderbordSetting scoreScenario2222;

    ILeaderboardsImplement implementation;
    public  enum LeaderboardType
    {

        score2020,
        score2050,
        score2222
    };

    void Awake()
    {
        // The first instance is kept across scene loads; a later duplicate is not destroyed but
        // does not replace Instance.
        if (Instance == null)
        {

            DontDestroyOnLoad(this);
            Instance = this;
        }
    }
    void Start()
    {
        // Requires AchievementsManager.Instance to exist when Start runs.
        AchievementsManager.AchivemnetSystemType system = AchievementsManager.Instance.SystemType;

        // The Steam branch sets nothing, so the implementation stays null there.
        if (system == AchievementsManager.AchivemnetSystemType.Steam)
        {

        }

        if (system == AchievementsManager.AchivemnetSystemType.IOS)
        {
            implementation = new LeaderboardsImplementIOS();
        }

        if (system == AchievementsManager.AchivemnetSystemType.Android)
        {
            implementation = new LeaderboardsImplementAndroid();
        }


    }
    /// <summary>
    /// Each enum value selects its own board setting; a value outside the three does nothing.
    /// </summary>
    public void SetValue(LeaderboardsManager.LeaderboardType type, int value)
    {
        if(implementation != null)
        {

            if(type == LeaderboardsManager.LeaderboardType.score2020)
            {
                implementation.AddIntToBoards(scoreScenario2020, value);
            }
            else if (type == LeaderboardsManager.LeaderboardType.score2050)
            {
                implementation.AddIntToBoards(scoreScenario2050, value);
            }
            else if (type == LeaderboardsManager.LeaderboardType.score2222)
            {
                implementation.AddIntToBoards(scoreScenario2222, value);
            }
        }
    }
    public void ShowLeaderboarsGui()
    {

        if (implementation != null)
        {
            implementation.ShowLeaderboars();
        }
    }
    /// <summary>
    /// Board ids for each platform; each implementation reads only its own field.
    /// </summary>
    [System.Serializable]
    public class LeaderbordSetting
    {
        public string id_forIOS;
        public string id_forAndroid;
        public string id_forSteam;

    }
}
