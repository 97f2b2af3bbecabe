// Stand-in for Steamworks.NET: the user stats and achievements interface. A platform service, not rebuilt:
// Steam is not initialized, nothing is read or stored; each call is logged and reports failure.
using UnityEngine;

namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            Debug.Log("[Steamworks] GetAchievement " + pchName + ": Steam is not initialized");
            pbAchieved = false;
            return false;
        }

        public static bool SetAchievement(string pchName)
        {
            Debug.Log("[Steamworks] SetAchievement " + pchName + ": Steam is not initialized, nothing unlocked");
            return false;
        }

        public static bool StoreStats()
        {
            Debug.Log("[Steamworks] StoreStats: Steam is not initialized, nothing sent");
            return false;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            Debug.Log("[Steamworks] ResetAllStats: Steam is not initialized, nothing sent");
            return false;
        }
    }
}
