// Stand-in for NGUI's UIDragScrollView: marks an item that drags its scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
