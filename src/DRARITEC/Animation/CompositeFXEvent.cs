/*
 * Animation event that plays a named FXContainer entry at one or more mount points. Mount point 0
 * lives in its own field; the rest sit in an array that GetMountPoint and SetMountPoint resize to
 * the count the container reports for the entry, or 1 without a container. Play copies the main
 * mount point into slot 0 and hands the whole array to the container; Stop forwards only after
 * Play, and Leave stops.
 */
using System;
using UnityEngine;

namespace DRARITEC.Animation
{
    [Serializable]
    public class CompositeFXEvent : IAnimationEvent
    {
        [SerializeField] private GameObject _mountPoint;

        [SerializeField]
        private float _timeToPlay = 1.0f;

        [SerializeField]
        private float _timeToStop = -1;

        [SerializeField]
        private string _animationName = string.Empty;

        [SerializeField]
        private string _fxName = string.Empty;

        public FXContainer FXContainer;

        /// <summary>
        /// Starts at length 1; slot 0 is overwritten from _mountPoint on each Play.
        /// </summary>
        [SerializeField] private GameObject[] _mountPoints = new GameObject[1];

        private bool _playing;

        public float TimeToPlay
        {
            get
            {
                return _timeToPlay;
            }
            set
            {
                _timeToPlay = value;
            }
        }

        public float TimeToStop
        {
            get
            {
                return _timeToStop;
            }
            set
            {
                _timeToStop = value;
            }
        }

        public string AnimationName
        {
            get
            {
                return _animationName;
            }
            set
            {
                _animationName = value;
            }
        }

        public string FXName
        {
            get
            {
                return _fxName;
            }
            set
            {
                _fxName = value;
            }
        }

        public GameObject MountPoint
        {
            get
            {
                return _mountPoint;
            }
            set
            {
                _mountPoint = value;
            }
        }

        public int MountPointsCount
        {
            get
            {
                // Without a container one mount point is assumed.
                return this.FXContainer != null ? this.FXContainer.GetMountPointsCount(_fxName) : 1;
            }
        }

        public GameObject GetMountPoint(int idx)
        {
            if (idx == 0)
                return _mountPoint;

            // Array.Resize keeps existing elements: with a count of 3, [A] becomes [A, null,
            // null], so index 2 is valid; an index at or past the count throws.
            if (_mountPoints.Length != MountPointsCount)
                Array.Resize(ref _mountPoints, MountPointsCount);
            return _mountPoints[idx];
        }
        
        public void SetMountPoint(int idx, GameObject obj) 
        {
            if (idx == 0) {
                _mountPoint = obj;
                return;
            }

            if (_mountPoints.Length != MountPointsCount)
                Array.Resize(ref _mountPoints, MountPointsCount);                
            _mountPoints[idx] = obj;
        }

        public void Enter()
        {
        }

        public void Play()
        {
            // Play sends the array at its current length; only GetMountPoint and SetMountPoint
            // resize it.
            _mountPoints[0] = _mountPoint;
            FXContainer.Play(_fxName, _mountPoints);
            // The flag makes Stop and Leave do nothing unless Play ran since the last stop.
            _playing = true;
        }

        public void Stop()
        {
            if (_playing)
            {
                FXContainer.Stop(_fxName);
                _playing = false;
            }
        }

        public void Leave()
        {
            Stop();
        }
    }
}
