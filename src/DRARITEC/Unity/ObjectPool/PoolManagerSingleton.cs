using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Unity.ObjectPool
{
    /// <summary>
    /// Reuses instances of prefabs: Pop hands out a pushed instance of the prefab, or a new one
    /// when none is left; Push takes an instance back.
    /// </summary>
    public static class PoolManagerSingleton
    {
        private static readonly Dictionary<GameObject, List<PoolObject>> _pushed = new Dictionary<GameObject, List<PoolObject>>();

        /// <summary>
        /// Places the instance under parent at the local position pos and sets it active or not.
        /// </summary>
        public static PoolObject Pop(GameObject prefab, Vector3 pos, Transform parent, bool activate)
        {
            PoolObject poolObject = null;
            List<PoolObject> pushed;
            if (_pushed.TryGetValue(prefab, out pushed))
            {
                // Instances destroyed with their parents (e.g. on a scene load) are forgotten.
                pushed.RemoveAll(p => p.Instance == null);
                if (pushed.Count > 0)
                {
                    poolObject = pushed[pushed.Count - 1];
                    pushed.RemoveAt(pushed.Count - 1);
                }
            }

            if (poolObject == null)
            {
                poolObject = new PoolObject(prefab, Object.Instantiate(prefab));
            }

            var instance = poolObject.Instance;
            instance.transform.SetParent(parent);
            instance.transform.localPosition = pos;
            instance.SetActive(activate);
            return poolObject;
        }

        public static void Push(PoolObject poolObject, bool deactivate)
        {
            if (deactivate)
            {
                poolObject.Instance.SetActive(false);
            }

            List<PoolObject> pushed;
            if (!_pushed.TryGetValue(poolObject.Prefab, out pushed))
            {
                pushed = new List<PoolObject>();
                _pushed.Add(poolObject.Prefab, pushed);
            }
            pushed.Add(poolObject);
        }
    }
}
