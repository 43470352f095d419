// Stand-in for Unity's UnityEvent and UnityAction (UnityEngine.Events).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> _listeners = new List<UnityAction>();

        /// <summary>
        /// Persistent inspector calls never run here, unlike in Unity.
        /// </summary>
        public void Invoke()
        {
            foreach (var call in Listeners().ToArray()) call();
        }

        private List<UnityAction> Listeners()
        {
            return _listeners ?? (_listeners = new List<UnityAction>());
        }
    }
}
