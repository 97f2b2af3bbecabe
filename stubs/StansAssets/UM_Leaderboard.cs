// Stand-in for Stan's Assets Ultimate Mobile: a leaderboard entry of its settings (the id and its per-platform ids).
using System;

[Serializable]
public class UM_Leaderboard
{
    public string Id = string.Empty;
    public string IOSId = string.Empty;
}
