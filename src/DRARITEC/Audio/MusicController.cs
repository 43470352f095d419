/*
 * Starts the Default playlist, then follows UIController playlist switches by mapping each
 * Playlist value to a named MasterAudio playlist.
 */
using DarkTonic.MasterAudio;
using DRARITEC.UI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Audio
{
    public class MusicController : SceneObject
    {
        [Dependency]
        public AudioSettings AudioSettings { private get; set; }

        /// <summary>
        /// MasterAudio controller whose PlaylistName is compared before each switch.
        /// </summary>
        [SerializeField] private PlaylistController _playlistController;

        [Dependency]
        public UIController UiController { private get; set; }

        /// <summary>
        /// UiController must be injected before Start, because the handler is attached here and
        /// removed in OnDestroy.
        /// </summary>
        public void Start()
        {
            _playlistController.StartPlaylist("Default");

            UiController.OnPlaylistSwitched += PlaylistSwitched;
        }

        private void SwitchTo(string playlistName)
        {
            // A switch to the playlist already playing is ignored, so the track does not restart.
            if (_playlistController.PlaylistName != playlistName)
            {
                _playlistController.StartPlaylist(playlistName);
            }
        }

        private void PlaylistSwitched(Playlist playlist)
        {
            switch (playlist)
            {
                case Playlist.PlasticOrPuzzleOrHidden:
                    SwitchTo("PlasticPuzzleTheme");
                    break;
                case Playlist.CleanOrWearing:
                    SwitchTo("CleanHiddenTheme");
                    break;
                case Playlist.FishingOrPhoto:
                    SwitchTo("FishingPhotoTheme");
                    break;
                // Any other Playlist value returns to the Default playlist.
                default:
                    SwitchTo("Default");
                    break;
            }
        }

        public void OnDestroy()
        {
            UiController.OnPlaylistSwitched -= PlaylistSwitched;
        }
    }
}
