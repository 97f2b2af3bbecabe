/// <summary>
/// A platform's leaderboards (Game Center, Google Play), used by LeaderboardsManager.
/// </summary>
public interface ILeaderboardsImplement
{
    /// <summary>
    /// Takes a board from the LeaderboardsManager settings and an integer value.
    /// </summary>
    void AddIntToBoards(LeaderboardsManager.LeaderbordSetting boardId, int value);
    void ShowLeaderboars();
}
