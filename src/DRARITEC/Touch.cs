using UnityEngine;

namespace DRARITEC
{
    /// <summary>
    /// A touch as the game's input controllers report it, whatever the device.
    /// </summary>
    public class Touch
    {
        /// <summary>
        /// Screen position in pixels.
        /// </summary>
        public Vector2 Position { get; set; }

        /// <summary>
        /// True only on the frame the touch began.
        /// </summary>
        public bool TouchFirstFrame { get; set; }

        public int Id { get; set; }
    }
}
