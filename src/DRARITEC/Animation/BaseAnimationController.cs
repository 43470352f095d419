using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRARITEC.Animation
{
    /// <summary>
    /// Runs a character's animation events against the current state of its Animator: for each
    /// event whose AnimationName is that state, Enter on entering it, Play once the normalized time
    /// reaches TimeToPlay, Stop at TimeToStop (-1 = never) and Leave on leaving it. The events are
    /// restored from the XML settings saved for the prefab, if there are any.
    /// </summary>
    public class BaseAnimationController : MonoBehaviour
    {
        private List<IAnimationEvent> _animationEvents = new List<IAnimationEvent>();
        private Animator _animator;

        private bool _inState;
        private int _stateHash;
        private float _stateTime;
        private List<IAnimationEvent> _stateEvents = new List<IAnimationEvent>();
        private readonly List<IAnimationEvent> _played = new List<IAnimationEvent>();
        private readonly List<IAnimationEvent> _stopped = new List<IAnimationEvent>();

        public List<IAnimationEvent> AnimationEvents
        {
            get
            {
                return _animationEvents;
            }
            set
            {
                _animationEvents = value;
            }
        }

        public void Awake()
        {
            // Keeps the events it has when no settings are saved for this prefab.
            AnimationXMLSerializer.RestoreSettings(this);
        }

        public void Update()
        {
            if (_animator == null)
            {
                _animator = GetComponentInChildren<Animator>();
                if (_animator == null)
                {
                    return;
                }
            }

            var state = _animator.GetCurrentAnimatorStateInfo(0);
            float time = state.normalizedTime;

            // A time going back means the same state was entered again.
            if (_inState && (state.fullPathHash != _stateHash || time < _stateTime))
            {
                LeaveState();
            }

            if (!_inState)
            {
                EnterState(state);
            }
            _stateTime = time;

            foreach (var animationEvent in _stateEvents)
            {
                if (!_played.Contains(animationEvent) && time >= animationEvent.TimeToPlay)
                {
                    _played.Add(animationEvent);
                    animationEvent.Play();
                }

                if (_played.Contains(animationEvent) && !_stopped.Contains(animationEvent)
                    && animationEvent.TimeToStop >= 0 && time >= animationEvent.TimeToStop)
                {
                    _stopped.Add(animationEvent);
                    animationEvent.Stop();
                }
            }
        }

        /// <summary>
        /// Leaves the current state's events and stops watching the animator.
        /// </summary>
        public void Disable()
        {
            if (_inState)
            {
                LeaveState();
            }
            enabled = false;
        }

        private void EnterState(AnimatorStateInfo state)
        {
            _inState = true;
            _stateHash = state.fullPathHash;
            // An event with no animation name belongs to no state.
            _stateEvents = _animationEvents
                .Where(e => !string.IsNullOrEmpty(e.AnimationName) && state.IsName(e.AnimationName))
                .ToList();
            foreach (var animationEvent in _stateEvents)
            {
                animationEvent.Enter();
            }
        }

        private void LeaveState()
        {
            _inState = false;
            foreach (var animationEvent in _stateEvents)
            {
                animationEvent.Leave();
            }
            _stateEvents.Clear();
            _played.Clear();
            _stopped.Clear();
        }
    }
}
