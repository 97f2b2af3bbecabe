// Stand-in for Dark Tonic's Master Audio: the audio manager prefab. Plays nothing; keeps the master
// and playlist volumes, the buses (with their volumes) and the playlists a prefab carries.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        [Serializable]
        public class Playlist
        {
            public string playlistName = "new playlist";
        }

        static MasterAudio _instance;

        public float _masterAudioVolume = 1f;
        public float _masterPlaylistVolume = 1f;
        public List<GroupBus> groupBuses = new List<GroupBus>();
        public List<Playlist> musicPlaylists = new List<Playlist>();

        public static MasterAudio Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<MasterAudio>();
                }
                return _instance;
            }
        }

        public static float MasterVolumeLevel
        {
            get { return Instance == null ? 0f : Instance._masterAudioVolume; }
            set
            {
                if (Instance != null)
                {
                    Instance._masterAudioVolume = value;
                }
            }
        }

        public static float PlaylistMasterVolume
        {
            get { return Instance == null ? 0f : Instance._masterPlaylistVolume; }
            set
            {
                if (Instance != null)
                {
                    Instance._masterPlaylistVolume = value;
                }
            }
        }

        public List<string> PlaylistNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (Playlist p in musicPlaylists)
                {
                    names.Add(p.playlistName);
                }
                return names;
            }
        }

        public static PlaylistController OnlyPlaylistController
        {
            get
            {
                List<PlaylistController> controllers = PlaylistController.Instances;
                if (controllers.Count == 0)
                {
                    Debug.LogError("There are no Playlist Controllers in this Scene.");
                    return null;
                }
                return controllers[0];
            }
        }

        void Awake()
        {
            _instance = this;
        }

        public static Playlist GrabPlaylist(string playlistName)
        {
            if (Instance == null)
            {
                return null;
            }
            return Instance.musicPlaylists.Find(p => p.playlistName == playlistName);
        }

        public static GroupBus GrabBusByName(string busName)
        {
            if (Instance == null)
            {
                return null;
            }
            return Instance.groupBuses.Find(b => b.busName == busName);
        }

        public static void StartPlaylist(string playlistName)
        {
            PlaylistController controller = OnlyPlaylistController;
            if (controller != null)
            {
                controller.ChangePlaylist(playlistName);
            }
        }

        // Nothing is played: there is no audio output to play on.
        public static void PlaySound(string sType)
        {
        }

        /// <summary>
        /// Stops nothing, unlike Master Audio, which stops the sounds playing on the bus. This stub
        /// only reports a missing bus.
        /// </summary>
        public static void StopBus(string busName)
        {
            if (GrabBusByName(busName) == null)
            {
                Debug.LogError("Could not find bus '" + busName + "'.");
            }
        }

        // The fade ends at once: the bus takes its new volume now.
        public static void FadeBusToVolume(string busName, float newVolume, float fadeTime = 0f)
        {
            GroupBus bus = GrabBusByName(busName);
            if (bus == null)
            {
                Debug.LogError("Could not find bus '" + busName + "'.");
                return;
            }
            bus.volume = newVolume;
        }
    }
}
