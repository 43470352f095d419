using DarkTonic.MasterAudio;
using UnityEngine;

namespace DRARITEC.Audio
{
    /// <summary>
    /// Plays game sounds through MasterAudio; a sound's group is named as the Sound value.
    /// Sound.None does nothing.
    /// </summary>
    public static class SoundExtensions
    {
        public static void Play(this Sound sound)
        {
            if (sound == Sound.None)
            {
                return;
            }
            MasterAudio.PlaySound(sound.ToString());
        }

        public static void Play(this Sound sound, Transform follow)
        {
            if (sound == Sound.None)
            {
                return;
            }
            MasterAudio.PlaySound3DFollowTransform(sound.ToString(), follow);
        }

        public static void Stop(this Sound sound, Transform follow)
        {
            if (sound == Sound.None)
            {
                return;
            }
            MasterAudio.StopSoundGroupOfTransform(follow, sound.ToString());
        }

        public static bool IsPlaying(this Sound sound)
        {
            if (sound == Sound.None)
            {
                return false;
            }
            return MasterAudio.IsSoundGroupPlaying(sound.ToString());
        }

        /// <summary>
        /// Plays the sound unless it is playing already; callers call it every frame.
        /// </summary>
        public static void PlayAfterStop(this Sound sound)
        {
            if (!sound.IsPlaying())
            {
                sound.Play();
            }
        }
    }
}
