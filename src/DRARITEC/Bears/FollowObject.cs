/*
 * Moves a rig, with a camera among its children, along with a followed object. Setting FollowObj
 * parents the rig under that object at its local origin and records start and target positions;
 * Start then snaps to the target, so FollowObj must be set before Start runs. Every LateUpdate
 * resets the world rotation through the static instance, so the rig takes its parent's position
 * but not its turn.
 */
using DRARITEC.Dev.EndlessLandscape.Core;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class FollowObject : MonoBehaviour
    {
        private static FollowObject _instance;

        private Vector3 _startPos;
        private Vector3 _targetPos;
        private float _pathLength;
        private float _coveredDistanceNormalized;

        private GameObject _followObj;

        public GameObject FollowObj
        {
            get { return _followObj; }
            set
            {
                _followObj = value;
                _startPos = transform.position;
                _targetPos = _followObj.transform.position;
                _pathLength = Vector3.Magnitude(_startPos - _targetPos);
                _coveredDistanceNormalized = 0f;
                transform.SetParent(_followObj.transform);
                transform.localPosition = Vector3.zero;

                // Clears any rotation inherited at reparenting; LateUpdate keeps it cleared
                // afterwards.
                transform.rotation = Quaternion.identity;
            }
        }

        private Camera _camera;

        public AttractionPointer AttractionPointer { get; private set; }

        private void SetCameraParent(Transform parentObj)
        {
            // Skips the change when the camera is already under parentObj, so its local offset is
            // only zeroed on a real reparent.
            if (_camera.transform.parent != parentObj)
            {
                _camera.transform.SetParent(parentObj);
                _camera.transform.localPosition = Vector3.zero;
            }
        }


        public void Awake()
        {
            _instance = this;
            _camera = GetComponentInChildren<Camera>();
            // The true argument also finds the pointer on inactive children.
            AttractionPointer = GetComponentInChildren<AttractionPointer>(true);
        }

        public void Start()
        {
            transform.position = FollowObj.transform.position;
        }


        public void LateUpdate()
        {
            ResetRotation();
        }

        /// <summary>
        /// Acts on _instance, which is set in Awake, so the last FollowObject to wake is the one
        /// reset.
        /// </summary>
        public static void ResetRotation()
        {
            _instance.transform.rotation = Quaternion.identity;
        }
    }
}
