/*
 * After _timeLife seconds, lowers the particle system's particle cap by _hideParticlesPerFrame
 * each frame until it is zero or less, then destroys the object; a cap of 1000 at 10 per frame
 * takes 100 frames.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace DRARITEC.Particles
{
    [RequireComponent(typeof(ParticleSystem))]
    public class SoftHideParticles : MonoBehaviour
    {
        ParticleSystem _particleSystem;

        [SerializeField]
        float _timeLife;

        /// <summary>
        /// Must be positive, or the cap never reaches zero.
        /// </summary>
        [SerializeField]
        int _hideParticlesPerFrame = 10;

        void Start()
        {
            _particleSystem = GetComponent<ParticleSystem>();
            StartCoroutine(HideParticles());
        }

        IEnumerator HideParticles()
        {
            yield return new WaitForSeconds(_timeLife);
            while (_particleSystem.maxParticles > 0)
            {
                _particleSystem.maxParticles -= _hideParticlesPerFrame;
                yield return new WaitForEndOfFrame();
            }
            
            Destroy(gameObject);
        }
    }
}
