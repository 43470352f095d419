// Stand-in for Unity's Animator, AnimatorStateInfo, ScriptableObject and StateMachineBehaviour (UnityEngine):
// parameters are kept, states are played by name, normalized time advances over a length the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal override Object CloneAsset(Cloner cloner)
        {
            var copy = (ScriptableObject)Activator.CreateInstance(GetType(), true);
            copy.name = name;
            cloner.CopyFields(this, copy, false);
            return copy;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public struct AnimatorStateInfo
    {
        internal string _name;

        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == fullPathHash || h == shortNameHash;
        }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private Dictionary<string, float> _lengths = new Dictionary<string, float>();
        private Dictionary<string, List<StateMachineBehaviour>> _behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        [NonSerialized] private string _state;
        [NonSerialized] private float _normalizedTime;

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            return (int)Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(name));
        }

        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { return _parameters.TryGetValue(name, out var v) && v is bool b && b; }
        /// <summary>
        /// Triggers are stored as plain bools and nothing here reads them to change state, so one
        /// stays set until ResetTrigger; in Unity a transition that fires consumes it.
        /// </summary>
        public void SetTrigger(string name) { _parameters[name] = true; }
        public void ResetTrigger(string name) { _parameters[name] = false; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }

        /// <summary>
        /// A state whose length was never set counts as one second; Unity takes the length from the
        /// state's clip.
        /// </summary>
        internal float Length(string state)
        {
            return state != null && _lengths.TryGetValue(state, out var l) ? l : 1f;
        }

        internal void SetLength(string state, float seconds)
        {
            _lengths[state] = seconds;
        }

        internal void AddBehaviour(string state, StateMachineBehaviour behaviour)
        {
            if (!_behaviours.TryGetValue(state, out var list)) _behaviours[state] = list = new List<StateMachineBehaviour>();
            list.Add(behaviour);
        }

        /// <summary>
        /// layerIndex is ignored here: there is one layer, whose full path is "Base Layer." plus
        /// the state name, and with no state both hashes come from the empty name.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string s = _state ?? "";
            return new AnimatorStateInfo
            {
                _name = s,
                fullPathHash = StringToHash("Base Layer." + s),
                shortNameHash = StringToHash(s),
                normalizedTime = _normalizedTime,
                length = Length(_state)
            };
        }

        // Leaves the current state (OnStateExit) and enters the named one (OnStateEnter) at once.
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            if (_state != null)
            {
                var old = GetCurrentAnimatorStateInfo(0);
                foreach (var b in Behaviours(_state)) Safe(() => b.OnStateExit(this, old, 0));
            }
            _state = stateName;
            _normalizedTime = float.IsInfinity(normalizedTime) ? 0f : normalizedTime;
            var info = GetCurrentAnimatorStateInfo(0);
            foreach (var b in Behaviours(_state)) Safe(() => b.OnStateEnter(this, info, 0));
        }

        private List<StateMachineBehaviour> Behaviours(string state)
        {
            return _behaviours.TryGetValue(state, out var list) ? new List<StateMachineBehaviour>(list) : new List<StateMachineBehaviour>();
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            var all = GetBehaviours<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var found = new List<T>();
            foreach (var list in _behaviours.Values)
            {
                foreach (var b in list)
                {
                    if (b is T t && !found.Contains(t)) found.Add(t);
                }
            }
            return found.ToArray();
        }

        // One frame: normalized time advances by deltaTime / length, then OnStateUpdate.
        internal void Tick()
        {
            if (_state == null || !isActiveAndEnabled) return;
            _normalizedTime += Time.deltaTime * speed / Length(_state);
            var info = GetCurrentAnimatorStateInfo(0);
            foreach (var b in Behaviours(_state)) Safe(() => b.OnStateUpdate(this, info, 0));
        }

        // As in Unity, an exception in a behaviour is logged, not thrown to the caller.
        private static void Safe(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal override void CopyTo(Component clone, Cloner cloner)
        {
            base.CopyTo(clone, cloner);
            var a = (Animator)clone;
            a._behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
            foreach (var pair in _behaviours)
            {
                a._behaviours[pair.Key] = pair.Value.ConvertAll(b => (StateMachineBehaviour)cloner.CloneAsset(b));
            }
        }
    }
}
