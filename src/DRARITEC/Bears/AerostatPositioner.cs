/*
 * Moves the scene's aerostat to this object's position and gives it this spline, this transform as
 * start and the configured destination; an empty spline leaves it unchanged.
 */
using UnityEngine;

namespace DRARITEC.Bears
{
    public class AerostatPositioner : MonoBehaviour
    {
        [SerializeField]
        private Transform _destinationPosition;

        [SerializeField]
        private CurvySpline _splinePath; 

        public void PlaceAerostatToThisPoint()
        {
            if (_splinePath.Count == 0)
                return;

            var aerostat = EndlessLandscape.Instance.Aerostat.GetComponent<AerostatEvent>();
            aerostat.Path = _splinePath;
            aerostat.gameObject.transform.position = transform.position;
            aerostat.StartPoint = transform;
            aerostat.DestinationPoint = _destinationPosition; 
        }
    }
}
