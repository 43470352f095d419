/*
 * A single mole in a whack-a-mole hole, with its life driven by its Animator. Appear shows it
 * through the Out trigger, Hit fires the Hit trigger and reports a catch, and animator state
 * behaviours named miss and idle report a miss and the return to hiding. Catches, misses and
 * disappearances go out through static events shared by all moles, so listeners compare the
 * sender. Awake must run before Appear or Hit, since it caches the sprite and animator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Audio;
using UnityEngine;
using UnityEngine.Events;

namespace DRARITEC.Bears
{
    public class MoleObject : MonoBehaviour
    {
        private const float AppearingTime = 0.5f;
        private const float VisibleTime = 0.5f;

        public static event Action<MoleObject> Disappeared;
        public static event Action<MoleObject> Missed;
        public static event Action<MoleObject> Catched;

        [SerializeField]
        private string _cathchedSuffix;
        [SerializeField]
        private string _missedSuffix;

        public float Period = 0.1f;

        [SerializeField]
        private UnityEvent _catchedEvents;
        
        private float _time;
        private Hole _hole;
        public bool IsVisible { get; private set; }
        private Vector3 _initPosition;
        private Animator _animator;
        public UISprite Sprite { get { return _sprite; } }
        private string _spriteName;
        public string SpriteName
        {
            get { return _spriteName; }
            // Setting this also changes the base name that Appear and the idle state restore.
            set
            {
                _spriteName = value;
                Sprite.spriteName = _spriteName;
            }
        }
        private bool _hit;
        private Vector3 _dir;
        private UISprite _sprite;
        
        [SerializeField] private Sound SoundShow;
        [SerializeField] private Sound SoundHide;
        [SerializeField] private Sound SoundCathced;

        public Hole Hole
        {
            get { return _hole; }
            set { _hole = value; }
        }

        void OnIdle(Animator animator, AnimatorStateInfo animatorState, int i)
        {
            _sprite.spriteName = _spriteName;
            IsVisible = false;
            // Clears a Hit trigger that is still pending, so it cannot affect the next appearance.
            _animator.ResetTrigger("Hit");
            var d = Disappeared;
            if (d != null)
            {
                d(this);
            }
        }

        public void OnMissing(Animator animator, AnimatorStateInfo animatorState, int i)
        {
            if (!string.IsNullOrEmpty(_missedSuffix))
            {
                Sprite.spriteName = _spriteName + _missedSuffix;
            }
        }

        public void OnMissed(Animator animator, AnimatorStateInfo animatorState, int i)
        {
            // Runs when the miss state is left: the collider goes off so the mole can no longer be
            // hit.
            GetComponent<Collider2D>().enabled = false;
            var action = Missed;
            if (action != null)
            {
                action(this);
            }
            SoundHide.Play();
        }

        private void OnCathced()
        {
            if (!string.IsNullOrEmpty(_cathchedSuffix))
            {
                // An empty suffix leaves the current sprite; otherwise the base name plus the
                // suffix is shown.
                Sprite.spriteName = _spriteName + _cathchedSuffix;
            }
            GetComponent<Collider2D>().enabled = false;
            var action = Catched;
            if (action != null)
            {
                action(this);
            }
            SoundCathced.Play();
            _catchedEvents.Invoke();
        }

        public void Awake()
        {
            _sprite = GetComponentInChildren<UISprite>();
            // Caches the sprite name from the scene as the base name that suffixes are appended
            // to.
            _spriteName = _sprite.spriteName;
            _animator = GetComponentInChildren<Animator>();
            _initPosition = transform.position;
            Hole = GetComponentInParent<Hole>();

            var behaviors = _animator.GetBehaviours<MechanimAnimationEvent>();
            // SingleOrDefault gives null when no behaviour has the name and throws when two do; a
            // missing one leaves that hook unwired.
            var missEvent = behaviors.SingleOrDefault(mae => mae.AnimationName == "miss");
            if (missEvent != null)
            {
                missEvent.StateExit += OnMissed;
                missEvent.StateEnter += OnMissing;
            }

            var idleEvent = behaviors.SingleOrDefault(mae => mae.AnimationName == "idle");
            if (idleEvent != null)
            {
                idleEvent.StateEnter += OnIdle;
            }
        }

        public void Appear()
        {
            IsVisible = true;
            GetComponent<Collider2D>().enabled = true;
            _sprite.spriteName = _spriteName;
            _animator.SetTrigger("Out");
            // Resetting _hit re-arms Hit for this appearance.
            _time = 0f;
            _hit = false;
            SoundShow.Play();
        }

        public void Hit()
        {
            // Allows one catch per appearance: the flag stays set until the next Appear.
            if (_hit)
            {
                return;
            }

            _hit = true;
            _animator.SetTrigger("Hit");
            OnCathced();
        }

        private IEnumerator WaitAndUnhit()
        {
            yield return new WaitForSeconds(1);
            _hit = false;
        }
    }
}
