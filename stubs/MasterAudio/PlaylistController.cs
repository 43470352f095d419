// Stand-in for MasterAudio's PlaylistController (DarkTonic.MasterAudio): records the playlists started.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        /// <summary>Every playlist started while music was not muted, in order.</summary>
        public static readonly List<string> Started = new List<string>();

        public string PlaylistName { get; private set; }

        public void StartPlaylist(string playlistName)
        {
            PlaylistName = playlistName;
            if (PersistentAudioSettings.MusicMuted != true)
            {
                Started.Add(playlistName);
            }
        }
    }
}
