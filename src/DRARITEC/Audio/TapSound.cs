/*
 * Plays the assigned Sound, with no transform argument, when OnClick is invoked; the write-only
 * Sound property swaps it at runtime.
 */
using UnityEngine;

namespace DRARITEC.Audio
{
    public class TapSound : MonoBehaviour
    {
        [SerializeField]
        private Sound _sound;

        public Sound Sound
        {
            set
            {
                _sound = value;
            }
        }
        
        public void OnClick()
        {
            _sound.Play();
        }
    }
}
