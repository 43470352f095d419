// Stand-in for Unity's RaycastHit (UnityEngine).
namespace UnityEngine
{
    /// <summary>What a ray cast hit; filled in by the physics stand-in.</summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get; internal set; }
    }
}
