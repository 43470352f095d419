using System;
using System.Collections.Generic;
using DRARITEC.UI;
using DRARITEC.UserInput;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears
{
    /// <summary>
    /// A hero on the map. While controlled, a tap on the map walks it to the tapped x through its
    /// CharacterController; gags walk it with MoveTo and park it in slots.
    /// </summary>
    public class PlayerControl : SceneObject
    {
        [SerializeField]
        private HeroTypes _heroType;

        [SerializeField]
        private float _speed = 5f;

        /// <summary>
        /// Where a taken object is held.
        /// </summary>
        [SerializeField]
        private Transform _hand;

        private Vector3 _target;
        private bool _isMoving;
        private Quaternion _initialRotation;
        private GameObject _takenObject;
        private InteractiveZone _standZone;

        [Dependency]
        public IInputController InputController { private get; set; }

        [Dependency]
        public UIController UiController { private get; set; }

        public event Action<PlayerControl> TargetReached;
        public event Action Touched;

        public HeroTypes HeroType
        {
            get { return _heroType; }
        }

        public AnimationEvent CurrentAnimationEvent { get; set; }

        public bool IsControlled { get; set; }

        public bool IsCurrentlyAnimated { get; set; }

        /// <summary>
        /// 0 while standing.
        /// </summary>
        public float CurrentSpeed { get; private set; }

        /// <summary>
        /// Sits two levels below the hero.
        /// </summary>
        public Animator Animator { get; private set; }

        public CharacterController CharacterController { get; private set; }

        public override void Awake()
        {
            base.Awake();
            Animator = GetComponentInChildren<Animator>();
            CharacterController = GetComponent<CharacterController>();
            _initialRotation = transform.rotation;
        }

        public void Update()
        {
            if (IsControlled && !UiController.IsMapDisabled)
            {
                foreach (var touch in InputController.Touches)
                {
                    if (touch.TouchFirstFrame && !UiController.IsClickButton(touch.Position))
                    {
                        // The hero walks along the map: only the tapped x counts.
                        var point = Camera.main.ScreenToWorldPoint(touch.Position);
                        _standZone = null;
                        MoveTo(new Vector3(point.x, transform.position.y, transform.position.z));

                        var touched = Touched;
                        if (touched != null)
                        {
                            touched();
                        }
                    }
                }
            }

            if (_isMoving)
            {
                Walk();
            }
        }

        private void Walk()
        {
            var toTarget = _target - transform.position;
            var step = _speed * Time.deltaTime;
            if (toTarget.magnitude > step)
            {
                CharacterController.Move(toTarget.normalized * step);
                return;
            }

            CharacterController.Move(toTarget);
            _isMoving = false;
            CurrentSpeed = 0;

            var handler = TargetReached;
            if (handler != null)
            {
                handler(this);
            }
        }

        public void MoveTo(Vector3 point)
        {
            _target = point;
            _isMoving = true;
            CurrentSpeed = _speed;
        }

        public void SetRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }

        public void ResetRotation()
        {
            transform.rotation = _initialRotation;
        }

        public void TakeObject(GameObject obj)
        {
            _takenObject = obj;
            _takenObject.transform.SetParent(_hand);
            _takenObject.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Puts the held object back under the slot; nothing happens when nothing is held.
        /// </summary>
        public void ReturnObject(GameObject slot)
        {
            if (_takenObject == null)
            {
                return;
            }

            _takenObject.transform.SetParent(slot.transform);
            _takenObject.transform.localPosition = Vector3.zero;
            _takenObject = null;
        }

        /// <summary>
        /// Runs the zone's OnStand once per stand: not again until the hero leaves the zone or is
        /// walked by the player.
        /// </summary>
        public void OnStayInInteractiveZone(List<EventDelegate> onStand, InteractiveZone zone)
        {
            if (_standZone == zone)
            {
                return;
            }

            _standZone = zone;
            EventDelegate.Execute(onStand);
        }

        public void OnExitInteractiveZone(InteractiveZone zone)
        {
            if (_standZone == zone)
            {
                _standZone = null;
            }
        }
    }
}
