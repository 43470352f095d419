/*
 * Sphere trigger that runs delegate lists when a player character enters, stays in, stands still
 * in or leaves it. The enter and stay paths skip a player who is already inside the first direct
 * child zone found in Awake, which lets nested zones take over. The active flag gates the delegate
 * lists but not the Entered event or the exit notice sent to the controller.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

namespace DRARITEC.Bears
{
    public class InteractiveZone : ActivatableObject
    {
        private SphereCollider _sphereCollider;
        private float _standTimer;

        [SerializeField]
        private List<HeroTypes> _availableFor = new List<HeroTypes>()
            {
                HeroTypes.Kesha,
                HeroTypes.Clod,
                HeroTypes.Fox
            };
            
        [SerializeField]
        private bool _isactive = true;
        
        [SerializeField] private bool _canBeOverridenByNestedInteractiveZones = true;
        
        public List<EventDelegate> OnEnter = new List<EventDelegate>();
        public List<EventDelegate> OnExit = new List<EventDelegate>();
        public List<EventDelegate> OnStay = new List<EventDelegate>();
        public List<EventDelegate> OnStand = new List<EventDelegate>();

        public List<HeroTypes> AvailableFor
        {
            get { return _availableFor; }
        }

        public InteractiveZone ChildInteractiveZone { get; private set; }

        public override void Awake()
        {
            base.Awake();
            _sphereCollider = GetComponent<SphereCollider>();

            // Only the first direct child with an InteractiveZone is kept; deeper or later ones
            // are ignored.
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                var iz = child.GetComponent<InteractiveZone>();
                if (iz != null)
                {
                    ChildInteractiveZone = iz;
                    break;
                }
            }
        }

        public void Activate()
        {
            _isactive = true;
        }

        public void Deactivate()
        {
            _isactive = false;
        }

        bool IsInTrigger(Transform target)
        {
            if (_sphereCollider == null)
            {
                return false;
            }
            
            // Comparing squared distances avoids a square root: with radius 2 and a target 1.5
            // away, 2.25 < 4, so the target is inside.
            return Vector3.SqrMagnitude(target.position - transform.position) < _sphereCollider.radius * _sphereCollider.radius;
        }

        public event Action Entered;

        public void OnTriggerEnter(Collider other)
        {
            var controller = other.GetComponent<PlayerControl>();
            // Entry needs an active hero of an allowed type that is either under control or
            // playing an AerostatEvent animation.
            if (controller != null && controller.gameObject.activeSelf && 
               _availableFor.Contains(controller.HeroType) && 
               (controller.CurrentAnimationEvent is AerostatEvent || (controller.IsControlled)))
            {
                // Unlike the stay check, this ignores whether the child zone is active.
                if (_canBeOverridenByNestedInteractiveZones && ChildInteractiveZone != null && ChildInteractiveZone.IsInTrigger(other.transform))
                {
                    return;
                }
                if (_isactive)
                {
                    EventDelegate.Execute(OnEnter);
                }

                // Raised after the OnEnter list, even when the zone is inactive.
                var entered = Entered;
                if (entered != null)
                {
                    entered();
                }
            }
        }

        public void OnTriggerExit(Collider other)
        {
            // The zone has one stand timer, so any collider leaving resets it.
            _standTimer = 0;
            var controller = other.GetComponent<PlayerControl>();
            // Exit accepts any PlayerControl, without the hero-type or control checks used on
            // entry.
            if (controller != null)
            {
                controller.OnExitInteractiveZone(this);
                if (_isactive)
                {
                    EventDelegate.Execute(OnExit);
                }
            }
        }

        public void OnTriggerStay(Collider other)
        {
            if (!_isactive)
            {
                return;
            }
            var controller = other.GetComponent<PlayerControl>();
            if (controller != null && controller.IsControlled && controller.gameObject.activeSelf)
            {
                if (_canBeOverridenByNestedInteractiveZones && ChildInteractiveZone != null && ChildInteractiveZone._isactive &&  ChildInteractiveZone.IsInTrigger(other.transform))
                {
                    return;
                }
                // Standing still adds up time. After more than 0.5 s the controller gets OnStand
                // on every stay callback until the player moves, which zeroes the timer.
                if (controller.CurrentSpeed == 0)
                {
                    _standTimer += Time.deltaTime;
                    if (_standTimer > 0.5f)
                    {
                        controller.OnStayInInteractiveZone(OnStand, this);
                    }
                }
                else
                {
                    _standTimer = 0;
                }
                // OnStay runs on every stay callback, whether the player moves or not.
                EventDelegate.Execute(OnStay);
            }
        }
    }
}
