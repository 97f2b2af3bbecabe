// Stand-in for Stan's Assets iOS Native: a Game Center saved game and the results of the saved-game calls.
using System;
using System.Collections.Generic;
using SA.Common.Models;

public class GK_SavedGame
{
    public event Action<GK_SaveDataLoaded> ActionDataLoaded = delegate { };

    public GK_SavedGame(string name, DateTime modificationDate)
    {
        Name = name;
        ModificationDate = modificationDate;
    }

    public string Name { get; private set; }
    public DateTime ModificationDate { get; private set; }
    public byte[] Data { get; private set; }

    public void LoadData()
    {
        ISN_GameSaves.Instance.LoadSaveData(this);
    }

    internal void DataLoaded(GK_SaveDataLoaded result)
    {
        ActionDataLoaded(result);
    }
}

public class GK_FetchResult : Result
{
    public GK_FetchResult(List<GK_SavedGame> savedGames, string error) : base(error)
    {
        SavedGames = savedGames;
    }

    public List<GK_SavedGame> SavedGames { get; private set; }
}

public class GK_SaveResult : Result
{
    public GK_SaveResult(string error) : base(error)
    {
    }
}

public class GK_SaveRemoveResult : Result
{
    public GK_SaveRemoveResult(string error) : base(error)
    {
    }
}

public class GK_SaveDataLoaded : Result
{
    public GK_SaveDataLoaded(GK_SavedGame savedGame, string error) : base(error)
    {
        SavedGame = savedGame;
    }

    public GK_SavedGame SavedGame { get; private set; }
}
