/*
 * Completes once every other sub-minigame under this object has raised its Completed event,
 * counting those events.
 */
namespace DRARITEC.Bears
{
    using UnityEngine;


    public class ComboWnd : WearSubMinigame
    {
        [SerializeField]
        private WearSubMinigame[] _subWindows;
        [SerializeField]
        private float _minSliderValue;
        private UISlider _slider;
        [SerializeField]
        private float _maxSliderValue = 1;
        private int _completedCounter = 0;

        public override void Awake()
        {
            base.Awake();
            _subWindows = GetComponentsInChildren<WearSubMinigame>();
            foreach (var subWindow in _subWindows)
            {
                subWindow.Completed += SubWindow_Completed;
            }
        }

        private void SubWindow_Completed()
        {
            _completedCounter++;
            // GetComponentsInChildren also returns this component, so the array holds this window
            // plus its sub-windows, and Length - 1 is the number of sub-windows.
            if (_completedCounter == _subWindows.Length - 1)
            {
                OnCompleted();
            }
        }
    }
}
