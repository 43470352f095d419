using System.Collections;
using DRARITEC.Audio;
using UnityEngine;

namespace DRARITEC.Bears
{
    /// <summary>
    /// The balloon ride: carries the active hero along the path from the start point to the
    /// destination, then sets it down there and gives control back. The riding hero keeps its
    /// collider, so zones on the way still see it.
    /// </summary>
    public class AerostatEvent : AnimationEvent
    {
        [SerializeField]
        private float _flightDuration = 5f;

        private bool _isFlying;

        public CurvySpline Path { private get; set; }

        public Transform StartPoint { private get; set; }

        public Transform DestinationPoint { private get; set; }

        public override void StartAnimationEvent()
        {
            if (IsAnimationEventStarted || _isFlying)
            {
                return;
            }

            StartCoroutine(Fly(EndlessLandscape.Instance.ActiveHero));
        }

        private IEnumerator Fly(PlayerControl hero)
        {
            _isFlying = true;
            hero.IsControlled = false;
            hero.CurrentAnimationEvent = this;
            hero.transform.position = StartPoint.position;

            Sound.BallonDoor.Play();
            Sound.BallonFlight.Play();

            var time = 0f;
            while (time < _flightDuration)
            {
                yield return null;
                time += Time.deltaTime;
                var position = Path.Interpolate(Mathf.Clamp(time / _flightDuration, 0f, 1f));
                transform.position = position;
                hero.transform.position = position;
            }

            transform.position = DestinationPoint.position;
            hero.transform.position = DestinationPoint.position;
            hero.CurrentAnimationEvent = null;
            hero.IsControlled = true;
            _isFlying = false;
        }
    }
}
