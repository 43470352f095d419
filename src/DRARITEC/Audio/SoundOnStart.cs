/*
 * Starts the serialized Sound at this transform on the first frame, and stops it when the object
 * is destroyed.
 */
using UnityEngine;

namespace DRARITEC.Audio
{
    public class SoundOnStart : MonoBehaviour
    {
        [SerializeField]
        private Sound _sound = Sound.None;

        public void Start()
        {
            _sound.Play(transform);
        }
        
        public void OnDestroy()
        {
            _sound.Stop(transform);
        }
    }
}
