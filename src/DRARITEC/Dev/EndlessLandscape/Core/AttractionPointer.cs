/*
 * Every frame turns this object's forward axis toward the closest AttractiveObject whose
 * IsAvailable is true, by straight-line distance; with none available it keeps its last rotation.
 */
using System.Linq;
using DRARITEC.Bears;
using UnityEngine;

namespace DRARITEC.Dev.EndlessLandscape.Core
{
    /// <summary>
    /// The arrow that points at the nearest available attraction.
    /// </summary>
    public class AttractionPointer : MonoBehaviour
    {
        public void Update()
        {
            var nearest = FindObjectsOfType<AttractiveObject>()
                .Where(a => a.IsAvailable)
                .OrderBy(a => Vector3.Distance(a.transform.position, transform.position))
                .FirstOrDefault();

            if (nearest != null)
            {
                transform.rotation = Quaternion.LookRotation(nearest.transform.position - transform.position, Vector3.up);
            }
        }
    }
}
