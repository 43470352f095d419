/*
 * Drives a lacing step in which each lacer slider is pulled to _maxValue in turn. Filling one
 * lacer hides its thumb and shows the next lacer. Filling the last lacer completes the step and
 * shows the lace end.
 */
namespace DRARITEC.Bears
{
    using System.Collections.Generic;
    using Audio;
    using UnityEngine;

    public class LacingWnd : WearSubMinigame
    {
        [SerializeField]
        private List<UISlider> _lacers = new List<UISlider>();
        [SerializeField]
        private GameObject _laceEnd;

        [SerializeField]
        private float _minValue;
        [SerializeField]
        private float _maxValue = 1;

        protected override void InitSliders()
        {
            base.InitSliders();

            _lacers[0].value = 0;
        }
        
        public override void SliderValueChanged(UISlider slider)
        {
            base.SliderValueChanged(slider);

            // The value is held inside [_minValue, _maxValue] before any check, so the completion
            // test below compares a clamped value.
            slider.value = Mathf.Clamp(slider.value, _minValue, _maxValue);

            var index = _lacers.IndexOf(slider);

            // The lace sound plays only after the base class finishes its start delay, so moves
            // made during setup stay silent.
            if (IsInitialized)
            {
                Sound.LaceFasten.PlayAfterStop();
            }

            if (slider.value >= _maxValue)
            {
                slider.thumb.gameObject.SetActive(false);
                if (index == _lacers.Count - 1)
                {
                    OnCompleted();
                    _laceEnd.gameObject.SetActive(true);
                }
                else
                {
                    _lacers[index + 1].gameObject.SetActive(true);
                }
            }
        }
    }
}
