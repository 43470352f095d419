// Stand-in for MasterAudio's PersistentAudioSettings (DarkTonic.MasterAudio).
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    /// <summary>Mute flags kept in PlayerPrefs; null when never set.</summary>
    public static class PersistentAudioSettings
    {
        private const string MusicMutedKey = "MasterAudio.MusicMuted";
        private const string MixerMutedKey = "MasterAudio.MixerMuted";

        public static bool? MusicMuted
        {
            get { return Read(MusicMutedKey); }
            set { Write(MusicMutedKey, value); }
        }

        public static bool? MixerMuted
        {
            get { return Read(MixerMutedKey); }
            set { Write(MixerMutedKey, value); }
        }

        // Stored as 1 (true), 0 (false) or -1 (not set).
        private static bool? Read(string key)
        {
            int stored = PlayerPrefs.GetInt(key, -1);
            return stored < 0 ? (bool?)null : stored == 1;
        }

        private static void Write(string key, bool? value)
        {
            PlayerPrefs.SetInt(key, value.HasValue ? (value.Value ? 1 : 0) : -1);
            PlayerPrefs.Save();
        }
    }
}
