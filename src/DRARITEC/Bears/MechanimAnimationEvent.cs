/*
 * Turns Animator state callbacks into C# events: enter and exit are forwarded as they arrive, and
 * a flag reset on each enter lets the event-time event fire only on the first update whose
 * normalized time reaches _eventTime.
 */
using System;
using UnityEngine;

namespace DRARITEC.Bears
{
    /// <summary>
    /// Reports its state's enter and exit, and the moment the state passes the event time
    /// (normalized, 0..1), once per run of the state.
    /// </summary>
    public class MechanimAnimationEvent : StateMachineBehaviour
    {
        [SerializeField]
        private string _animationName;

        [SerializeField]
        private float _eventTime;

        private bool _isEventFrameReached;

        public event Action<Animator, AnimatorStateInfo, int> StateEnter;
        public event Action<Animator, AnimatorStateInfo, int> StateExit;
        public event Action<Animator> AnimationEventFrameReached;

        public string AnimationName
        {
            get { return _animationName; }
            set { _animationName = value; }
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Reset on every entry, so each new run of the state can fire
            // AnimationEventFrameReached again.
            _isEventFrameReached = false;
            // Each handler is copied to a local, so a subscriber removed between the null check
            // and the call cannot leave a null delegate to invoke.
            var handler = StateEnter;
            if (handler != null)
            {
                handler(animator, stateInfo, layerIndex);
            }
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // With _eventTime 0.5, an update at 0.3 returns, the first at 0.52 fires, and later
            // ones return on the flag; an _eventTime of 0 fires on the first update.
            if (_isEventFrameReached || stateInfo.normalizedTime < _eventTime)
            {
                return;
            }

            _isEventFrameReached = true;
            var handler = AnimationEventFrameReached;
            if (handler != null)
            {
                handler(animator);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            var handler = StateExit;
            if (handler != null)
            {
                handler(animator, stateInfo, layerIndex);
            }
        }
    }
}
