/*
 * Rebuilds the game's Touch list from Input.touches on each Update, keeping only touches still
 * down and flagging those that began this frame. It also derives DeltaZoom from a two-finger
 * pinch. The pinch state survives across Updates and is not reset by ClearTouches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.UserInput
{
    /// <summary>
    /// Reads the device's touches. Ended and cancelled touches are dropped; DeltaZoom is the change
    /// of the distance between two touches since the previous frame they were both down.
    /// </summary>
    internal class UnityTouchProvider : ITouchProvider
    {
        protected List<Touch> _touches = new List<Touch>();
        protected float _deltaZoom;
        private bool _pinching;
        private float _pinchDistance;

        public IEnumerable<Touch> Touches
        {
            get
            {
                return _touches;
            }
        }

        public float DeltaZoom
        {
            get
            {
                return _deltaZoom;
            }
        }

        public void ClearTouches()
        {
            _touches = new List<Touch>();
            _deltaZoom = 0;
        }

        public virtual void Update()
        {
            _touches = new List<Touch>();
            foreach (var touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    continue;
                }

                _touches.Add(new Touch
                {
                    Position = touch.position,
                    TouchFirstFrame = touch.phase == TouchPhase.Began,
                    Id = touch.fingerId
                });
            }

            if (_touches.Count == 2)
            {
                float distance = Vector2.Distance(_touches[0].Position, _touches[1].Position);
                // Fingers 100 apart on the previous two-touch frame and 130 now give DeltaZoom 30.
                // The first frame of a pinch gives 0, since there is no earlier distance to
                // subtract.
                _deltaZoom = _pinching ? distance - _pinchDistance : 0;
                _pinchDistance = distance;
                _pinching = true;
            }
            else
            {
                _deltaZoom = 0;
                // Any count other than two ends the pinch, so the next two-touch frame starts
                // again from 0.
                _pinching = false;
            }
        }
    }
}
