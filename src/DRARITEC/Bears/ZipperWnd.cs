/*
 * Zipper sub-minigame driven by one slider, whose value is kept between the configured minimum and
 * maximum, with completion reported once it reaches the maximum. The SimpleActivableObject added
 * in Start works as a latch: it is switched off when the value hits the maximum, and after that
 * any further change snaps the slider back to the maximum.
 */
using DRARITEC.Audio;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class ZipperWnd : WearSubMinigame
    {
        [SerializeField]
        private float _minSliderValue;

        [SerializeField]
        private float _maxSliderValue = 1f;

        private UISlider _slider;

        public override void Awake()
        {
            base.Awake();
            _slider = GetComponentInChildren<UISlider>();
        }

        public override void Start()
        {
            base.Start();

            var activator = _slider.gameObject.AddComponent<SimpleActivableObject>();
            activator.IsActive = true;
        }

        protected override void InitSliders()
        {
            base.InitSliders();
            _slider.value = 0f;
        }

        public override void SliderValueChanged(UISlider slider)
        {
            base.SliderValueChanged(slider);

            SimpleActivableObject activator = _slider.GetComponent<SimpleActivableObject>();
            // Once latched, the value is forced back to the maximum and the clamp and fasten sound
            // below are skipped.
            if (activator != null && !activator.IsActive)
            {
                if (activator != null)
                {
                    activator.IsActive = false;
                }

                _slider.value = _maxSliderValue;
                return;
            }

            _slider.value = Mathf.Clamp(_slider.value, _minSliderValue, _maxSliderValue);

            if (_slider.value == _maxSliderValue && activator != null)
                activator.IsActive = false;

            if (IsInitialized)
            {
                Sound.ZipperFasten.PlayAfterStop();
            }
        }

        public void Update()
        {
            // Runs every frame, so OnCompleted is called on each frame in which the value is at or
            // above the maximum.
            if (_slider == null || _slider.value < _maxSliderValue)
                return; 

            OnCompleted();
        }
    }
}
