/*
 * Implements ILeaderboardsImplement for iOS through the UM_GameServiceManager singleton. A score
 * is submitted only while connected, after looking up the board object by id_forIOS. Asking for
 * the UI while disconnected starts a connection.
 */
using SA.Common.Pattern;
using SA.iOS.GameKit;
using UnityEngine;

public class LeaderboardsImplementIOS : ILeaderboardsImplement
{

    public LeaderboardsImplementIOS()
    {
    }
    public bool IsAuthenticated
    {
        get
        {
            return UM_GameServiceManager.Instance != null ?UM_GameServiceManager.Instance.IsConnected:false;
        }
    }

    public void AddIntToBoards(LeaderboardsManager.LeaderbordSetting boardId, int value)
    {
        if (IsAuthenticated)
        {
            // The lookup may return null for an unknown id; that case is logged with the id and
            // the score is not submitted.
            UM_Leaderboard board = UM_GameServiceManager.Instance.GetLeaderboard(boardId.id_forIOS);
            if(board != null)
            {
                Debug.Log("submit leaderboard -" + board.IOSId + " " + value.ToString());
                UM_GameServiceManager.Instance.SubmitScore(board, value);
            }
            else
            {
                Debug.Log("empty leaderboard -" + boardId.id_forIOS);
            }
        }
    }

    public void ShowLeaderboars()
    {
        // While connected this opens the UI; otherwise it only starts a connection and a later
        // call is needed.
        Debug.Log("[GameCenterSocialDataManager] Trying to show leaderboards, state: " + UM_GameServiceManager.Instance.ConnectionSate);
        if (IsAuthenticated)
        {
            UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
        }
        else
        {
            RequestAuthentication();
        }
    }

  

    void RequestAuthentication()
    {
        if (!IsAuthenticated)
        {

            // Connect is called only while not connected.
            UM_GameServiceManager.Instance.Connect();
        }
    }
}
