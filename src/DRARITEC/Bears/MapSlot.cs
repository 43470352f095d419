/*
 * Instantiates the serialized prefab in Awake as a child and resets its local position, scale and
 * rotation so it sits exactly on the slot.
 */
using UnityEngine;

namespace DRARITEC.Bears
{
    public class MapSlot : MonoBehaviour
    {
        [SerializeField]
        private GameObject _prefab;

        public virtual void Awake()
        {
            var prefabGo = Instantiate(_prefab);
            prefabGo.transform.SetParent(transform);
            prefabGo.transform.localPosition = Vector3.zero;
            prefabGo.transform.localScale = Vector3.one;
            prefabGo.transform.localRotation = Quaternion.identity;
        }
    }
}
