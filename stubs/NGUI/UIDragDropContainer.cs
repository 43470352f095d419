// Stand-in for NGUI's UIDragDropContainer: a surface that dropped UIDragDropItems are put under.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
}
