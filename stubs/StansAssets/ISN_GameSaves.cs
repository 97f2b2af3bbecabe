// Stand-in for Stan's Assets iOS Native: Game Center saved games. A platform service, not rebuilt:
// not signed in, nothing is stored remotely; each call is logged and answers a failed result a frame later.
using System;
using System.Collections;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class ISN_GameSaves : Singleton<ISN_GameSaves>
{
    const string NotSignedIn = "Game Center is not available: not signed in";

    public static event Action<GK_FetchResult> ActionSavesFetched = delegate { };
    public static event Action<GK_SaveResult> ActionGameSaved = delegate { };
    public static event Action<GK_SaveRemoveResult> ActionSaveRemoved = delegate { };

    public void FetchSavedGames()
    {
        Debug.Log("[ISN_GameSaves] FetchSavedGames: " + NotSignedIn);
        StartCoroutine(Answer(() => ActionSavesFetched(new GK_FetchResult(new List<GK_SavedGame>(), NotSignedIn))));
    }

    public void SaveGame(byte[] data, string name)
    {
        Debug.Log("[ISN_GameSaves] SaveGame " + name + " (" + data.Length + " bytes): " + NotSignedIn);
        StartCoroutine(Answer(() => ActionGameSaved(new GK_SaveResult(NotSignedIn))));
    }

    public void DeleteSavedGame(string name)
    {
        Debug.Log("[ISN_GameSaves] DeleteSavedGame " + name + ": " + NotSignedIn);
        StartCoroutine(Answer(() => ActionSaveRemoved(new GK_SaveRemoveResult(NotSignedIn))));
    }

    public void LoadSaveData(GK_SavedGame save)
    {
        Debug.Log("[ISN_GameSaves] LoadSaveData " + save.Name + ": " + NotSignedIn);
        StartCoroutine(Answer(() => save.DataLoaded(new GK_SaveDataLoaded(save, NotSignedIn))));
    }

    IEnumerator Answer(Action answer)
    {
        yield return null;
        answer();
    }
}
