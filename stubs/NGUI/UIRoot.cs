// Stand-in for NGUI's UIRoot: the top object of an NGUI hierarchy.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
