/*
 * Plays the attached particle system after moving it to a local position; Enable uses the parent's
 * local origin.
 */
using UnityEngine;

namespace DRARITEC.Crafties
{
	[RequireComponent (typeof(ParticleSystem))]
	public class EnableParticles : MonoBehaviour
	{
		
		public void Enable()
		{
			EnableAtPosition(Vector3.zero);
		}

		public void EnableAtPosition(Vector3 position)
		{
			var particleSystem = GetComponent<ParticleSystem>();
			particleSystem.transform.localPosition = position;
			particleSystem.Play();
		}
	}
}
