using System.Collections.Generic;
using System.Linq;

namespace DRARITEC.UserInput
{
    /// <summary>
    /// Polls its touch provider each Update while enabled and keeps what it reported until the
    /// next Update; while disabled it reports no touches and no zoom.
    /// </summary>
    internal class InputController : IInputController
    {
        private List<Touch> _touches = new List<Touch>();
        private float _deltaZoom;

        [Dependency]
        public ITouchProvider TouchProvider { get; set; }

        public bool IsEnabled { get; set; }

        public IEnumerable<Touch> Touches
        {
            get
            {
                return _touches;
            }
        }

        public float DeltaZoom
        {
            get
            {
                return _deltaZoom;
            }
        }

        public void ResetTouches()
        {
            TouchProvider.ClearTouches();
            _touches = TouchProvider.Touches.ToList();
        }

        public void Update()
        {
            if (!IsEnabled)
            {
                _touches = new List<Touch>();
                _deltaZoom = 0;
                return;
            }

            TouchProvider.Update();
            _touches = TouchProvider.Touches.ToList();
            _deltaZoom = TouchProvider.DeltaZoom;
        }
    }
}
