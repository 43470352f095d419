// Stand-in for NGUI's UICamera: only the object under the touch, which the host sets.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>The object under the touch; UIDragDropItem drops onto it.</summary>
    public static GameObject hoveredObject;
}
