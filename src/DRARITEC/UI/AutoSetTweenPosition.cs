/*
 * At Start it places an anchored NGUI widget just outside one edge and sets its TweenPosition to
 * slide it back in by one widget size. The widget's width and height are read first, the chosen
 * side's two anchor offsets are shifted by that size and applied, then the tween runs from the new
 * local position to a point one size inward. The anchors must be applied before the tween is set,
 * because the tween's start is read from localPosition.
 */
using UnityEngine;

namespace DRARITEC.UI
{
    [RequireComponent(typeof(TweenPosition), typeof(UIWidget))]
    public class AutoSetTweenPosition : MonoBehaviour
    {
        /// <summary>
        /// Side chosen in the Inspector; it picks both the anchor offsets and the tween direction.
        /// </summary>
        [SerializeField] private LocationState _locationState;
        private UIWidget _uiWidget;
        private TweenPosition _tweenPosition;
        private int _widgetHeight;
        private int _widgetWidth;

        public void Start()
        {
            _uiWidget = GetComponent<UIWidget>();
            _tweenPosition = GetComponent<TweenPosition>();

            // Size is captured before the anchor offsets change, since those changes can move or
            // resize the widget.
            _widgetHeight = _uiWidget.height;
            _widgetWidth = _uiWidget.width;

            SetAnchors();
            SetTweenPosition();
        }

        private void SetAnchors()
        {
            if (!_uiWidget.isAnchored)
            {
                // Only logs; the anchor edits still run on an unanchored widget.
                Debug.LogError(name + " not set anchor");
            }
            
            // Applies the current anchors first, so the offsets are edited from an up-to-date
            // layout.
            _uiWidget.UpdateAnchors();
            switch (_locationState)
            {
                case LocationState.Up:
                    _uiWidget.topAnchor.absolute = _widgetHeight;
                    _uiWidget.bottomAnchor.absolute = 0;
                    break;
                case LocationState.Down:
                    _uiWidget.topAnchor.absolute = 0;
                    _uiWidget.bottomAnchor.absolute = -_widgetHeight;
                    break;
                case LocationState.Left:
                    _uiWidget.leftAnchor.absolute = -_widgetWidth;
                    _uiWidget.rightAnchor.absolute = 0;
                    break;
                case LocationState.Right:
                    _uiWidget.leftAnchor.absolute = 0;
                    _uiWidget.rightAnchor.absolute = _widgetWidth;
                    break;
            }
            // Applies the edited offsets so transform.localPosition below reflects the shifted
            // placement.
            _uiWidget.UpdateAnchors();
        }

        private void SetTweenPosition()
        {
            _tweenPosition.from = transform.localPosition;
            switch (_locationState)
            {
                case LocationState.Up:
                    // Example: height 100 and start (0, 300, 0) give an end of (0, 200, 0), moving
                    // down into view.
                    _tweenPosition.to = transform.localPosition - new Vector3(0, _widgetHeight, 0);
                    break;
                case LocationState.Down:
                    _tweenPosition.to = transform.localPosition + new Vector3(0, _widgetHeight, 0);
                    break;
                case LocationState.Left:
                    _tweenPosition.to = transform.localPosition + new Vector3(_widgetWidth, 0, 0);
                    break;
                case LocationState.Right:
                    _tweenPosition.to = transform.localPosition - new Vector3(_widgetWidth, 0, 0);
                    break;
            }
        }
            
        private enum LocationState
        {
            Up,
            Down,
            Left,
            Right
        }
    }
}
