/*
 * Shows and hides a game object through the "IsVisible" bool of its child Animators. Activate
 * marks it active, turns the object on and sets IsVisible true on each animator; Deactivate sets
 * IsVisible false and waits for a MechanimAnimationEvent StateExit before turning the object off,
 * or turns it off at once when there is no animator or an animator lacks that behaviour. The
 * IsActive setter routes to these two.
 */
using System.Collections;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class ActivatableObject : SimpleActivableObject
    {
        protected bool _isActive;
        private Animator[] _animators;

        public override void Awake()
        {
            base.Awake();
            _animators = GetComponentsInChildren<Animator>();
        }

        public override bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (value)
                    Activate();
                else
                    Deactivate();
            }
        }

        public virtual void Activate()
        {
            _isActive = true;
            gameObject.SetActive(true);
            // Fetched after SetActive(true) because GetComponentsInChildren skips inactive
            // children by default.
            _animators = GetComponentsInChildren<Animator>();
            foreach (var animator in _animators) {
               animator.SetBool("IsVisible", true); 
            }
        }

        public void GameObjectSetActiveFalse()
        {
            gameObject.SetActive(false);
        }

        public virtual void Deactivate()
        {
            // Hiding an already hidden object does nothing.
            if (!_isActive)
                return;

            _isActive = false;
            _animators = GetComponentsInChildren<Animator>();
            if (_animators.Length == 0) {
                ActualDiactivate();
                return;
            }
            foreach (var animator in _animators) {
                animator.SetBool("IsVisible", false); 


                var animationEvent = animator.GetBehaviour<MechanimAnimationEvent>();
                if (animationEvent != null) {
                    // Removed first, so later hides keep a single handler attached.
                    animationEvent.StateExit -= StateExit;
                    animationEvent.StateExit += StateExit;
                } else {
                    // A single animator without the behaviour turns the whole object off
                    // immediately, even if other animators have it.
                    ActualDiactivate();
                }
            }
        }

        private void StateExit(Animator animator, AnimatorStateInfo info, int i)
        {
            // Checked again so a state exit arriving after a new Activate does not hide the
            // object.
            if (!_isActive) {
                ActualDiactivate();
            }
        }

        private void ActualDiactivate()
        {
            gameObject.SetActive(false);
        }
        
        private IEnumerator WaitAndHide()
        {
            yield return new WaitForSeconds(2);
            ActualDiactivate();
        }
    }
}
