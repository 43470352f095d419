// Stand-in for MasterAudio's MasterAudio (DarkTonic.MasterAudio): no audio device, it records what plays.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    /// <summary>
    /// The component of the sound prefab. Its statics play sound groups by name: every play is recorded
    /// in Played, and a group counts as playing for SoundLength seconds of Time.time or until stopped.
    /// While the mixer is muted nothing plays.
    /// </summary>
    public class MasterAudio : MonoBehaviour
    {
        public static readonly List<string> Played = new List<string>();

        public static float SoundLength = 1f;

        private static readonly Dictionary<string, List<Voice>> Playing = new Dictionary<string, List<Voice>>();

        public static void PlaySound(string group)
        {
            PlaySound3DFollowTransform(group, null);
        }

        public static void PlaySound3DFollowTransform(string group, Transform follow)
        {
            if (PersistentAudioSettings.MixerMuted == true)
            {
                return;
            }
            Played.Add(group);
            List<Voice> voices;
            if (!Playing.TryGetValue(group, out voices))
            {
                voices = new List<Voice>();
                Playing[group] = voices;
            }
            voices.Add(new Voice { EndTime = Time.time + SoundLength, Follow = follow });
        }

        public static void StopSoundGroupOfTransform(Transform follow, string group)
        {
            List<Voice> voices;
            if (Playing.TryGetValue(group, out voices))
            {
                voices.RemoveAll(v => ReferenceEquals(v.Follow, follow));
            }
        }

        public static bool IsSoundGroupPlaying(string group)
        {
            List<Voice> voices;
            if (!Playing.TryGetValue(group, out voices))
            {
                return false;
            }
            voices.RemoveAll(v => v.EndTime <= Time.time);
            return voices.Count > 0;
        }

        /// <summary>Forgets what played and what plays (for the host between runs).</summary>
        internal static void Reset()
        {
            Played.Clear();
            Playing.Clear();
            PlaylistController.Started.Clear();
        }

        private class Voice
        {
            public float EndTime;
            public Transform Follow;
        }
    }
}
