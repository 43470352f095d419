/*
 * Runs a fastening step in which the player drags each hole slider to its end, in order. Reaching
 * 1 locks a slider, opens the next one and plays the sound chosen by _typeFasten. InitSliders,
 * called by the base class after its start delay, resets the sliders and leaves the first one open
 * to input. SliderValueChanged handles each move, and FixedUpdate ends the step once every slider
 * sits at 1.
 */
namespace DRARITEC.Bears
{
    using System.Collections.Generic;
    using System.Linq;
    using Audio;
    using UnityEngine;

    public class ButtonsWnd : WearSubMinigame
    {
        [SerializeField]
        private List<UISlider> _holes = new List<UISlider>();
        [SerializeField]
        private bool _isHorizontal;
        private float _holesValuesSum;
        private int _currentButtonIndex;
        public TypeFasten _typeFasten;
        private float _sliderMinValue = 0.2f;

        public enum TypeFasten
        {
            ButtonFasten,
            RivetFasten,
            VelcroFasten
        }

        private void SetSliderEnabled(UISlider slider, bool isEnabled)
        {
            slider.GetComponentInChildren<BoxCollider>().enabled = isEnabled;
        }

        private void FixedUpdate()
        {
            // Completion is checked by sum: with three holes at 1, 1 and 1 the sum is 3, which
            // equals the count, so OnCompleted runs.
            _holesValuesSum = _holes.Sum(h => h.value);
            if (_holesValuesSum == _holes.Count)
            {
                OnCompleted();
            }
        }

        protected override void InitSliders()
        {
            base.InitSliders();

            foreach (var hole in _holes)
            {
                hole.value = _sliderMinValue;

                // The added component marks the slider as still open; SliderValueChanged clears
                // the mark when the slider reaches 1.
                var aobj = hole.gameObject.AddComponent<SimpleActivableObject>();
                aobj.IsActive = true;

                if (_isHorizontal)
                {
                    SetSliderEnabled(hole, false);
                }
                hole.value = 0f;
            }
            // The first hole's collider is always turned on so input can start there; an empty
            // _holes list makes this index throw.
            SetSliderEnabled(_holes[0], true);
        }
        
        public void Fix(UISlider slider)
        {
            if (slider.value == 1)
            {
                slider.enabled = false;
                SetSliderEnabled(slider, false);
            }
        }

        public override void SliderValueChanged(UISlider slider)
        {
            base.SliderValueChanged(slider);

            var aobj = slider.GetComponent<SimpleActivableObject>();

            // A slider that has already completed is pinned back at 1.
            if (aobj != null && !aobj.IsActive)
            {
                slider.value = 1;
                return;
            }

            var value = slider.value;
            var index = _holes.IndexOf(slider);

            if (_isHorizontal && index + 1 < _holes.Count)
            {
                // In horizontal mode the next hole follows at half the value, so 0.6 here moves it
                // to 0.3, and it can reach at most 0.5 this way.
                _holes[index + 1].value = Mathf.Clamp(value / 2, 0f, 1);
            }

            if (value == 1f)
            {
                if (aobj != null)
                {
                    aobj.IsActive = false;
                }

                if (index + 1 < _holes.Count)
                {
                    SetSliderEnabled(_holes[index + 1], true);
                }

                switch (_typeFasten)
                {
                    case TypeFasten.ButtonFasten:
                        Sound.ButtonFasten.Play();
                        break;
                    case TypeFasten.RivetFasten:
                        Sound.RivetFasten.Play();
                        break;
                    case TypeFasten.VelcroFasten:
                        Sound.VelcroFasten.Play();
                        break;
                }
            }
        }
    }
}
