/*
 * Awake gathers every mole under this object and subscribes to the static MoleObject events. Each
 * frame, Update first turns new taps into hits, then counts down to the next pop-up. Because those
 * events are shared by every Catch, the handlers ignore moles that are not this one's, and
 * OnDestroy must unsubscribe.
 */
using System;
using System.Linq;
using DRARITEC.UserInput;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DRARITEC.Bears
{
    /// <summary>
    /// The catch game: pops a hidden mole out of its hole, waits that mole's Period before the
    /// next one, and turns a tap on a visible mole into a hit. Each of its moles caught is a
    /// point, each missed a lost life.
    /// </summary>
    public class Catch : SceneObject
    {
        private MoleObject[] _moles;
        private float _timeToNextMole;

        [Dependency]
        public IInputController InputController { private get; set; }

        public event Action ScoreChanged;
        public event Action HpChanged;

        public int Score { get; private set; }

        public override void Awake()
        {
            base.Awake();
            // Passing true includes inactive children, so moles that start disabled still take
            // part.
            _moles = GetComponentsInChildren<MoleObject>(true);
            MoleObject.Catched += OnCatched;
            MoleObject.Missed += OnMissed;
        }

        public void Update()
        {
            foreach (var touch in InputController.Touches)
            {
                // Only a touch's first frame counts, so a held finger hits a mole once.
                if (!touch.TouchFirstFrame)
                {
                    continue;
                }

                // This finds only 2D colliders, so a mole needs one to be tappable.
                var hit = Physics2D.OverlapPoint(Camera.main.ScreenToWorldPoint(touch.Position));
                var mole = hit != null ? hit.GetComponent<MoleObject>() : null;
                if (mole != null && mole.IsVisible)
                {
                    mole.Hit();
                }
            }

            _timeToNextMole -= Time.deltaTime;
            // The timer starts at zero, so the first mole pops up on the first frame. While every
            // mole is visible, the timer stays at or below zero, and a mole pops up as soon as one
            // hides.
            if (_timeToNextMole > 0)
            {
                return;
            }

            var hidden = _moles.Where(m => !m.IsVisible).ToArray();
            if (hidden.Length > 0)
            {
                var mole = hidden[Random.Range(0, hidden.Length)];
                mole.Appear();
                // For example, a mole with Period 1.5 delays the next pop-up by about 1.5 seconds.
                _timeToNextMole = mole.Period;
            }
        }

        private void OnCatched(MoleObject mole)
        {
            if (!_moles.Contains(mole))
            {
                return;
            }

            Score++;
            var handler = ScoreChanged;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnMissed(MoleObject mole)
        {
            if (!_moles.Contains(mole))
            {
                return;
            }

            // No lives are counted here; listeners keep the HP themselves.
            var handler = HpChanged;
            if (handler != null)
            {
                handler();
            }
        }

        private void OnDestroy()
        {
            MoleObject.Catched -= OnCatched;
            MoleObject.Missed -= OnMissed;
        }
    }
}
