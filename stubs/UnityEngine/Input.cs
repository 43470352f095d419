// Stand-in for Unity's Input, Touch and TouchPhase (UnityEngine): touches the host puts on the device,
// with Unity's per-frame phases; mouse button 0 mirrors finger 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private class Finger
        {
            public int Id;
            public Vector2 Position;
            public Vector2 FramePosition;
            public bool DownPending;
            public bool UpPending;
            public bool Present;
            public Touch Touch;
        }

        private static readonly List<Finger> _fingers = new List<Finger>();
        private static Touch[] _touches = new Touch[0];
        private static Vector3 _mousePosition;

        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static Vector3 mousePosition { get { return _mousePosition; } }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && Finger0Matches(t => t.phase != TouchPhase.Ended);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Finger0Matches(t => t.phase == TouchPhase.Began);
        }

        private static bool Finger0Matches(System.Func<Touch, bool> test)
        {
            foreach (var t in _touches)
            {
                if (t.fingerId == 0) return test(t);
            }
            return false;
        }

        /// <summary>
        /// This is always 0 here, and an unknown axis name is not rejected. Unity returns the axis
        /// value and throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        private static Finger Get(int id, bool create)
        {
            var f = _fingers.Find(x => x.Id == id);
            if (f == null && create)
            {
                f = new Finger { Id = id };
                _fingers.Add(f);
            }
            return f;
        }

        internal static void Down(Vector2 pos, int id)
        {
            var f = Get(id, true);
            f.Position = pos;
            f.DownPending = true;
            f.UpPending = false;
        }

        internal static void Move(Vector2 pos, int id)
        {
            var f = Get(id, false);
            if (f != null) f.Position = pos;
        }

        internal static void Up(int id)
        {
            var f = Get(id, false);
            if (f != null) f.UpPending = true;
        }

        // Called at the start of each frame: Began, then Moved/Stationary, Ended once, then gone.
        internal static void NextFrame()
        {
            var list = new List<Touch>();
            foreach (var f in _fingers.ToArray())
            {
                var phase = f.Touch.phase;
                if (f.Present && phase == TouchPhase.Ended)
                {
                    f.Present = false;
                    if (!f.DownPending)
                    {
                        _fingers.Remove(f);
                        continue;
                    }
                }
                if (f.DownPending)
                {
                    f.DownPending = false;
                    f.Present = true;
                    phase = TouchPhase.Began;
                    f.FramePosition = f.Position;
                }
                else if (!f.Present)
                {
                    continue;
                }
                else if (f.UpPending)
                {
                    f.UpPending = false;
                    phase = TouchPhase.Ended;
                }
                else
                {
                    phase = f.Position == f.FramePosition ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                f.Touch = new Touch
                {
                    fingerId = f.Id,
                    position = f.Position,
                    deltaPosition = f.Position - f.FramePosition,
                    phase = phase
                };
                f.FramePosition = f.Position;
                list.Add(f.Touch);
                if (f.Id == 0) _mousePosition = f.Position;
            }
            _touches = list.ToArray();
        }

        internal static void Clear()
        {
            _fingers.Clear();
            _touches = new Touch[0];
            _mousePosition = Vector3.zero;
        }
    }
}
