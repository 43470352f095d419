using System;
using System.Collections;
using UnityEngine;

namespace DRARITEC.Unity
{
    /// <summary>
    /// The root of an effect prefab: plays and stops every particle system below it.
    /// </summary>
    public class PrefabFX : MonoBehaviour
    {
        /// <summary>
        /// Plays all particle systems; onFinished, if not null, is called when the longest one
        /// (start delay plus duration) ends.
        /// </summary>
        public void Play(Action onFinished)
        {
            StopAllCoroutines();
            float length = 0;
            foreach (var particles in GetComponentsInChildren<ParticleSystem>())
            {
                particles.Play();
                length = Mathf.Max(length, particles.startDelay + particles.duration);
            }

            if (onFinished != null)
            {
                StartCoroutine(CallWhenFinished(length, onFinished));
            }
        }

        /// <summary>
        /// Stops all particle systems; immediate also removes the particles already emitted.
        /// A pending onFinished is not called.
        /// </summary>
        public void Stop(bool immediate)
        {
            StopAllCoroutines();
            foreach (var particles in GetComponentsInChildren<ParticleSystem>())
            {
                particles.Stop();
                if (immediate)
                {
                    particles.Clear();
                }
            }
        }

        private IEnumerator CallWhenFinished(float delay, Action onFinished)
        {
            yield return new WaitForSeconds(delay);
            onFinished();
        }
    }
}
