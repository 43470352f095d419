/*
 * Destroys its object once the particle system's start delay plus duration has passed, e.g. 0.5 +
 * 2 = 2.5 seconds.
 */
using UnityEngine;

namespace DRARITEC.Crafties
{
	[RequireComponent(typeof(ParticleSystem))]
	public class AutoDestroyParticles : MonoBehaviour
	{
		void Start()
		{
			var ps = GetComponent<ParticleSystem>(); 
			Destroy(gameObject, ps.startDelay + ps.duration);
		}
	}
}
