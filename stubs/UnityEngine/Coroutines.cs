// Stand-in for Unity's coroutine scheduler and yield instructions (YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, Coroutine, AsyncOperation) and Invoke timers (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This starts as done here, while in Unity it stays false until the operation completes.
        /// </summary>
        public bool isDone { get; internal set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind { Frame, Seconds, EndOfFrame, Child, Until }

        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal bool Done;
        internal WaitKind Kind;
        internal int WaitFrame;
        internal bool WaitInEndPhase;
        internal double WakeTime;
        internal Coroutine Child;
        internal Func<bool> Condition;
    }

    internal static class Coroutines
    {
        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public bool Cancelled;
        }

        private static readonly List<Coroutine> _all = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
        {
            var c = new Coroutine { Owner = owner, Routine = routine };
            _all.Add(c);
            Advance(c);
            return c;
        }

        // Runs the coroutine to its next yield and records what it waits for.
        private static void Advance(Coroutine c)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = c.Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (c.Done) return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object y = c.Routine.Current;
                c.WaitFrame = Runtime.FrameCount;
                c.WaitInEndPhase = Runtime.InEndOfFrame;
                c.Condition = null;
                c.Child = null;
                if (y is WaitForSeconds w)
                {
                    c.Kind = Coroutine.WaitKind.Seconds;
                    c.WakeTime = Runtime.Time + w.Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.Kind = Coroutine.WaitKind.EndOfFrame;
                }
                else if (y is Coroutine || y is IEnumerator)
                {
                    var child = y as Coroutine ?? Start(c.Owner, (IEnumerator)y, c);
                    if (child.Done) continue;
                    c.Kind = Coroutine.WaitKind.Child;
                    c.Child = child;
                }
                else if (y is AsyncOperation op)
                {
                    c.Kind = Coroutine.WaitKind.Until;
                    c.Condition = () => op.isDone;
                }
                else if (y is WWW www)
                {
                    c.Kind = Coroutine.WaitKind.Until;
                    c.Condition = () => www.isDone;
                }
                else
                {
                    c.Kind = Coroutine.WaitKind.Frame;
                }
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.Done = true;
            _all.Remove(c);
            foreach (var parent in _all.ToArray())
            {
                if (!parent.Done && parent.Kind == Coroutine.WaitKind.Child && parent.Child == c && Alive(parent)) Advance(parent);
            }
        }

        private static bool Alive(Coroutine c)
        {
            return !c.Owner._destroyed && c.Owner.gameObject.activeInHierarchy;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in _all.ToArray())
            {
                if (c.Owner == (object)owner && which(c))
                {
                    c.Done = true;
                    _all.Remove(c);
                }
            }
        }

        internal static void Tick()
        {
            foreach (var c in _all.ToArray())
            {
                if (c.Done) continue;
                if (!Alive(c))
                {
                    c.Done = true;
                    _all.Remove(c);
                    continue;
                }
                bool ready;
                switch (c.Kind)
                {
                    case Coroutine.WaitKind.Frame: ready = Runtime.FrameCount > c.WaitFrame; break;
                    case Coroutine.WaitKind.Seconds: ready = Runtime.Time >= c.WakeTime - 1e-6; break;
                    case Coroutine.WaitKind.Until: ready = c.Condition(); break;
                    case Coroutine.WaitKind.Child: ready = c.Child.Done; break;
                    default: ready = false; break;
                }
                if (ready) Advance(c);
            }
            foreach (var i in _invokes.ToArray())
            {
                if (i.Cancelled || Runtime.Time < i.Due - 1e-6) continue;
                if (i.Owner._destroyed)
                {
                    _invokes.Remove(i);
                    continue;
                }
                _invokes.Remove(i);
                if (!Messages.Send(i.Owner, i.Method))
                {
                    Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
                }
            }
        }

        internal static void EndOfFrame()
        {
            foreach (var c in _all.ToArray())
            {
                if (c.Done || c.Kind != Coroutine.WaitKind.EndOfFrame) continue;
                if (c.WaitFrame == Runtime.FrameCount && c.WaitInEndPhase) continue;
                if (Alive(c)) Advance(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Runtime.Time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var i in _invokes.ToArray())
            {
                if (i.Owner == (object)owner && (method == null || i.Method == method))
                {
                    i.Cancelled = true;
                    _invokes.Remove(i);
                }
            }
        }

        internal static void Clear()
        {
            _all.Clear();
            _invokes.Clear();
        }
    }
}
