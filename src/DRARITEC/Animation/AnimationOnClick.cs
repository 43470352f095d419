/*
 * Plays a click animation and sound when the user taps this object's colliders, but only while the
 * animator sits in an idle state. Start turns the component off, collects every child collider and
 * wraps each in a trigger sphere zone whose stay event turns the component on and whose exit event
 * turns it off, so taps are only checked while a zone is occupied. Idle states come from the
 * configured names or, when there are none, from the animator's state at Start. After a tap fires,
 * a flag blocks further taps for half a second.
 */
using System;
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.Bears;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Animation
{
    public class AnimationOnClick : SceneObject
    {
        [SerializeField] private Animator _animator;

        [SerializeField] private string[] _otherIdleAnimationNames;

        [SerializeField] private string _animationTriger = "Clicked";

        [SerializeField] private Sound _sound = Sound.MarkerTap;

        [SerializeField] private float _radiusActivedZone = 4;

        /// <summary>
        /// Compared against the fullPathHash of animator layer 0, so entries must be hashes of full
        /// state paths.
        /// </summary>
        private int[] _idelAnimationHashes;
        private Collider[] _colliders;
        /// <summary>
        /// Set for 0.5 s after a tap so IsIdle is false before the animator has left the idle
        /// state.
        /// </summary>
        private bool _isStartAnimation;

        public event Action Clicked;

        [Dependency]
        public UI.UIController UiController { private get; set; }

        [Dependency]
        public UserInput.IInputController InputController { private get; set; }


        private bool IsIdle
        {
            get
            {
                // Only layer 0 is checked; the start flag covers the frames before the trigger
                // moves the animator out of idle.
                return !_isStartAnimation && _idelAnimationHashes.Contains(_animator.GetCurrentAnimatorStateInfo(0).fullPathHash);
            }
        }

        public void Start()
        {
            // Update does nothing until a zone's stay event turns the component back on.
            enabled = false;
            _colliders = GetComponentsInChildren<Collider>();
            if (_colliders != null && _colliders.Length > 0)
            {
                CreatedZones();
            }

            // The names are hashed with Animator.StringToHash and compared to fullPathHash, so
            // each name must include the layer, such as the layer name, a dot, then the state
            // name.
            if (_otherIdleAnimationNames.Length > 0)
            {
                _idelAnimationHashes = new int[_otherIdleAnimationNames.Length];
                for (int i = 0; i < _idelAnimationHashes.Length; i++)
                {
                    _idelAnimationHashes[i] = Animator.StringToHash(_otherIdleAnimationNames[i]);
                }
            }
            else
            {
                // Fallback: whatever state layer 0 is in at Start becomes the only idle state.
                _idelAnimationHashes = new int[1];
                _idelAnimationHashes[0] = _animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            }
        }

        private void CreatedZones()
        {
            foreach (var collider in _colliders)
            {
                // One child "Zone" per collider, placed at the collider's own origin.
                GameObject zone = new GameObject("Zone");
                zone.transform.parent = collider.transform;
                zone.transform.localPosition = Vector3.zero;


                SphereCollider sphereCollider = zone.AddComponent<SphereCollider>();
                sphereCollider.isTrigger = true;
                // The radius is in the zone's local space, so the collider object's scale enlarges
                // or shrinks the zone.
                sphereCollider.radius = _radiusActivedZone;

                // Only capsule and sphere colliders move the zone's center onto theirs; any other
                // collider type keeps center zero and logs an error.
                if (collider is CapsuleCollider)
                {
                    sphereCollider.center = ((CapsuleCollider) collider).center;
                }
                else if (collider is SphereCollider)
                {
                    sphereCollider.center = ((SphereCollider) collider).center;
                }
                else
                {
                    Debug.LogError("Center of collider don't set");
                }

                InteractiveZone zonetrigger = zone.AddComponent<InteractiveZone>();
                // Exit turns this component off and stay turns it on, so with several zones the
                // most recent event from any zone decides.
                zonetrigger.OnExit.Add(new EventDelegate(() =>
                {
                    enabled = false;
                }));
                zonetrigger.OnStay.Add(new EventDelegate(() =>
                {
                    enabled = true;
                }));
            }
        }

        public void Update()
        {
            // Taps are checked only when the map is enabled, at least one touch exists and the
            // animator is idle.
            if (!UiController.IsMapDisabled
                && isActiveAndEnabled
                && InputController.Touches.Count() > 0 && IsIdle)
            {
                if (InputController.Touches.Count() == 0)
                    return;

                foreach (var touch in InputController.Touches)
                {
                    // Only touches in their first frame count, and not those landing on a UI
                    // button.
                    if (touch.TouchFirstFrame
                        && !UiController.IsClickButton(touch.Position))
                    {
                        var ray = Camera.main.ScreenPointToRay(touch.Position);
                        // RaycastAll returns every collider along the ray, including ones behind
                        // others.
                        var hits = Physics.RaycastAll(ray);

                        foreach (var hit in hits)
                        {
                            // Hits this object or one of its child colliders; the first matching
                            // hit in the ray fires the trigger, once per tap.
                            if (hit.transform == transform ||
                                _colliders.Any(b => b.transform == hit.transform))
                            {
                                // Without an active hero the match still ends the hit loop but
                                // nothing fires.
                                if (EndlessLandscape.Instance.ActiveHero != null)
                                {
                                    if (Clicked != null)
                                        Clicked.Invoke();

                                    _animator.SetTrigger(_animationTriger);
                                    _sound.Play();
                                    _isStartAnimation = true;
                                    // Invoke looks the method up by its name string, so renaming
                                    // EndStartAnimation leaves the flag stuck on.
                                    Invoke("EndStartAnimation", 0.5f);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        void EndStartAnimation()
        {
            _isStartAnimation = false;
        }
    }
}
