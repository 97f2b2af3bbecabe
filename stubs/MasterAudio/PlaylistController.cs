// Stand-in for Dark Tonic's Master Audio: the playlist player. Plays nothing; keeps which playlist is current.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    /// <summary>
    /// Keeps only the current playlist; an unknown name logs an error and leaves it unchanged.
    /// </summary>
    public class PlaylistController : MonoBehaviour
    {
        MasterAudio.Playlist _currentPlaylist;

        public static List<PlaylistController> Instances
        {
            get { return new List<PlaylistController>(FindObjectsOfType<PlaylistController>()); }
        }

        public string PlaylistName
        {
            get { return _currentPlaylist == null ? string.Empty : _currentPlaylist.playlistName; }
        }

        public void ChangePlaylist(string playlistName)
        {
            MasterAudio.Playlist playlist = MasterAudio.GrabPlaylist(playlistName);
            if (playlist == null)
            {
                Debug.LogError("Playlist Controller '" + name + "' could not find playlist '" + playlistName + "'.");
                return;
            }
            _currentPlaylist = playlist;
        }
    }
}
