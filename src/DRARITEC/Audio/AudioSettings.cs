/*
 * Maps music and sound on/off to the inverse of MasterAudio's persistent mute flags for music and
 * the mixer. A flag that was never set reads as on.
 */
using DarkTonic.MasterAudio;

namespace DRARITEC.Audio
{
    public class AudioSettings 
    {

        public bool IsMusicOn()
        {
            return !PersistentAudioSettings.MusicMuted ?? true;
        }

        public bool IsSoundOn()
        {
            return !PersistentAudioSettings.MixerMuted ?? true;
        }

        public void ChangeMusicSettings(bool enabled)
        {
            PersistentAudioSettings.MusicMuted = !enabled;
        }

        public void ChangeSoundSetting(bool enabled)
        {
            PersistentAudioSettings.MixerMuted = !enabled;
        }
    }
}
