/*
 * Runs a character gag: the active hero walks to an enter point, plays a named animator trigger,
 * is parented into slots at set stages and is released at an exit point. StartAnimationEvent picks
 * the hero's slot actions; after a delay, a coroutine hooks the matching MechanimAnimationEvent on
 * the hero's animator and sends the hero walking. Reaching the target fires the triggers, state
 * enter snaps the hero into place and runs the Enter slot actions, and state exit restores camera,
 * control and position. The static IsAnimationEventStarted is shared by every instance, so one gag
 * runs at a time, and _isExited blocks a restart of this instance until state exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Statistics;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class AnimationEvent : SceneObject
    {
        /// <summary>
        /// Seconds between StartAnimationEvent and the walk; calling CancelAnimationEvent within
        /// this window stops the gag.
        /// </summary>
        [SerializeField] private float _startAnimationEventDelay;
        /// <summary>
        /// Overwritten with this transform in Awake and again on each run, then replaced by the
        /// hero's enter point when one is set. The hero walks to it and is snapped to its position
        /// and rotation on state enter.
        /// </summary>
        [SerializeField]
        protected Transform _beginAnimationPosition;
        [SerializeField]
        private string _animationName;



        /// <summary>
        /// Its first child at Start is the object Kesha takes on the event frame; the slot itself
        /// is handed to ReturnObject at state exit.
        /// </summary>
        [SerializeField]
        private MapSlot _theObjectInteractWithSlot;
        private PlayerControl _playerControl;
        /// <summary>
        /// Camera target from before the gag, restored and cleared at state exit; null means there
        /// is nothing to restore.
        /// </summary>
        private GameObject _lastFollowObject;
        private MechanimAnimationEvent _animationEvent;

        /// <summary>
        /// Other animators cued with a trigger named after the hero, each optionally moving the
        /// camera.
        /// </summary>
        [SerializeField] private SparedAnimation[] _sparedAnimations;

        /// <summary>
        /// Clod and Fox fall back to Kesha's actions when their own array is null.
        /// </summary>
        [SerializeField]
        private PutActiveHeroInSlotAction[] _keshaPutInSlotActions;
        [SerializeField]
        private PutActiveHeroInSlotAction[] _clodPutInSlotActions;
        [SerializeField]
        private PutActiveHeroInSlotAction[] _foxPutInSlotActions;
        /// <summary>
        /// Chosen on each run; Enter actions are read at state enter and Exit actions on
        /// interruption.
        /// </summary>
        private PutActiveHeroInSlotAction[] _putInSlotActions; 

        [SerializeField] private GameObject _keshaEnterPoint;
        [SerializeField] private GameObject _clodEnterPoint;
        [SerializeField] private GameObject _foxEnterPoint;
        /// <summary>
        /// Clod and Fox fall back to _exitPoint; with no exit point, the hero stays where the
        /// animation left it.
        /// </summary>
        [SerializeField] private Transform _exitPoint;
        [SerializeField] private Transform _clodExitPoint;
        [SerializeField] private Transform _foxExitPoint;
        [SerializeField] private Transform _outsidePoint;

        [Dependency]
        public StatsCollector StatsCollector { get; set; }

        /// <summary>
        /// OnStarAnimation runs on start; OnStopAnimation runs on cancel and again at state exit.
        /// </summary>
        public List<EventDelegate> OnStarAnimation = new List<EventDelegate>();
        public List<EventDelegate> OnStopAnimation = new List<EventDelegate>();

        public event Action AnimationEventStarted;
        public static bool IsAnimationEventStarted { get; private set; }
        /// <summary>
        /// False from a start until state exit or a cancelled delay, so this instance cannot
        /// overlap itself.
        /// </summary>
        private bool _isExited = true;
        private PlayerControl _animatedHero;
        public PlayerControl AnimatedHero 
        {
            get 
            {
                return _animatedHero;
            } 
        }

        /// <summary>
        /// Read only once, when the start delay ends.
        /// </summary>
        private bool _cancel;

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


        private GameObject _theObjectInteractWithInstance;

        public Transform ExitPoint
        {
            get
            {
                return _exitPoint;
            }
        }

        public Transform ClodExitPoint
        {
            get
            {
                return _clodExitPoint;
            }
        }
        
        public Transform FoxExitPoint
        {
            get
            {
                return _foxExitPoint;
            }
        }
        
        public Transform OutsidePoint
        {
            get
            {
                return _outsidePoint;
            }
        }

        [Dependency] 
        public FollowObject FollowObject { get; set; }

        /// <summary>
        /// Assumes the Animator sits two levels below the PlayerControl, the same lookup the
        /// state-enter and frame handlers use.
        /// </summary>
        public PlayerControl GetPlayerControlFromAnimator(Animator animator)
        {
            return animator.transform.parent.parent.GetComponent<PlayerControl>();
        }

        public virtual void StartAnimationEvent()
        {
            if (IsAnimationEventStarted)
                return;

            if (!_isExited)
                return;

            _isExited = false;
            _cancel = false;

            _animatedHero = EndlessLandscape.Instance.ActiveHero;

            if (_animatedHero == null)
            {
                Debug.LogError("Animated hero is null");
            }

            // Any other hero type keeps the array chosen by an earlier run.
            switch (_animatedHero.HeroType)
            {
                case HeroTypes.Kesha:
                    _putInSlotActions = _keshaPutInSlotActions;
                    break;
                case HeroTypes.Clod:
                    _putInSlotActions = _clodPutInSlotActions != null ? _clodPutInSlotActions : _keshaPutInSlotActions;
                    break;
                case HeroTypes.Fox:
                    _putInSlotActions = _foxPutInSlotActions != null ? _foxPutInSlotActions : _keshaPutInSlotActions;
                    break;
            }

            if (_putInSlotActions == null)
            {
                Debug.LogError("Can't find PutInSlotActions for " + _animatedHero.HeroType);
            }

            // The coroutine starts before the static flag is set. The hero link, OnStarAnimation
            // and AnimationEventStarted all run within this call.
            StartCoroutine(StartAnimationEventCoroutine(_startAnimationEventDelay));

            _animatedHero.CurrentAnimationEvent = this;

            EventDelegate.Execute(OnStarAnimation);

            if (AnimationEventStarted != null)
                AnimationEventStarted();

            IsAnimationEventStarted = true;
            print("Start Animation Event");
        }

        /// <summary>
        /// A null slot unparents the hero and puts it at this object with the same 18 degree X tilt
        /// used at exit. A slot puts the hero at the slot's origin with unit scale.
        /// </summary>
        private void PutActiveHeroInSlot(PutActiveHeroInSlotAction putInSlotAction)
        {
            _animatedHero.transform.SetParent(putInSlotAction.Slot);

            if (putInSlotAction.Slot == null)
            {
                _animatedHero.transform.position = transform.position;
                _animatedHero.transform.rotation = Quaternion.Euler(18, 0, 0);
            }
            else
            {
                _animatedHero.transform.localPosition = Vector3.zero;
                _animatedHero.transform.localScale = Vector3.one;
                _animatedHero.transform.localRotation = Quaternion.identity;
            }
        }

        private IEnumerator PutActiveHeroInSlotCoroutine(PutActiveHeroInSlotAction putInSlotAction)
        {
            // With no positive delay, the hero is placed at once, since the coroutine runs
            // synchronously up to its first yield.
            if (putInSlotAction.Delay > 0)
                yield return new WaitForSeconds(putInSlotAction.Delay);

            PutActiveHeroInSlot(putInSlotAction);
        }

        public override void Awake()
        {
            base.Awake();
            _beginAnimationPosition = transform;
        }

        public void Start()
        {
            if (_theObjectInteractWithSlot != null && _theObjectInteractWithSlot.transform.childCount > 0)
                _theObjectInteractWithInstance = _theObjectInteractWithSlot.transform.GetChild(0).gameObject;
        }

        /// <summary>
        /// Does not undo a gag already past its delay; state exit still finishes that run.
        /// </summary>
        public virtual void CancelAnimationEvent()
        {

            _cancel = true;

            EventDelegate.Execute(OnStopAnimation);
        }

        private IEnumerator StartSparedAnimationEventCoroutine(Animator animator, float delay)
        {
            yield return new WaitForSeconds(delay);
            // The trigger is named after the hero's GameObject.
            animator.SetTrigger(_animatedHero.name);
        }

        private IEnumerator StartAnimationEventCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            // A cancel during the delay skips the whole sequence and lets a gag start again.
            if (!_cancel)
            {
                var playerControl = _animatedHero;
                if (playerControl == null)
                {
                    yield break;
                }

                StatsCollector.CharacterGagActivated(playerControl.name, _animationName);

                // Control is taken away here; the target handler fires the trigger only while the
                // hero is still not controlled.
                playerControl.IsControlled = false;
                playerControl.TargetReached += ActiveHeroOnTargetReached;

                var animationEvents = playerControl.Animator.GetBehaviours<MechanimAnimationEvent>();
                // Null when no behaviour has this name; more than one behaviour with the same name
                // makes SingleOrDefault throw.
                _animationEvent = animationEvents.SingleOrDefault(ae => ae.AnimationName == _animationName);


                if (_animationEvent == null)
                {
                    Debug.LogError("MechanimAnimationEvent with name " + _animationName + " didn't find");
                }
                else
                {

                    // These handlers each remove themselves when they fire, so they run once per
                    // run.
                    _animationEvent.StateExit += AnimationEventOnStateExit;
                    _animationEvent.StateEnter += AnimationEventOnStateEnter;

                    // Only Kesha takes the object, and only when a slot is set.
                    if (_animatedHero.HeroType == HeroTypes.Kesha && _theObjectInteractWithSlot != null)
                    {
                        _animationEvent.AnimationEventFrameReached += TakeObjectAnimationFrameReached;
                    }
                }

                // Null when the behaviour is missing or not interruptable, which skips
                // interruption handling.
                var interruptableAnimationEvent = _animationEvent as InterruptableMechanimAnimationEvent;

                if (interruptableAnimationEvent != null)
                {
                    // Removed first, so a gag run several times keeps one handler of each.
                    interruptableAnimationEvent.Interrupted -= AnimationInterrupted;
                    interruptableAnimationEvent.Interrupted += AnimationInterrupted;
                    interruptableAnimationEvent.Interrupting -= AnimationInterrupting;
                    interruptableAnimationEvent.Interrupting += AnimationInterrupting;
                }

                // A hero without an enter point of its own uses this transform.
                _beginAnimationPosition = transform;
                if (_animatedHero.HeroType == HeroTypes.Kesha && _keshaEnterPoint != null)
                {
                    _beginAnimationPosition = _keshaEnterPoint.transform;
                }
                else if (_animatedHero.HeroType == HeroTypes.Clod && _clodEnterPoint != null)
                {
                    _beginAnimationPosition = _clodEnterPoint.transform;
                }
                else if (_animatedHero.HeroType == HeroTypes.Fox && _foxEnterPoint != null)
                {
                    _beginAnimationPosition = _foxEnterPoint.transform;
                }

                // The walk ends in ActiveHeroOnTargetReached.
                playerControl.MoveTo(_beginAnimationPosition.position);
            }
            else
            {
                IsAnimationEventStarted = false;
                _isExited = true;
            }
        }

        /// <summary>
        /// Runs once: detaches itself and sets each spared animator's hero-named bool to false.
        /// </summary>
        private void AnimationInterrupting()
        {
            var interruptableAnimationEvent = _animationEvent as InterruptableMechanimAnimationEvent;

            if (interruptableAnimationEvent != null)
            {
                interruptableAnimationEvent.Interrupting -= AnimationInterrupting;

                foreach (var sparedAnimation in _sparedAnimations)
                {
                    if (sparedAnimation.SparedAnimator != null)
                    {
                        sparedAnimation.SparedAnimator.SetBool(_animatedHero.name, false);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the hero into each Exit-stage slot. The handler stays attached, and the
        /// remove-then-add in the start coroutine keeps it single.
        /// </summary>
        private void AnimationInterrupted()
        {

            foreach (var putActiveHeroInSlotAction in _putInSlotActions.Where(a => a.AnimationStage == AnimationStages.Exit))
            {
                StartCoroutine(PutActiveHeroInSlotCoroutine(putActiveHeroInSlotAction));
            }
        }

        /// <summary>
        /// Runs on the first entry only; the hero is found from the animator hierarchy, not from
        /// _animatedHero.
        /// </summary>
        private void AnimationEventOnStateEnter(Animator animator, AnimatorStateInfo arg2, int arg3)
        {
            _animationEvent.StateEnter -= AnimationEventOnStateEnter;



            var playerControl = animator.transform.parent.parent.GetComponent<PlayerControl>();

            playerControl.IsCurrentlyAnimated = true;

            playerControl.transform.position = _beginAnimationPosition.position;


            // The CharacterController stays off until state exit turns it back on.
            playerControl.CharacterController.enabled = false;

            playerControl.SetRotation(_beginAnimationPosition.rotation);

            foreach (var putActiveHeroInSlotAction in _putInSlotActions.Where(a => a.AnimationStage == AnimationStages.Enter))
            {
                // Zero-delay actions are applied within this call; the others wait in a coroutine.
                if (putActiveHeroInSlotAction.Delay == 0)
                    PutActiveHeroInSlot(putActiveHeroInSlotAction);
                else
                    StartCoroutine(PutActiveHeroInSlotCoroutine(putActiveHeroInSlotAction));
            }
        }

        /// <summary>
        /// Runs once per run and hands the object found at Start to the hero.
        /// </summary>
        private void TakeObjectAnimationFrameReached(Animator animator)
        {
            _animationEvent.AnimationEventFrameReached -= TakeObjectAnimationFrameReached;

            var playerControl = animator.transform.parent.parent.GetComponent<PlayerControl>();

            playerControl.TakeObject(_theObjectInteractWithInstance);
        }

        /// <summary>
        /// Clears the static flag before anything else, so another gag can start right away;
        /// _isExited is set only at the end.
        /// </summary>
        private void AnimationEventOnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int arg3)
        {
            IsAnimationEventStarted = false;

            if (_lastFollowObject != null)
            {
                FollowObject.FollowObj = _lastFollowObject;
                _lastFollowObject = null;
            }

            _animationEvent.StateExit -= AnimationEventOnStateExit;

            var playerControl = _animatedHero;

            if (_theObjectInteractWithSlot != null)
            {
                playerControl.ReturnObject(_theObjectInteractWithSlot.gameObject);
            }

            // Control returns after half a second, while the remaining reset steps run now.
            StartCoroutine(WaiSetPlayerContollable());

            playerControl.CharacterController.enabled = true;

            playerControl.IsCurrentlyAnimated = false;

            playerControl.ResetRotation();

            // Unparents the hero from any slot before it is moved to the exit point.
            playerControl.transform.parent = null;

            playerControl.transform.rotation = Quaternion.Euler(18, 0, 0);

            EventDelegate.Execute(OnStopAnimation);


            var exitPoint = _exitPoint;

            if (_animatedHero.HeroType == HeroTypes.Clod)
            {
                exitPoint = _clodExitPoint == null ? _exitPoint : _clodExitPoint;
            }
            else if (_animatedHero.HeroType == HeroTypes.Fox)
            {
                exitPoint = _foxExitPoint == null ? _exitPoint : _foxExitPoint;
            }

			if (exitPoint != null)
			{
				_animatedHero.transform.position = exitPoint.position;
			}

            _isExited = true;
        }

        private IEnumerator WaiSetPlayerContollable()
        {
            yield return new WaitForSeconds(0.5f);
            // A gag started in the meantime keeps the hero until its own exit.
            if (!IsAnimationEventStarted)
                _animatedHero.IsControlled = true;
        }

        /// <summary>
        /// Fires only if control was not handed back before arrival, and then detaches itself. With
        /// _animationName "Swing", Fox also gets "Swing_Sprites".
        /// </summary>
        private void ActiveHeroOnTargetReached(PlayerControl playerControl)
        {
            if (!playerControl.IsControlled)
            {
                playerControl.TargetReached -= ActiveHeroOnTargetReached;
                playerControl.Animator.SetTrigger(_animationName);

                if (playerControl.HeroType == HeroTypes.Fox)
                {
                    playerControl.Animator.SetTrigger(_animationName + "_Sprites");
                }

                foreach (var sparedAnimation in _sparedAnimations)
                {
                    if (sparedAnimation.SparedAnimator != null)
                    {
                        if (sparedAnimation.SparedAnimationDelay == 0)
                        {
                            sparedAnimation.SparedAnimator.SetTrigger(_animatedHero.name);
                        }
                        else
                        {
                            StartCoroutine(StartSparedAnimationEventCoroutine(sparedAnimation.SparedAnimator,
                                sparedAnimation.SparedAnimationDelay));
                        }
                    }

                    // Stores the camera target from before the gag so state exit can restore it; with
                    // several camera positions the last one is followed.
                    if (sparedAnimation.AnimationCameraPosition != null)
                    {
                        if (_lastFollowObject == null)
                            _lastFollowObject = FollowObject.FollowObj;
                        FollowObject.FollowObj = sparedAnimation.AnimationCameraPosition.gameObject;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Set per entry in the inspector; a zero delay cues the animator the moment the hero arrives.
    /// </summary>
    [Serializable]
    public class SparedAnimation
    {
        public Transform AnimationCameraPosition;

        public Animator SparedAnimator;

        public float SparedAnimationDelay;
    }

    /// <summary>
    /// Stage picks when the action runs: Enter at state enter, Exit when an interruptable event
    /// reports an interruption.
    /// </summary>
    [Serializable]
    public class PutActiveHeroInSlotAction
    {
        public AnimationStages AnimationStage;

        public float Delay;

        public Transform Slot;
    }
}
