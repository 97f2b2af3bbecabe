/*
 * Implements ILeaderboardsImplement for Android through the UM_GameServiceManager singleton.
 * Scores are submitted under the setting's id_forAndroid only while connected. Asking to show the
 * leaderboard UI while disconnected starts a connection instead.
 */
using SA.Common.Pattern;
using SA.Android.GMS.Connect;
using SA.Android.GMS.Leaderboards;

using UnityEngine;

public class LeaderboardsImplementAndroid : ILeaderboardsImplement
{

    public LeaderboardsImplementAndroid()
    {
       
           
    }
    public bool IsAuthenticated
    {
        get
        {
            // A missing manager instance counts as not authenticated.
            return UM_GameServiceManager.Instance != null ? UM_GameServiceManager.Instance.IsConnected: false;
        }
    }

    public void AddIntToBoards(LeaderboardsManager.LeaderbordSetting boardId, int value)
    {
        Debug.Log("[GameCenterSocialDataManager] Trying to add to leaderboards");
        if (IsAuthenticated)
        {

          // While disconnected the score is not submitted and no connection is attempted.
          UM_GameServiceManager.Instance.SubmitScore(boardId.id_forAndroid, value);
        }
    }

    public void ShowLeaderboars()
    {
        Debug.Log("[GameCenterSocialDataManager] Trying to show leaderboards, state: " + UM_GameServiceManager.Instance.ConnectionSate);
        if (IsAuthenticated)
        {
            UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
        }
        else
        {
            // Only starts the connection; the leaderboard UI is not opened by this call.
            RequestAuthentication();
        }
    }



    void RequestAuthentication()
    {
        if (!IsAuthenticated)
        {

            // Connects only when not already connected, so repeated calls do nothing once
            // connected.
            UM_GameServiceManager.Instance.Connect();
        }
    }
}
