using UnityEngine;

namespace DRARITEC.Unity.ObjectPool
{
    /// <summary>
    /// An instance handed out by PoolManagerSingleton, with the prefab it was made from.
    /// </summary>
    public class PoolObject
    {
        public PoolObject(GameObject prefab, GameObject instance)
        {
            Prefab = prefab;
            Instance = instance;
        }

        public GameObject Prefab { get; private set; }

        public GameObject Instance { get; private set; }
    }
}
