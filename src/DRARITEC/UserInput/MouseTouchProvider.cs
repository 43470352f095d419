using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.UserInput
{
    /// <summary>
    /// Reads the mouse in the editor: button 0 held down is one touch, the wheel is DeltaZoom.
    /// </summary>
    internal class MouseTouchProvider : UnityTouchProvider
    {
        public override void Update()
        {
            _touches = new List<Touch>();
            if (Input.GetMouseButton(0))
            {
                _touches.Add(new Touch
                {
                    Position = Input.mousePosition,
                    TouchFirstFrame = Input.GetMouseButtonDown(0),
                    Id = 0
                });
            }
            _deltaZoom = Input.GetAxis("Mouse ScrollWheel");
        }
    }
}
